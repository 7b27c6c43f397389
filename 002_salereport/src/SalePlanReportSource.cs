/*
 * Prepares a report's temporary-table data source by calling the stored procedure SA_SalePlanExec
 * with the table name, filter conditions and data-permission clauses. GetSql captures the login,
 * connection string, filter service and temp table name from the framework's filter arguments,
 * then calls MoveDataDetail. MoveDataDetail turns filter values into SQL condition strings through
 * GetWhere. It can also read two integer sums from the cGoodClass and cCustClass settings in
 * accinformation, and it appends row-permission clauses from GetAuths before sending everything as
 * procedure parameters. The fields set in GetSql are state that every later method reads, so
 * GetSql must run first. The class queries and the option checks close the shared connection, and
 * the next step reopens it.
 */
using System;
using System.Linq;
using U8Login;
using UFIDA.U8.UAP.Services.ReportFilterService;
using UFIDA.U8.UAP.Services.ReportData;
using System.Data.SqlClient;
using System.Data;

namespace salereport
{
    /// <summary>
    /// Implements IGetSql so the report framework calls GetSql; one instance keeps the run's login,
    /// connection and table name in its fields.
    /// </summary>
    public class SalePlanReportSource : IGetSql
    {
        private string paramWhere = "";

        /// <summary>
        /// Login object handed to each permission helper, which casts it to clsLogin; it holds
        /// either the U8LoginClass of a U8LoginInfor or e.Login itself.
        /// </summary>
        private object objLogin;
        private string MConnectionString;
        /// <summary>
        /// Connection for all queries in one run; it is created unopened in GetSql, opened on
        /// demand before each query and closed again after each one.
        /// </summary>
        private SqlConnection mconn;
        /// <summary>
        /// Temp table name from the data source SQL with the "tempdb.." prefix removed, for example
        /// "tempdb..#sp1" becomes "#sp1"; it is sent to the procedure as chrtable.
        /// </summary>
        private string tempTblName;
        /// <summary>
        /// Filter service from the arguments; GetWhere reads the filter values from it and returns
        /// at once when it is null.
        /// </summary>
        private object objFlt;

        public void GetSql(IFilterArgs e)
        {

            // A null filter string is stored as empty so paramWhere is never null.
            if (e.DataSource.FilterString != null)
            { paramWhere = e.DataSource.FilterString; }
            else
            { paramWhere = string.Empty; }
            // The framework may pass either a U8LoginInfor wrapper or a bare clsLogin; both
            // branches leave objLogin_1 and objLogin referring to the same login object.
            U8LoginInfor objLoginInfo = e.Login as U8LoginInfor;
            U8Login.clsLogin objLogin_1 = null;
            if (objLoginInfo != null)
            {
                objLogin_1 = objLoginInfo.U8LoginClass;
                objLogin = objLoginInfo.U8LoginClass;
            }
            else
            {
                objLogin_1 = e.Login as U8Login.clsLogin;
                objLogin = e.Login;
            }
            // The connection is only constructed here; MoveDataDetail opens it when it first needs
            // it.
            mconn = new SqlConnection(objLogin_1.UFDataConnstringForNet);
            objFlt = e.FltSrv;
            MConnectionString = objLogin_1.UFDataConnstringForNet;
            tempTblName = Replace(e.DataSource.SQL, "tempdb..", "");
            // Marks the data source as a table, which the procedure call below is given by name,
            // instead of a SQL text.
            e.DataSource.Type = CustomDataSourceTypeEnum.Table;
            // Must come after the fields above are set, since it reads all of them.
            MoveDataDetail();
        }

