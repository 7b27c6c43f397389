// Stand-in for the login framework's clsLogin (SelsaRo.U8.Framework.Login.UI), a sign-in host that is not
// in the repository: the signed-in user's data, which the UAP runtime's LoginInfo reads.
using SelsaRo.U8.Framework.LoginContext;

namespace SelsaRo.U8.Framework.Login.UI
{
    public partial class clsLogin
    {
        /// <summary>
        /// What the sign-in gave: user, account, accounting year and month, login date, language.
        /// </summary>
        public UserData LoginUserData;
    }
}
