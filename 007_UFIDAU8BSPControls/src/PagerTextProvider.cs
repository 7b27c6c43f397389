/*
 * Exposes pager texts through a static field, so setting them on any instance changes them for all
 * instances.
 */
using UFIDA.U8.BSP.Controls.Resources;

namespace UFIDA.U8.BSP.Controls
{
    public class PagerTextProvider
    {
        private static Texts _texts = new Texts();

        public Texts Texts
        {
            get { return _texts; }
            set { _texts = value; }
        }
    }
}
