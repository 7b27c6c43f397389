/*
 * Adds an SQL script and two temp-table switches to a query setting, which is also
 * XML-serializable.
 */
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    public interface IChildQuerySetting :  IQuerySetting, IXmlFormatter
    {
        string SQLScript
        {
            get;
            set;
        }

        bool UseTempTable
        {
            get;
            set;
        }

        bool TempTableShared
        {
            get;
            set;
        }
    }

}
