using System;
using System.ComponentModel;
using System.Windows;

namespace UFIDA.U8.Controls
{
    /// <summary>
    /// Paging state of a list: record count, page size and current page. It is a FrameworkElement so
    /// that a pager can bind its DataContext; templates bind its properties.
    /// </summary>
    public class PageSet : FrameworkElement, INotifyPropertyChanged
    {
        private int _recordCount;
        private int _pageSize = 20;
        private int _currentPage = 1;

        public PageSet()
        {
            MinPageSize = 1;
            MaxPageSize = 1000;
        }

        public int MinPageSize { get; private set; }

        public int MaxPageSize { get; private set; }

        /// <summary>
        /// Number of records of the whole list; setting it raises RecordCountReset.
        /// </summary>
        public int RecordCount
        {
            get { return _recordCount; }
            set
            {
                _recordCount = Math.Max(0, value);
                NotifyPropertyChanged("RecordCount");
                NotifyPropertyChanged("PageCount");
                KeepCurrentPageInRange();
                if (RecordCountReset != null)
                    RecordCountReset(this, new PageSetEventArgs {PageSet = this});
            }
        }

        /// <summary>
        /// Records per page, kept within MinPageSize..MaxPageSize.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                var size = Math.Min(Math.Max(value, MinPageSize), MaxPageSize);
                if (size == _pageSize)
                    return;
                _pageSize = size;
                NotifyPropertyChanged("PageSize");
                NotifyPropertyChanged("PageCount");
                KeepCurrentPageInRange();
            }
        }

        /// <summary>
        /// Pages needed for RecordCount records: 0 for no record, 3 for 41 records of 20.
        /// </summary>
        public int PageCount
        {
            get { return (_recordCount + _pageSize - 1) / _pageSize; }
        }

        /// <summary>
        /// The page shown, counted from 1; a change raises CurrentPageChanged.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                if (value == _currentPage)
                    return;
                _currentPage = value;
                NotifyPropertyChanged("CurrentPage");
                if (CurrentPageChanged != null)
                    CurrentPageChanged(this, new PageSetEventArgs {PageSet = this});
            }
        }

        public event PageSetEventHandler CurrentPageChanged;

        public event PageSetEventHandler RecordCountReset;

        public event PropertyChangedEventHandler PropertyChanged;

        private void KeepCurrentPageInRange()
        {
            // Fewer pages than before move a page past the end back to the last page.
            if (PageCount > 0 && CurrentPage > PageCount)
                CurrentPage = PageCount;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class PageSetEventArgs : EventArgs
    {
        public PageSet PageSet { get; set; }
    }

    public delegate void PageSetEventHandler(object sender, PageSetEventArgs e);
}
