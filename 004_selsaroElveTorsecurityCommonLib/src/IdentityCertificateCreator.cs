using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using System.Runtime.InteropServices;

using selsaro.ElveTor.securityAndCreditIdentity;

namespace selsaro.ElveTor.security.CommonLib
{
    [Guid("E88D9E50-1347-4007-8393-60A2FA445131"),
    ClassInterface(ClassInterfaceType.None)]
    public class IdentityCertificateCreator : IDisposable
    {
        private static Dictionary<object, object> typeCollection;

        public IdentityCertificateCreator()
        {
        }

        /// <summary>
        /// Defaults to the server-side verifier. Only CACERT (the USB key) uses that choice.
        /// </summary>
        public object CreateInstance(AuthenticationMode authMode)
        {
            return this.InternalCreateInstance(authMode, true);
        }

        public object CreateInstance(AuthenticationMode authMode, bool isServer)
        {
            return this.InternalCreateInstance(authMode, isServer);
        }

        /// <summary>
        /// Returns null for any mode without a case below. Only CACERT reads isServer.
        /// </summary>
        private object InternalCreateInstance(AuthenticationMode authMode, bool isServer)
        {
           object  obj = null;

            IMethodBindInvoker inv = new DotnetMethodBindInvoker();
            switch (authMode)
            {
                case AuthenticationMode.DYNAMICPASSWORD:
                    obj = inv.NewInstance("selsaro.ElveTor.security.CommonLib.SeaMoonDynamiCode,SecurityLib");
                    break;

                case AuthenticationMode.ADDomain:
                    obj = inv.NewInstance("selsaro.ElveTor.security.CommonLib.ADDomain,SecurityLib");
                    break;

                case AuthenticationMode.CACERT:
                    if (isServer)
                    {
                        obj = inv.NewInstance(this.GetTypeInfo("CertCAIdentityServer"));
                    }
                    else
                    {
                        obj = inv.NewInstance(this.GetTypeInfo("CertCAIdentityClient"));
                    }
                    break;

                case AuthenticationMode.ZaldeRen:
                    obj = inv.NewInstance(this.GetTypeInfo("CertCAIdentityZaldeRen"));
                    break;
            }

            return obj;
        }

        /// <summary>
        /// Looks a key up in the built-in alias table first, then in the login plugin config file.
        /// Returns an empty string, never null, when neither has a value.
        /// </summary>
        private string GetTypeInfo(string key)
        {
            string str = string.Empty;
            // The static table is built once and shared by all instances, so names cached from the
            // config stay for later lookups.
            if (typeCollection == null)
            {
                typeCollection = CustomTypeAlias.CreateHashtable();
            }

            if (typeCollection.ContainsKey(key))
            {
                str = (string)typeCollection[key];
            }

            if ((str == null) || (str.Length == 0))
            {
                // Resolved against the process current directory.
                string configFile = Path.Combine(System.Environment.CurrentDirectory, "UFCOMSQL", "UFIDA.U8.Framework.LoginPlugin.config");
                var reader = CustomTypeAlias.CreateXmlReader(configFile);

                while (reader.Read())
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        // Uses the first matching add element anywhere in the file and ignores
                        // later duplicates.
                        if ((reader.LocalName == "add") && (reader.GetAttribute("key") == key))
                        {
                            str = reader.GetAttribute("type");
                            // A non-empty name cached here skips the file on the next lookup for
                            // this key.
                            typeCollection[key] = str;
                            break;
                        }
                    }
                }
            }

            if ((str == null) || (str.Length == 0))
            {
                str = string.Empty;
            }

            return str;
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
        }
    }
}