        /// <summary>
        /// 替换字符串
        /// </summary>
        /// <param name="sSource">源字符串</param>
        /// <param name="sReplace">旧字符串</param>
        /// <param name="sReplace2">新字符串</param>
        /// <returns></returns>
        private string Replace(string sSource, string sReplace, string sReplace2)
        {
            return (sSource.Replace(sReplace, sReplace2));
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote before a value is placed inside a quoted SQL literal, for
            // example O'Neil becomes O''Neil; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds every procedure argument and runs SA_SalePlanExec. Order matters: GetWhere must
        /// run before the class-level queries, which need classjc and classCusJC, and the
        /// permission clauses are appended to strWhere only after GetWhere has built it.
        /// </summary>
        private string MoveDataDetail()
        {
            string strPlanStyle = null; string strYear = null;
            string strMonth = null; string strVouType = null;
            string strWhereClass = null;
            string strWhere = null;
            string strCode = null;
            string classjc = null;
            string classCusJC = null;

            // mconn is normally set by GetSql; this branch rebuilds and opens it from the saved
            // connection string if it is missing.
            if (mconn == null)
            {
                mconn = new SqlConnection(MConnectionString);
                mconn.Open();
            }

            string strClassCode = string.Empty;//类别级次
            string strCusclassCode = string.Empty;//客户类别级次
            SqlDataReader rd = null;

            // Fills the condition strings by reference; values whose filter key is absent stay
            // null, except strWhere and strWhereClass, which GetWhere turns into empty strings
            // when it has a filter service.
            GetWhere(ref strYear, ref strMonth, ref strWhere, ref strWhereClass, ref strPlanStyle, ref strVouType, ref strCode, ref classjc, ref classCusJC);

            // classjc is non-empty only when the filter gave a level from 1 to 5.
            if (!string.IsNullOrEmpty(classjc))
            {
                try
                {
                    // Takes the first classjc characters of the cGoodClass setting and adds them
                    // up as single digits; for example a setting starting "2223" with classjc 2
                    // gives "22" and a total of 4, which is sent as intInvClass. A non-digit
                    // character makes int.Parse throw.
                    string strSql = "select left(cvalue," + int.Parse(classjc) + ") from accinformation where csysid ='aa' and cname='cGoodClass'";
                    if (mconn.State == ConnectionState.Closed)
                    {
                        mconn.Open();
                    }

                    SqlCommand command = new SqlCommand(strSql, mconn);
                    rd = command.ExecuteReader();
                    // Only the first row is read; the loop below parses each character as one
                    // digit.
                    rd.Read();
                    int total = 0; int num;
                    string localValue = rd.GetValue(0).ToString();
                    for (num = 0; num < localValue.Length; num++)
                    {
                        total += int.Parse(localValue.Substring(num, 1));
                    }
                    strClassCode = total.ToString();

                }
                finally
                {
                    // The connection is closed after each query, and the next step reopens it.
                    rd.Close();
                    mconn.Close();
                }

            }

            if (!string.IsNullOrEmpty(classCusJC))
            {
                try
                {
                    // Same digit summing as for the goods class above, applied to the cCustClass
                    // setting and classCusJC, producing the value sent as intCusClass.
                    string strSql = "select  left(cvalue," + int.Parse(classCusJC) + ")  from  accinformation where  csysid ='aa' and cname ='cCustClass'";
                    if (mconn.State == ConnectionState.Closed)
                    {
                        mconn.Open();
                    }

                    SqlCommand command = new SqlCommand(strSql, mconn);
                    rd = command.ExecuteReader();
                    rd.Read();
                    int total = 0; int num;
                    string localValue = rd.GetValue(0).ToString();
                    for (num = 0; num < localValue.Length; num++)
                    {
                        total += int.Parse(localValue.Substring(num, 1));
                    }
                    strCusclassCode = total.ToString();
                }
                finally
                {
                    rd.Close();
                    mconn.Close();
                }

            }


            string strRecCustomer;//客户
            string strRecDepartment;//部门
            string strRecOperator;//操作员
            string strRecPerson;//人员
            string strRecInventory;//存货

            // Each permission string is null when the option is off, row permissions are
            // unavailable or the user is an administrator; otherwise it is a SQL condition on the
            // named field.
            this.GetAuths(out strRecDepartment, out strRecPerson,   out  strRecInventory, out  strRecCustomer,  out  strRecOperator);




            // Appends each permission clause to strWhere, inserting "and " only when both sides
            // are non-empty, in the order operator, customer, department, person, inventory. A
            // null clause adds nothing because string concatenation treats null as empty.
            strWhere = strWhere + ((!string.IsNullOrEmpty(strWhere) && !string.IsNullOrEmpty(strRecOperator)) ? "and " : "") + strRecOperator;
            strWhere = strWhere + ((!string.IsNullOrEmpty(strWhere) && !string.IsNullOrEmpty(strRecCustomer)) ? "and " : "") + strRecCustomer;
            strWhere = strWhere + ((!string.IsNullOrEmpty(strWhere) && !string.IsNullOrEmpty(strRecDepartment)) ? "and " : "") + strRecDepartment;
            strWhere = strWhere + ((!string.IsNullOrEmpty(strWhere) && !string.IsNullOrEmpty(strRecPerson)) ? "and " : "") + strRecPerson;
            strWhere = strWhere + ((!string.IsNullOrEmpty(strWhere) && !string.IsNullOrEmpty(strRecInventory)) ? "and " : "") + strRecInventory;

            // The option checks in GetAuths closed the connection, so it is reopened before the
            // procedure call.
            if (mconn.State == ConnectionState.Closed)
            {
                mconn.Open();
            }
            SqlCommand sqlcommand = new SqlCommand("SA_SalePlanExec", mconn);

            string strsaleTable = SaleDetailTable();


            // Each VarChar size is set to its value's length so the whole string is sent; empty or
            // null values get size 1 instead of 0.
            SqlParameter param = new SqlParameter("chrtable", System.Data.SqlDbType.VarChar, strsaleTable.Length);
            param.Value = strsaleTable;
            sqlcommand.Parameters.Add(param);


            param = new SqlParameter("chrPlanType", System.Data.SqlDbType.VarChar);
            param.Value = strPlanStyle;
            sqlcommand.Parameters.Add(param);

            // The reference-count filter text is reduced by val, so "3" becomes 3 and a missing
            // value becomes 0.
            param = new SqlParameter("chrVouType", System.Data.SqlDbType.Int, 3);
            param.Value = val(strVouType);
            sqlcommand.Parameters.Add(param);

            param = new SqlParameter("chrYear", System.Data.SqlDbType.VarChar, string.IsNullOrEmpty(strYear) ? 1 : strYear.Length);
            param.Value = strYear;
            sqlcommand.Parameters.Add(param);

            param = new SqlParameter("chrMonth", System.Data.SqlDbType.VarChar, string.IsNullOrEmpty(strMonth) ? 1 : strMonth.Length);
            param.Value = strMonth;
            sqlcommand.Parameters.Add(param);

            param = new SqlParameter("chrCode", System.Data.SqlDbType.VarChar, string.IsNullOrEmpty(strCode) ? 1 : strCode.Length);
            param.Value = strCode;
            sqlcommand.Parameters.Add(param);

            param = new SqlParameter("chrWhere", System.Data.SqlDbType.VarChar, string.IsNullOrEmpty(strWhere) ? 1 : strWhere.Length);
            param.Value = strWhere;
            sqlcommand.Parameters.Add(param);

            param = new SqlParameter("chrWhereClass", System.Data.SqlDbType.VarChar, string.IsNullOrEmpty(strWhereClass) ? 1 : strWhereClass.Length);
            param.Value = strWhereClass;
            sqlcommand.Parameters.Add(param);

            // The class totals computed above are sent as integers; when no level was chosen they
            // are empty and val yields 0.
            param = new SqlParameter("intCusClass", System.Data.SqlDbType.Int, string.IsNullOrEmpty(strCusclassCode) ? 1 : strCusclassCode.Length);
            param.Value = val(strCusclassCode);
            sqlcommand.Parameters.Add(param);

            param = new SqlParameter("intInvClass", System.Data.SqlDbType.Int, string.IsNullOrEmpty(strClassCode) ? 1 : strClassCode.Length);
            param.Value = val(strClassCode);
            sqlcommand.Parameters.Add(param);

            sqlcommand.CommandType = CommandType.StoredProcedure;

            // Any failure of the procedure is rethrown as a plain Exception with a fixed message
            // asking the user to check the query; the original exception is not attached to it.
            try
            {
                sqlcommand.ExecuteNonQuery();
            }
            catch
            {
                throw new Exception("执行数据源出错，请检查查询填写是否正确");
            }
            finally
            {
                // Closed whether or not the procedure succeeds.
                mconn.Close();
            }
            return "select *from "+TempTablename();
        }

        private string TempTablename()
        {


            return ("tempdb" + SaleDetailTable());



        }

        private string SaleDetailTable()
        {
            return tempTblName;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="strYear"></param>
        /// <param name="strMonth"></param>
        /// <param name="strWhere"></param>
        /// <param name="strWhereClass"></param>
        /// <param name="strPlanStyle"></param>
        /// <param name="strVouType"></param>
        /// <param name="strCode"></param>
        /// <param name="classjc"></param>
        /// <param name="classCusjc"></param>
        private void GetWhere(ref string strYear, ref string strMonth, ref string strWhere, ref string strWhereClass,
            ref string strPlanStyle, ref string strVouType, ref string strCode, ref string classjc, ref string classCusjc)
        {
            // Without a filter service every ref argument keeps its incoming value and the
            // empty-string step at the end is skipped, so strWhere and strWhereClass can stay
            // null.
            if (objFlt == null)
            {
                return;
            }
            FilterSrv objSrv = objFlt as FilterSrv;
            // Keys are matched case-insensitively through ToLower. Inside this switch, break and
            // continue both end work on the current key, because the switch is the last statement
            // in the loop body.
            foreach (string key in objSrv.Keys)
            {
                switch (key.ToLower())
                {
                    case "iyear"://会计年度
                        if (string.IsNullOrEmpty(objSrv[key].Value1))
                            { continue; }
                        // Several years may arrive separated by semicolons and are sent
                        // comma-separated, for example "2023;2024" becomes "2023,2024".
                        strYear = objSrv[key].Value1.Replace(";", ",");
                        break;
                    case "refercount"://参照次数
                         strVouType = objSrv[key].Value1;
                        break;
                    case "imonth"://会计月
                        // Value1 and Value2 are the lower and upper month: only Value2 gives
                        // "a.iMonth<=6", only Value1 gives "a.iMonth>=3", both give a range, and
                        // neither skips the key. int.Parse turns "03" into 3 and throws on
                        // non-numeric text.
                        if (string.IsNullOrEmpty(objSrv[key].Value1))
                        { if (string.IsNullOrEmpty(objSrv[key].Value2)) continue; strMonth = "a.iMonth<=" + int.Parse(objSrv[key].Value2); }
                        else
                        { if (string.IsNullOrEmpty(objSrv[key].Value2)) strMonth = "a.iMonth>=" + int.Parse(objSrv[key].Value1); else strMonth = "a.iMonth>=" + int.Parse(objSrv[key].Value1) + "and a.iMonth<=" + int.Parse(objSrv[key].Value2); }
                        break;
                    // Only Value1 is used, as a lower bound on inventory.cinvccode added to
                    // strWhereClass.
                    case "cinvccode"://存货分类
                        if (string.IsNullOrEmpty(objSrv[key].Value1))
                            continue;
                        if (string.IsNullOrEmpty(strWhereClass))
                            strWhereClass = "inventory.cinvccode >='" + EscapeSql(objSrv[key].Value1) + "'";
                        else
                            strWhereClass = strWhereClass + " and inventory.cinvccode >='" + EscapeSql(objSrv[key].Value1) + "'";
                        break;
                    case "ccusccdoe"://客户分类
                        // Range filters such as this one need both bounds; if either is missing
                        // the key is skipped.
                        if (string.IsNullOrEmpty(objSrv[key].Value1) || string.IsNullOrEmpty(objSrv[key].Value2))
                            continue;
                        if (string.IsNullOrEmpty(strWhereClass))
                            strWhereClass = " ccusccode between '" + EscapeSql(objSrv[key].Value1) + " 'and '" + EscapeSql(objSrv[key].Value2) + "'";
                        else
                            strWhereClass = strWhereClass + " and ccusccode between '" + EscapeSql(objSrv[key].Value1) + " 'and '" + EscapeSql(objSrv[key].Value2) + "'";
                        break;
                    case "copcode"://执行计划类型
                         strPlanStyle = objSrv[key].Value1;
                        break;
                    case "ccode"://计划编码
                         strCode = objSrv[key].Value1;
                        break;
                    // classjc is reset first so a blank or out-of-range level leaves it empty;
                    // only levels 1 to 5 are kept, and non-numeric text makes int.Parse throw.
                    case "classjc"://存货分类级次

                        classjc = "";
                        if (string.IsNullOrEmpty(objSrv[key].Value1))
                            continue;
                        classjc = objSrv[key].Value1.ToString(); 
                        if (!(int.Parse(classjc) > 0 && int.Parse(classjc) <= 5))
                        { classjc = ""; }
                        break;
                    // Same 1-to-5 check as classjc but without the reset, so a blank value leaves
                    // classCusjc as it came in.
                    case "cusclassjc"://客户分类级次
                         
                        if (string.IsNullOrEmpty(objSrv[key].Value1))
                            continue;
                        classCusjc = objSrv[key].Value1.ToString();
                        if (!(int.Parse(classCusjc) > 0 && int.Parse(classCusjc) <= 5))
                        { classCusjc = ""; }
                        break;
                    // Person code, inventory code, customer code and region filters each add a
                    // BETWEEN condition to strWhere, joined to earlier conditions with " and ".
                    case "cpersoncode":// 销售人员
                        if (string.IsNullOrEmpty(objSrv[key].Value1) || string.IsNullOrEmpty(objSrv[key].Value2))
                            continue;
                        if (string.IsNullOrEmpty(strWhere))
                            strWhere = " cpersoncode between '" + EscapeSql(objSrv[key].Value1) + " 'and '" + EscapeSql(objSrv[key].Value2) + "'";
                        else
                            strWhere = strWhere + " and cpersoncode between '" + EscapeSql(objSrv[key].Value1) + " 'and '" + EscapeSql(objSrv[key].Value2) + "'";
                        break;
                    case "cinvcode":// 存货
                        if (string.IsNullOrEmpty(objSrv[key].Value1) || string.IsNullOrEmpty(objSrv[key].Value2))
                            continue;
                        if (string.IsNullOrEmpty(strWhere))
                            strWhere = " cInvCode  between '" + EscapeSql(objSrv[key].Value1) + " 'and '" + EscapeSql(objSrv[key].Value2) + "'";
                        else
                            strWhere = strWhere + " and cInvCode  between '" + EscapeSql(objSrv[key].Value1) + " 'and '" + EscapeSql(objSrv[key].Value2) + "'";
                        break;
                    case "ccuscode":// 客户
                        if (string.IsNullOrEmpty(objSrv[key].Value1) || string.IsNullOrEmpty(objSrv[key].Value2))
                            break;
                        if (string.IsNullOrEmpty(strWhere))
                            strWhere = " ccuscode  between '" + EscapeSql(objSrv[key].Value1) + " 'and '" + EscapeSql(objSrv[key].Value2) + "'";
                        else
                            strWhere = strWhere + " and ccuscode  between '" + EscapeSql(objSrv[key].Value1) + " 'and '" + EscapeSql(objSrv[key].Value2) + "'";
                        break;
                    // Department code, department name, person name and inventory name filters use
                    // Value1 only, as a >= lower bound.
                    case "cdepcode":// 部门
                        if (string.IsNullOrEmpty(objSrv[key].Value1))
                            break;
                        if (string.IsNullOrEmpty(strWhere))
                            strWhere = " cdepcode >='" + EscapeSql(objSrv[key].Value1) + "'";
                        else
                            strWhere = strWhere + " and cdepcode >='" + EscapeSql(objSrv[key].Value1) + "'";
                        break;
                    case "cdepname":// 部门
                        if (string.IsNullOrEmpty(objSrv[key].Value1))
                            break;
                        if (string.IsNullOrEmpty(strWhere))
                            strWhere = " cdepname >='" + EscapeSql(objSrv[key].Value1) + "'";
                        else
                            strWhere = strWhere + " and cdepname >='" + EscapeSql(objSrv[key].Value1) + "'";
                        break;
                    case "cpersonname":// 人员
                        if (string.IsNullOrEmpty(objSrv[key].Value1))
                            break;
                        if (string.IsNullOrEmpty(strWhere))
                            strWhere = " cpersonname >='" + EscapeSql(objSrv[key].Value1) + "'";
                        else
                            strWhere = strWhere + " and cpersonname >='" + EscapeSql(objSrv[key].Value1) + "'";
                        break;
                    case "cinvname":// 存货
                        if (string.IsNullOrEmpty(objSrv[key].Value1))
                            break;
                        if (string.IsNullOrEmpty(strWhere))
                            strWhere = "inventory.cinvname >='" + EscapeSql(objSrv[key].Value1) + "'";
                        else
                            strWhere = strWhere + " and inventory.cinvname >='" + EscapeSql(objSrv[key].Value1) + "'";
                        break;
                    case "cdccode":// 地区
                        if (string.IsNullOrEmpty(objSrv[key].Value1) || string.IsNullOrEmpty(objSrv[key].Value2))
                            break;
                        if (string.IsNullOrEmpty(strWhere))
                            strWhere = " cdccode  between '" + EscapeSql(objSrv[key].Value1) + " 'and '" + EscapeSql(objSrv[key].Value2) + "'";
                        else
                            strWhere = strWhere + " and cdccode  between '" + EscapeSql(objSrv[key].Value1) + " 'and '" + EscapeSql(objSrv[key].Value2) + "'";
                        break;

                }
            }
            // Turns null into empty so the caller can test and concatenate the conditions without
            // null checks.
            if (string.IsNullOrEmpty(strWhere))
            { strWhere = ""; }
            if (string.IsNullOrEmpty(strWhereClass))
            { strWhereClass = ""; }
        }

        /// <summary>
        /// 获取数据权限
        /// </summary>
        /// <param name="strDep"></param>
        /// <param name="strPerson"></param>
        /// <param name="strInv"></param>
        /// <param name="strCus"></param>
        /// <param name="strUser"></param>
        private void GetAuths(out string strDep, out string strPerson, out string strInv, out string strCus, out string strUser)
        {

            //获取客户权限
            strCus = GetCustomerAuth("cCusCode", objLogin, MConnectionString);
            //获取部门权限
            strDep = GetDepartmentCondition("cDepCode", objLogin, MConnectionString);

            // Each helper checks its own sales option through GetRecLimitOptionCn, which closes
            // mconn when done.
            strPerson = GetPersonCondition("cPersonCode", objLogin, MConnectionString);
            //获取存货权限
            strInv = GetInventoryAuth("cInvCode", objLogin, MConnectionString);
            //获取操作员权限
            strUser = GetOperatorCondition("cMaker", objLogin, MConnectionString);



        }

        /// <summary>
        /// 执行数据源时需要使用客户权限
        /// </summary>
        /// <param name="StrField"></param>
        /// <param name="objU8Login"></param>
        /// <param name="strConn"></param>
        /// <returns>返回客户数据权限</returns>
        private string GetCustomerAuth(string StrField, object objU8Login, string strConn)
        {
            // Returns null unless the customer-permission option is on, the login has a
            // row-permission object and the user is not an administrator.
            U8Login.clsLogin objU8Login_1 = objU8Login as U8Login.clsLogin;
            string GetCustomerAuth = null;
            strConn = objU8Login_1.UfDbName;

            if (GetRecLimitOptionCn(mconn, true, false, false, false, false, false, false))
            {
                U8RowAuthsvr.clsRowAuth RowAuth = (U8RowAuthsvr.clsRowAuth)objU8Login_1.RowAuth;
                if (RowAuth != null)
                {
                    if (objU8Login_1.IsAdmin == false)
                    {
                        GetCustomerAuth = RowAuth.GetAuthStringEx("Customer", null, "R");
                        // When the permission text is present and not "1=2", a row passes if its
                        // customer field is empty or the customer's iId is in the permission
                        // expression; otherwise only rows with an empty customer field pass.
                        if (GetCustomerAuth != null & GetCustomerAuth != "1=2")
                        {
                            GetCustomerAuth = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in(select cCusCode from Customer where iId in (" + GetCustomerAuth + ")))";
                        }
                        else
                        {
                            GetCustomerAuth = "isnull(" + StrField + ",N'')=N''";
                        }
                    }
                }
            }
            return GetCustomerAuth;
        }

        /// <summary>
        /// 执行数据源时的存货数据权限
        /// </summary>
        /// <param name="StrField"></param>
        /// <param name="objU8Login"></param>
        /// <param name="strConn"></param>
        /// <returns>返回存货数据的权限字符串</returns>
        private string GetInventoryAuth(string StrField, object objU8Login, string strConn)
        {
            U8Login.clsLogin objU8Login_1 = objU8Login as U8Login.clsLogin;
            string GetInventoryAuth = null;
            strConn = objU8Login_1.UfDbName;

            if (GetRecLimitOptionCn(mconn, false, false, false, false, true, false, false))
            {
                U8RowAuthsvr.clsRowAuth RowAuth = objU8Login_1.RowAuth as U8RowAuthsvr.clsRowAuth;
                if (RowAuth != null)
                {
                    if (objU8Login_1.IsAdmin == false)
                    {
                        GetInventoryAuth = RowAuth.GetAuthStringEx("Inventory", null, "R");

                        // Same rule as for customers: an empty field, or an inventory whose iid is
                        // in the permission expression; a null or "1=2" result keeps only rows
                        // with an empty inventory code.
                        if (GetInventoryAuth != null & GetInventoryAuth != "1=2")
                        {
                            GetInventoryAuth = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in (select cInvCode from inventory where iid in (" + GetInventoryAuth + ")))";
                        }
                        else
                        {
                            GetInventoryAuth = "isnull(" + StrField + ",N'')=N''";
                        }
                    }
                }
            }
            return GetInventoryAuth;
        }

