/*
 * Holds three settable account values: a company version string, whether the database was
 * upgraded, and a language flag. None is checked, so a new instance starts with null strings and
 * false.
 */
namespace selsaro.ElveTor.securityAndCreditIdentity
{
    public class AccountInfoHead
    {
        private string m_CompanyVer;
        private bool m_IsUpgradedDB;
        private string m_LangDefine;

        public string CompanyVer
        {
            get { return m_CompanyVer; }
            set { m_CompanyVer = value; }
        }

        public bool IsUpgradedDB
        {
            get { return m_IsUpgradedDB; }
            set { m_IsUpgradedDB = value; }
        }
        /// <summary>
        /// 语言标志
        /// </summary>
        public string LangDefine
        {
            get { return m_LangDefine; }
            set { m_LangDefine = value; }
        }

    }
}
