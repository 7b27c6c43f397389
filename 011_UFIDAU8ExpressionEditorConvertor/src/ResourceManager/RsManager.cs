using System.Collections.Generic;

namespace UFIDA.U8.ExpressionEditor.ResourceManager
{
    /// <summary>
    /// Messages of the formula converters by key. With arguments the message is formatted with
    /// them; without, the text is returned as it stands ({0} left for the caller). An unknown key
    /// returns the key.
    /// </summary>
    public static class RsManager
    {
        private static readonly Dictionary<string, string> messages = new Dictionary<string, string>
        {
            { "Expression.001.NotClosed", "{0} is not closed." },
            { "Expression.001.NonrecFunc", "Unrecognised function: {0}" },
            { "Expression.001.NonrecArg", "Unrecognised argument: {0}" },
            { "Expression.001.LoginArgUninit", "The login arguments are not initialised." }
        };

        public static string GetString(string key, params object[] args)
        {
            string text;
            if (!messages.TryGetValue(key, out text))
                return key;
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }
    }
}
