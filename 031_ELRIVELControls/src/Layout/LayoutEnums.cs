namespace ELRIVEL.Controls
{
    /// <summary>
    /// The role a DragPanel plays in a PanelGrid matrix.
    /// </summary>
    public enum panelType
    {
        /// <summary>
        /// A panel not placed in a matrix yet, e.g. one just created.
        /// </summary>
        Normal,
        /// <summary>
        /// An explicit panel: one of the panels the layout holds, at its own row and column.
        /// </summary>
        Active,
        /// <summary>
        /// A placeholder for a cell covered by the span of an explicit panel (its SpanSource).
        /// </summary>
        Expand,
        /// <summary>
        /// A placeholder for an empty cell.
        /// </summary>
        Dummy
    }

    /// <summary>
    /// Where a DragPanel shows its title relative to its cell. Default leaves the template's
    /// own placement (title on the left).
    /// </summary>
    public enum TitlePosition
    {
        Default,
        Left,
        Top,
        Right,
        Bottom
    }
}
