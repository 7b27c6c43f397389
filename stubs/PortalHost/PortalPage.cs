// Part of the portal host stand-in (the portal shell is not in the repository): the script functions of
// the page that hosted the client, registered on the browser-page stand-in for the calls the portal
// parts make (tracing, tabs, auto-logout).
using System;
using System.Configuration;
using System.Diagnostics;
using System.Windows.Browser;

namespace PortalHost
{
    public static class PortalPage
    {
        /// <summary>
        /// Registers the page functions. closeNETab closes the open expense-report (NE) pages and tells
        /// whether it did.
        /// </summary>
        public static void Register(Func<bool> closeNETabs)
        {
            HtmlWindow window = HtmlPage.Window;
            // Tracing is on when the host's setting PortalDebug is true.
            window.RegisterFunction("isDebug", args => string.Equals(ConfigurationManager.AppSettings["PortalDebug"], "true", StringComparison.OrdinalIgnoreCase));
            window.RegisterFunction("ConsoleLog", args => { Trace.WriteLine(args.Length > 0 ? args[0] : null); return null; });
            // The host shows its own tabs; the page had its own tab strip to keep in step.
            window.RegisterFunction("openSLTab", args => null);
            // Minutes of inactivity before the NE pages are closed; 0 is off unless the host sets AutoCloseMinutes.
            window.RegisterFunction("getAutoCloseTime", args => ConfigurationManager.AppSettings["AutoCloseMinutes"] ?? "0");
            window.RegisterFunction("closeNETab", args => closeNETabs());
            // Auto-logout reaches these functions through the page's parent frame: here the page itself.
            window.SetProperty("parent", window);
        }
    }
}
