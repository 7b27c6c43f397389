/*
 * Holds an auditor's identifier and name as two strings. No class interface is generated, so COM
 * clients reach it only through _AuditorContext.
 */
namespace SelsaRo.U8.Framework.LoginContext
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("97E37101-9381-4298-90FD-DBA2F9B12F68"), ClassInterface(ClassInterfaceType.None)]
    public class AuditorContext : _AuditorContext
    {
        /// <summary>
        /// Both fields start null, and the setters store any value unchecked, including null.
        /// </summary>
        private string m_AuditorId;
        private string m_AuditorName;

        public string AuditorId
        {
            get
            {
                return m_AuditorId;
            }
            set
            {
                m_AuditorId = value;
            }
        }
        public string AuditorName
        {
            get
            {
                return m_AuditorName;
            }
            set
            {
                m_AuditorName = value;
            }
        }
    }
}
