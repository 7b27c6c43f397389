/*
 * Abstract base for references to a data source within a query, identified by an alias and a data
 * source id. Changes to Alias go through a cancelable AliasChanging event and are announced by
 * AliasChanged with the old value. It also carries the IXmlFormatter secondary-development state,
 * whose project number falls back to the owner when unset. The serialization members do nothing
 * here and Serialize returns null; ChildQueryRef and EntityRef override them.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 数据源的引用
    /// </summary>
    [DataContract]
    [KnownType(typeof(List<SecDevItem>))]
    public abstract class DataSourceRef : IXmlFormatter
    {
        #region 变量及属性
        /// <summary>
        /// 属性标签更改事件处理
        /// </summary>
        public event CancelEventHandler AliasChanging;
        /// <summary>
        /// 属性标签修改事件处理
        /// </summary>
        public event EventHandler AliasChanged;

        private string _alias;
        /// <summary>
        /// 别名
        /// </summary>
        [DataMember]
        public virtual string Alias
        {
            get { return _alias; }
            set
            {
                // Assigning the current value raises no events; the string comparison is ordinal.
                if (_alias == value)
                    return;

                if (AliasChanging != null)
                {
                    // Handlers see the proposed value and can veto it by setting Cancel; the alias
                    // then stays unchanged and AliasChanged is not raised.
                    var args = new PropertyChangingArgs(this, value);
                    AliasChanging(this, args);
                    if (args.Cancel)
                    {
                        return;
                    }
                }

                // The old value is kept so AliasChanged handlers can tell what the alias was;
                // renaming a to b passes a.
                string oldAlias = _alias;
                _alias = value;

                if (AliasChanged != null)
                {
                    PropertyChangedArgs args = new PropertyChangedArgs(this, oldAlias);
                    AliasChanged(this, args);
                }
            }
        }

        private string _dataSourceId;
        /// <summary>
        /// 数据源标识
        /// </summary>
        [DataMember]
        public virtual string DataSourceId
        {
            get { return _dataSourceId; }
            set 
            {
                this._dataSourceId = value;
            }
        }

        private string _xpath;
        private List<SecDevItem> _secDevItems;
        private string _secDevProjectNo;

        private bool _includeSecDevInfo;
        private IXmlFormatter _owner;
        

        IXmlFormatter IXmlFormatter.Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        [DataMember]
        string IXmlFormatter.XPath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }

        [DataMember]
        List<SecDevItem> IXmlFormatter.SecDevItems
        {
            get { return _secDevItems; }
            set { _secDevItems = value; }
        }

        //如果为""则依赖Owner提供的参数
        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get 
            {
                // A blank number means unset: the owner's number is used, or empty when there is
                // no owner.
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    if (((IXmlFormatter)this).Owner != null)
                    {
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    }
                    return "";
                }

                return _secDevProjectNo; 
            }
            set { _secDevProjectNo = value; }
        }

        [DataMember]
        bool IXmlFormatter.IncludeSecDevInfo
        {
            get { return _includeSecDevInfo; }
            set { _includeSecDevInfo = value; }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public DataSourceRef()
            : this("", "")
        {
        }

        /// <summary>
        /// 初始化构造函数
        /// </summary>
        /// <param name="alias">别名</param>
        /// <param name="dataSourceId">数据源标识</param>
        public DataSourceRef(string alias, string dataSourceId)
        {
            // Alias starts as null, so even an empty alias passes the equality check and is
            // stored. No handler can be attached during construction, so no events fire.
            this._includeSecDevInfo = true ;
            this._secDevItems = new List<SecDevItem>();
            this._secDevProjectNo = "";
            this._xpath = "";

            this.Alias = alias;
            this.DataSourceId = dataSourceId;
        }
        #endregion

        public virtual void Deserialize(string xml)
        {
        }
        public virtual void Deserialize(XElement node)
        {
        }
        /// <summary>
        /// A subclass that does not override this returns null instead of XML.
        /// </summary>
        public virtual string Serialize()
        {
            return null;
        }
    }

}
