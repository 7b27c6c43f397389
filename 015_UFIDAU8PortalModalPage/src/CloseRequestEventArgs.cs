/*
 * Carries the tab page whose modal window has closed to close-request handlers, along with a
 * Cancel flag they may set.
 */
using UFIDA.U8.Portal.Framework.Internals;
namespace UFIDA.U8.Portal.ModalPage
{
    public class CloseRequestEventArgs
    {
        public CloseRequestEventArgs()
        {
        }
        public CloseRequestEventArgs(ITabPage source)
        {
            this.Source = source;
        }
        public bool Cancel { get; set; }

        public ITabPage Source { get; set; }
    }
}
