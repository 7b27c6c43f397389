/*
 * Holds a data-access type and a settings fragment, and converts them to and from a <DataAccess>
 * element. The type goes in an attribute, and the settings text is written as the element's
 * content exactly as stored.
 */
using System;
using System.Xml.Linq;
using UFIDA.U8.UAP.Runtime.Common;

namespace UFIDA.U8.UAP.Runtime.List.Meta
{
    public class DataAccessMeta
    {
        private string _type;
        private string _detailSetting;
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string DetailSetting
        {
            get { return _detailSetting; }
            set { _detailSetting = value; }
        }

        internal DataAccessMeta()
            : this("", "") { }

        public DataAccessMeta(string type, string detailSetting)
        {
            this.Type = type;
            this.DetailSetting = detailSetting;
        }

        public string Serialize()
        {
            return string.Format("<DataAccess type=\"{0}\">{1}</DataAccess>", this.Type, this.DetailSetting);
        }

        public void Deserialize(XElement node)
        {
            if (node == null)
                return;

            this.Type = node.GetNodeAttribValueToString("type");
            var settingNode = node.Element("Setting");
            // Only the first <Setting> child is kept, as its full outer XML, and other children
            // are ignored. With no <Setting> child the value becomes empty. XElement.ToString
            // indents its output, so re-read text may differ in whitespace from what Serialize
            // wrote.
            this.DetailSetting = settingNode == null ? "" : settingNode.ToString();
        }
    }
}
