using System;
using System.Globalization;
using SelsaRo.U8.Framework.Login.UI;
using SelsaRo.U8.Framework.LoginContext;

namespace UFIDA.U8.UAP.Runtime.Common
{
    /// <summary>
    /// The UAP runtime's view of a sign-in: language, meta database, and the values of the date
    /// and login-user tokens that link conditions use.
    /// </summary>
    public class LoginInfo
    {
        private const string DateFormat = "yyyy-MM-dd";
        private readonly UserData _user;

        public LoginInfo(clsLogin login)
        {
            if (login == null)
            {
                throw new ArgumentNullException("login");
            }
            _user = login.LoginUserData ?? new UserData();
        }

        /// <summary>
        /// The login language, e.g. "zh-CN" (the LocaleId/LanguageID the meta tables carry).
        /// </summary>
        public string Language
        {
            get { return _user.LanguageID; }
        }

        /// <summary>
        /// The account's meta database: "UFMeta_" and the account number.
        /// </summary>
        public string UFMetaDbName
        {
            get { return "UFMeta_" + _user.AccID; }
        }

        /// <summary>
        /// The login (operation) date; today when the sign-in gave none.
        /// </summary>
        private DateTime LoginDate
        {
            get
            {
                if (string.IsNullOrEmpty(_user.operDate))
                {
                    return DateTime.Today;
                }
                return DateTime.Parse(_user.operDate, CultureInfo.InvariantCulture).Date;
            }
        }

        /// <summary>
        /// The date a token @Date001-@Date008 stands for, as yyyy-MM-dd: first day of the login
        /// month, of the month before, the login date, the day before, last day of the login month,
        /// first day of the login year, first and last day of the accounting month (iYear, iMonth).
        /// Any other text comes back unchanged.
        /// </summary>
        public object GetDateVerbValue(string dateVerb)
        {
            DateTime today = LoginDate;
            DateTime monthStart = new DateTime(today.Year, today.Month, 1);
            DateTime date;
            switch ((dateVerb ?? "").Trim().ToUpperInvariant())
            {
                case "@DATE001":
                    date = monthStart;
                    break;
                case "@DATE002":
                    date = monthStart.AddMonths(-1);
                    break;
                case "@DATE003":
                    date = today;
                    break;
                case "@DATE004":
                    date = today.AddDays(-1);
                    break;
                case "@DATE005":
                    date = monthStart.AddMonths(1).AddDays(-1);
                    break;
                case "@DATE006":
                    date = new DateTime(today.Year, 1, 1);
                    break;
                case "@DATE007":
                    date = AccountMonthStart();
                    break;
                case "@DATE008":
                    date = AccountMonthStart().AddMonths(1).AddDays(-1);
                    break;
                default:
                    return dateVerb;
            }
            return date.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value of a login-user token (with or without a leading "@", any case): UserId,
        /// UserName, EmployeeId, AccID, AccName, iYear, iMonth, cSubID. Any other text comes back
        /// unchanged.
        /// </summary>
        public object GetLoginUserVerbValue(string userVerb)
        {
            switch ((userVerb ?? "").Trim().TrimStart('@').ToUpperInvariant())
            {
                case "USERID":
                    return _user.UserId;
                case "USERNAME":
                    return _user.UserName;
                case "EMPLOYEEID":
                    return _user.EmployeeId;
                case "ACCID":
                    return _user.AccID;
                case "ACCNAME":
                    return _user.AccName;
                case "IYEAR":
                    return _user.iYear;
                case "IMONTH":
                    return _user.iMonth.ToString(CultureInfo.InvariantCulture);
                case "CSUBID":
                    return _user.cSubID;
                default:
                    return userVerb;
            }
        }

        // The accounting month is the calendar month iYear/iMonth; the login month when unset.
        private DateTime AccountMonthStart()
        {
            int year;
            if (!int.TryParse(_user.iYear, out year) || _user.iMonth < 1 || _user.iMonth > 12)
            {
                return new DateTime(LoginDate.Year, LoginDate.Month, 1);
            }
            return new DateTime(year, _user.iMonth, 1);
        }
    }
}
