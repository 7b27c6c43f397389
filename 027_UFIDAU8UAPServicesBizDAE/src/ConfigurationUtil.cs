/*
 * Keeps a process-wide registry that maps each querist name to the type that runs the query, the
 * setting type it reads and a description, with a separate registry for processors that also
 * records a support type. The single instance is created lazily by Instance, whose private
 * constructor calls Refresh, so the three built-in querists are in place before any lookup.
 * Lookups go through one private TryGetValue helper per registry and return null for unknown
 * names. Register calls add or replace entries until the next Refresh rebuilds the dictionaries. A
 * log switch and log file path are kept as plain settable values.
 */
using System;
using System.Collections.Generic;
using UFIDA.U8.UAP.Services.BizDAE.DBServices.PersistServices;

namespace UFIDA.U8.UAP.Services.BizDAE
{
    /// <summary>
    /// 配置工具类--可统一读取：查询器注册项信息，处理器注册项信息等信息。
    /// </summary>
    public class ConfigurationUtil
    {
        #region 内部变量定义

        /// <summary>
        /// Querist registry keyed by the item's Name; the default comparer makes lookups exact and
        /// case-sensitive, unlike VBHashtable, so "erquerist" does not find "ERQuerist".
        /// </summary>
        private Dictionary<object, object> _htQuerists;

        /// <summary>
        /// Processor registry, keyed the same way; Refresh leaves it empty, so it holds entries
        /// only after RegisterProcessor calls.
        /// </summary>
        private Dictionary<object, object> _htProcessors;

        private Dictionary<object, object> _otherInfos;

        //日志功能是否开启：可用于系统调试
        private bool _enableLog;

        private string _logFile;

        /// <summary>
        /// Shared singleton slot; it stays null until the first read of Instance.
        /// </summary>
        private static ConfigurationUtil _util = null;
        #endregion

        #region 外部属性定义
        public bool EnableLog
        {
            get
            {
                return _enableLog;
            }
            set
            {
                _enableLog = value;
            }
        }
        public string LogFile
        {
            get
            {
                return _logFile;
            }
            set
            {
                _logFile = value;
            }
        }

        public static ConfigurationUtil Instance
        {
            get
            {
                // Lazy creation on first access; with the constructor private, outside code gets
                // an instance only here.
                if (_util == null)
                {
                    _util = new ConfigurationUtil();
                }
                return _util;
            }
        }
        #endregion

        #region 构造函数及功能函数定义

        private ConfigurationUtil()
        {
            Refresh();

        }

        #region 查询服务注册项信息管理

        /// <summary>
        /// A name already present is replaced rather than rejected, because the indexer assignment
        /// is used instead of Add; the last registration wins. A null item.Name makes the
        /// dictionary throw ArgumentNullException.
        /// </summary>
        public void RegisterQuerist(DataQueristRegistItem item)
        {
            _htQuerists[item.Name] = item;
        }

        /// <summary>
        /// Returns null both for an unknown name and for an entry whose type is null, such as one
        /// whose Type.GetType call in Refresh found nothing; callers cannot tell the two apart.
        /// </summary>
        public Type GetQueristType(string name)
        {
            DataQueristRegistItem item = GetQueristRegistInfo(name);
            if (item != null)
            {
                return item.QueristType;
            }
            return null;
        }
        /// <summary>
        /// 通过查询器名获取查询设置信息类
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Type GetQuerySettingType(string name)
        {
            DataQueristRegistItem item = GetQueristRegistInfo(name);
            if (item != null)
            {
                return item.SettingType;
            }
            return null;
        }
        /// <summary>
        /// 获取查询器注册项信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public DataQueristRegistItem GetQueristRegistInfo(string name)
        {
            // TryGetValue leaves item null on a miss, so the cast below yields null instead of
            // throwing; a null name still throws ArgumentNullException from the dictionary.
            object item;
            _htQuerists.TryGetValue(name, out item);
            return item as DataQueristRegistItem;
        }

        #endregion

        #region 处理服务注册项信息管理

         public void RegisterProcessor(DataProcessorRegistItem item)
        {
            _htProcessors[item.Name] = item;
        }

        public Type GetProcessorType(string name)
        {
            DataProcessorRegistItem item = GetProcessorRegisteInfo(name);
            if (item != null)
            {
                return item.ProcessorType;
            }
            return null;
        }
        /// <summary>
        /// 通过处理器注册名称获取配置信息类型
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Type GetProcessSettingType(string name)
        {
            DataProcessorRegistItem item = GetProcessorRegisteInfo(name);
            if (item != null)
            {
                return item.SettingType;
            }
            return null;
        }
        /// <summary>
        /// 获取处理器支持类型
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public DataProcessorSupportTypeEnum GetProcessorSupportType(string name)
        {
            // Unlike the other lookups, the item is used without a null check, so the name must
            // already be registered through RegisterProcessor or a NullReferenceException follows.
            DataProcessorRegistItem item = GetProcessorRegisteInfo(name);
            return item.SupportType;

        }

