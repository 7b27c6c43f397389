// Stand-in for the USB-key CA certificate plug-ins (client signer and server verifier), whose key
// device and CA are not to be had here. Nothing can be signed or verified, so every certificate
// login is refused.
using System;
using UFIDA.U8.Framework.LoginPlugInterface;

namespace UFIDA.U8.Framework.LoginPlugin
{
    public class CertCAIdentityClient : ICertCAIdentityClient
    {
        public SignDataResult GetSignedData(string oid, string pin, string serverPara, ref SignedDataContext signedData)
        {
            if (string.IsNullOrEmpty(pin))
            {
                return SignDataResult.SIGN_USER_PIN_NULL;
            }
            return SignDataResult.SIGN_USER_KEY_WRONG;
        }
    }

    public class CertCAIdentityServer : ICertCAIdentityServer
    {
        public string GetServerPara()
        {
            return GetServerPara(Guid.NewGuid().ToString("N"));
        }

        public string GetServerPara(string random)
        {
            return "No CA server key: " + random + " cannot be signed";
        }

        public string Validate(SignedDataContext signedData)
        {
            if (signedData == null || string.IsNullOrEmpty(signedData.Cert))
            {
                return "No certificate";
            }
            return "The certificate cannot be verified: no CA";
        }
    }
}
