/*
 * Models a named table with language-specific descriptions and a column collection, and converts
 * it to and from an XML element. The element's attributes carry the name and descriptions, and its
 * Column children carry the columns. Columns are serialized and loaded through SecDevUtil, with
 * this table as the parent formatter and GetColumnXPath as the path. That keeps
 * secondary-development columns apart from plain ones, and on load rebuilds them from the table's
 * SecDevItems. Subclasses change the element name, column type, column path and extra XML through
 * virtual hooks. The table raises add and remove events for columns and rejects renames that would
 * duplicate a column name.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 数据表，表可以是基础表，也可是查询结果表。虽然查询结果表继承
    /// 自Table表，但是多了SQL拼装脚本或存储过程名称等信息
    /// </summary>
    [DataContract]
    [KnownType(typeof(ColumnCollection))]
    [KnownType(typeof(List<SecDevItem>))]
    public class Table : IXmlFormatter
    {
        #region 定义成员变量
        /// <summary>表名</summary>
        private string _name;
        /// <summary>表描述,与语言无关的描述</summary>
        private string _description;
        /// <summary>表中文描述</summary>
        private string _descriptionCN;
        /// <summary>表中文(台湾地区)描述</summary>
        private string _descriptionTW;
        /// <summary>表英文描述</summary>
        private string _descriptionUS;
        /// <summary>表的字段集合</summary>
        private ColumnCollection _columns;
        /// <summary>XML路径</summary>
        private string _xpath = "";
        #endregion

        #region 定义事件
        /// <summary>当TableColumn增加后触发</summary>
        public event CollectionChangeEventHandler ColumnAdd;
        /// <summary>当TableColumn移除后触发</summary>
        public event CollectionChangeEventHandler ColumnRemove;
        #endregion

        #region IXmlFormatter Members
        #region 实现IXmlFormatter是接口
        /// <summary>表名</summary>
        [DataMember]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>表描述,与语言无关的描述</summary>
        [DataMember]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        /// <summary>表中文描述</summary>
        [DataMember]
        public string DescriptionCN
        {
            // When no Chinese description is set, a non-empty language-neutral Description is
            // returned instead: Description "Orders" with DescriptionCN null reads as "Orders".
            // Serialize therefore writes that fallback into the descriptionCN attribute.
            get
            {
                //处理没有描述时，取缺省的描述信息
                if (_descriptionCN == null || _descriptionCN == "")
                {
                    if (_description != "")
                        return _description;
                }
                return _descriptionCN;
            }
            set { _descriptionCN = value; }
        }
        /// <summary>表中文(台湾地区)描述</summary>
        [DataMember]
        public string DescriptionTW
        {
            get { return _descriptionTW; }
            set { _descriptionTW = value; }
        }
        /// <summary>表英文描述</summary>
        [DataMember]
        public string DescriptionUS
        {
            get { return _descriptionUS; }
            set { _descriptionUS = value; }
        }
        /// <summary>表的字段集合</summary>
        [DataMember]
        public ColumnCollection Columns
        {
            // Read-only; the collection is created once in the constructor with this table as its
            // parent and is never replaced.
            get { return _columns; }
        }
        IXmlFormatter IXmlFormatter.Owner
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
                // A null, empty or whitespace-only own value means inherit from the owner, or ""
                // when there is no owner.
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
        #endregion

        #region 实现
        /// <summary>
        /// Reset to a new empty list at the start of every Serialize call.
        /// </summary>
        private List<SecDevItem> _secDevItems = new List<SecDevItem>();

        private string _secDevProjectNo = "";

        /// <summary>
        /// Serialize checks this to decide whether columns flagged as secondary development are
        /// written.
        /// </summary>
        private bool _includeSecDevInfo = true;
        /// <summary>父XML节点信息</summary>
        private IXmlFormatter _owner;
        #endregion
        #endregion

        #region 构造函数
        /// <summary>使用默认名称和描述构造Table实例</summary>
        public Table() : this("", "") { }

        /// <summary> 使用指定的名称和描述构造一个Table实例</summary>
        /// <param name="name">表名称</param>
        /// <param name="description">表描述</param>
        public Table(string name, string description)
        {
            // The column collection is created last and receives this table as its parent.
            Name = name;
            Description = description;
            _columns = new ColumnCollection(this);
        }
        #endregion

        /// <summary>
        /// 创建新的字段对象，在Deserialize(XElement node)中被调用
        /// </summary>
        /// <returns></returns>
        protected virtual TableColumn GetNewColumn()
        {
            // Subclasses override this to choose the column class that both loading passes create.
            return new TableColumn();
        }

        #region 序列化和反序列化
        /// <summary> 反序列化</summary>
        /// <param name="xml">需要反序列化的字符串</param>
        public virtual void Deserialize(string xml)
        {
            //利用字符串来构造XElement对象
            XDocument doc = XDocument.Parse(xml);

            //执行具体的XElement反序列化
            Deserialize(doc.Root);
        }
        /// <summary>序列化(反序列化的补逆过程 )</summary>
        /// <param name="node">上下文环境的xml节点</param>
        public virtual void Deserialize(XElement node)
        {
            //获取成员变量Name
            if (node.Attribute("name") != null)
                Name = node.Attribute("name").Value;
            //获取成员变量Description
            if (node.Attribute("description") != null)
                Description = node.Attribute("description").Value;
            //获取成员变量DescriptionCN
            if (node.Attribute("descriptionCN") != null)
                DescriptionCN = node.Attribute("descriptionCN").Value;
            //获取成员变量DescriptionTW
            if (node.Attribute("descriptionTW") != null)
                DescriptionTW = node.Attribute("descriptionTW").Value;
            //获取成员变量DescriptionUS
            if (node.Attribute("descriptionUS") != null)
                DescriptionUS = node.Attribute("descriptionUS").Value;

            // Typed as IXmlFormatter so that calls go through the interface. A subclass that
            // re-implements the interface supplies its own SecDevItems and related values here.
            IXmlFormatter curformater = this;

            // Only children named Column are read, and other child elements are ignored. Loaded
            // columns are appended without clearing Columns first.
            foreach (XElement eColumn in node.Elements())
            {
                if (eColumn != null && eColumn.Name == "Column")
                {
                    TableColumn column = GetNewColumn();
                    IXmlFormatter columnformater = column;
                    // Each column is loaded with this table as its parent formatter and the column
                    // XPath as its path, then added with the plain Add.
                    SecDevUtil.Deserialize(columnformater, curformater, GetColumnXPath(), eColumn);
                    Columns.Add(column);
                }
            }

            //查找TableColumn安全任务项
            SecDevItem[] items = SecDevUtil.FindByXPath(curformater.SecDevItems, GetColumnXPath());
            // Second pass: each secondary-development item whose path matches the column XPath
            // becomes an extra column. The column is built from the item's stored XML and added
            // with that item's project number.
            foreach (SecDevItem item in items)//循环构造TableColumn对象
            {
                TableColumn column = GetNewColumn();
                IXmlFormatter columnformater = column;
                SecDevUtil.Deserialize(columnformater, curformater, GetColumnXPath(), item.ContentXml);
                Columns.Add(column, item.ProjectNo);
            }
        }
        /// <summary>序列化为xml</summary>
        /// <returns>xml字符串</returns>
        public virtual string Serialize()
        {
            //循环序列化Column
            string columnsXml = "";
            //清空安全开发任务项
            _secDevItems = new List<SecDevItem>();
            // Columns are serialized in collection order through SecDevUtil, which reports by
            // reference whether each one is a secondary-development column.
            IXmlFormatter curformatter = this;
            foreach (TableColumn column in Columns)
            {
                IXmlFormatter subformatter = column;
                bool isSecDev = false;
                string xml = SecDevUtil.Serialize(subformatter, curformatter, GetColumnXPath(), ref isSecDev);
                // Plain columns are always written, and flagged ones only when IncludeSecDevInfo
                // is true on this formatter.
                if ((isSecDev && curformatter.IncludeSecDevInfo) || !isSecDev)
                    columnsXml += xml;
            }
            //序列化其他属性和子节点
            string propertyXml = "";
            string childNodeXml = "";
            // The base version sets both strings to empty; overrides can add attribute text and
            // trailing child elements.
            SerializeOther(ref propertyXml, ref childNodeXml);
            //得到Table节点字符串            
            string pattern = "<{0} name=\"{1}\" description=\"{2}\" descriptionCN=\"{3}\" descriptionTW=\"{4}\" descriptionUS=\"{5}\" {6}>\r\n{7}{8}</{0}>";
            // Placeholders: 0 is the element name used for both tags, 1 the name, 2 to 5 the
            // encoded descriptions, 6 the extra attributes, 7 the column XML and 8 the extra child
            // XML.
            return string.Format(pattern, GetXmlElementName(), Name, XmlEncodingUtil.Encode(Description), XmlEncodingUtil.Encode(DescriptionCN), XmlEncodingUtil.Encode(DescriptionTW), XmlEncodingUtil.Encode(DescriptionUS), propertyXml, columnsXml, childNodeXml);
        }

        protected virtual string GetXmlElementName()
        {
            return "Table";
        }

        /// <summary>序列化其他</summary>
        /// <param name="propertyXml">属性描述XML</param>
        /// <param name="childNodeXml">子节点XML</param>
        protected virtual void SerializeOther(ref string propertyXml, ref string childNodeXml)
        {
            propertyXml = "";
            childNodeXml = "";
        }

        /// <summary>
        /// Loading and saving both use this path to locate columns and their secondary-development
        /// items, so the two must agree.
        /// </summary>
        protected virtual string GetColumnXPath()
        {
            return "//Table/Column";
        }
        #endregion

        #region 增加事件
        /// <summary>触发TableColumn增加后触发事件</summary>
        protected internal virtual void OnColumnAdd(TableColumn column)
        {
            // Raised only when a handler is attached, with the column as the event's element.
            if (ColumnAdd != null)
                ColumnAdd(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, column));
        }
        /// <summary>触发TableColumn字段删除［remove］后触发事件</summary>
        protected internal virtual void OnColumnRemove(TableColumn column)
        {
            if (ColumnRemove != null)
                ColumnRemove(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, column));
        }

        /// <summary>
        /// Empty by default; subclasses can react after a column is renamed.
        /// </summary>
        public virtual void OnColumnNameChanged(object sender, EventArgs args1) { }

        /// <summary>
        /// The arguments must be a PropertyChangingArgs, or the cast throws InvalidCastException.
        /// If Columns returns a column for the proposed name, the rename is refused by throwing:
        /// with columns "A" and "B", renaming "B" to "A" throws.
        /// </summary>
        public virtual void OnColumnNameChanging(object sender, CancelEventArgs args1)
        {
            PropertyChangingArgs args = (PropertyChangingArgs)args1;
            //处理重复表字段名
            if (Columns[(string)args.ProposedValue] != null)
                throw new Exception(string.Format("The TableColumn of name is '{0}' is exist,can't change!", args.ProposedValue));
        }
        #endregion
    }
}
