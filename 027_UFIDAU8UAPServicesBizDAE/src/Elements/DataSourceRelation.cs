/*
 * Describes a join between two data sources: a property of one aliased source linked to a property
 * of another. Deserialize reads the four names from attributes of a Relation element and hands any
 * CustomSetting child to the RelationCustomSetting instance. Serialize writes a self-closing
 * Relation element unless that setting is enabled, in which case the setting's XML becomes the
 * element's body. ToString joins the four names, and GetHashCode hashes that text
 * case-insensitively. Like the other elements, it carries IXmlFormatter secondary-development
 * state whose project number falls back to the owner.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Xml.Linq;


namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 数据源关联关系实体类
    /// </summary>
    [DataContract]
    [KnownType(typeof(RelationCustomSetting))]
    [KnownType(typeof(List<SecDevItem>))]
    public class DataSourceRelation : IXmlFormatter
    {
        #region 属性
        /// <summary>
        /// 数据源别名
        /// </summary>
        private string _dataSourceAlias;
        [DataMember]
        public string DataSourceAlias
        {
            get { return _dataSourceAlias; }
            set { _dataSourceAlias = value; }
        }
        /// <summary>
        /// 被关联的属性
        /// </summary>
        private string _propertyName;
        [DataMember]
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        /// <summary>
        /// 引用数据源别名
        /// </summary>
        private string _referenceDataSourceAlias;
        [DataMember]
        public string ReferenceDataSourceAlias
        {
            get { return _referenceDataSourceAlias; }
            set { _referenceDataSourceAlias = value; }
        }

        /// <summary>
        /// 被引用的属性
        /// </summary>
        private string _referencePropertyName;
        [DataMember]
        public string ReferencePropertyName
        {
            get { return _referencePropertyName; }
            set { _referencePropertyName = value; }
        }

        /// <summary>
        /// 自定义设置内容
        /// </summary>
        private RelationCustomSetting _customSetting;
        [DataMember]
        public RelationCustomSetting CustomSetting
        {
            // CustomSetting is read-only to callers; the constructor always creates it disabled, and
            // Deserialize fills the same instance in place.
            get { return _customSetting; }
            private set { _customSetting = value; }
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
        public DataSourceRelation()
            : this("", "", "", "")
        {
            
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dataSourceAlias">数据源别名</param>
        /// <param name="propertyName">被关联的属性名</param>
        /// <param name="referenceDataSourceAlias">被关联的数据源名</param>
        /// <param name="referencePropertyName">被关联的属性名</param>
        public DataSourceRelation(string dataSourceAlias, string propertyName, string referenceDataSourceAlias,
            string referencePropertyName)
        {
            this._includeSecDevInfo = true;
            this._secDevItems = new List<SecDevItem>();
            this._secDevProjectNo = "";
            this._xpath = "";

            this.DataSourceAlias = dataSourceAlias;
            this.PropertyName = propertyName;
            this.ReferenceDataSourceAlias = referenceDataSourceAlias;
            this.ReferencePropertyName = referencePropertyName;
            // The setting is created here and its setter is private, so CustomSetting is non-null
            // after construction. It starts disabled so that Serialize writes the short
            // self-closing form.
            this._customSetting = new RelationCustomSetting();
            this._customSetting.Enable = false;
        }
        #endregion

        #region deserialize/serialize
        /// <summary>
        /// 把XML存储的实体反序列化为实体
        /// </summary>
        /// <param name="xml">序列化内容</param>
        public void Deserialize(string xml)
        {
            var root = XDocument.Parse(xml);
            Deserialize(root.Root);
        }

        public void Deserialize(XElement node)
        {
            // Attribute names are spelled refrenceDataSource and refrenceProperty, matching
            // Serialize. A present attribute overwrites its value and an absent one leaves the
            // existing value.
            if (node.Attribute("dataSource") != null)
            {
                this.DataSourceAlias = node.Attribute("dataSource").Value;
            }

            if (node.Attribute("property") != null)
            {
                this.PropertyName = node.Attribute("property").Value;
            }

            if (node.Attribute("refrenceDataSource") != null)
            {
                this.ReferenceDataSourceAlias = node.Attribute("refrenceDataSource").Value;
            }

            if (node.Attribute("refrenceProperty") != null)
            {
                this.ReferencePropertyName = node.Attribute("refrenceProperty").Value;
            }

            #region  读取CustomSetting

            // Each child named CustomSetting is passed in document order to the same instance;
            // other children are ignored.
            foreach (var subElement in node.Elements())
            {
                if (subElement.Name == "CustomSetting" && subElement != null)
                {
                    this.CustomSetting.Deserialize(subElement);
                }
            }

            #endregion
        }

        /// <summary>
        /// 业务实体序列化为XML实体
        /// </summary>
        public string Serialize()
        {
            // The element is left open here so that the ending can depend on whether the custom
            // setting is enabled.
            string xml = string.Format("<Relation dataSource=\"{0}\" property=\"{1}\" refrenceDataSource=\"{2}\" refrenceProperty=\"{3}\"",
                this.DataSourceAlias, this.PropertyName, this.ReferenceDataSourceAlias,
                this.ReferencePropertyName);
            
            // When disabled the result is, for example, <Relation dataSource="A" property="p"
            // refrenceDataSource="B" refrenceProperty="q"/> followed by CRLF. When enabled, the
            // setting's XML sits between > and </Relation>.
            if (!this.CustomSetting.Enable)
            {
                xml += "/>\r\n";
            }
            else
            {
                xml += string.Format(">{0}</Relation>\r\n", this.CustomSetting.Serialize());
            }

            return xml;
        }

        #endregion

        public override int GetHashCode()
        {
            // Lower-casing and trimming makes relations that differ only in letter case hash
            // alike; A, p, B, q hashes the text
            // datasource=aproperty=prefrencedatasource=brefrenceproperty=q.
            var s = this.ToString().ToLower().Trim();
            return s.GetHashCode();
        }

        public override string ToString()
        {
            // The custom setting is not part of this text, so it does not affect the hash.
            return string.Format("dataSource={0}property={1}refrenceDataSource={2}refrenceProperty={3}", this.DataSourceAlias, this.PropertyName, this.ReferenceDataSourceAlias, this.ReferencePropertyName
                );
        }
    }

}
