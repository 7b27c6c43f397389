/*
 * Shows the area where grouping elements are placed: a light gray Grid holding a yellow outline
 * border and a horizontal stack panel. The stack mirrors GroupBoardElements and is rebuilt
 * whenever that collection changes. When the collection is empty, the stack shows a gray
 * placeholder text instead. IndicatorVisibility turns the outline on and off, and the outline
 * starts collapsed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace ELRIVEL.Controls.Primitives
{
    public sealed class TendGridGroupBoardPresenter : Grid
    {
        private Border _border;
        private TextBlock txt;
        private StackPanel _stack;

        /// <summary>
        /// Set only in the constructor, so the CollectionChanged handler attached there stays on
        /// the one collection the presenter shows.
        /// </summary>
        internal ObservableCollection<TendGridGroupBoardElement> GroupBoardElements
        {
            get;
            private set;
        }

        internal TendGrid OwnerGrid { get; set; }

        /// <summary>
        /// Reads true only for Visible, so any other state counts as off. Setting false collapses
        /// the outline.
        /// </summary>
        internal bool IndicatorVisibility
        {
            get
            {
                if (_border.Visibility != Visibility.Visible)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (value)
                {
                    _border.Visibility = Visibility.Visible;
                }
                else
                {
                    _border.Visibility = Visibility.Collapsed;
                }
            }
        }

        public TendGridGroupBoardPresenter()
            : base()
        {
            _stack = new StackPanel();
            _stack.Orientation = Orientation.Horizontal;
            _stack.Margin = new Thickness(5);
            this.Background = new SolidColorBrush(Colors.LightGray);
            txt = new System.Windows.Controls.TextBlock();
            txt.Text = "将列标题拖动至这里以添加分组";
            txt.FontFamily = new System.Windows.Media.FontFamily("SimSun");
            txt.FontSize = 12;
            txt.Foreground = new SolidColorBrush(Color.FromArgb(255, 100, 100, 100));
            _border = new Border();
            _border.BorderBrush = new SolidColorBrush(Colors.Yellow);
            _border.BorderThickness = new Thickness(2);
            // The border is added before the stack panel, so both sit in the same cell and the
            // stack draws over the border.
            this.Children.Add(_border);
            _border.Visibility = System.Windows.Visibility.Collapsed;

            this.Children.Add(_stack);
            _stack.Children.Add(txt);
            GroupBoardElements = new ObservableCollection<TendGridGroupBoardElement>();
            GroupBoardElements.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(GroupBoardElements_CollectionChanged);
        }

        /// <summary>
        /// Rebuilds the stack panel from scratch on every change instead of applying just the
        /// change, so the panel always lists the elements in collection order. An empty collection
        /// puts the placeholder text back.
        /// </summary>
        void GroupBoardElements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            _stack.Children.Clear();
            if (GroupBoardElements == null || GroupBoardElements.Count == 0)
            {
                _stack.Children.Add(txt);
                return;
            }
            foreach (var item in GroupBoardElements)
            {
                _stack.Children.Add(item);
            }
        }
    }
}
