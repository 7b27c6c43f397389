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
        File,
        // The names the voucher model (025) uses for the same editors.
        EnumList = Reference,
        List = Enum,
        FileInfo = File
    }
}
