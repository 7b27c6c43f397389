// What the stand-ins for the vendor login plug-ins share: the server that would check an account is
// not to be had here, so every login and password change is refused.
namespace selsaro.ElveTor.security.CommonLib
{
    public abstract class RefusingLoginPlugIn : ICertDynamicPassword
    {
        private readonly LoginResult _refusal;

        /// <summary>refusal: what a login of a named user gets.</summary>
        protected RefusingLoginPlugIn(LoginResult refusal)
        {
            _refusal = refusal;
        }

        public LoginResult isUserValid(string UserId, string PWD)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                return LoginResult.LOGIN_USER_DOESNT_EXIST;
            }
            return _refusal;
        }

        public ChangePwdResult ChangeUserPassword(string UserId, string NewPassword, string OldPassword)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                return ChangePwdResult.CHANGEPWD_USER_DOESNT_EXIST;
            }
            if (NewPassword == OldPassword)
            {
                return ChangePwdResult.CHANGEPWD_USER_PASSWORD_UNCHANGED;
            }
            return ChangePwdResult.CHANGEPWD_USER_PASSWORD_WRONG;
        }

        public void Clear(string UserId)
        {
        }
    }
}
