namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// Instantiated in Initialize but has no members.
    /// </summary>
    public class U8PrintContainerForm
    {
    }
}
