/*
 * Declares the callback shape that UIModelBase raises to run business-model extensions.
 */
namespace UFIDA.U8.UAP.Runtime.UIModel
{
    public delegate void ExcuteExtendModelDelegate(object sender, ExtendModelDelegateEventArgs e);
}
