namespace ELRIVEL.Controls
{
    /// <summary>
    /// How the date picker of a date column takes typed input.
    /// </summary>
    public enum DateInputMode
    {
        /// <summary>
        /// Free text in the picker's text box, read with DateTimePattern (or the culture).
        /// </summary>
        Text,
        /// <summary>
        /// A DateTimeFormatBox built from DateTimePattern: one segment per date or time part,
        /// typed or stepped with the arrow keys.
        /// </summary>
        Formatted
    }

    /// <summary>
    /// The date or time part one segment of a DateTimeFormatBox edits.
    /// </summary>
    public enum DateTimeElementType
    {
        Year,
        Month,
        Day,
        Hour,
        Minute,
        Second
    }
}
