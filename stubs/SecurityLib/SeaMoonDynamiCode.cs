// Stand-in for the dynamic-password token plug-in, whose token server is not to be had here. No
// dynamic code can be checked, so every login and password change is refused.
namespace selsaro.ElveTor.security.CommonLib
{
    public class SeaMoonDynamiCode : ICertDynamicPassword
    {
        public LoginResult isUserValid(string UserId, string PWD)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                return LoginResult.LOGIN_USER_DOESNT_EXIST;
            }
            return LoginResult.LOGIN_USER_SN_WRONG;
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
