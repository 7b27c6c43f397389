/*
 * Describes one service call as a serializable message: the business object and function to run,
 * two connection strings, a language code, a case-insensitive parameter table and a table of extra
 * values. The full constructor fills every field, and the parameterless one chains to it with
 * empty strings. LoadParames adds typed parameters parsed from an XML string. Both tables are also
 * created on first read, so they are non-null even when no constructor ran, as after
 * deserialization.
 */
using System;
using System.Runtime.Serialization;
using UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices;
using System.Xml.Linq;
using UFIDA.U8.UAP.Services.BizDAE.Elements;

namespace UFIDA.U8.UAP.Services.BizDAE.DBServices
{
    /// <summary>
    /// The KnownType entries let the data contract serializer accept a QueryRequest where a
    /// FunctionRequest is declared, and VBHashtable values held as object.
    /// </summary>
    [DataContract]
    [KnownType(typeof(QueryRequest))]
    [KnownType(typeof(VBHashtable))]
    public class FunctionRequest: IFunctionRequest
    {
        
        #region 内部变量定义
        private string _businessObjectID;
        private string _businessObjectName;
        private string _functionName;
        private string _languageId;

        private VBHashtable _htParams;

        private VBHashtable _htExtendedInfo;

        private string _appDBConnStr;
        private string _metaDBConnStr;
        #endregion

        #region 外部属性定义

        [DataMember]
        public string BusinessObjectID
        {
            get
            {
                return _businessObjectID;
            }
            set
            {
                _businessObjectID = value;
            }
        }

        [DataMember]
        public string BusinessObjectName
        {
            get
            {
                return _businessObjectName;
            }
            set
            {
                _businessObjectName = value;
            }
        }
        [DataMember]
        public string FunctionName
        {
            get
            {
                return _functionName;
            }
            set
            {
                _functionName = value;
            }
        }

        /// <summary>
        /// Get-only: callers fill the table in place, and VBHashtable lowercases string keys, so
        /// "PageNo" and "pageno" name the same parameter.
        /// </summary>
        [DataMember]
        public VBHashtable Parameters
        {
            get
            {
                if (_htParams == null)
                {
                    _htParams = new VBHashtable();
                }
                return _htParams;
            }
        }

        [DataMember]
        public VBHashtable ExtendedInfos
        {
            get
            {
                if (_htExtendedInfo == null)
                {
                    _htExtendedInfo = new VBHashtable();
                }
                return _htExtendedInfo;
            }
        }

        [DataMember]
        public string AppDBConnStr
        {
            get
            {
                return _appDBConnStr;
            }
            set
            {
                _appDBConnStr = value;
            }
        }
        [DataMember]
        public string MetaDBConnStr
        {
            get
            {
                return _metaDBConnStr;
            }
            set
            {
                _metaDBConnStr = value;
            }
        }
        [DataMember]
        public string LanguageId
        {
            get
            {
                return _languageId;
            }
            set
            {
                _languageId = value;
            }
        }

        #endregion

        
        #region 构造函数定义
        public FunctionRequest() : this("", "", "", "") { }
        public FunctionRequest(string businessObjectId, string functionName, string appDBConnStr, string metaDBConnStr)
        {
            BusinessObjectID = businessObjectId;
            FunctionName = functionName;
            AppDBConnStr = appDBConnStr;
            MetaDBConnStr = metaDBConnStr;
            BusinessObjectName = "";
            LanguageId = "zh-cn";//默认是中文简体版本
            _htParams = new VBHashtable();
            _htExtendedInfo = new VBHashtable();
        }
        #endregion

        /// <summary>
        /// Expects a root element whose direct "item" children each carry name, dataType and value
        /// attributes; other elements are ignored. For &lt;items&gt;&lt;item name="PageNo"
        /// dataType="..." value="3"/&gt;&lt;/items&gt; the text "3" is converted by DataTypeUtil
        /// per its dataType and stored under "pageno". A repeated name overwrites the earlier
        /// value, and an item missing one of the attributes throws NullReferenceException, since
        /// Attribute returns null.
        /// </summary>
        public void LoadParames(string xml)
        {
            // Null, empty or whitespace-only input leaves Parameters unchanged; any other text
            // must be well-formed XML or XDocument.Parse throws.
            if (xml == null || xml.Trim() == "") return;
            XDocument xDoc = XDocument.Parse(xml);

            DataTypeEnum type;
            foreach (XElement xElement in xDoc.Root.Elements("item"))
            {
                type = DataTypeUtil.Parse(xElement.Attribute("dataType").Value);

                Parameters[xElement.Attribute("name").Value] = DataTypeUtil.ConvertTo(xElement.Attribute("value").Value, type);
            }
        }
    }
}
