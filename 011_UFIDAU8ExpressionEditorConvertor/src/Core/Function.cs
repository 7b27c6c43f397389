using System.Collections.Generic;

namespace UFIDA.U8.ExpressionEditor.Core
{
    /// <summary>
    /// A function of the formula catalogue. Name is the stored name, DisplayName the one the user
    /// sees; Code is the inline body, a format string with {0}, {1}... for the arguments.
    /// </summary>
    public class Function
    {
        private List<Parameter> parameters = new List<Parameter>();

        public string Name { get; set; }

        public string ClassName { get; set; }

        public string DisplayName { get; set; }

        public string Code { get; set; }

        public CodeType CodeType { get; set; }

        public HandleMethod HandleMethod { get; set; }

        /// <summary>
        /// Name of the assembly holding ClassName (with or without ".dll"); its root namespace is
        /// taken to be the same name.
        /// </summary>
        public string Assembly { get; set; }

        public List<Parameter> Params
        {
            get { return parameters; }
        }
    }

    /// <summary>
    /// A formal parameter of a catalogue function.
    /// </summary>
    public class Parameter
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// An argument (field, variable or login value) of the formula catalogue. DisplayType is the
    /// type text written into the stored tag: a C# type for C# formulas, a SQL type for SQL ones.
    /// </summary>
    public class Argument
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string DisplayType { get; set; }

        public ArgumentApplyMode ApplyMode { get; set; }
    }
}
