/*
 * Describes one sort key, made of a data source alias, a property name and a direction from
 * SortValueEnum, and round-trips it through a Sort XML element with a combined property attribute
 * and a value attribute. Like the other element types, it also carries IXmlFormatter state: owner,
 * XPath, secondary-development items, project number and an include flag. SortItemCollection
 * stores items for one owner. Its object-typed overrides cast and forward to the typed Add,
 * AddRange, Insert and InsertRange, and only Insert and InsertRange link each non-null item to the
 * owner and may stamp a project number before the base list stores it.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>指排序项</summary>
    [DataContract]
    [KnownType(typeof(List<SecDevItem>))]
    [KnownType(typeof(SortValueEnum))]
    public class SortItem : IXmlFormatter
    {
        /// <summary>
        /// Both name fields are passed by reference to AssembliedNameUtil.ParseName during
        /// deserialization.
        /// </summary>
        private string _dataSourceAlias;
        private string _propertyName;
        /// <summary>
        /// Defaults to Asc when the item is built through the parameterless constructor.
        /// </summary>
        private SortValueEnum _value;

        private string _xpath = "";

        /// <summary>
        /// These initializers run for every constructor, so the defaults hold even though the
        /// constructors set only the alias, property and direction.
        /// </summary>
        private List<SecDevItem> _secDevItems = new List<SecDevItem>();

        private string _secDevProjectNo = "";

        private bool _includeSecDevInfo = true;

        /// <summary>
        /// Assigned by SortItemCollection when the item is inserted; null until then.
        /// </summary>
        private IXmlFormatter _owner;

        #region 成员变量
        /// <summary>数据源别名</summary>
        /// <remarks>这个值是冗余属性</remarks>
        [DataMember]
        public string DataSourceAlias
        {
            get { return _dataSourceAlias; }
            set { _dataSourceAlias = value; }
        }
        /// <summary>数据源属性名称</summary>
        [DataMember]
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }
        /// <summary>排序方式枚举值</summary>
        [DataMember]
        public SortValueEnum Value
        {
            get { return this._value; }
            set { this._value = value; }
        }
        #endregion

        IXmlFormatter IXmlFormatter.Owner //排序项父元素
        {
            get { return _owner; }
            set { _owner = value; }
        }

        [DataMember]
        string IXmlFormatter.XPath
        {
            get { return this._xpath; }
            set { this._xpath = value; }
        }

        [DataMember]
        List<SecDevItem> IXmlFormatter.SecDevItems
        {
            get { return _secDevItems; }
            set { _secDevItems = value; }
        }

        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // An own number that is null, empty or whitespace defers to the owner. For
                // example, with an owner reporting "P2" the item returns "P2", and without an
                // owner it returns "".
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    if (((IXmlFormatter)this).Owner != null)
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    else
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

        #region 构造函数
        /// <summary>使用空参构造排序项实例</summary>
        public SortItem() : this("", "", SortValueEnum.Asc) { }

        /// <summary>使用指定的参数构造排序项实例</summary>
        /// <param name="dataSourceAlias"></param>
        /// <param name="propertyName"></param>
        /// <param name="value">排序方式</param>
        public SortItem(string dataSourceAlias, string propertyName, SortValueEnum value)
        {
            DataSourceAlias = dataSourceAlias;
            PropertyName = propertyName;
            Value = value;
        }
        #endregion

        #region 序列化和反序列化
        /// <summary>反序列化</summary>
        /// <param name="xml">需要反序列化的字符串</param>
        public void Deserialize(string xml)
        {
            //利用字符串来构造XElement对象
            XDocument doc = XDocument.Parse(xml);

            //执行具体的XElement反序列化
            Deserialize(doc.Root);
        }

        /// <summary>序列化(反序列化的补逆过程 )</summary>
        /// <param name="node">上下文环境的xml节点</param>
        public void Deserialize(XElement node)
        {
            // Each attribute is optional, and a missing one leaves the matching value as it was.
            if (node.Attribute("property") != null)
                AssembliedNameUtil.ParseName(node.Attribute("property").Value, ref _dataSourceAlias, ref _propertyName);
            // Parsed by enum name with case ignored, so a lower-case name still matches; an
            // unknown name throws ArgumentException.
            if (node.Attribute("value") != null)
                Value = (SortValueEnum)Enum.Parse(typeof(SortValueEnum), node.Attribute("value").Value, true);
        }

        /// <summary>序列化为xml</summary>
        /// <returns>xml字符串</returns>
        public string Serialize()
        {
            // Value is formatted as its enum name, the same form the value attribute parser
            // accepts.
            return string.Format("<Sort property=\"{0}\" value=\"{1}\"/>", AssembliedNameUtil.AssemblyName(DataSourceAlias, PropertyName), Value);
        }
        #endregion
    }


    /// <summary>排序项类集合</summary>
    [KnownType(typeof(SortItem))]
    public class SortItemCollection : VBArrayList
    {
        /// <summary>父元素</summary>
        private IXmlFormatter _owner;

        /// <summary>构造实例</summary>
        /// <param name="owner">排序项集合实例父元素</param>
        public SortItemCollection(IXmlFormatter owner) { _owner = owner; }

        /// <summary>添加排序项对象实例</summary>
        public override void Add(object item)
        {
            // Items of another type fail the cast with InvalidCastException, while a null is
            // forwarded and stored without owner handling.
            Add((SortItem)item, "");
        }

        /// <summary>批量添加SortItem对象</summary>
        /// <param name="items"></param>
        public override void AddRange(object[] items)
        {
            // All elements are cast before any is added, so one bad element leaves the collection
            // unchanged.
            AddRange(Array.ConvertAll(items, i => (SortItem)i), "");
        }

        /// <summary>在集合指定索引位置插入排序项实例</summary>
        public override void Insert(int index, object item)
        {
            Insert(index, (SortItem)item, "");
        }

        /// <summary>
        /// Forwards to the typed InsertRange with an empty project number.
        /// </summary>
        public override void InertRange(int index, object[] items)
        {
            InsertRange(index, Array.ConvertAll(items, i => (SortItem)i), "");
        }

        #region 实现安全开发专用的函数
        /// <summary>添加对象实例</summary>
        public void Add(SortItem item, string curProjectNo)
        {
            // Add and AddRange insert at Count, so they share Insert's owner and project-number
            // handling.
            Insert(Count, item, curProjectNo);
        }

        /// <summary>批量添加SortItem对象</summary>
        /// <param name="items"></param>
        public void AddRange(SortItem[] items, string curProjectNo)
        {
            InsertRange(Count, items, curProjectNo);
        }

        /// <summary>在集合指定索引位置插入对象实例</summary>
        public void Insert(int index, SortItem item, string curProjectNo)
        {
            // The owner is set first because the project-number getter falls back to it.
            if (item != null)
            {
                ((IXmlFormatter)item).Owner = _owner;
                // With a non-null curProjectNo, the number is written to the item only when
                // SecDevUtil.BeSameProjectNo returns false. A null skips this step.
                if (curProjectNo != null && !SecDevUtil.BeSameProjectNo(_owner, curProjectNo))
                    ((IXmlFormatter)item).SecDevProjectNo = curProjectNo;
            }
            base.Insert(index, item);
        }

        /// <summary>
        /// Links every non-null element, then hands the whole array to a single base insert at
        /// index, so relative order is kept. Null elements are inserted unlinked, and a null array
        /// throws in the foreach.
        /// </summary>
        public void InsertRange(int index, SortItem[] items, string curProjectNo)
        {
            foreach (SortItem item in items)
            {
                if (item != null)
                {
                    ((IXmlFormatter)item).Owner = _owner;
                    if (curProjectNo != null && !SecDevUtil.BeSameProjectNo(_owner, curProjectNo))
                        ((IXmlFormatter)item).SecDevProjectNo = curProjectNo;
                }
            }
            // Array covariance lets the SortItem[] be passed as IEnumerable<object> without
            // converting it.
            base.InsertRange(index, (IEnumerable<object>)items);
        }
        #endregion
    }
}
