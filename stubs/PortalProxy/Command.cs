// Stand-in for the portal framework's Command (UFIDA.U8.Portal.Framework.Commands), not in the repository:
// a request to open a menu entry and, once the portal has run it, its result.
using UFIDA.U8.Portal.Proxy;

namespace UFIDA.U8.Portal.Framework.Commands
{
    public class Command
    {
        public Command(IPortalCommandArgs args)
        {
            Args = args;
        }

        public IPortalCommandArgs Args { get; private set; }

        /// <summary>
        /// What the opened entry handed back (a modal window's result); null until the portal sets it.
        /// </summary>
        public object Result { get; set; }
    }
}
