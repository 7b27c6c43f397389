// Stand-in for the sales voucher permission COM server (SaVoucherService): a voucher list's record
// permission for a user, taken from the row-permission stand-in for the voucher's business object.
namespace Interop.SaVoucherService
{
    public class clsSAAuthClass
    {
        private readonly U8RowAuthsvr.clsRowAuth rowAuth = new U8RowAuthsvr.clsRowAuthClass();
        private string voucher;

        public void Init(ADODB.Connection conn, string userId, string kind, string voucher)
        {
            rowAuth.Init(conn.ConnectionString, userId);
            this.voucher = voucher;
        }

        public string GetAuthStringByOperation(string operation, ref string auth, ref string vouchAuthSql)
        {
            auth = rowAuth.GetAuthString(voucher, null, operation);
            vouchAuthSql = auth;
            return auth;
        }
    }
}
