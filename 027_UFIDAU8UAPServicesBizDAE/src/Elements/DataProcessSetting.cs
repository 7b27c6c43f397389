/*
 * Base type for a named data-processing step that can be attached to one Function and take part in
 * secondary-development XML handling. Its Function link is read-only from outside and is set or
 * cleared by DataProcessSettingCollection through the protected internal field. The IXmlFormatter
 * members keep an owner, an XPath, an item list and a project number, and a blank project number
 * falls back to the owner's. The serialization methods here do nothing and Serialize returns null,
 * so a setting type that must be written to XML overrides them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    [KnownType(typeof(List<SecDevItem>))]
    public class DataProcessSetting : IXmlFormatter
    {
        #region 成员

        protected string _name;
        protected string _description;
        protected string _processorName;
        /// <summary>
        /// Null while the setting is in no collection; DataProcessSettingCollection.Insert refuses
        /// a setting whose link is already set, so it cannot be inserted again until removed.
        /// </summary>
        protected internal Function _function;

        #endregion

        #region 属性
        [DataMember]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        [DataMember]
        public virtual string ProcessorName
        {
            get { return _processorName; }
            set { _processorName = value; }
        }
        [DataMember]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public Function Function
        {
            get { return _function; }
        }

        #endregion

        #region IXmlFormatter
        /// <summary>
        /// Separate from Function: this owner serves only the project-number fallback.
        /// </summary>
        IXmlFormatter _owner;
        IXmlFormatter IXmlFormatter.Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        string _xpath;
        [DataMember]
        string IXmlFormatter.XPath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }
        List<SecDevItem> _secDevItems;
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
        string _secDevProjectNo;
        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // Null or whitespace counts as unset; the owner's project number is used then, or
                // an empty string when there is no owner.
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    if (((IXmlFormatter)this).Owner != null)
                    {
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    }
                    return "";
                }
                else
                {
                    return _secDevProjectNo;
                }
            }
            set
            {
                _secDevProjectNo = value;
            }
        }
        bool _includeSecDevInfo;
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

        #region 构造

        public DataProcessSetting()
        {
            _includeSecDevInfo = true;
            _secDevItems = new List<SecDevItem>();
            _secDevProjectNo = "";
            _xpath = "";
            this.Name = "";
            this.Description = "";
            this._function = null;
        }

        #endregion

        #region 序列化和反序列化

        public virtual void Deserialize(string xml)
        {
           
        }
        public virtual void Deserialize(XElement node)
        {
           
        }
        public virtual string Serialize()
        {
            return null;
        }

        #endregion
    }
}
