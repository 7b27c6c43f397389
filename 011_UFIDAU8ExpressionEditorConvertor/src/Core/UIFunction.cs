using System.Collections.Generic;

namespace UFIDA.U8.ExpressionEditor.Core
{
    /// <summary>
    /// A function call found in the user's text: the function, where the call starts, its length
    /// through the closing ")" and the text of each argument.
    /// </summary>
    public class UIFunction
    {
        private List<string> arguments = new List<string>();

        public UIFunction(Function func, int start)
        {
            Function = func;
            Start = start;
        }

        public Function Function { get; private set; }

        public int Start { get; private set; }

        public int Lenght { get; set; }

        public IList<string> Arguments
        {
            get { return arguments; }
        }

        public void Add(string argText)
        {
            arguments.Add(argText);
        }
    }
}
