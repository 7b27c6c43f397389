/*
 * Holds the paging display options of a list, namely whether the pagination panel shows and the
 * default page size, and converts them to and from one <DisplaySet> element.
 */
using System.Xml.Linq;
using UFIDA.U8.UAP.Runtime.Common;

namespace UFIDA.U8.UAP.Runtime.List.Meta
{
    public class DisplaySetMeta
    {
        private bool _showPagenationPanel;
        private int _defaultPageSize;
        public bool ShowPagenationPanel
        {
            get { return _showPagenationPanel; }
            set { _showPagenationPanel = value; }
        }

        public int DefaultPageSize
        {
            get { return _defaultPageSize; }
            set { _defaultPageSize = value; }
        }

        /// <summary>
        /// The defaults are panel shown and 200 rows per page, which Serialize writes as
        /// showPagenationPanel="True" defaultPageSize="200".
        /// </summary>
        public DisplaySetMeta()
            : this(true, 200) { }

        public DisplaySetMeta(bool showPagenationPanel, int defaultPageSize)
        {
            this.ShowPagenationPanel = showPagenationPanel;
            this.DefaultPageSize = defaultPageSize;
        }

        public string Serialize()
        {
            return string.Format("<DisplaySet showPagenationPanel=\"{0}\" defaultPageSize=\"{1}\"/>", this.ShowPagenationPanel,
                this.DefaultPageSize);
        }

        public void Deserialize(XElement node)
        {
            if (node == null)
                return;

            this.ShowPagenationPanel = node.GetNodeAttribValueToBool("showPagenationPanel");
            // int.Parse throws on text that is not a whole number. By then ShowPagenationPanel has
            // already been set, while DefaultPageSize keeps its old value.
            this.DefaultPageSize = int.Parse(node.GetNodeAttribValueToString("defaultPageSize"));
        }
    }
}
