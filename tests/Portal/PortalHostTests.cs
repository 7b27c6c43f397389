/*
 * Tests the AuthMgr shared instance and the portal host's licence handlers and page functions.
 * AuthMgr.getLoader returns one shared registry, so items and Licencehandle carry over between
 * tests, and each test resets the handler to null. A handler passed to Remove or Clear decides
 * item by item what may go. The host's own handlers refuse both adding a licence and removing an
 * authorisation.
 */
using System.Linq;
using LicenceService;
using PortalHost;
using UFIDA.U8.Portal.Common.Core;
using Xunit;

namespace Tests.Portal
{
    // 013's authorisation registry (a process-wide singleton) and the portal host's licence handlers and
    // page functions. They share the portal-host collection, so they do not run at the same time.
    [Collection("PortalHost")]
    public class PortalHostTests
    {
        [Fact]
        public void AuthMgr_RemoveAsksTheLicenceHandler()
        {
            AuthMgr auth = AuthMgr.getLoader();
            auth.Licencehandle = null;
            auth.Add("T1");
            Assert.True(auth.Remove("T1"));                     // no handler: reported done, kept
            Assert.Contains("T1", auth.Itmes.Cast<object>());

            // A handler that answers false keeps the item and makes Remove return false; one that
            // answers true removes it.
            Assert.False(auth.Remove("T1", args => false));
            Assert.Contains("T1", auth.Itmes.Cast<object>());
            Assert.True(auth.Remove("T1", args => true));
            Assert.DoesNotContain("T1", auth.Itmes.Cast<object>());
            auth.Licencehandle = null;
        }

        [Fact]
        public void AuthMgr_ClearRemovesWhatTheHandlerAllows()
        {
            AuthMgr auth = AuthMgr.getLoader();
            auth.Add("T2");
            auth.Add("T3");
            // The handler sees each item's id as args.SubId. Clear returns false when any item is
            // refused: T2 goes and T3 stays.
            Assert.False(auth.Clear(args => !"T3".Equals(args.SubId)));
            Assert.DoesNotContain("T2", auth.Itmes.Cast<object>());
            Assert.Contains("T3", auth.Itmes.Cast<object>());
            Assert.True(auth.Clear(args => true));
            Assert.Empty(auth.Itmes);
            auth.Licencehandle = null;
        }

        [Fact]
        public void HostLicenceHandlers_RefuseStartAndStop()
        {
            var licMgr = new LicMgr();
            AuthMgr auth = AuthMgr.getLoader();
            // Attach installs refusing handlers on both managers, so LicMgr.Add stores nothing and
            // AuthMgr.Remove keeps the item. The finally block empties the registry and detaches
            // the handler so later tests start clean.
            new PortalLicence(new LicenceClient()).Attach(licMgr, auth);
            try
            {
                Assert.False(licMgr.Add("SA", "SA01"));
                Assert.Equal(0, licMgr.GetItem("SA").Count);
                auth.Add("NE");
                Assert.False(auth.Remove("NE"));
                Assert.Contains("NE", auth.Itmes.Cast<object>());
            }
            finally
            {
                auth.Clear(args => true);
                auth.Licencehandle = null;
            }
        }

        [Fact]
        public void HostPage_AnswersAutoLogoutThroughTheParentFrame()
        {
            int closed = 0;
            // The registered callback is what closeNETab runs; its true result is returned by
            // Invoke, and the counter proves it ran once.
            PortalPage.Register(() => { closed++; return true; });

            Assert.Equal("0", AutoLogout4NE.Invoke("getAutoCloseTime"));      // off
            Assert.Equal(true, AutoLogout4NE.Invoke("closeNETab", ""));
            Assert.Equal(1, closed);
        }
    }
}
