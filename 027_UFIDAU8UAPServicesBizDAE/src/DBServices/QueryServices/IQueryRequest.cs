/*
 * Describes a query request: the same identity, connection, language and parameter members as a
 * function request, plus a list of dynamic query settings, the action to run, user ID and login
 * token, row-authorization switch, codes and entries, and an XML loader.
 */
using System;

namespace UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices
{
    public interface IQueryRequest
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

        /// <summary>
        /// Get-only, so settings are added to the returned list rather than assigned.
        /// </summary>
        VBArrayList DynamicQuerySettings
        {
            get;
        }

        /// <summary>
        /// QueryActionEnum numbers its members from 1, so an unset default of 0 matches none of
        /// them.
        /// </summary>
        QueryActionEnum Action
        {
            get;
            set;
        }

        string UserId
        {
            get;
            set;
        }

        string LoginToken
        {
            get;
            set;
        }

        bool BeControlAuth
        {
            get;
            set;
        }

        string AuthClassCode
        {
            get;
            set;
        }

        string AuthFunctionID
        {
            get;
            set;
        }

        VBArrayList RowAuthInfos
        {
            get;
        }

        void LoadParames(String xml);
        #endregion
    }
}
