/*
 * Carries a token, subId and TaskID for a call, exposed to COM through _CalledContext;
 * ProductContext keeps one in calledContext.
 */
namespace SelsaRo.U8.Framework.LoginContext



{
    using System;
    using System.Runtime.InteropServices;

    [Guid("2B873DEB-5883-36BD-BE80-77F10B6902C0"), ClassInterface(ClassInterfaceType.None)]
    public class CalledContext : _CalledContext
    {
        public CalledContext()
        {
        }
        /// <summary>
        /// Each field starts as an empty string, so a getter returns "" until set, but a setter can
        /// still store null.
        /// </summary>
        private string m_token = "";
        public string token
        {
            get { return m_token; }
            set { m_token = value; }
        }
        private string m_subId = "";
        public string subId
        {
            get { return m_subId; }
            set { m_subId = value; }
        }

        private string m_TaskID = "";
        public string TaskID
        {
            get { return m_TaskID; }
            set { m_TaskID = value; }
        }
    }
}
