/*
 * Holds the full metadata of a general list and converts it to and from one <UFGeneralList> XML
 * document. Serialize asks each non-null section object (data access, filter set, display set,
 * column set and archive tree) to write its own element, places those inside fixed wrappers, and
 * adds the voucher-sum flag and the extend info itself. Deserialize(string) keeps the raw text in
 * ListMetaInfo, parses it and passes the root to Deserialize(XElement). That method finds each
 * section by path, creates a fresh section object and lets it read its own element.
 */
using System.Linq;
using System.Xml.XPath;
using UFIDA.U8.UAP.Runtime.Common;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Runtime.List.Meta
{
    /// <summary>
    /// 通用列表原始元数据
    /// </summary>
    public class UFGeneralListMeta
    {
        private string _metaID;
        private string _name; 
        private string _projectNo;
        private string _subNo;
        private DataAccessMeta _dataSource;
        private DisplaySetMeta _displaySet;
        private FilterMeta _filter;
        private ColumnMeta _column;
        private TreeArchiveMeta _treeNavArchive;
        private bool _supportVoucherSum;
        private string _extendInfo;
        /// <summary>
        /// Set by Deserialize(string) or the setter. Serialize never reads it, so it can differ
        /// from the current state once properties change.
        /// </summary>
        private string _listMetaInfo;

        public string MetaID
        {
            get { return _metaID; }
            set { _metaID = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ProjectNo
        {
            get { return _projectNo; }
            set { _projectNo = value; }
        }

        public string SubNo
        {
            get { return _subNo; }
            set { _subNo = value; }
        }

        public DataAccessMeta DataAccess
        {
            get { return _dataSource; }
            set { _dataSource = value; }
        }

        public DisplaySetMeta DisplaySet
        {
            get { return _displaySet; }
            set { _displaySet = value; }
        }

        public FilterMeta FilterSet
        {
            get { return _filter; }
            set { _filter = value;}
        }

        public ColumnMeta ColumnSet
        {
            get { return _column; }
            set { _column = value; }
        }

        public TreeArchiveMeta TreeArchive
        {
            get { return _treeNavArchive; }
            set { _treeNavArchive = value; }
        }

        public string ExtendInfo
        {
            get { return _extendInfo; }
            set { _extendInfo = value; }
        }

        /// <summary>
        /// 第一个表体是否支持凭证汇总
        /// </summary>
        public bool SupportVoucherSum
        {
            get { return _supportVoucherSum; }
            set { _supportVoucherSum = value; }
        }

        public string ListMetaInfo
        {
            get { return _listMetaInfo; }
            set { _listMetaInfo = value; }
        }

        /// <summary>
        /// Every section starts null, so Serialize on a new instance writes only the wrappers, for
        /// example &lt;UFGeneralList
        /// supportVoucherSum="False"&gt;&lt;Business&gt;&lt;/Business&gt;&lt;UI&gt;&lt;/UI&gt;&lt;ExtendInfo&gt;&lt;/ExtendInfo&gt;&lt;/UFGeneralList&gt;.
        /// </summary>
        public UFGeneralListMeta()
        {
            
        }
        #region 序列化和反序列化实现

        /// <summary>
        /// <UFGeneralList><DataAccess/><Business><FilterSet/></Business><UI><DisplaySet/><ColumnSet/></UI></UFGeneralList>
        /// </summary>
        public string Serialize()
        {
            // A section that is null is written as nothing. The <Business> and <UI> wrappers are
            // always written, even when empty. supportVoucherSum is written as "True" or "False".
            // The archive tree (<TreeNavArchive>) goes directly under the root.
            const string structure =
                @"<UFGeneralList supportVoucherSum=""{0}"">{1}<Business>{2}</Business><UI>{3}{4}</UI>{6}<ExtendInfo>{5}</ExtendInfo></UFGeneralList>";
            // Arguments are passed in index order {0} to {6}, so the archive tree comes last even
            // though it appears before <ExtendInfo> in the output. A null ExtendInfo is written as
            // empty.
            return string.Format(structure, this.SupportVoucherSum, this.DataAccess == null ? "" : this.DataAccess.Serialize(), this.FilterSet == null ? "" : this.FilterSet.Serialize(),
                this.DisplaySet == null ? "" : this.DisplaySet.Serialize(), this.ColumnSet == null ? "" : this.ColumnSet.Serialize(), this.ExtendInfo,
                this.TreeArchive == null ? "" : this.TreeArchive.Serialize());
        }

        public void Deserialize(string xml)
        {
            // Null, empty or whitespace-only text returns at once and leaves every property
            // unchanged, including ListMetaInfo.
            if ((xml == null) || (xml.Trim() == ""))
                return;
            // The raw text is stored before parsing. If XDocument.Parse throws on malformed XML,
            // ListMetaInfo already holds that text while the sections keep their old values.
            this._listMetaInfo = xml;
            var doc = XDocument.Parse(xml);
            this.Deserialize(doc.Root);
        }

        public void Deserialize(XElement node)
        {
            SupportVoucherSum = node.GetNodeAttribValueToBool("supportVoucherSum");
            // The paths start with //, so each search runs from the root of node's tree rather
            // than from node itself, and the first matching element in document order is used.
            string path = "//UFGeneralList/DataAccess";
            var dataAccessNode = node.XPathSelectElement(path);
            // A missing section leaves its property as it was, so a reused instance can keep a
            // section from earlier data. A section that is found is replaced with a new object.
            if (dataAccessNode != null)
            {
                this.DataAccess = new DataAccessMeta();
                this.DataAccess.Deserialize(dataAccessNode);
            }

            path = "//UFGeneralList/Business/FilterSet";
            var filterNode = node.XPathSelectElement(path);
            if (filterNode != null)
            {
                this.FilterSet = new FilterMeta();
                this.FilterSet.Deserialize(filterNode);
            }

            path = "//UFGeneralList/UI/DisplaySet";
            var displaySetNode = node.XPathSelectElement(path);
            if (displaySetNode != null)
            {
                this.DisplaySet = new DisplaySetMeta();
                this.DisplaySet.Deserialize(displaySetNode);
            }

            path = "//UFGeneralList/UI/ColumnSet";
            var columnNode = node.XPathSelectElement(path);
            if (columnNode != null)
            {
                this.ColumnSet = new ColumnMeta();
                this.ColumnSet.Deserialize(columnNode);
            }
            // The tree is read from <TreeNavArchive> (as TreeArchiveMeta.Serialize writes it)
            // directly under the root.
            path = "//UFGeneralList/TreeNavArchive";
            var treeArchiveNode = node.XPathSelectElement(path);
            if (treeArchiveNode != null)
            {
                this._treeNavArchive = new TreeArchiveMeta();
                this._treeNavArchive.Deserialize(treeArchiveNode);
            }
            path = "//UFGeneralList/ExtendInfo";
            XElement extendInfoNode = node.XPathSelectElement(path);
            // Nodes() includes text, comments and child elements in order. Each is written with
            // DisableFormatting so no indentation is added, and an empty element gives an empty
            // string.
            if (null != extendInfoNode)
            {
                // Only the inner content is kept; Serialize writes the <ExtendInfo> tags around it.
                this.ExtendInfo = string.Concat(extendInfoNode.Nodes().Select(n => n.ToString(SaveOptions.DisableFormatting)));
            }
        }
        #endregion
    }
}