        /// <summary>
        /// 执行数据源时的部门数据权限
        /// </summary>
        /// <param name="StrField"></param>
        /// <param name="objU8Login"></param>
        /// <param name="strConn"></param>
        /// <returns>获取部门数据的权限字符串</returns>
        private string GetDepartmentCondition(string StrField, object objU8Login, string strConn)
        {
            U8Login.clsLogin objU8Login_1 = objU8Login as U8Login.clsLogin;
            string GetDepartmentCondition = null;


            strConn = objU8Login_1.UfDbName;

            if (GetRecLimitOptionCn(mconn, false, true, false, false, false, false, false))
            {

                U8RowAuthsvr.clsRowAuth RowAuth = objU8Login_1.RowAuth as U8RowAuthsvr.clsRowAuth;
                if (RowAuth != null)
                {
                    if (objU8Login_1.IsAdmin == false)
                    {
                        GetDepartmentCondition = RowAuth.GetAuthStringEx("Department", null, "R");

                        // Unlike customers and inventory, the permission expression is used
                        // directly as the list of allowed department values.
                        if (GetDepartmentCondition != null & GetDepartmentCondition != "1=2")
                        {
                            GetDepartmentCondition = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in(" + GetDepartmentCondition + "))";
                        }
                        else
                        {
                            GetDepartmentCondition = "isnull(" + StrField + ",N'')=N''";
                        }
                    }
                }
            }
            return GetDepartmentCondition;
        }

