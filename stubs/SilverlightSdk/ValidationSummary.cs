// Stand-in for the Silverlight SDK's ValidationSummary control and its ValidationSummaryItem
// (System.Windows.Controls.Data.Input), which WPF lacks. The grid names them only as a template
// part and a field type.
namespace System.Windows.Controls
{
    public class ValidationSummary : Control
    {
    }

    public class ValidationSummaryItem
    {
    }
}
