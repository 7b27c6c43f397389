using System.Windows.Controls;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.UI
{
    /// <summary>
    /// 编辑窗口: the part of a voucher form that edits one entity (its Tag is the entity id). It
    /// takes the user's saved layout for that entity from the voucher form.
    /// </summary>
    public class EditWindow : UserControl
    {
        /// <summary>
        /// The saved layout of the entity (an &lt;entity&gt; element), null for the default layout.
        /// </summary>
        public XElement ExtendLayout { get; private set; }

        /// <summary>
        /// True on the first window of its entity; the other windows of the same entity share its layout.
        /// </summary>
        public bool IsFirstOfEntity { get; private set; }

        public void LoadExtendLayoutXml(XElement entity, bool isFirst)
        {
            ExtendLayout = entity;
            IsFirstOfEntity = isFirst;
        }
    }
}
