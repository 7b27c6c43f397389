// Stand-in for the login framework's clsLogin (SelsaRo.U8.Framework.Login.UI), a sign-in host that is not
// in the repository: only the members the project's code calls, computed from what it is given.
namespace SelsaRo.U8.Framework.Login.UI
{
    public partial class clsLogin
    {
        public string userToken;
    }
}