        /// <summary>
        /// Private lookup; outside code reaches processor items only through the three typed
        /// getters.
        /// </summary>
        private DataProcessorRegistItem GetProcessorRegisteInfo(string name)
        {
            object item;
            _htProcessors.TryGetValue(name, out item);
            return item as DataProcessorRegistItem;
        }

        #endregion

        #endregion

        #region 系统配置刷新功能函数

        /// <summary>
        /// Replaces all three dictionaries with new empty ones, so every item added since the last
        /// refresh is discarded and only the three querists below come back.
        /// </summary>
        public void Refresh()
        {
            //初始化查询器和查询配置信息管理器
            _htQuerists = new Dictionary<object, object>();

            _htProcessors = new Dictionary<object, object>();

            _otherInfos = new Dictionary<object, object>();

            //初始化查询器注册项
            RegisterQuerist(new DataQueristRegistItem("ERQuerist", Type.GetType("UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices.ERQuerist,UFIDA.U8.UAP.Services.BizDAE.DBServices"), typeof(Elements.ERQuerySetting), "实体关系查询器"));
            //初始化查询器注册项
            RegisterQuerist(new DataQueristRegistItem("SQLQuerist", Type.GetType("UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices.SQLQuerist,UFIDA.U8.UAP.Services.BizDAE.DBServices"), typeof(Elements.SQLQuerySetting), "SQLScriptID/SQL/存储过程源数据抽取器"));
            // Type.GetType resolves each assembly-qualified name when Refresh runs and returns
            // null rather than throwing when the type cannot be found, leaving QueristType null
            // for that entry; the setting types use typeof and are bound at compile time.
            RegisterQuerist(new DataQueristRegistItem("CustomQuerist", Type.GetType("UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices.CustomQuerist,UFIDA.U8.UAP.Services.BizDAE.DBServices"), typeof(Elements.CustomQuerySetting), "自定义源数据抽取器，报表专用！"));
        }
        #endregion
        /// <summary>
        /// Properties are read-only, but the internal fields let code in the same assembly change
        /// an item after it is registered.
        /// </summary>
        public class DataQueristRegistItem
        {
            //查询器名
            internal string _name;
            //查询器类型
            internal Type _queristType;
            //查询器配置信息类型
            internal Type _settingType;

            internal string _description;

            #region 外部属性定义

            public Type QueristType
            {
                get
                {
                    return _queristType;
                }
            }
            /// <summary>
            /// 查询配置信息类型
            /// </summary>
            public Type SettingType
            {
                get
                {
                    return _settingType;
                }
            }

            public string Description
            {
                get
                {
                    return _description;
                }
            }

            public string Name
            {
                get
                {
                    return _name;
                }
            }
            #endregion

            #region 构造函数定义

            /// <summary>
            /// An item built this way has an empty name and null types; registering it stores it
            /// under the key "".
            /// </summary>
            public DataQueristRegistItem()
            {
                _name = "";
                _description = "";
                _queristType = null;
                _settingType = null;
            }


            public DataQueristRegistItem(string name, Type queristType, Type settingType, string description)
            {
                _name = name;
                _description = description;
                _queristType = queristType;
                _settingType = settingType;
            }

            #endregion
        }

        /// <summary>
        /// Processor counterpart of DataQueristRegistItem; its SupportType is what
        /// GetProcessorSupportType returns.
        /// </summary>
        public class DataProcessorRegistItem
        {
            internal string _name;
            //处理器类型
            internal Type _processorType;
            //处理器配置信息类型
            internal Type _settingType;
            //处理器支持用途：查询、存储
            internal DataProcessorSupportTypeEnum _supportType;

            internal string _description;

            #region 外部属性定义

            /// <summary>
            /// 处理器支持类型：查询或存储
            /// </summary>
            public DataProcessorSupportTypeEnum SupportType
            {
                get
                {
                    return _supportType;
                }
            }

            public Type ProcessorType
            {
                get
                {
                    return _processorType;
                }
            }
            /// <summary>
            /// 处理器配置类型
            /// </summary>
            public Type SettingType
            {
                get
                {
                    return _settingType;
                }
            }
            public string Description
            {
                get
                {
                    return _description;
                }
            }

            public string Name
            {
                get
                {
                    return _name;
                }
            }
            #endregion

            #region 构造函数定义

            public DataProcessorRegistItem()
            {
                _name = "";
                _description = "";
                _processorType = null;
                _settingType = null;
                _supportType = DataProcessorSupportTypeEnum.Query;//默认为查询器类型
            }

            /// <summary>
            /// No argument checks; null names and types are stored as given.
            /// </summary>
            public DataProcessorRegistItem(string name, Type processorType, Type settingType, DataProcessorSupportTypeEnum supportType, string description)
            {
                _name = name;
                _description = description;
                _processorType = processorType;
                _settingType = settingType;
                _supportType = supportType;
            }

            #endregion
        }
    }




}
