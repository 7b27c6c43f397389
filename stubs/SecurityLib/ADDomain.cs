// Stand-in for the AD-domain login plug-in, whose domain controller is not to be had here. No
// domain account can be checked, so every login and password change is refused.
namespace selsaro.ElveTor.security.CommonLib
{
    public class ADDomain : ICertDynamicPassword
    {
        public LoginResult isUserValid(string UserId, string PWD)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                return LoginResult.LOGIN_USER_DOESNT_EXIST;
            }
            return LoginResult.LOGIN_USER_PASSWORD_WRONG;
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
