/*
 * Represents a physical database table or data view that round-trips through XML and keeps at most
 * one primary-key column. Table columns are hooked as they are added: each column's
 * PrimaryKeyChange event goes to column_PrimaryKeyChange, which clears the flag on every other
 * column when one becomes the key. Serialization adds a beDataView attribute. Before writing, it
 * drops the sec-dev items that Deserialize read in. ProjectNo has no field of its own and is
 * stored in the IXmlFormatter state inherited from Table.
 */
using System;
using System.Xml.Linq;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public class PhysicsTable: Table
    {
        /// <summary>
        /// The two unparameterised constructors each generate a new GUID string here. The other two
        /// constructors then replace it with the caller's value.
        /// </summary>
        private string _metaID;
        /// <summary>
        /// 元数据主键
        /// </summary>
        [DataMember]
        public string MetaID
        {
            get { return _metaID; }
            set { _metaID = value; }
        }

        /// <summary>
        /// 工程档案编码
        /// </summary>
        [DataMember]
        public string ProjectNo
        {
            // Reads and writes the sec-dev project number through the IXmlFormatter view of this
            // object.
            get { return ((IXmlFormatter)this).SecDevProjectNo; }
            set { ((IXmlFormatter)this).SecDevProjectNo = value; }
        }

        private string _subNo;
        /// <summary>
        /// 工程分册编码
        /// </summary>
        [DataMember]
        public string SubNo
        {
            get { return _subNo; }
            set { _subNo = value; }
        }

        private bool _beDataView;
        /// <summary>
        /// 是否为DataView
        /// </summary>
        [DataMember]
        public bool BeDataView
        {
            get { return _beDataView; }
            set { _beDataView = value; }
        }

        #region 构造方法
        public PhysicsTable()
        {
            this.MetaID = System.Guid.NewGuid().ToString();
            this.ProjectNo = "";
            this.SubNo = "";
            this.BeDataView = false;
        }

        public PhysicsTable(string name, string description)
            : base(name, description)
        {
            this.MetaID = System.Guid.NewGuid().ToString();
            this.ProjectNo = "";
            this.SubNo = "";
            this.BeDataView = false;
        }

        /// <summary>
        /// The default constructor runs first, so a GUID is generated and then overwritten. Name
        /// and description keep whatever defaults Table gives them.
        /// </summary>
        public PhysicsTable(string metaID, string projectNo, string subNo)
            : this()
        {
            this.MetaID = metaID;
            this.ProjectNo = projectNo;
            this.SubNo = subNo;
        }

        /// <summary>
        /// Goes through the (name, description) constructor. It also switches IncludeSecDevInfo on
        /// and sets XPath to "", which the other constructors do not touch.
        /// </summary>
        public PhysicsTable(string metaID, string projectNo, string subNo, string name, bool beDataView, string description)
            : this(name, description)
        {
            this.MetaID = metaID;
            this.ProjectNo = projectNo;
            this.SubNo = subNo;

            this.BeDataView = beDataView;
            ((IXmlFormatter)this).IncludeSecDevInfo = true;
            ((IXmlFormatter)this).XPath = "";
        }
	    #endregion

        #region OverWrite Table 中的方法
        /// <summary>
        /// 获取主键
        /// </summary>
        /// <returns></returns>
        public PhysicsTableColumn GetPrimaryKey()
        {
            // Each column is cast to PhysicsTableColumn. The first flagged column is returned, or
            // null if no column is a key.
            foreach (PhysicsTableColumn ptc in this.Columns)
            {
                if (ptc.BePrimaryKey)
                {
                    return ptc;
                }
            }
            return null;
        }

        /// <summary>
        /// Supplies PhysicsTableColumn instances. OnColumnAdd, OnColumnRemove and GetPrimaryKey
        /// cast to that type.
        /// </summary>
        protected override TableColumn GetNewColumn()
        {
            return new PhysicsTableColumn();
        }

        public override void Deserialize(XElement node)
        {
            IXmlFormatter ixf = this;
            ixf.SecDevItems = SecDevUtil.GetSecDevItemFromXml(node);            

            base.Deserialize(node);
            if (node.Attribute("beDataView") != null)
            {
                // Convert.ToBoolean accepts "True" or "False" in any case and throws
                // FormatException for other text. If the attribute is missing, the current value
                // is kept.
                this.BeDataView = Convert.ToBoolean(node.Attribute("beDataView").Value);
            }
        }

        public override string Serialize()
        {
            //基因库“实体”节点的开始结束区域的节点，在物理表没有节点，所以去掉。
            IXmlFormatter ixf = this;
            // The clear is done on this object itself, so the items read by Deserialize are gone
            // after a call to Serialize.
            ixf.SecDevItems.Clear();
            return base.Serialize();
        }

        protected override void SerializeOther(ref string propertyXml, ref string childNodeXml)
        {
            childNodeXml = "";
            // bool formats as "True" or "False", which Deserialize reads back. An empty
            // childNodeXml adds no child nodes.
            propertyXml = string.Format("beDataView=\"{0}\"", this.BeDataView);
        }

        protected override string GetXmlElementName()
        {
            return "PhysicsTable";
        }

        protected internal override void OnColumnAdd(TableColumn tc)
        {
            PhysicsTableColumn ptc = (PhysicsTableColumn)tc;
            // The subscription lets the table react when this column becomes the key.
            // OnColumnRemove detaches it, so a removed column no longer clears others.
            ptc.PrimaryKeyChange += column_PrimaryKeyChange;
            base.OnColumnAdd(ptc);
        }

        protected internal override void OnColumnRemove(TableColumn tc)
        {
            PhysicsTableColumn ptc = (PhysicsTableColumn)tc;
            ptc.PrimaryKeyChange -= column_PrimaryKeyChange;
            base.OnColumnRemove(ptc);
        }

        #endregion

        #region 用于保证物理表在任意时刻，最多只能有一个字段是主键。
        /// <summary>
        /// 当某个Column设置为主键时，自动撤回其他Column的主键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void column_PrimaryKeyChange(object sender, EventArgs e)
        {
            PropertyChangedArgs args = (PropertyChangedArgs)e;
            PhysicsTableColumn ptc = (PhysicsTableColumn)args.ChangedObject;
            // The column setter passes !value as the previous value. false therefore means the
            // column has just become the key.
            bool origValue = (bool)args.PreviousValue;

            // Example: A is the key and B.BePrimaryKey is set to true. This handler then sets A to
            // false. A's own event arrives with previous value true and does nothing, so there is
            // no recursion.
            if (!origValue)
            {
                foreach (PhysicsTableColumn p in this.Columns)
                {
                    if (p.BePrimaryKey && p != ptc)
                    {
                        p.BePrimaryKey = false;
                    }
                    System.Console.WriteLine("ok");
                }
            }
        }
        #endregion
    }
}
