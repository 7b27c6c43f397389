namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// Selects which editor the cell uses.
    /// </summary>
    public enum BusinessDataType
    {
        Common,
        Reference,
        Enum,
        File
    }
}
