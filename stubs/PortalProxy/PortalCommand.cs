// Stand-in for the portal shell's command API (UFIDA.U8.Portal.Proxy), not in the repository: a request to
// open a menu entry (as a page or modally) goes to the portal host registered in PortalCommandOperator.Host;
// with none registered, the request is kept in the operator's Command for the caller.
using System.Collections.Generic;
using UFIDA.U8.Portal.Framework.Commands;

namespace UFIDA.U8.Portal.Proxy
{
    public interface IPortalCommandArgs
    {
        string MenuId { get; }
        string Name { get; set; }
        string SubSysID { get; set; }
        string AuthId { get; set; }
        string CmdLine { get; set; }
        bool FromUserClick { get; set; }
        bool IsOpenModal { get; set; }
        IDictionary<string, string> ExtProperties { get; }
    }

    public class PortalCommandArgs : IPortalCommandArgs
    {
        private readonly Dictionary<string, string> _extProperties = new Dictionary<string, string>();

        public PortalCommandArgs(string menuID)
        {
            MenuId = menuID;
            FromUserClick = true;
        }

        public string MenuId { get; private set; }
        public string Name { get; set; }
        public string SubSysID { get; set; }
        public string AuthId { get; set; }
        public string CmdLine { get; set; }
        public bool FromUserClick { get; set; }
        public bool IsOpenModal { get; set; }

        public IDictionary<string, string> ExtProperties
        {
            get { return _extProperties; }
        }
    }

    /// <summary>
    /// The portal that opens menu entries; it answers each request with the command it ran.
    /// </summary>
    public interface IPortalHost
    {
        Command RunBusiness(IPortalCommandArgs args);
    }

    public class PortalCommandOperator
    {
        /// <summary>
        /// The portal host that runs requests; null while none is registered.
        /// </summary>
        public static IPortalHost Host { get; set; }

        /// <summary>
        /// The command of the last request: the host's answer, or the request itself when no host
        /// is registered.
        /// </summary>
        public Command Command { get; private set; }

        public void RunBusiness(IPortalCommandArgs args)
        {
            IPortalHost host = Host;
            Command = host != null ? host.RunBusiness(args) : new Command(args);
        }

        /// <summary>
        /// The menu id under which an entry opened for a key is held: the menu id itself without a
        /// key, else the menu id and the key joined by "_".
        /// </summary>
        public static string GetMenuid(string menuID, string key)
        {
            return string.IsNullOrEmpty(key) ? menuID : menuID + "_" + key;
        }
    }
}
