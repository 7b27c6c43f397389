namespace UFIDA.U8.ExpressionEditor.Core
{
    /// <summary>
    /// The language a formula is written in. The converters spell the values CS/CSharp and Sql/SQL;
    /// each pair is one value.
    /// </summary>
    public enum ExpressionType
    {
        CS = 0,
        CSharp = CS,
        Sql = 1,
        SQL = Sql
    }

    /// <summary>
    /// Debug: the editor checks the formula; Run: SQL text is wrapped by the table variable and
    /// login arguments are filled in.
    /// </summary>
    public enum RunMode
    {
        Debug = 0,
        Run = 1
    }

    /// <summary>
    /// Text: the function is called by its name; Inline: Function.Code is a format string that is
    /// expanded in place with the converted arguments.
    /// </summary>
    public enum CodeType
    {
        Text = 0,
        Inline = 1
    }

    /// <summary>
    /// How a call is written in the stored form: Normal as $&lt;Name&gt;(, Stringify as
    /// $&lt;Class.Name&gt;( (a compiled C# method), IncomingDataBase as $&lt;[dbo].[Class_Name]&gt;(
    /// (a database function).
    /// </summary>
    public enum HandleMethod
    {
        Normal = 0,
        Stringify = 1,
        IncomingDataBase = 2
    }

    /// <summary>
    /// How an argument gets its value. The number is stored in the tag text ($&lt;Name@Type@N&gt;).
    /// </summary>
    public enum ArgumentApplyMode
    {
        Value = 0,
        Compiler = 1,
        Extend = 2,
        Internal = 3
    }
}
