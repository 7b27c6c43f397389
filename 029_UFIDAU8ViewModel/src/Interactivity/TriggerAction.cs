using System.Windows;

namespace UFIDA.U8.ViewModel.Interactivity
{
    /// <summary>
    /// An action attached to an element (through Interaction.Action) and run when its trigger
    /// fires, or directly through Interaction.ExecuteAction.
    /// </summary>
    public abstract class TriggerAction : DependencyObject
    {
        /// <summary>
        /// The element the action is attached to; set by Interaction.SetAction.
        /// </summary>
        public DependencyObject AssociatedObject { get; internal set; }

        protected internal abstract void Invoke(object parameter);
    }
}
