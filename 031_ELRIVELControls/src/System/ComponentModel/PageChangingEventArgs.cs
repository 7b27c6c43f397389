/*
 * Event data naming the target page index, cancellable through the inherited Cancel flag.
 */
namespace System.ComponentModel {
    public sealed class PageChangingEventArgs : CancelEventArgs {
        public PageChangingEventArgs(int newPageIndex) {
            NewPageIndex = newPageIndex;
        }
        public int NewPageIndex { get; private set; }
    }
}
