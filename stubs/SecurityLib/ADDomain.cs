// Stand-in for the AD-domain login plug-in, whose domain controller is not to be had here. No
// domain account can be checked, so every login and password change is refused.
namespace selsaro.ElveTor.security.CommonLib
{
    public class ADDomain : RefusingLoginPlugIn
    {
        public ADDomain() : base(LoginResult.LOGIN_USER_PASSWORD_WRONG)
        {
        }
    }
}
