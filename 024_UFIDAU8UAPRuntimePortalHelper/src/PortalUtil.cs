/*
 * Opens portal menus by building an IPortalCommandArgs from a menu id, subsystem id, auth id,
 * display name and command line, then handing it to a new PortalCommandOperator through
 * RunBusiness. The OpenModalWindow overloads also set IsOpenModal and return the operator's
 * Command after the run, while the OpenPortalMenu overloads return nothing. The overloads that
 * take a key first replace the menu id with PortalCommandOperator.GetMenuid(menuID, key). Each
 * call uses a new args object and a new operator, so calls share no state.
 */
using UFIDA.U8.Portal.Framework.Commands;
using UFIDA.U8.Portal.Proxy;

namespace UFIDA.U8.UAP.Runtime.PortalHelper
{
    public class PortalUtil
    {
        /// <summary>
        /// Stays null until Instance is first read; the static methods never use it.
        /// </summary>
        private static PortalUtil instance;
        public static PortalUtil Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new PortalUtil();
                }
                return instance;
            }
        }

        /// <summary>
        /// The returned Command is read from the operator only after RunBusiness has finished.
        /// </summary>
        public static Command OpenModalWindow(string menuID, string subSysID, string authID, string voucherName, string cmdLine)
        {
            IPortalCommandArgs args = new PortalCommandArgs(menuID);
            args.Name = voucherName;
            args.SubSysID = subSysID;
            args.AuthId = authID;
            args.CmdLine = cmdLine;
            args.FromUserClick = false;
            // The same command line goes both into CmdLine and into ExtProperties under "CTABLE".
            args.ExtProperties.Add("CTABLE", cmdLine);
            args.IsOpenModal = true;

            PortalCommandOperator operator1 = new PortalCommandOperator();
            operator1.RunBusiness(args);
            return operator1.Command;
        }
        public static Command OpenModalWindow(string menuID, string subSysID, string authID, string voucherName, string cmdLine, string key)
        {
            // The resolved id overwrites the parameter before the args are built; everything after
            // this matches the five-argument overload.
            menuID = PortalCommandOperator.GetMenuid(menuID, key);
            IPortalCommandArgs args = new PortalCommandArgs(menuID);
            args.Name = voucherName;
            args.SubSysID = subSysID;
            args.AuthId = authID;
            args.CmdLine = cmdLine;
            args.FromUserClick = false;
            args.ExtProperties.Add("CTABLE", cmdLine);
            args.IsOpenModal = true;

            PortalCommandOperator operator1 = new PortalCommandOperator();
            operator1.RunBusiness(args);
            return operator1.Command;
        }
        /// <summary>
        /// The operator's Command is not read here, so the caller gets no handle to what was
        /// opened.
        /// </summary>
        public static void OpenPortalMenu(string menuID, string subSysID, string authID, string voucherName, string cmdLine)
        {
            IPortalCommandArgs args = new PortalCommandArgs(menuID);
            args.Name = voucherName;
            args.SubSysID = subSysID;
            args.AuthId = authID;
            args.CmdLine = cmdLine;
            args.FromUserClick = false;
            args.ExtProperties.Add("CTABLE", cmdLine);

            PortalCommandOperator operator1 = new PortalCommandOperator();
            operator1.RunBusiness(args);
        }
        public static void OpenPortalMenu(string menuID, string subSysID, string authID, string voucherName, string cmdLine, string key)
        {
            // As in the keyed modal overload, the menu id is resolved from the key before use.
            menuID = PortalCommandOperator.GetMenuid(menuID, key);
            IPortalCommandArgs args = new PortalCommandArgs(menuID);
            args.Name = voucherName;
            args.SubSysID = subSysID;
            args.AuthId = authID;
            args.CmdLine = cmdLine;
            args.FromUserClick = false;
            args.ExtProperties.Add("CTABLE", cmdLine);

            PortalCommandOperator operator1 = new PortalCommandOperator();
            operator1.RunBusiness(args);
        }
    }
}
