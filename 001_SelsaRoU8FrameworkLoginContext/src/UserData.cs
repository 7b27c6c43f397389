/*
 * Gathers a logged-in user's session details into public fields with no logic, such as account,
 * year, servers, connection strings, roles and auditor. AutoDual makes COM generate a class
 * interface exposing all of them.
 */
namespace SelsaRo.U8.Framework.LoginContext
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [Guid("8EC7C867-0ABD-3406-ADD3-313B94EF0FC1"), ClassInterface(ClassInterfaceType.AutoDual)]
    public class UserData
    {
        public string UserId;
        public string Password;
        public string AccID;
        public string iYear;
        public string cSubID;
        public string AppServer;
        public string AppServerAndPort;
        public string uuid;
        public string DataSource;
        public string ConnString;
        public string operDate;
        public string WorkStationSerial;
        public string RightServer;
        public string LanguageID;
        public bool IsCompanyVer;
        /// <summary>
        /// Both dictionaries start null, so callers must assign them before use; bool fields start
        /// false and int fields 0.
        /// </summary>
        public Dictionary<object, object> SecondConnString;
        public string EmployeeId;
        public string EntTypeID;
        public bool IsAdmin;
        public string UserName;
        public string AccName;
        public int iMonth;
        public string AppServerSerial;
        public string Roles;
        /// <summary>
        /// Typed as the interface, so any _AuditorContext implementation, such as AuditorContext,
        /// can be assigned.
        /// </summary>
        public _AuditorContext Auditor;
        public Dictionary<object, object> ProtocolPort;
        public string BarCode;
        public string Customer;
        public int AuthenMode;
        public string AuthenExtraInfo;
        public string IndustryType;
        public bool isSendIM;
        public string iBeginYear;
        public string AIOServer;
        public string CrmServer;
        public string UTUServer;
        public bool isRemind;
        public int UserMode;
        public bool ValidateSPS;
        public string SysUpgradeDate; //系统初始化的日期
    }

}
