using System.Windows;

namespace UFIDA.U8.ViewModel.Interactivity
{
    /// <summary>
    /// The attached Action property: the action an element (a toolbar button, say) runs.
    /// </summary>
    public static class Interaction
    {
        public static readonly DependencyProperty ActionProperty = DependencyProperty.RegisterAttached(
            "Action", typeof(TriggerAction), typeof(Interaction), new PropertyMetadata(null, OnActionChanged));

        public static TriggerAction GetAction(DependencyObject element)
        {
            return (TriggerAction)element.GetValue(ActionProperty);
        }

        public static void SetAction(DependencyObject element, TriggerAction value)
        {
            element.SetValue(ActionProperty, value);
        }

        /// <summary>
        /// Runs the action as its trigger would, with the element it is attached to as parameter.
        /// </summary>
        public static void ExecuteAction(TriggerAction action)
        {
            action.Invoke(action.AssociatedObject);
        }

        private static void OnActionChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            TriggerAction oldAction = e.OldValue as TriggerAction;
            if (oldAction != null)
                oldAction.AssociatedObject = null;
            TriggerAction newAction = e.NewValue as TriggerAction;
            if (newAction != null)
                newAction.AssociatedObject = element;
        }
    }
}
