/*
 * Describes what a function request carries: business object ID and name, function name, app and
 * metadata connection strings, language, parameter and extra-info tables, and LoadParames, which
 * takes an XML string.
 */
using System;

namespace UFIDA.U8.UAP.Services.BizDAE.DBServices
{
    public interface IFunctionRequest
    {
        #region Public Interface
        string BusinessObjectID
        {
            get;
            set;
        }

        string BusinessObjectName
        {
            get;
            set;
        }

        string FunctionName
        {
            get;
            set;
        }

        /// <summary>
        /// Get-only, so callers fill the table it returns rather than assigning a new one.
        /// </summary>
        VBHashtable Parameters
        {
            get;
        }

        VBHashtable ExtendedInfos
        {
            get;
        }

        string AppDBConnStr
        {
            get;
            set;
        }

        string MetaDBConnStr
        {
            get;
            set;
        }

        string LanguageId
        {
            get;
            set;
        }

        void LoadParames(String xml);
        #endregion
    }
}
