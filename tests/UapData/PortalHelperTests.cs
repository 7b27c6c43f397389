/*
 * Checks that the menu helpers build one request per call and hand it to
 * PortalCommandOperator.Host, or return it unhandled when no host is set.
 */
using System.Collections.Generic;
using UFIDA.U8.Portal.Framework.Commands;
using UFIDA.U8.Portal.Proxy;
using UFIDA.U8.UAP.Runtime.PortalHelper;
using Xunit;

namespace Tests.UapData
{
    // 024: opening a menu entry hands the request to the portal proxy. Tests that register a portal host
    // share this collection, so they do not run at the same time.
    [Collection("PortalHost")]
    public class PortalHelperTests
    {
        /// <summary>
        /// Records each request and answers with a Command whose Result is "ok", so the test can
        /// see what reached the host.
        /// </summary>
        private class RecordingHost : IPortalHost
        {
            public readonly List<IPortalCommandArgs> Requests = new List<IPortalCommandArgs>();

            public Command RunBusiness(IPortalCommandArgs args)
            {
                Requests.Add(args);
                return new Command(args) { Result = "ok" };
            }
        }

        /// <summary>
        /// Checks the fields every call here shares. The command line also appears under CTABLE in
        /// ExtProperties, and requests made in code are not marked as user clicks.
        /// </summary>
        private static void AssertArgs(IPortalCommandArgs args, string menuId, bool modal)
        {
            Assert.Equal(menuId, args.MenuId);
            Assert.Equal("Order", args.Name);
            Assert.Equal("SA", args.SubSysID);
            Assert.Equal("A1", args.AuthId);
            Assert.Equal("cmd", args.CmdLine);
            Assert.Equal("cmd", args.ExtProperties["CTABLE"]);
            Assert.False(args.FromUserClick);
            Assert.Equal(modal, args.IsOpenModal);
        }

        [Fact]
        public void OpenPageAndModal_GoToTheRegisteredHost()
        {
            var host = new RecordingHost();
            // Host is static, so it is reset in finally; otherwise the test without a host would
            // see this one.
            PortalCommandOperator.Host = host;
            try
            {
                PortalUtil.OpenPortalMenu("M1", "SA", "A1", "Order", "cmd");
                PortalUtil.OpenPortalMenu("M1", "SA", "A1", "Order", "cmd", "k");
                Command command = PortalUtil.OpenModalWindow("M1", "SA", "A1", "Order", "cmd", "k");

                Assert.Equal(3, host.Requests.Count);
                AssertArgs(host.Requests[0], "M1", false);
                // The extra key is appended to the menu id with an underscore, so "M1" and "k"
                // give "M1_k".
                AssertArgs(host.Requests[1], "M1_k", false);
                AssertArgs(host.Requests[2], "M1_k", true);
                Assert.Equal("ok", command.Result);
            }
            finally
            {
                PortalCommandOperator.Host = null;
            }
        }

        [Fact]
        public void OpenModal_WithoutHost_KeepsTheRequestForTheCaller()
        {
            // Relies on Host being null, which the shared collection and the reset above provide.
            Command command = PortalUtil.OpenModalWindow("M1", "SA", "A1", "Order", "cmd");
            AssertArgs(command.Args, "M1", true);
            // With no host, the request comes back in Args with no Result.
            Assert.Null(command.Result);
        }
    }
}
