// Stand-in for the bank-certificate plug-in, whose certificate and key are not to be had here.
// encode/decode are a reversible pair; nothing is signed, and every signature is refused.
using System;
using System.Text;
using UFIDA.U8.Framework.LoginPlugInterface;

namespace UFIDA.U8.Framework.LoginPlugin
{
    public class CertCAIdentityZaldeRen : ICertCAIdentityZaldeRen
    {
        public string sign(string src)
        {
            return string.Empty;
        }

        public string encode(string src)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(src));
        }

        public bool verify(string src, string signedText)
        {
            return false;
        }

        public string decode(string crypt)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(crypt));
        }
    }
}