        /// <summary>
        /// 执行数据源时的操作员数据权限
        /// </summary>
        /// <param name="StrField"></param>
        /// <param name="objU8Login"></param>
        /// <param name="strConn"></param>
        /// <returns>返回操作员数据权限的字符串</returns>
        private string GetOperatorCondition(string StrField, object objU8Login, string strConn)
        {
            U8Login.clsLogin objU8Login_1 = objU8Login as U8Login.clsLogin;
            string GetOperatorCondition = null;
            strConn = objU8Login_1.UfDbName;
            if (GetRecLimitOptionCn(mconn, false, false, true, false, false, false, false))
            {
                U8RowAuthsvr.clsRowAuth RowAuth = objU8Login_1.RowAuth as U8RowAuthsvr.clsRowAuth;
                if (RowAuth != null)
                {
                    if (objU8Login_1.IsAdmin == false)
                    {
                        GetOperatorCondition = RowAuth.GetAuthStringEx("USER", null, "R");
                        // There is no else branch: a null result stays null and adds nothing,
                        // while "1=2" is returned unchanged and is appended as a condition that
                        // matches no rows.
                        if (GetOperatorCondition != null & GetOperatorCondition != "1=2")
                        {
                            GetOperatorCondition = StrField + " in (" + GetOperatorCondition + ")";
                        }
                    }
                }
            }
            return GetOperatorCondition;
        }

