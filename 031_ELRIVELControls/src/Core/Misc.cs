using System;
using System.Windows;
using System.Windows.Automation.Peers;
using ELRIVEL.Controls.Primitives;

namespace ELRIVEL.Controls
{
    /// <summary>The rows in view, found when the rows presenter arranges them.</summary>
    internal class TendGridDisplayData
    {
        private readonly TendGrid _owner;

        public TendGridDisplayData(TendGrid owner)
        {
            _owner = owner;
            this.FirstScrollingSlot = -1;
            this.LastScrollingSlot = -1;
        }

        public int FirstScrollingSlot { get; set; }

        public int LastScrollingSlot { get; set; }

        /// <summary>The row element shown for the slot given, or null.</summary>
        public UIElement GetDisplayedElement(int slot)
        {
            return _owner.GetRowFromSlot(slot);
        }
    }

    /// <summary>Raised before a cell goes into editing.</summary>
    public class TendGridBeginningEditEventArgs : System.ComponentModel.CancelEventArgs
    {
        public TendGridBeginningEditEventArgs(TendGridColumn column, TendGridRow row)
        {
            this.Column = column;
            this.Row = row;
        }

        public TendGridColumn Column { get; private set; }
        public TendGridRow Row { get; private set; }
    }

    /// <summary>Raised before an edit is committed or cancelled; Cancel keeps the cell editing.</summary>
    public class TendGridCellEditEndingEventArgs : System.ComponentModel.CancelEventArgs
    {
        public TendGridCellEditEndingEventArgs(TendGridColumn column, TendGridRow row, bool committing)
        {
            this.Column = column;
            this.Row = row;
            this.Committing = committing;
        }

        public TendGridColumn Column { get; private set; }
        public TendGridRow Row { get; private set; }
        public bool Committing { get; private set; }
    }

    /// <summary>Raised after an edit was committed or cancelled.</summary>
    public class TendGridCellEditEndedEventArgs : EventArgs
    {
        public TendGridCellEditEndedEventArgs(TendGridColumn column, TendGridRow row, bool committed)
        {
            this.Column = column;
            this.Row = row;
            this.Committed = committed;
        }

        public TendGridColumn Column { get; private set; }
        public TendGridRow Row { get; private set; }
        public bool Committed { get; private set; }
    }

    /// <summary>Field type kept from the grid's first design; the grid stores no values in it.</summary>
    internal class IndexToValueTable<T>
    {
    }

    /// <summary>Field type kept from the grid's first design; selection lives in the rows.</summary>
    internal class TendGridSelectedItemsCollection
    {
    }
}

namespace System.Windows.Automation.Peers
{
    /// <summary>Automation peer of a grid cell.</summary>
    public class TendGridCellAutomationPeer : FrameworkElementAutomationPeer
    {
        public TendGridCellAutomationPeer(ELRIVEL.Controls.TendGridCell owner)
            : base(owner)
        {
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.DataItem;
        }

        protected override string GetClassNameCore()
        {
            return "TendGridCell";
        }
    }

    /// <summary>Automation peer of the column headers row.</summary>
    public class TendGridColumnHeadersPresenterAutomationPeer : FrameworkElementAutomationPeer
    {
        public TendGridColumnHeadersPresenterAutomationPeer(TendGridColumnHeadersPresenter owner)
            : base(owner)
        {
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Header;
        }

        protected override string GetClassNameCore()
        {
            return "TendGridColumnHeadersPresenter";
        }
    }
}
