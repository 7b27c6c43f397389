// Part of the portal host stand-in (the portal shell is not in the repository): its start. Each
// command-line argument is a menu id opened at start, as a click on its menu entry would.
using System;
using System.Windows;
using UFIDA.U8.Portal.Proxy;

namespace PortalHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Application app = new Application();
            PortalShell shell = new PortalShell();
            app.MainWindow = shell.Window;
            shell.Window.Show();
            foreach (string menuId in args)
            {
                new PortalCommandOperator().RunBusiness(new PortalCommandArgs(menuId));
            }
            return app.Run(shell.Window);
        }
    }
}
