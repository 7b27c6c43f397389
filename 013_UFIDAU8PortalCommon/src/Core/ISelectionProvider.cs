/*
 * Declares the SelectionEventHandler delegate and a provider that exposes a settable ISelection
 * and a SelectionChanged event of that delegate type.
 */
namespace UFIDA.U8.Portal.Common.Core
{
    public delegate void SelectionEventHandler(SelectionEventArgs args);

    public interface ISelectionProvider
    {
        event SelectionEventHandler SelectionChanged;
        ISelection Selection { get; set; }
    }
}
