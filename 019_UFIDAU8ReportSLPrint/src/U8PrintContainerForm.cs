namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// Instantiated in Initialize; the page U8PrintContainerForm.xaml gives the rest of the class.
    /// </summary>
    public partial class U8PrintContainerForm
    {
    }
}
