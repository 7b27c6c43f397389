// Stand-in for the dynamic-password token plug-in, whose token server is not to be had here. No
// dynamic code can be checked, so every login and password change is refused.
namespace selsaro.ElveTor.security.CommonLib
{
    public class SeaMoonDynamiCode : RefusingLoginPlugIn
    {
        public SeaMoonDynamiCode() : base(LoginResult.LOGIN_USER_SN_WRONG)
        {
        }
    }
}
