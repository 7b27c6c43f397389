// Part of the portal host stand-in (the portal shell is not in the repository): the licence handlers the
// shell attaches to the licence registry (LicMgr) and the authorisation registry (AuthMgr). Each asks the
// licence service; its refusal stands.
using System.Diagnostics;
using LicenceService;
using UFIDA.U8.Portal.Common.Core;

namespace PortalHost
{
    public class PortalLicence
    {
        private readonly LicenceClient service;

        public PortalLicence(LicenceClient service)
        {
            this.service = service;
        }

        /// <summary>
        /// The first page of a product asks to start it, the last one closed asks to stop it, and an
        /// authorised product is dropped only when the service lets it stop.
        /// </summary>
        public void Attach(LicMgr licMgr, IAuthMgr authMgr)
        {
            licMgr.RegisterHandler += OnRegister;
            licMgr.DeRegisterHandler += OnDeRegister;
            authMgr.Licencehandle = OnAuthRemove;
        }

        private void OnRegister(LicArgs args)
        {
            string reason;
            if (!service.RequestStart(args.Entry.Key, out reason))
            {
                args.Cancel = true;
                Trace.WriteLine(reason);
            }
        }

        private void OnDeRegister(LicArgs args)
        {
            string reason;
            if (!service.RequestStop(args.Entry.Key, out reason))
            {
                args.Cancel = true;
                Trace.WriteLine(reason);
            }
        }

        private bool OnAuthRemove(AuthArgs args)
        {
            string reason;
            bool allowed = service.RequestStop(args.SubId, out reason);
            if (!allowed)
            {
                args.Cancel = true;
                Trace.WriteLine(reason);
            }
            return allowed;
        }
    }
}
