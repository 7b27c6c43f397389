/*
 * Exposes resource lookup, resource formatting, service start-up and shutdown, local-language IDs
 * and language-file generation to COM clients through classes with AutoDual class interfaces. Each
 * wrapper holds no logic of its own. It forwards every call to a .NET service: static
 * ResourceHelper, ResourceFormatter and LocalService members, the process-wide
 * ResourceService.Instance, or one GenerateLangTxtFile object per wrapper.
 * ResourceServiceWrapper.UnInit releases what Init or InitForPortal loaded into that shared
 * instance.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// AutoDual builds a class interface that serves both late-bound and early-bound COM clients,
    /// laid out from the public members in declaration order. The fixed Guid is the class ID that
    /// clients create the object by, so changing it or reordering members changes what registered
    /// clients see.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("DC69D6CF-466E-4486-A5FD-1099A4D6C08B")]
    public class ResourceHelperWrapper
    {
        /// <summary>
        /// COM activation needs a public parameterless constructor, and the wrapper keeps no state
        /// of its own.
        /// </summary>
        public ResourceHelperWrapper()
        { }

        /// <summary>
        /// The A and B suffixes give distinct COM names to what are overloads of
        /// ResourceHelper.GetString, since a COM interface cannot carry two methods of one name;
        /// the B form passes an explicit language code.
        /// </summary>
        public string GetStringA(string key)
        {
            return ResourceHelper.GetString(key);
        }

        public string GetStringB(string key, string lang)
        {
            return ResourceHelper.GetString(key, lang);
        }

        public string GetStringForSQL(string key, string lang)
        {
            return ResourceHelper.GetStringForSQL(key, lang);
        }
    }

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("1632B126-CC90-4105-A9E3-0E845398583F")]
    public class ResourceFormatterWrapper
    {
        public ResourceFormatterWrapper()
        {
        }
        /// <summary>
        /// The argument array is declared ref so COM callers can pass their array by reference; the
        /// method only forwards it and never assigns a new array to args.
        /// </summary>
        public string GetStringA(string key, ref string[] args)
        {
            return ResourceFormatter.GetString(key, args);
        }

        public string GetStringB(string key, ref string[] args, string lang)
        {
            return ResourceFormatter.GetString(key, args, lang);
        }

        public string FormatResourceSoapA(string soapString)
        {
            return ResourceFormatter.FormatSoap(soapString);
        }

        public string FormatResourceSoapB(string soapString, string lang)
        {
            return ResourceFormatter.FormatSoap(soapString, lang);
        }


    }

    /// <summary>
    /// 资源服务包装类,用于进行COM互操作公开给前端应用
    /// </summary>
    [Guid("CCD74304-B9EA-4a82-9FCD-60B98F85B3AD")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class ResourceServiceWrapper
    {
        /// <summary>
        /// Every wrapper instance drives the same ResourceService.Instance, so Init or UnInit
        /// through one wrapper affects lookups made through any other.
        /// </summary>
        public ResourceServiceWrapper() { }
        /// <summary>
        /// 初始化,供前端无配置文件程序调用
        /// </summary>
        /// <param name="strRootPath">资源根路径</param>
        public void Init(string strRootPath)
        {
            // Loads the namespace table on the calling thread. The call does nothing if namespaces
            // are already loaded, and a blank path falls back to ResSrvCommon.ResourcePath.
            SelsaRo.U8.Framework.Resource.ResourceService.Instance.Init(strRootPath);
        }

        /// <summary>
        /// 初始化,供前端无配置文件程序调用
        /// </summary>
        /// <param name="strRootPath">资源根路径</param>
        public void InitForPortal(string strRootPath)
        {
            // Unlike Init, the namespaces are built on a background thread, so this returns before
            // loading ends; the service's lookups join that thread before reading.
            SelsaRo.U8.Framework.Resource.ResourceService.Instance.InitForPortal(strRootPath);
        }
        /// <summary>
        /// 卸载资源,供前端无配置文件程序调用
        /// </summary>
        public void UnInit()
        {
            // Waits for any background load still running, then releases the loaded namespaces
            // and, for this singleton with its default settings, every trade-specific service too.
            SelsaRo.U8.Framework.Resource.ResourceService.Instance.UnInit();
        }

    }

    /// <summary>
    /// 本地语言信息服务包装类,用于进行COM互操作公开
    /// </summary>
    [Guid("7AA28C2E-D079-4d71-9CE8-724B4C498F51")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class LocalServiceWrapper
    {
        public LocalServiceWrapper() { }
        /// <summary>
        /// 设置进程级的线程ID
        /// </summary>
        /// <param name="localID"></param>
        public void SetProcessLocalID(string localID)
        {
            SelsaRo.U8.Framework.Resource.LocalService.SetProcessLocalID(localID);
        }

        /// <summary>
        /// 设置线程级的线程ID
        /// </summary>
        /// <param name="localID"></param>
        public void SetThreadLocalID(string localID)
        {

            SelsaRo.U8.Framework.Resource.LocalService.SetThreadLocalID(localID);
        }

        /// <summary>
        /// 获取线程ID
        /// </summary>
        /// <returns></returns>
        public string GetLocalID()
        {
            return SelsaRo.U8.Framework.Resource.LocalService.GetLocalID();
        }
    }

    [Guid("B76F8A6A-1C8E-4451-A3A4-7E072DF5FA9E")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class GenerateLangTxtFileWrapper
    {
        /// <summary>
        /// One generator lives as long as the wrapper, so values set through the properties below
        /// stay in effect for later IsLangFileExist, GetLangFileContent and GeneralLangFile calls
        /// on the same wrapper.
        /// </summary>
        private SelsaRo.U8.Framework.Resource.GenerateLangTxtFile __generater =
            new SelsaRo.U8.Framework.Resource.GenerateLangTxtFile();

        public GenerateLangTxtFileWrapper() { }

        public string GetUnicodeName()
        {
            return __generater.UEncoding;
        }

        public void SetUnicodeName(string name)
        {
            __generater.UEncoding = name;
        }

        public bool IsConvert
        {
            get
            {
                return __generater.IsConvert;
            }
            set
            {
                __generater.IsConvert = value;
            }
        }

        public bool IsLangFileExist(string langFilePath)
        {
            return this.__generater.IsLangFileExist(langFilePath);
        }

        public string GetLangFileContent(string defaultFilePath, string langFilePath, string localID)
        {
            return this.__generater.GetLangFileContent(defaultFilePath, langFilePath, localID);
        }

        public void GeneralLangFile(string defaultFilePath, string langFilePath, string localID)
        {
            this.__generater.GeneralLangFile(defaultFilePath, langFilePath, localID);
        }

        public bool IsSQL
        {
            get
            {
                return __generater.IsSQL;
            }
            set
            {
                __generater.IsSQL = value;
            }
        }

        public bool IsWeb
        {
            get
            {
                return __generater.IsWeb;
            }
            set
            {
                __generater.IsWeb = value;
            }
        }

        public bool ReplaceTradeVars
        {
            get
            {
                return __generater.bReplaceTradeVar;
            }
            set
            {
                __generater.bReplaceTradeVar = value;
            }
        }

        public bool AppendWebClientScriptFunction
        {
            get
            {
                return __generater.bAppendWebClientScriptFunction;
            }
            set
            {
                __generater.bAppendWebClientScriptFunction = value;
            }
        }

        public string WebClientScriptFunctionName
        {
            get
            {
                return __generater.WebClientScriptFunctionName;
            }
            set
            {
                // Null or blank names are ignored, leaving the generator's current function name
                // in place.
                if (value != null && value.Trim().Length > 0)
                {
                    __generater.WebClientScriptFunctionName = value;
                }
            }
        }
    }
}
