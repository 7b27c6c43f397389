// Stand-in for the portal shell's actions (UFIDA.U8.Portal.Framework.Actions), which are not in the
// repository: a menu command that hands its run on to a delegate.
using System.Windows;
using System.Windows.Media;

namespace UFIDA.U8.Portal.Framework.Actions
{
    public interface IActionDelegate
    {
        void Run(Action action);
    }

    public class Action
    {
        private readonly IActionDelegate dele;

        public Action(string id, string text, IActionDelegate dele)
        {
            Id = id;
            Text = text;
            this.dele = dele;
            IsVisible = Visibility.Visible;
        }

        public string Id { get; private set; }

        public string Text { get; set; }

        public ImageSource Image { get; set; }

        public Visibility IsVisible { get; set; }

        public void Run()
        {
            if (dele != null)
            {
                dele.Run(this);
            }
        }
    }
}
