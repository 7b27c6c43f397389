/*
 * Describes one grouping field, addressed by a data source alias plus a property name, and
 * converts it to and from a Group XML element whose property attribute holds both parts combined
 * by AssembliedNameUtil. Each item also carries IXmlFormatter state: an owner, an XPath,
 * secondary-development items, a project number and an include flag. GroupItemCollection holds the
 * items for one owner. Its object-typed overrides cast and forward to the typed methods, and only
 * Insert and InsertRange link each non-null item to that owner and may stamp a project number
 * before storing it. An item's project number falls back to its owner's, so the owner link matters
 * before that value is read.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// Both constructors set the same defaults, so every string starts non-null and the
    /// secondary-development list starts empty rather than null.
    /// </summary>
    [DataContract]
    [KnownType(typeof(List<SecDevItem>))]
    public class GroupItem : IXmlFormatter
    {
        /// <summary>
        /// Deserialize passes this field by reference to AssembliedNameUtil.ParseName, together
        /// with _propertyName.
        /// </summary>
        private string _dataSourceAAlias;
        private string _propertyName;

        private string _xpath;

        private List<SecDevItem> _secDevItems;

        /// <summary>
        /// Starts blank so that the SecDevProjectNo getter defers to the owner.
        /// </summary>
        private string _secDevProjectNo;

        private bool _includeSecDevInfo;

        /// <summary>
        /// Set by GroupItemCollection on insertion; it stays null for an item that was never added
        /// to a collection.
        /// </summary>
        private IXmlFormatter _owner;

        [DataMember]
        public string DataSourceAlias
        {
            get { return _dataSourceAAlias; }
            set { _dataSourceAAlias = value; }
        }

        [DataMember]
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        IXmlFormatter IXmlFormatter.Owner //表达式父元素
        {
            get { return _owner; }
            set { _owner = value; }
        }

        [DataMember]
        string IXmlFormatter.XPath
        {
            get { return this._xpath; }
            set { _xpath = value; }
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
                // A null, empty or whitespace-only own value means inherit. For example, an item
                // with no number whose owner reports "P1" returns "P1", and one with no owner
                // returns "".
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
        /// <summary>使用空参构造分组项实例</summary>
        public GroupItem()
        {
            _includeSecDevInfo = true;
            _secDevItems = new List<SecDevItem>();
            _secDevProjectNo = "";
            _xpath = "";
            DataSourceAlias = "";
            PropertyName = "";
        }
        /// <summary>使用指定的参数构造分组项实例</summary>
        public GroupItem(string dataSourceAAlias, string propertyName)
        {
            _includeSecDevInfo = true;
            _secDevItems = new List<SecDevItem>();
            _secDevProjectNo = "";
            _xpath = "";
            DataSourceAlias = dataSourceAAlias;
            PropertyName = propertyName;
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
            // A missing property attribute leaves the alias and property name as they were rather
            // than clearing them.
            if (node.Attribute("property") != null)
                AssembliedNameUtil.ParseName(node.Attribute("property").Value, ref _dataSourceAAlias, ref _propertyName);
        }
        /// <summary>序列化为xml</summary>
        /// <returns>xml字符串</returns>
        public string Serialize()
        {
            // Only the combined property name is written; the XPath and secondary-development
            // fields are not part of this element.
            return string.Format(" <Group property=\"{0}\"/>", AssembliedNameUtil.AssemblyName(DataSourceAlias, PropertyName));
        }
        #endregion
    }

    /// <summary>分组字段集合</summary>
    [KnownType(typeof(GroupItem))]
    public class GroupItemCollection : VBArrayList
    {
        /// <summary>父元素</summary>
        private IXmlFormatter _owner;

        /// <summary>构造实例</summary>
        /// <param name="owner">表达式父元素</param>
        public GroupItemCollection(IXmlFormatter owner) { _owner = owner; }

        /// <summary>添加分组项对象实例</summary>
        public override void Add(object item)
        {
            // An argument of another type fails the cast with InvalidCastException, while a null
            // passes through. An empty string is passed as the current project number.
            Add((GroupItem)item, "");
        }

        /// <summary>批量添加GroupItem对象</summary>
        /// <param name="items"></param>
        public override void AddRange(object[] items)
        {
            // Every element is cast first, so one wrong-typed element throws before anything is
            // added.
            AddRange(Array.ConvertAll(items, i => (GroupItem)i), "");
        }

        /// <summary>在集合指定索引位置插入分组项实例</summary>
        public override void Insert(int index, object item)
        {
            Insert(index, (GroupItem)item, "");
        }

        /// <summary>
        /// Forwards to the typed InsertRange with an empty project number.
        /// </summary>
        public override void InertRange(int index, object[] items)
        {
            InsertRange(index, Array.ConvertAll(items, i => (GroupItem)i), "");
        }

        #region 实现安全开发专用的函数
        /// <summary>添加分组项对象实例</summary>
        public void Add(GroupItem item, string curProjectNo)
        {
            // Adding means inserting at Count, so Add gets the same owner and project-number
            // handling as Insert.
            Insert(Count, item, curProjectNo);
        }

        /// <summary>批量添加GroupItem对象</summary>
        /// <param name="items"></param>
        public void AddRange(GroupItem[] items, string curProjectNo)
        {
            InsertRange(Count, items, curProjectNo);
        }

        /// <summary>在集合指定索引位置插入分组项实例</summary>
        public void Insert(int index, GroupItem item, string curProjectNo)
        {
            // The owner is assigned before any project number, so the item's fallback lookup
            // resolves through this collection's owner.
            if (item != null)
            {
                ((IXmlFormatter)item).Owner = _owner;
                // A null curProjectNo leaves the item's own number untouched. Otherwise the number
                // is copied onto the item only when SecDevUtil.BeSameProjectNo returns false for
                // the owner and that number.
                if (curProjectNo != null && !SecDevUtil.BeSameProjectNo(_owner, curProjectNo))
                    ((IXmlFormatter)item).SecDevProjectNo = curProjectNo;
            }
            base.Insert(index, item);
        }

        /// <summary>
        /// Applies the same linking as Insert to each element, then inserts the whole array at
        /// index in a single base call, which keeps its order. A null array throws in the foreach.
        /// </summary>
        public void InsertRange(int index, GroupItem[] items, string curProjectNo)
        {
            foreach (GroupItem item in items)
            {
                // Null elements skip owner and project-number handling but are still passed to the
                // base insert.
                if (item != null)
                {
                    ((IXmlFormatter)item).Owner = _owner;
                    if (curProjectNo != null && !SecDevUtil.BeSameProjectNo(_owner, curProjectNo))
                        ((IXmlFormatter)item).SecDevProjectNo = curProjectNo;
                }
            }

            // Reference-array covariance lets the GroupItem[] be passed as IEnumerable<object>
            // without converting it.
            base.InsertRange(index, (IEnumerable<object>)items);
        }
        #endregion
    }
}
