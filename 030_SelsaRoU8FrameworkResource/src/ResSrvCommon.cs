/*
 * Holds the process-wide settings and helpers shared by the resource services. Init reads
 * appSettings from Resources/config/selsaro.u8.resource.xml into static fields: the debug flag,
 * the debug paths, the cache size and the replacement strategy. It then sets ResourcePath, and it
 * also re-evaluates, from MultiLangPkg.config.xml, whether resource customization is enabled.
 * Every configuration file is opened through GetFileStream, which shares one lazily created
 * FileVersionManager. The remaining helpers keep no state: ReplaceSymbol turns backslash escapes
 * into control characters, ReplaceSymbolForSQLScript evens out single-quote runs for SQL, and
 * LoadResourceSet fetches a culture's ResourceSet.
 */
using System;
using System.IO;
using System.Xml;
using System.Resources;
using System.Windows;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Linq;

using Microsoft.Practices.Composite.FileVersion;

namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// 资源服务的公共类
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ResSrvCommon
    {
        #region 兼容silverlight接口
        /// <summary>
        /// Cached parse of MultiLangPkg.config.xml. It stays null until a load succeeds, and a
        /// failed load leaves it null so the next NeedCustomize call retries.
        /// </summary>
        private static System.Xml.Linq.XDocument mlCfgDom = null;

        /// <summary>
        /// Relative locations handed to GetFileStream; file names are appended directly, so both
        /// keep their trailing slash.
        /// </summary>
        public static readonly string SL_CONFIGPATH = @"Resources/config/";
        public static readonly string SL_RESOURCEPATH = @"Resources/languages/";

        private static bool _needDebug = false;
        private static string _enumDebugPath = "";
        private static string _resDebugPath = "";
        private static bool alreadyInited = false;
        /// <summary>
        /// Defaults used when the config file lacks resCacheSize or resCacheStrategy, or when the
        /// size value fails to parse; Init overwrites them otherwise.
        /// </summary>
        public static long ResCacheSize = 2000L;
        public static ResCacheStrategy CacheStrategy = ResCacheStrategy.ACCESSCOUNT;
        /// <summary>
        /// Created by the first GetFileStream call and reused afterwards; every configuration read
        /// in this class goes through it.
        /// </summary>
        private static FileVersionManager _assSrv = null;

        public static System.IO.Stream GetFileStream(string fileUri)
        {
            if (_assSrv == null)
            {
                _assSrv = new FileVersionManager();
            }
            return _assSrv.RetriveFile(fileUri);
        }
        /// <summary>
        /// 读取垃圾收集算法配置
        /// </summary>
        /// <returns></returns>
        public static XElement GetGarbagesCollectNode()
        {
            // Reads the configuration/garbagesCollect element of selsaro.u8.resource.xml afresh on
            // each call. A missing file, unreadable XML or a missing element all yield null rather
            // than an exception.
            try
            {
                XDocument config = XDocument.Load(GetFileStream(ResSrvCommon.SL_CONFIGPATH + "selsaro.u8.resource.xml"));

                XElement graElement = null;
                if (config.Element("configuration") != null)
                {
                    graElement = config.Element("configuration").Element("garbagesCollect");
                }

                if (graElement == null)
                {
                    return null;
                }

                return graElement;
            }
            catch
            {
                return null;
            }    
            
        }


        /// <summary>
        /// Re-checks the customization switch on every call, before the alreadyInited guard, so
        /// customizeEnabled can change even after the settings have been read. The appSettings
        /// themselves are read until one read succeeds.
        /// </summary>
        public static void Init()
        {
            //check if need do resource customize
            customizeEnabled = NeedCustomize();

            #region init from config file
            // alreadyInited is set only after the file loads and parses, so a failed attempt
            // leaves it false. The next call, which every new ResourceService makes, then reads
            // the file again.
            if (alreadyInited)
                return;

            try
            {
                XDocument config = 
                    XDocument.Load(GetFileStream(ResSrvCommon.SL_CONFIGPATH + "selsaro.u8.resource.xml"));

                XElement configuration = config.Element("configuration");
                if (configuration != null)
                {
                    XElement appSettings = 
                        configuration.Element("appSettings");
                    if (appSettings != null)
                    {
                        var con = from n in appSettings.Elements("add")
                                  select n;
                        foreach (XElement lnode in con)
                        {
                            XAttribute lk = lnode.Attribute("key");
                            if (lk != null)
                            {
                                switch (lk.Value)
                                {
                                    // A value that bool.Parse rejects, such as "yes", turns
                                    // debugging off rather than keeping the previous setting.
                                    case "debugEnabled":
                                        XAttribute lvalue1 = lnode.Attribute("value");
                                        if (lvalue1 != null)
                                        {
                                            try
                                            {
                                                _needDebug = bool.Parse(lvalue1.Value);
                                            }
                                            catch
                                            {
                                                _needDebug = false;
                                            }
                                        }
                                        break;
                                    case "enumDebug":
                                        XAttribute lvalue2 = lnode.Attribute("value");
                                        if (lvalue2 != null)
                                        {
                                            _enumDebugPath = lvalue2.Value;
                                        }
                                        break;
                                    case "resDebug":
                                        XAttribute lvalue3 = lnode.Attribute("value");
                                        if (lvalue3 != null)
                                        {
                                            _resDebugPath = lvalue3.Value;
                                        }
                                        break;
                                    // An unparsable size is ignored and the prior value is kept,
                                    // which is 2000 unless an earlier read set it.
                                    case "resCacheSize":
                                        XAttribute lvalue4 = lnode.Attribute("value");
                                        if (lvalue4 != null)
                                        {
                                            try
                                            {
                                                ResCacheSize = System.Int64.Parse(lvalue4.Value);
                                            }
                                            catch { }
                                        }
                                        break;
                                    case "resCacheStrategy":
                                        XAttribute lvalue5 = lnode.Attribute("value");
                                        if (lvalue5 != null)
                                        {
                                            // Only the exact upper-case strings are recognised.
                                            // "LATESTTIME" selects LATESTTIME; anything else,
                                            // "latesttime" included, falls back to ACCESSCOUNT.
                                            if (lvalue5.Value == "ACCESSCOUNT")
                                            {
                                                CacheStrategy = ResCacheStrategy.ACCESSCOUNT;
                                            }
                                            else if (lvalue5.Value == "LATESTTIME")
                                            {
                                                CacheStrategy = ResCacheStrategy.LATESTTIME;
                                            }
                                            else
                                            {
                                                CacheStrategy = ResCacheStrategy.ACCESSCOUNT;
                                            }
                                        }
                                        break;
                                    // Keys other than the five handled above are ignored.
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                // Marked done before SetResPath runs; SetResPath catches its own exceptions, so an
                // Init that gets this far never reads the file again.
                alreadyInited = true;

                //初始化资源路径
                SetResPath();
            }
            catch
            {
            }

            #endregion

        }

        public static void WriteResLog(string msg)
        {
            // Written to the trace listeners (the debug output unless the host configures others).
            System.Diagnostics.Trace.WriteLine(msg);
        }

        public static bool NeedDebug
        {
            get
            {
                return _needDebug;
            }
        }

        /// <summary>
        /// Builds a new strategy object on each call from the CacheStrategy chosen by Init; any
        /// value other than ACCESSCOUNT yields LatestAccessReplaceStrategy.
        /// </summary>
        public static IReplaceStrategy GetResReplaceStrategy()
        {
            if (CacheStrategy == ResCacheStrategy.ACCESSCOUNT)
            {
                return new AccessCountReplaceStrategy();
            }
            else
            {
                return new LatestAccessReplaceStrategy();
            }
        }
        #endregion

        #region 使用u8安装路径目录
        private static string REGPATH_PREFIX;
        private static readonly string REGPATH_SUFFIX = "\\Install\\CurrentInstPath";
        private static readonly string U8RSRELATIVEPATH = "\\Resources";

        public static readonly string RESOURCECONFIGFILE = "Resources.Config.xml";

        /// <summary>
        /// Root used by ResourceService.Init and InitForPortal when they are called with a blank
        /// path, and the base of trade resource paths. It is empty until SetResPath runs from a
        /// successful Init.
        /// </summary>
        public static string ResourcePath = "";

        /// <summary>
        /// 初始化资源文件路径
        /// </summary>
        public static void SetResPath()
        {
            try
            {
                // The root is the fixed relative path "/Resources", independent of any
                // configuration value.
                ResourcePath = @"/Resources";
            }
            catch
            {

            }
        }

        #endregion

        #region 线程的CultureInfo
        /// <summary>
        /// Resolves the culture name to a CultureInfo through LocalService and delegates to the
        /// overload below.
        /// </summary>
        public static ResourceSet LoadResourceSet(ResourceManager rsMng, string cultureName)
        {
            CultureInfo cultureInfo = LocalService.GetCultureInfo(cultureName);
            return ResSrvCommon.LoadResourceSet(rsMng, cultureInfo);
        }
        public static ResourceSet LoadResourceSet(ResourceManager rsMng, CultureInfo cultureInfo)
        {
            // Passing true for both flags makes the ResourceManager load the set if it is not yet
            // loaded, and fall back through parent cultures when the culture itself has no set.
            return rsMng.GetResourceSet(cultureInfo, true, true);
        }


        #endregion

        #region 正则表达式替换字符
        /// <summary>
        /// Converts the two-character sequences backslash-r, backslash-n and backslash-t into
        /// carriage return, line feed and tab, and copies other characters. For the four characters
        /// a, \, n, b the result is a, line feed, b. The output is never longer than the input, so
        /// a buffer of the input's length is enough; an empty input is returned as is.
        /// </summary>
        public static string ReplaceSymbol(string inputStr)
        {
            int oldLength = inputStr.Length;
            if (oldLength > 0)
            {
                char[] buffer = new char[oldLength];

                int i = 0;
                int j = 0;
                // i reads the input, k stays at i + 1 (the character after a possible backslash),
                // and j writes into the buffer. k1, declared next, remembers the position of the
                // last backslash that was itself followed by a backslash.
                int k = i + 1;
                //双反斜杠转义标记,以此开头的所有串均不转义
                int k1 = -1;
                while (j < oldLength && i < oldLength)
                {
                    if (inputStr[i] == '\\' && k < oldLength)
                    {
                        if (inputStr[k] == 'r')
                        {
                            //前一个字符不是\，则说明\r字符之前没有\转义本反斜杠， 此时才转义
                            if (i != k1 + 1 || k1 < 0)
                            {
                                buffer[j] = '\r';

                                j++;
                                i = i + 2;
                                k = k + 2;
                            }
                            else
                            {
                                // When this backslash is the second of a pair recorded in k1, it
                                // is dropped and the letter after it is copied as ordinary text on
                                // the next pass, so the three characters \, \, n become the two
                                // characters \, n.
                                i = i + 1;
                                k = k + 1;
                            }
                            continue;
                        }
                        else if (inputStr[k] == 'n')
                        {
                            //前一个字符不是\，则说明\n字符之前没有\转义本反斜杠， 此时才转义
                            if (i != k1 + 1 || k1 < 0)
                            {
                                buffer[j] = '\n';

                                j++;
                                i = i + 2;
                                k = k + 2;
                            }
                            else
                            {
                                i = i + 1;
                                k = k + 1;
                            }
                            continue;
                        }
                        else if (inputStr[k] == 't')
                        {
                            //前一个字符不是\，则说明\t字符之前没有\转义本反斜杠， 此时才转义
                            if (i != k1 + 1 || k1 < 0)
                            {
                                buffer[j] = '\t';

                                j++;
                                i = i + 2;
                                k = k + 2;
                            }
                            else
                            {
                                i = i + 1;
                                k = k + 1;
                            }
                            continue;
                        }
                        else if (inputStr[k] == '\\')
                        {
                            // Records the first backslash of a doubled pair; it is copied normally
                            // below. If the second backslash is followed by anything other than r,
                            // n or t, it is copied too, so \, \, x stays unchanged.
                            k1 = i;
                        }
                    }

                    buffer[j] = inputStr[i];

                    j++;
                    i++;
                    k++;
                }

                // j counts the characters written, so only that prefix of the buffer becomes the
                // result.
                return new string(buffer, 0, j);
            }

            return inputStr;
        }
        /// <summary>
        /// Adds one single quote to each run of an odd number of single quotes for SQL; runs of
        /// even length are left alone.
        /// </summary>
        public static string ReplaceSymbolForSQLScript(string inputStr)
        {
            int oldLength = inputStr.Length;
            if (oldLength > 0)
            {
                // Each input character adds at most two output characters, so twice the input
                // length is enough.
                char[] buffer = new char[oldLength * 2];

                int i = 0;
                int j = 0;
                int k = i + 1;
                //单引号需要特殊处理，如果已经被转义，则不做处理
                while (i < oldLength && j < oldLength * 2)
                {
                    // Every character is copied. A quote gets an extra quote written after it only
                    // when it ends a run of quotes, meaning the next character is not a quote or
                    // it is the last character, and that run has odd length. So it's becomes
                    // it''s, it''s is left as is, and ''' becomes ''''.
                    buffer[j] = inputStr[i];
                    if (inputStr[i] == '\'')
                    {
                        //当前字符目前不处于冲突位置
                        bool bFlag = false;
                        //后移动一个字符
                        if (k < oldLength)
                        {
                            //下一个字符不是'
                            if (inputStr[k] != '\'')
                            {
                                //分析当前字符是否转义字符
                                //当前位置为起点
                                if (i == 0)
                                {
                                    bFlag = true;
                                }
                                //当前字符前一个位置非转义
                                else if (i - 1 >= 0 && inputStr[i - 1] != '\'')
                                {
                                    bFlag = true;
                                }
                                else if (QuoteRunIsOdd(inputStr, i))
                                {
                                    bFlag = true;
                                }
                            }
                        }
                        else
                        {
                            //最后一个字符,前一个位置非转义或连续单引号个数为奇数时才处理
                            if (i == 0 || inputStr[i - 1] != '\'' || QuoteRunIsOdd(inputStr, i))
                            {
                                bFlag = true;
                            }
                        }

                        if (bFlag)
                        {
                            j++;
                            buffer[j] = '\'';
                        }
                    }

                    i++;
                    k++;
                    j++;
                }

                return new string(buffer, 0, j);
            }

            return inputStr;
        }

        /// <summary>
        /// Counts the quotes immediately before position end; an even count means the run ending at
        /// end, which includes end itself, has odd length. For "a''" with end 2, one quote
        /// precedes, so it returns false.
        /// </summary>
        private static bool QuoteRunIsOdd(string s, int end)
        {
            int start = end;
            while (start > 0 && s[start - 1] == '\'')
            {
                start--;
            }
            return (end - start) % 2 == 0;
        }
        #endregion

        #region 资源定制增加函数
        private static string mlCfgFile = "\\U8MultiLangFramework\\MultiLangPkg.config.xml";

        private static bool LoadMultiLangConfigFile()
        {
            try
            {
                // Uses the same relative config path as the other settings; any load error is
                // caught and reported as false.
                mlCfgDom = XDocument.Load(GetFileStream(SL_CONFIGPATH + "MultiLangPkg.config.xml"));
                return true;
            }
            catch
            {
                mlCfgDom = null;
                return false;
            }
        }

        /// <summary>
        /// Customization counts as enabled only when configuration/resCustomize carries
        /// enabled="true" exactly, case-sensitive. A missing file, element or attribute, or any
        /// exception, gives false.
        /// </summary>
        private static bool NeedCustomize()
        {
            try
            {

                // After one successful load the parsed file is reused from mlCfgDom, so later
                // calls do not see changes made to the file.
                if (mlCfgDom == null && !LoadMultiLangConfigFile())
                {
                    return false;
                }

                if (mlCfgDom.Element("configuration") != null)
                {
                    XElement resCfgNode = 
                        mlCfgDom.Element("configuration").Element("resCustomize");
                    if (resCfgNode != null && 
                        resCfgNode.Attribute("enabled") != null && 
                        resCfgNode.Attribute("enabled").Value == "true")
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Written by every ResSrvCommon.Init call through NeedCustomize; false until the first
        /// Init.
        /// </summary>
        public static bool customizeEnabled = false;
              
        #endregion
    }
}
