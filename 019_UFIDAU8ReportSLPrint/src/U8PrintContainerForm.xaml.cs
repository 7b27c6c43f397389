/*
 * A XAML user control whose constructor only loads its declared layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace UFIDA.U8.Report.SLPrint
{
    public partial class U8PrintContainerForm : UserControl
    {
        public U8PrintContainerForm()
        {
            // Named elements from the paired XAML stay null until this call returns.
            InitializeComponent();
        }
    }
}
