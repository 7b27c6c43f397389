using System;
using System.Linq;
using System.Windows;

namespace UFIDA.U8.Controls
{
    /// <summary>
    /// The window a modal page is shown in. Show returns at once, as a page's content and handlers are
    /// set after it; while the form is open the window it was opened from (the active one, else the
    /// main window) takes no input, and it takes input again when the form is closed.
    /// </summary>
    public class Form : Window
    {
        public Form()
        {
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        public new void Show()
        {
            var app = Application.Current;
            var owner = app == null ? null : app.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? app.MainWindow;
            if (owner != null && owner != this)
            {
                Owner = owner;
                owner.IsEnabled = false;
            }
            base.Show();
        }

        protected override void OnClosed(EventArgs e)
        {
            if (Owner != null)
            {
                Owner.IsEnabled = true;
                Owner.Activate();
            }
            base.OnClosed(e);
        }
    }
}