        /// <summary>
        /// 执行数据源时的人员数据权限
        /// </summary>
        /// <param name="StrField"></param>
        /// <param name="objU8Login"></param>
        /// <param name="strConn"></param>
        /// <returns>返回人员的数据权限</returns>
        private string GetPersonCondition(string StrField, object objU8Login, string strConn)
        {
            U8Login.clsLogin objU8Login_1 = objU8Login as U8Login.clsLogin;
            string GetPersonCondition = null;
            strConn = objU8Login_1.UfDbName;
            if (GetRecLimitOptionCn(mconn, false, false, false, true, false, false, false))
            {
                U8RowAuthsvr.clsRowAuth RowAuth = objU8Login_1.RowAuth as U8RowAuthsvr.clsRowAuth;
                if (RowAuth != null)
                {
                    if (objU8Login_1.IsAdmin == false)
                    {
                        GetPersonCondition = RowAuth.GetAuthStringEx("Person", null, "R");
                        // Uses IsNullOrEmpty, so an empty permission string also falls through to
                        // the empty-field-only condition.
                        if (!string.IsNullOrEmpty(GetPersonCondition) & GetPersonCondition != "1=2")
                        {
                            GetPersonCondition = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in (" + GetPersonCondition + "))";
                        }
                        else
                        {
                            GetPersonCondition = "isnull(" + StrField + ",N'')=N''";
                        }
                    }
                }
            }
            return GetPersonCondition;
        }

        /// <summary>
        /// str 转为int型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private int val(string str)
        {
            // Keeps only characters from '0' to ':' in order and parses them, so "2024年" gives
            // 2024. Null or empty gives 0, and a non-empty string with none of those characters
            // leaves NumStr null, which int.Parse rejects with an exception.
            string NumStr = null;
            if (!string.IsNullOrEmpty(str))
            {
                foreach (char Char in str)
                {
                    if (Char >= '0' && Char <= ':')
                    {
                        NumStr = NumStr + Char;
                    }
                }
                return int.Parse(NumStr);
            }
            else
                return 0;
        }


        /// <summary>
        /// 得到统计选项中的权限设置
        /// </summary>
        /// <param name="adoconn"></param>
        /// <param name="blnCustomer">传入客户  </param>
        /// <param name="blnDepartment">传入部门</param>
        /// <param name="blnOperator">传入操作员 </param>
        /// <param name="blnPerson"> 传入人员  </param>
        /// <param name="blnInventory">传入存货  </param>
        /// <param name="blnwharehouse">传入仓库 </param>
        /// <param name="blnSaleType">传入销售类型  </param>
        /// <returns>返回bool判断结果</returns>
        private bool GetRecLimitOptionCn(SqlConnection adoconn, bool blnCustomer = false, bool blnDepartment = false,
            bool blnOperator = false, bool blnPerson = false, bool blnInventory = false, bool blnwharehouse = false,
            bool blnSaleType = false)
        {
            // Each true flag overwrites strSql, so when several are set the last one checked wins;
            // the checks run for customer, department, operator, person, inventory, sale type,
            // then warehouse.
            string strSql = string.Empty;
            bool blnDefault = false;
            if (blnCustomer)
            {
                strSql = "select  cValue from accinformation  where  csysid ='sa' and cName ='bAuth_Cus' ";
            }
            if (blnDepartment)
            {
                strSql = "select  cValue from accinformation  where  csysid ='sa' and cName ='bAuth_Dep' ";
            }
            if (blnOperator)
            {
                strSql = "select  cValue from accinformation  where  csysid ='sa' and cName ='bMaker' ";
            }
            if (blnPerson)
            {
                strSql = "select  cValue from accinformation  where  csysid ='sa' and cName ='bAuth_Per' ";
            }
            if (blnInventory)
            {
                strSql = "select  cValue from accinformation  where  csysid ='sa' and cName ='bAuth_Inv' ";
            }

            if (blnSaleType)
            {
                strSql = "select  cValue from accinformation  where  csysid ='sa' and cName ='bAuth_ST' ";
            }
            if (blnwharehouse)
            {
                strSql = "select  cValue from accinformation  where  csysid ='sa' and cName ='bAuth_Wh' ";
            }

            if (adoconn.State == ConnectionState.Closed)
            {
                adoconn.Open();
            }
            SqlCommand command = adoconn.CreateCommand();
            command.CommandText = strSql;
            try
            {
                using (SqlDataReader rd = command.ExecuteReader())
                {
                    // No row or an empty value leaves the result false. For every flag except the
                    // operator flag, true means the stored value is exactly "True"; the operator
                    // check is inverted and returns true only for a non-empty value other than
                    // "True".
                    if (rd.Read() && (!string.IsNullOrEmpty(rd["cvalue"].ToString())))
                    {
                        if (rd["cvalue"].ToString() == "True")
                        {
                            if (!blnOperator) blnDefault = true;
                        }
                        else
                        { if (blnOperator) blnDefault = true; }
                    }
                }
            }
            finally
            {
                // The passed connection is closed on every path, so callers that reuse it must
                // reopen it.
                adoconn.Close();
            }
            return blnDefault;
        }

    }
}
