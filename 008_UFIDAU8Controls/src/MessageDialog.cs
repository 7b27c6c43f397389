using System.Windows;

namespace UFIDA.U8.Controls
{
    /// <summary>
    /// Tells the user a message in a dialog box.
    /// </summary>
    public static class MessageDialog
    {
        public static void Notify(string message)
        {
            MessageBox.Show(message);
        }
    }
}
