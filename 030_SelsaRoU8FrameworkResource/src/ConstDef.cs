using System.Linq;
using System.Runtime.InteropServices;
namespace SelsaRo.U8.Framework.Resource
{
    [ComVisible(false)]
	internal class ConstDef
	{
        /// <summary>
        ///  资源ID前缀
        /// </summary>
        public const string ArgResIdPrefix = "resid:";

        /// <summary>
        /// Relative folder names end in a backslash so a file name can be appended directly.
        /// </summary>
        public const string SubPathOfLanguages = "languages\\";

        public const string SubPathOfTradeGlossary = "Glossary\\";


        //
        // Summary:
        //     Private Constructor to stop it from being created,

        //     also to prevent a FXCop warning.
        private ConstDef()
        {
        }


       

    }
}
