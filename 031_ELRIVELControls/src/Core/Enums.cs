namespace ELRIVEL.Controls
{
    /// <summary>
    /// Which data source TendGridDataConnection builds for ItemsSource.
    /// </summary>
    public enum DataSourceTypeMode
    {
        /// <summary>An IEnumerable of plain objects, read once into the rows.</summary>
        EntityObjectCollection,
        /// <summary>An IEnumerable of plain objects, read live through each column's binding path.</summary>
        EntityObjectCollection_Dynamic,
        /// <summary>A TendGridDataSet (DataSet XML with its inline schema).</summary>
        DataSet,
        /// <summary>An IList of object[] rows.</summary>
        Array,
        /// <summary>XML data.</summary>
        XML,
        /// <summary>No data: ItemsSource is the row count.</summary>
        None
    }

    public enum TendGridSelectionMode
    {
        Extended,
        Single,
        ColumnSelect
    }

    public enum TendGridRowDetailsVisibilityMode
    {
        VisibleWhenSelected,
        Visible,
        Collapsed
    }

    public enum TendGridGridLinesVisibility
    {
        None,
        Horizontal,
        Vertical,
        All
    }

    public enum TotalSummaryMode
    {
        None,
        Sum,
        Max,
        Min,
        Avg
    }

    public enum UTUButtonStyleEnum
    {
        NONE,
        NOTICE,
        DISCUSS,
        DISCUSSANDNOTICE
    }

    public enum CellMergeMode
    {
        None,
        Single,
        Top,
        Middle,
        Bottom
    }

    public enum NavigateDerection
    {
        Down,
        Right,
        Up,
        Left
    }

    public enum TendGridDataChangeAction
    {
        Update,
        Add,
        Remove
    }
}
