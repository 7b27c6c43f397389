/*
 * Looks up localized strings and objects through one lazily created SR instance that holds a
 * ResourceManager. LoadResource must be called on SR.Loader before any lookup can find something;
 * until then every GetString returns its default value. All GetString overloads feed into
 * InternalGetString, which uses currentCulture when no culture is given, falls back to the default
 * when the name is missing, and applies String.Format only when arguments are passed. The culture
 * is static and shared by all callers.
 */
using System;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Threading;

namespace UFIDA.U8.Portal.Common
{
    public sealed class SR
    {
        /// <summary>
        /// 设置当前区域
        /// </summary>
        /// <param name="culture"></param>
        public static void SetCultureInfo(CultureInfo culture)
        {
            // Order matters: the constructor, which runs on the first Loader access and again
            // after Reset, overwrites currentCulture with the thread culture, so set the culture
            // after the instance exists.
            currentCulture = culture;
           
        }

        /// <summary>
        /// 获得当期区域名称
        /// </summary>
        public static String CurrentCultureName
        {
            // This throws NullReferenceException if read before either SetCultureInfo or the
            // constructor has set a culture.
            get { return currentCulture.Name; }
        }
        static SR loader = null;

        private static CultureInfo currentCulture;
        /// <summary>
        /// 资源文件
        /// </summary>
        ResourceManager resoueces;

        /// <summary>
        /// 加载资源文件
        /// </summary>
        /// <param name="baseName"></param>
        /// <param name="asm"></param>
        public void LoadResource(String baseName, Assembly asm)
        {
            resoueces = new ResourceManager(baseName, asm);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private SR()
        {
            currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // This clears the shared instance; the next Loader call builds a new one with no
            // ResourceManager, so LoadResource has to be called again.
            loader = null;
        }

        /// <summary>
        /// 获得资源
        /// </summary>
        public static SR Loader
        {
            get
            {
                if (loader == null)
                {
                    loader = new SR();
                }
                return loader;
            }
        }
        /// <summary>
        /// 获得特性
        /// </summary>
        /// <param name="name">资源标识</param>
        /// <returns>资源值</returns>
        public static string GetString(string name)
        {
            // A missing name gives String.Empty.
            return GetString(name, String.Empty);
        }

        /// <summary>
        /// 获得特性
        /// </summary>
        /// <param name="name">资源标识</param>
        /// <param name="defaultvalue">资源默认值</param>
        /// <returns>资源值</returns>
        public static string GetString(string name, string defaultvalue)
        {
            // With two string arguments, overload resolution picks this overload over the params
            // one, so the second string is a default value, not a format argument.
            return GetString(null, name, defaultvalue, null);
        }

        /// <summary>
        ///  依据资源名称获取资源
        /// </summary>
        /// <param name="name">资源名称</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetString(string name, params object[] args)
        {
            return SR.GetString((CultureInfo)null, name, String.Empty, args);
        }

        /// <summary>
        ///  依据资源名称获取资源
        /// </summary>
        /// <param name="culture">区域</param>
        /// <param name="name">资源名称</param>
        /// <param name="defaultvalue">资源默认值</param>
        /// <returns></returns>
        public static string GetString(CultureInfo culture, string name, string defaultvalue)
        {
            return GetString(culture, name, defaultvalue, null);
        }

        /// <summary>
        ///  依据资源名称获取资源
        /// </summary>
        /// <param name="culture">区域</param>
        /// <param name="name">资源名称</param>
        /// <param name="args"></param>
        /// <param name="defaultvalue">资源默认值</param>
        /// <returns></returns>
        public static string GetString(CultureInfo culture, string name, string defaultvalue, params object[] args)
        {
            return InternalGetString(culture, name, defaultvalue, args);
        }

        /// <summary>
        /// 获得资源
        /// </summary>
        /// <param name="culture">区域</param>
        /// <param name="name">资源名称</param>
        /// <param name="defaultvalue">资源默认值</param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static String InternalGetString(CultureInfo culture, string name, string defaultvalue, params object[] args)
        {
            string res = null;
            SR sys = SR.Loader;
            if (sys == null)
                return defaultvalue;
            // Until LoadResource has run, every lookup returns defaultvalue.
            if (sys.resoueces != null)
            {
                if (culture == null)
                    culture = SR.currentCulture;

                // ResourceManager.GetString returns null for a name not in the resources, which
                // falls through to the default below.
                res = sys.resoueces.GetString(name, culture);
            }

            if (res == null)
                return defaultvalue;

            // Formatting needs arguments and a string of at least three characters; for example,
            // "{0}" with args {5} becomes "5", while a two-character string is returned
            // unformatted.
            if (args != null && args.Length > 0 && res.Length > 2)
            {
                // A format error is swallowed and the unformatted string is returned.
                try
                {
                    res = String.Format(res, args);
                }
                catch
                {
                }
            }
            return res;
        }
        public static object GetObject(string name)
        {
            return SR.GetObject((CultureInfo)null, name);
        }
        public static object GetObject(CultureInfo culture, string name)
        {
            SR sys = Loader;
            if (sys == null)
                return null;

            // Unlike GetString, this needs LoadResource to have run, because resoueces is used
            // directly; a null culture here leaves the choice to ResourceManager, not to
            // currentCulture.
            return sys.resoueces.GetObject(name, culture);
        }
    }
}
