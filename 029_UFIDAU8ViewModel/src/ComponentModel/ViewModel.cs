/*
 * Provides an abstract base for view models that raise PropertyChanged. Subclasses call
 * NotifyPropertyChanged after changing a property. The event's add and remove accessors update a
 * single private delegate field without a lock, using a compare-and-swap retry loop, so
 * subscriptions made from several threads are not lost.
 */
namespace UFIDA.U8.ViewModel.ComponentModel
{
    using System.ComponentModel;

    /// <summary>
    /// <para>
    /// 基类，实现 MVVM 中的 INotifyPropertyChanged 。用于实现数据通知。
    /// </para>
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the combined subscriber list, or null when no one is subscribed.
        /// </summary>
        PropertyChangedEventHandler changed;

        /// <summary>
        /// <para>
        /// protected 方法。实现属性需要调用，使事件通知给 Model 和 View。
        /// </para>
        /// </summary>
        /// <param name="propertyName">
        /// <para>
        /// 发生变化的属性名称。
        /// </para>
        /// </param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// <para>
        /// 实现 INotifyPropertyChanged 接口。
        /// </para>
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = this.changed;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler) System.Delegate.Combine(comparand, value);
                    // Stores the new list only if the field still equals the snapshot; otherwise
                    // it returns the newer value, and the loop retries with it.
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.changed, updated, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                PropertyChangedEventHandler handler = this.changed;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    // Delegate.Remove returns null once the last handler is removed, which resets
                    // the field to empty.
                    PropertyChangedEventHandler updated = (PropertyChangedEventHandler) System.Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.changed, updated, comparand);
                }
                while (handler != comparand);
            }
        }
    }
}
