namespace UFIDA.U8.Controls
{
    /// <summary>
    /// What a toolbar button shows.
    /// </summary>
    public enum ButtonDisplayStyle
    {
        ImageAndText,
        Text,
        Image
    }
}
