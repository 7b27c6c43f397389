/*
 * Static front over the ResourceService.Instance singleton. Every lookup returns the key itself
 * when the service yields null. Before each lookup these methods set the singleton's shared
 * bReplaceTradeVar flag. The overloads with bIsTradeRes false clear the flag for that one lookup
 * and set it back to true after a normal return. DefaultCultureName is taken from LocalService.
 */
using System.Text;
using System.Resources;
using System.Runtime.InteropServices;

namespace SelsaRo.U8.Framework.Resource
{
    [ComVisible(false)]
    public class ResourceHelper
    {
        private ResourceHelper()
        {
        }


        /// <summary>
        /// Forces the shared flag true before the lookup, e.g. a missing "U8.X.Y" comes back as
        /// "U8.X.Y".
        /// </summary>
        public static string GetString(string key, string cultureName)
        {
            ResourceService.Instance.bReplaceTradeVar = true;
            string value = ResourceService.Instance.GetString(key, cultureName);
            if (value == null) return key;
            return value;
        }

        public static string GetString(string key, string cultureName, bool bIsTradeRes)
        {
            if (!bIsTradeRes)
            {
                ResourceService.Instance.bReplaceTradeVar = false;
            }

            string value = ResourceService.Instance.GetString(key, cultureName);

            // When bIsTradeRes is true the flag is never touched here, so it keeps whatever value
            // it already had; only a cleared flag is restored.
            if (!ResourceService.Instance.bReplaceTradeVar)
            {
                ResourceService.Instance.bReplaceTradeVar = true;
            }

            if (value == null) return key;
            return value;
        }

        public static string GetString(string key)
        {
            return ResourceHelper.GetString(key, DefaultCultureName);
        }

        public static string DefaultCultureName
        {
            get { return LocalService.DefaultCultureName; }
        }


        /// <summary>
        /// The same pattern as GetString, but it reads through GetStringForSQLScript.
        /// </summary>
        public static string GetStringForSQL(string key, string cultureName)
        {
            ResourceService.Instance.bReplaceTradeVar = true;
            string value = ResourceService.Instance.GetStringForSQLScript(key, cultureName);
            if (value == null) return key;
            return value;
        }

        /// <summary>
        /// The same flag handling as the three-argument GetString, restoring true only when it was
        /// cleared.
        /// </summary>
        public static string GetStringForSQL(string key, string cultureName, bool bIsTradeRes)
        {
            if (!bIsTradeRes)
            {
                ResourceService.Instance.bReplaceTradeVar = false;
            }

            string value = ResourceService.Instance.GetStringForSQLScript(key, cultureName);

            if (!ResourceService.Instance.bReplaceTradeVar)
            {
                ResourceService.Instance.bReplaceTradeVar = true;
            }

            if (value == null) return key;
            return value;
        }

        public static string GetStringForSQL(string key)
        {
            return ResourceHelper.GetStringForSQL(key, DefaultCultureName);
        }


    }
}
