/*
 * Holds one row-level authorization rule. The rule names an entity alias and property, the
 * authorization business object, class code and function that control it, plus a valid flag, a
 * flag for treating null values as authorized, and a ControlSub value. The object round-trips as a
 * single XML element whose attributes are written by Serialize and read back by Deserialize, and
 * it also carries DataContract attributes. Its explicit IXmlFormatter members tie it to an owner:
 * RowAuthInfoCollection sets Owner and the project number when the object is inserted. SecDevUtil
 * sets XPath, IncludeSecDevInfo and the shared SecDevItems list before it serializes or
 * deserializes the object. When its own SecDevProjectNo is blank, the owner's value is used.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// RowAuthInfo对象。
    /// </summary>
    [KnownType(typeof(List<SecDevItem>))]
    [DataContract]
    public class RowAuthInfo : IXmlFormatter
    {
        /// <summary>
        /// The seven-argument constructor fills these fields. The parameterless constructor sets
        /// every string to "" and valid to true.
        /// </summary>
        private string _rowAuthID;
        private string _entityAlias;
        private string _propertyName;
        private string _authBusObId;
        private string _authFunctionId;
        private string _authClassCode;
        private bool _valid;
        /// <summary>
        /// Always starts false from the constructor. It changes only through the property or a
        /// nullIsAuthed attribute in Deserialize.
        /// </summary>
        private bool _nullIsAuthed;
        /// <summary>
        /// Starts as "". The constructors take no ControlSub argument, so Clone copies this value
        /// separately.
        /// </summary>
        private string _controlSub;

        /// <summary>
        /// RowAuthID
        /// </summary>
        [DataMember]
        public string RowAuthID
        {
            set { _rowAuthID = value; }
            get { return _rowAuthID; }
        }

        /// <summary>
        /// 实体别名。
        /// </summary>
        [DataMember]
        public string EntityAlias
        {
            get { return _entityAlias; }
            set { _entityAlias = value; }
        }

        /// <summary>
        /// 属性名。
        /// </summary>
        [DataMember]
        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
            set
            {
                _propertyName = value;
            }
        }

        /// <summary>
        /// 权限业务对象。
        /// </summary>
        [DataMember]
        public string AuthBusObId
        {
            get
            {
                return _authBusObId;
            }
            set
            {
                _authBusObId = value;
            }
        }

        /// <summary>
        /// 产生权限的VOUC操作。
        /// </summary>
        [DataMember]
        public string AuthFunctionId
        {
            get
            {
                return _authFunctionId;
            }
            set
            {
                _authFunctionId = value;
            }
        }

        /// <summary>
        /// 权限分类代码。
        /// </summary>
        [DataMember]
        public string AuthClassCode
        {
            get
            {
                return _authClassCode;
            }
            set
            {
                _authClassCode = value;
            }
        }

        /// <summary>
        /// 是否有效。
        /// </summary>
        [DataMember]
        public bool Valid
        {
            get
            {
                return _valid;
            }
            set
            {
                _valid = value;
            }
        }
        /// <summary>
        /// 对应属性值为null是否认为是有权限的值。
        /// </summary>
        [DataMember]
        public bool NullIsAuthed
        {
            get
            {
                return _nullIsAuthed;
            }
            set
            {
                _nullIsAuthed = value;
            }
        }

        /// <summary>
        /// 控制？的值。
        /// </summary>
        [DataMember]
        public string ControlSub
        {
            set { _controlSub = value; }
            get { return _controlSub; }
        }

        #region IXmlFormatter 成员
        /// <summary>
        /// Set by RowAuthInfoCollection.Insert and cleared by its Remove. In this class it is read
        /// only by the SecDevProjectNo getter, as the fallback source of the project number.
        /// </summary>
        private IXmlFormatter _owner = null;
        /// <summary>
        /// The IXmlFormatter members are explicit implementations, so they can be reached only
        /// through an IXmlFormatter cast, as this class and SecDevUtil do.
        /// </summary>
        IXmlFormatter IXmlFormatter.Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }

        /// <summary>
        /// SecDevUtil assigns this before serializing or deserializing. Nothing in this class reads
        /// it.
        /// </summary>
        private string _xpath = "";
        /// <summary>
        /// XPath的值。
        /// </summary>
        [DataMember]
        string IXmlFormatter.XPath
        {
            get
            {
                return _xpath;
            }
            set
            {
                _xpath = value;
            }
        }

        /// <summary>
        /// The constructor gives each instance its own empty list. SecDevUtil then replaces it with
        /// the owner's list, so several objects can end up sharing one list instance.
        /// </summary>
        private List<SecDevItem> _secDevItems;
        /// <summary>
        /// SecDevItem的值。
        /// </summary>
        [DataMember]
        List<SecDevItem> IXmlFormatter.SecDevItems
        {
            get
            {
                return _secDevItems;
            }
            set
            {
                _secDevItems = value;
            }
        }

        /// <summary>
        /// An empty or whitespace value here means "inherit from Owner" rather than "no project
        /// number".
        /// </summary>
        private string _secDevProjectNo = "";
        /// <summary>
        /// 二开工程号。
        /// </summary>
        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // The fallback can pass through several owners, because the owner's getter may
                // fall back in turn. For example, own "" with owner "P1" returns "P1", while own
                // "P2" returns "P2" whatever the owner holds.
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    // With no owner, a blank value comes back as "" and never as null.
                    if (((IXmlFormatter)this).Owner != null)
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    else
                        return "";
                }
                else
                    return _secDevProjectNo;
            }
            set
            {
                _secDevProjectNo = value;
            }
        }

        /// <summary>
        /// Defaults to true. SecDevUtil overwrites it with the owner's value on each serialize or
        /// deserialize.
        /// </summary>
        private bool _includeSecDevInfo = true;
        /// <summary>
        /// 是否需要将拥有者二开工程号的信息序列化。
        /// </summary>
        [DataMember]
        bool IXmlFormatter.IncludeSecDevInfo
        {
            get
            {
                return _includeSecDevInfo;
            }
            set
            {
                _includeSecDevInfo = value;
            }
        }

        #endregion

        /// <summary>
        /// 构造函数。
        /// </summary>
        public RowAuthInfo()
            : this("", "", "", "", "", "", true)
        {}

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="property">属性名。</param>
        /// <param name="authBusObId">权限业务对象。</param>
        /// <param name="authClassCode">权限分类代码。</param>
        /// <param name="authFunctionId">产生权限的VOUC操作。</param>
        /// <param name="valid">是否有效。</param>
        public RowAuthInfo(string property, string authBusObId, string authClassCode,
            string authFunctionId, bool valid)
            : this("", "", property, authBusObId, authClassCode, authFunctionId, valid)
        {}

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="rowAuthID">RowAuthInfo的ID。</param>
        /// <param name="property">属性名。</param>
        /// <param name="authBusObId">权限业务对象。</param>
        /// <param name="authClassCode">权限分类代码。</param>
        /// <param name="authFunctionId">产生权限的VOUC操作。</param>
        /// <param name="valid">是否有效。</param>
        /// <param name="entityAlias">实体的别名。</param>
        public RowAuthInfo(string rowAuthID, string entityAlias, string property, string authBusObId, string authClassCode,
            string authFunctionId, bool valid)
        {
            // The list is created before the property setters run, so a freshly built object never
            // has a null SecDevItems.
            _secDevItems = new List<SecDevItem>();
            RowAuthID = rowAuthID;
            EntityAlias = entityAlias;
            PropertyName = property;
            AuthBusObId = authBusObId;
            AuthClassCode = authClassCode;
            AuthFunctionId = authFunctionId;
            Valid = valid;
            // Sets the fields directly. These two values have no constructor parameter, so any
            // constructor call resets them.
            _nullIsAuthed = false;
            _controlSub = "";
        }

        #region IXmlFormatter 成员

        /// <summary>
        /// 从XML字符串初始化。
        /// </summary>
        /// <param name="xml">XML字符串。</param>
        public void Deserialize(string xml)
        {
            // XDocument.Parse throws on malformed XML. Only the root element is handed on.
            XDocument doc = XDocument.Parse(xml);
            Deserialize(doc.Root);
        }

        /// <summary>
        /// 从XML节点生成一个对象并初始化。
        /// </summary>
        /// <param name="node">XML节点。</param>
        public void Deserialize(XElement node)
        {
            // Each attribute is optional. A missing attribute leaves the current value untouched,
            // so deserializing into an existing object merges into it instead of resetting it.
            if (node.Attribute("rowAuthID") != null)
                RowAuthID = node.Attribute("rowAuthID").Value;
            if (node.Attribute("entityAlias") != null)
                EntityAlias = node.Attribute("entityAlias").Value;
            if (node.Attribute("propertyName") != null)
                PropertyName = node.Attribute("propertyName").Value;
            if (node.Attribute("authBusObId") != null)
                AuthBusObId = node.Attribute("authBusObId").Value;
            if (node.Attribute("authFunctionId") != null)
                AuthFunctionId = node.Attribute("authFunctionId").Value;
            if (node.Attribute("authClassCode") != null)
                AuthClassCode = node.Attribute("authClassCode").Value;
            // Convert.ToBoolean accepts "True" or "False" in any letter case, which covers what
            // bool.ToString writes in Serialize. Any other text throws a FormatException.
            if (node.Attribute("valid") != null)
                Valid = Convert.ToBoolean(node.Attribute("valid").Value);
            if (node.Attribute("nullIsAuthed") != null)
                _nullIsAuthed = Convert.ToBoolean(node.Attribute("nullIsAuthed").Value);
            if (node.Attribute("controlSub") != null)
                _controlSub = node.Attribute("controlSub").Value;
        }

        /// <summary>
        /// 将对象数据序列化为XML片段字符串。
        /// </summary>
        /// <returns>XML片段字符串。</returns>
        public string Serialize()
        {
            //<RowAuthInfo rowAuthID="{0}" entityAlias="{1}" propertyName="{2}" authBusObId="{3}" authClassCode="{4}" authFunctionId="{5}" valid="{6}" nullIsAuthed="{7}" controlSub="{8}"/>
            return string.Format(
@"<RowAuthInfo rowAuthID=""{0}"" entityAlias=""{1}"" propertyName=""{2}"" authBusObId=""{3}"" authClassCode=""{4}"" authFunctionId=""{5}"" valid=""{6}"" nullIsAuthed=""{7}"" controlSub=""{8}"" />",
RowAuthID,
XmlEncodingUtil.Encode(EntityAlias),
XmlEncodingUtil.Encode(PropertyName),
XmlEncodingUtil.Encode(AuthBusObId),
XmlEncodingUtil.Encode(AuthClassCode),
XmlEncodingUtil.Encode(AuthFunctionId),
Valid.ToString(),
NullIsAuthed.ToString(),
XmlEncodingUtil.Encode(ControlSub));
        }

        #endregion
        /// <summary>
        /// 拷贝自身对象到另外一个对象。
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Only the nine data values are copied. The clone has no Owner, an empty XPath and
            // project number, IncludeSecDevInfo true and its own new empty SecDevItems list.
            RowAuthInfo newObj = new RowAuthInfo(RowAuthID, EntityAlias, PropertyName, AuthBusObId, AuthClassCode, AuthFunctionId, Valid);
            newObj.NullIsAuthed = NullIsAuthed;
            newObj.ControlSub = ControlSub;
            return newObj;
        }
    }
}
