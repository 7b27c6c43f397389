// Stand-in for the registration-site encoding of the licence service, whose algorithm is not in
// the repository. It only encodes reversibly (Base64 of the UTF-8 text); it makes and checks no
// licence key.
using System;
using System.Text;

namespace selsaro.ElveTor.securityAndCreditIdentity
{
    public static class U8RegisterSiteInfo
    {
        public static string strEncodeU8R(string text)
        {
            if (text == null)
            {
                return null;
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
