/*
 * Acts as the report's IGetSql hook. GetSql takes the login, connection string, filter service and
 * temp table name from the filter arguments, marks the data source as a stored procedure, merges
 * any extra filter results into FilterResultDic, and then calls MoveDataDetail. MoveDataDetail
 * turns each filter item into a SQL fragment through GetWhere, which reads the shared objFlt and
 * FilterResultDic state and appends row-permission clauses built by pubReport. It then passes
 * those fragments as parameters to a stored procedure that fills the temp table. GetSql must run
 * first, because MoveDataDetail does nothing while objFlt is null and clears it after each run.
 */
namespace salereport
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using UFIDA.U8.UAP.Services.ReportData;
    using UFIDA.U8.UAP.Services.ReportFilterService;
    using U8Login;
    
    
    /// <summary>
    /// Per-run state lives in instance fields: each GetSql call replaces the login, connection and
    /// filter, and each MoveDataDetail call rewrites the where-fragments and intStyle before
    /// sending them.
    /// </summary>
    public class clsReportXYYEB : UFIDA.U8.UAP.Services.ReportFilterService.IGetSql
    {
        
        /// <summary>
        /// 明细账存储过程过滤条件
        /// </summary>
        private const string mProcedureDetailData = "Sa_saleCreReport";
        
        /// <summary>
        /// 存储销售明细账数据的视图
        /// </summary>
        private const string mViewSaleDetailTemptable = "Sa_TempsaleCredit";
        
        /// <summary>
        /// 过滤条件中统计方式参数
        /// </summary>
        private const string mfilterParaname = "repStytle";
        
        /// <summary>
        /// 日期范围
        /// </summary>
        private const string mfilterParaname1 = "chrWhereDate";
        
        /// <summary>
        /// 销售客户范围
        /// </summary>
        private const string mfilterParaname2 = "chrWhereCus";
        
        /// <summary>
        /// 销售部门范围
        /// </summary>
        private const string mfilterParaname3 = "chrWhereDep";
        
        /// <summary>
        /// 销售业务员范围
        /// </summary>
        private const string mfilterParaname4 = "chrWherePer";
        
        /// <summary>
        /// 信用单据来源
        /// </summary>
        private const string mfilterParaname5 = "chrCreSys";
        
        /// <summary>
        /// 信用的客户条件
        /// </summary>
        private const string mfilterParaname6 = "chrWhereOth";
        
        /// <summary>
        /// 临时存储过渡数据的表
        /// </summary>
        private const string mtemptableparaname = "tmptableName";
        
        public string ObjReportManager;
        
        /// <summary>
        /// 报表标题
        /// </summary>
        public string ReportTitle;
        
        /// <summary>
        /// 数据库连接
        /// </summary>
        public SqlConnection mconn;
        
        /// <summary>
        /// Kept next to mconn so MoveDataDetail can build a new connection when mconn is null; it
        /// is also passed to the pubReport permission helpers, which overwrite their copy with the
        /// login's database name before using it.
        /// </summary>
        public string MConnectionString;
        
        /// <summary>
        /// u8登录对象
        /// </summary>
        public U8Login.clsLogin objLogin;
        
        /// <summary>
        /// 日期范围
        /// </summary>
        private string strWhereDate;
        
        /// <summary>
        /// 客户范围
        /// </summary>
        private string strWhereCus;
        
        /// <summary>
        /// 部门条件
        /// </summary>
        private string strWhereDep;
        
        /// <summary>
        /// 业务员条件
        /// </summary>
        private string strWherePer;
        
        /// <summary>
        /// 信用附加客户条件
        /// </summary>
        private string strWhereCusH;
        
        /// <summary>
        /// 信用客户条件
        /// </summary>
        private string strWhereOth;
        
        /// <summary>
        /// 界面上的过滤条件对象
        /// </summary>
        private object objFlt;
        
        /// <summary>
        /// 临时存储结果集的表名
        /// </summary>
        private string tempTblName;
        
        /// <summary>
        /// Keys are compared case-insensitively, so GetWhere's lookup of "ccuscreditcompany"
        /// matches any casing of that key; entries merged by GetSql are never removed, so a key
        /// from an earlier call stays until a later call overwrites it.
        /// </summary>
        private Dictionary<string, string> FilterResultDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        
        #region 过滤条件

        /// <summary>
        /// 对应Filter的SQL(返回值)
        /// </summary>
        public void GetSql(IFilterArgs e)
        {
            Dictionary<string, string> filterResultDic;
            // The login arrives either wrapped in U8LoginInfor, whose U8LoginClass holds the
            // clsLogin, or as a clsLogin itself; any other type leaves objLogin null, and reading
            // its connection string below then throws a NullReferenceException.
            if (e.Login is U8LoginInfor)
            {
                var loginClient = e.Login as U8LoginInfor;
                objLogin = loginClient.U8LoginClass;
            }
            else
            {
                objLogin = e.Login as clsLogin;
            }
            // The connection is created here but not opened; MoveDataDetail and the pubReport
            // helpers open it whenever they find it closed.
            mconn = new SqlConnection(objLogin.UFDataConnstringForNet);
            MConnectionString = objLogin.UFDataConnstringForNet;
            objFlt = e.FltSrv;
            // The data source SQL carries the temp table name, and removing the "tempdb.." prefix
            // turns a value such as tempdb..#t1 into #t1, which is the form sent to the procedure
            // as tmptableName.
            tempTblName = e.DataSource.SQL.Replace("tempdb..", "");
            e.DataSource.Type = CustomDataSourceTypeEnum.SP;
            filterResultDic = e.Args["filterresultdic"] as Dictionary<string, string>;
            // Extra filter results are optional; when present, each entry is copied into
            // FilterResultDic and replaces any value already stored under the same key, so that
            // GetWhere can read the credit-company condition later.
            if (filterResultDic != null)
            {
                foreach (string key in filterResultDic.Keys)
                {
                    if (FilterResultDic.ContainsKey(key))
                    {
                        FilterResultDic[key] = filterResultDic[key];
                    }
                    else
                    {
                        FilterResultDic.Add(key, filterResultDic[key]);
                    }
                }
            }
            // This call runs synchronously, so the temp table is filled before GetSql returns.
            MoveDataDetail();
        }
        
        /// <summary>
        /// The statistics mode is sent as repStytle and starts at 1. Only GetWhere("repstyle")
        /// changes it, and only when the filter has that key, so if the key is missing the value
        /// from the previous run on this instance is kept.
        /// </summary>
        private int intStyle = 1;
        
        #endregion

        /// <summary>
        /// 移动数据到销售明细账临时表
        /// </summary>
        public void MoveDataDetail()
        {
            SqlCommand tmpcom = new SqlCommand();
            // A null mconn means GetSql was not called on this instance; the connection is then
            // rebuilt from MConnectionString, which must already be set.
            if (mconn == null)
            {
                mconn = new SqlConnection(MConnectionString);
                mconn.Open();
            }
            // objFlt is cleared at the end of each run, so a second call without a new GetSql
            // returns here and leaves the temp table as the first call left it.
            if (objFlt == null)
            {
                return;
            }
            // 临时表名
            var tempTableParm = new SqlParameter(mtemptableparaname, SqlDbType.VarChar);
            tempTableParm.Value = tempTblName;
            tmpcom.Parameters.Add(tempTableParm);
            
            // This call is made only for its side effect of setting intStyle, and its returned
            // fragment is discarded. It must run before the repStytle parameter below reads
            // intStyle.
            GetWhere("repstyle");
            // 统计方式参数
            var statement = new SqlParameter(mfilterParaname, SqlDbType.BigInt);
            statement.Value = intStyle;
            tmpcom.Parameters.Add(statement);

            // 日期范围
            strWhereDate = GetWhereDate();
            var date = new SqlParameter(mfilterParaname1, SqlDbType.VarChar);
            date.Value = strWhereDate;
            tmpcom.Parameters.Add(date);

            // 客户范围
            strWhereCus = GetWhereCus();
            var customer = new SqlParameter(mfilterParaname2, SqlDbType.VarChar);
            customer.Value = strWhereCus;
            tmpcom.Parameters.Add(customer);

            // 部门范围
            strWhereDep = GetWhereDep();
            var department = new SqlParameter(mfilterParaname3, SqlDbType.VarChar);
            department.Value = strWhereDep;
            tmpcom.Parameters.Add(department);

            // 业务员范围
            strWherePer = GetWherePer();
            var person = new SqlParameter(mfilterParaname4, SqlDbType.VarChar);
            person.Value = strWherePer;
            tmpcom.Parameters.Add(person);

            // 信用单据来源
            var credittype = new SqlParameter(mfilterParaname5, SqlDbType.VarChar);
            // The credit document source is always "SA" and is not read from the filter.
            credittype.Value = "SA";
            tmpcom.Parameters.Add(credittype);
            
            // 信用附加客户和信用客户条件
            strWhereOth = GetWhereOth();
            strWhereCusH = GetWhereCusH();
            // The credit-company and head-customer conditions travel together in chrWhereOth, in
            // that order: the credit-company fragment, a space, then the head-customer fragment.
            strWhereOth = strWhereCusH+ " " + strWhereOth;
            var otherCustomer = new SqlParameter(mfilterParaname6, SqlDbType.VarChar);
            otherCustomer.Value = strWhereOth;
            tmpcom.Parameters.Add(otherCustomer);

            if (mconn.State == System.Data.ConnectionState.Closed)
            {
                mconn.Open();
            }
            tmpcom.Connection = mconn;
            tmpcom.CommandText = mProcedureDetailData;
            tmpcom.CommandType = CommandType.StoredProcedure;
            // A timeout of 0 lets the procedure run with no command time limit.
            tmpcom.CommandTimeout = 0;
            tmpcom.ExecuteNonQuery();
            // Clearing objFlt makes later MoveDataDetail calls return early until GetSql supplies
            // a new filter. The connection is closed even if it was already open before this
            // method ran.
            objFlt = null;
            mconn.Close();
        }

        /// <summary>
        /// 获取数据权限条件
        /// true限制
        /// </summary>
        /// <param name="intGetAuthType">获取数据访问权限类型</param>
        /// <returns></returns>
        private string GetRecordAuth(int intGetAuthType)
        {
            // Values 1, 2 and 3 select the customer, department and salesperson permissions from
            // pubReport, which returns an empty string when no limit applies; any other value also
            // gives an empty string. A non-empty condition C is wrapped so that rows with a blank
            // code still pass; for example, department C becomes " and ( isnull(cDepcode,'')='' or
            // (C))".
            var cPubAuth = string.Empty;
            var ccWhereAuth = string.Empty;
            switch (intGetAuthType)
            {
                // 客户权限
                case 1:
                    // The leading space in the field name ends up inside pubReport's isnull( and
                    // in ( text, where SQL ignores it.
                    cPubAuth = pubReport.GetCustomerCondition(mconn, " cCusCode", objLogin, MConnectionString);
                    if (cPubAuth != string.Empty)
                    {
                        ccWhereAuth = " and ( isnull(cCusCode,'')='' or ( " + cPubAuth + "))";
                    }
                    break;
                // 部门权限
                case 2:
                    cPubAuth = pubReport.GetDepartmentCondition(mconn, " cDepCode", objLogin, MConnectionString);
                    if (cPubAuth != string.Empty)
                    {
                        ccWhereAuth = " and ( isnull(cDepcode,'')='' or (" + cPubAuth + "))";
                    }
                    break;
                // 业务员权限
                case 3:
                    cPubAuth = pubReport.GetPersonCondition(mconn, " cPersonCode", objLogin, MConnectionString);
                    if (cPubAuth != string.Empty)
                    {
                        ccWhereAuth = " and ( isnull(cPersonCode,'')='' or (" + cPubAuth + "))";
                    }
                    break;
            }
            return ccWhereAuth;
        }

        /// <summary>
        /// 获取单据日期的条件
        /// </summary>
        /// <returns></returns>
        private string GetWhereDate()
        {
            // GetWhere already ends its result with a space, so the date fragment ends with two
            // spaces; an absent or blank date filter gives whitespace only.
            string whereStr = this.GetWhere("ddate");
            whereStr += " ";
            return whereStr;
        }

        /// <summary>
        /// 获取客户范围
        /// </summary>
        /// <returns></returns>
        private string GetWhereCus()
        {
            return this.GetWhere("ccuscode") + " ";
        }

        /// <summary>
        /// 获取部门范围
        /// </summary>
        /// <returns></returns>
        private string GetWhereDep()
        {
            return this.GetWhere("cdepcode") + " ";
        }

        /// <summary>
        /// 获取业务员范围
        /// </summary>
        /// <returns></returns>
        private string GetWherePer()
        {
            return this.GetWhere("cpersoncode") + " ";
        }
        /// <summary>
        /// 获取额外的信用客户条件
        /// </summary>
        /// <returns></returns>
        private string GetWhereCusH()
        {
            return this.GetWhere("cCusCreditCompany") + " ";
        }

        /// <summary>
        /// 获取额外的信用客户条件
        /// </summary>
        /// <returns></returns>
        private string GetWhereOth()
        {
            return this.GetWhere("ccusheadcode") + " ";
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeQuote(string value)
        {
            // Each single quote is doubled so the value stays inside its quoted SQL literal; for
            // example, A'B is written as 'A''B'. A null value passes through and concatenates as
            // an empty string.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds one where-fragment for the filter item named strWhere, or, for "repstyle", sets
        /// intStyle instead. The name is lowercased and matched with an ordinal == against the
        /// filter service's keys, so only keys stored in lowercase are found. An unmatched name
        /// returns " ", and a missing filter service returns "".
        /// </summary>
        private string GetWhere(string strWhere)
        {
            string mKey = "";
            bool findKey = false;
            var whereString = string.Empty;
            // objFlt is held as object; any value that is not a FilterSrv makes every fragment
            // empty.
            var filterService = objFlt as FilterSrv;
            if (filterService == null)
            {
                return string.Empty;
            }
            foreach (string key in filterService.Keys)
            {
                if (key == strWhere.ToLower())
                {
                    findKey = true;
                    mKey = key;
                    break;
                }
            }
            if (findKey)
            {
                switch (strWhere.ToLower())
                {
                    // All the code cases share one range rule: both ends set and different give >=
                    // and <=; both set and equal give =; one end set gives a one-sided bound; both
                    // blank give nothing. Blankness is tested after Trim, but the equality test
                    // and the inserted values use the untrimmed text, so "001" and "001 " count as
                    // different ends.
                    case "ddate":
                        // 给当前过滤条件赋值
                        if (filterService[mKey].Value1.Trim() != string.Empty && filterService[mKey].Value2.Trim() != string.Empty)
                        {
                            if (filterService[mKey].Value1 != filterService[mKey].Value2)
                            {
                                whereString = " and ddate >= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'" + " and ddate<= " + "'" + EscapeQuote(filterService[mKey].Value2) + "'";
                            }
                            else
                            {
                                whereString = " and ddate= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'";
                            }
                        }
                        else if (filterService[mKey].Value1.Trim() != string.Empty && filterService[mKey].Value2.Trim() == string.Empty)
                        {
                            whereString = "and ddate >= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'";
                        }
                        else if (filterService[mKey].Value1.Trim() == string.Empty && filterService[mKey].Value2.Trim() != string.Empty)
                        {
                            whereString = "and ddate <= " + "'" + EscapeQuote(filterService[mKey].Value2) + "'";
                        }
                        break;
                    case "ccuscode":
                        // 给当前过滤条件赋值
                        if (filterService[mKey].Value1.Trim() != string.Empty && filterService[mKey].Value2.Trim() != string.Empty)
                        {
                            if (filterService[mKey].Value1 != filterService[mKey].Value2)
                            {
                                whereString = " and ccuscode >= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'" + " and ccuscode<= " + "'" + EscapeQuote(filterService[mKey].Value2) + "'";
                            }
                            else
                            {
                                whereString = " and ccuscode= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'";
                            }
                        }
                        else if (filterService[mKey].Value1.Trim() != string.Empty && filterService[mKey].Value2.Trim() == string.Empty)
                        {
                            whereString = "and ccuscode >= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'";
                        }
                        else if (filterService[mKey].Value1.Trim() == string.Empty && filterService[mKey].Value2.Trim() != string.Empty)
                        {
                            whereString = "and ccuscode <= " + "'" + EscapeQuote(filterService[mKey].Value2) + "'";
                        }
                        // The customer permission clause is appended even when no range was
                        // entered, so the permission limit also applies to an unfiltered report.
                        whereString += this.GetRecordAuth(1);
                        break;
                    case "cdepcode":
                        // 给当前过滤条件赋值
                        if (filterService[mKey].Value1.Trim() != string.Empty && filterService[mKey].Value2.Trim() != string.Empty)
                        {
                            if (filterService[mKey].Value1 != filterService[mKey].Value2)
                            {
                                whereString = " and cdepcode >= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'" + " and cdepcode<= " + "'" + EscapeQuote(filterService[mKey].Value2) + "'";
                            }
                            else
                            {
                                whereString = " and cdepcode= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'";
                            }
                        }
                        else if (filterService[mKey].Value1.Trim() != string.Empty && filterService[mKey].Value2.Trim() == string.Empty)
                        {
                            whereString = "and cdepcode >= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'";
                        }
                        else if (filterService[mKey].Value1.Trim() == string.Empty && filterService[mKey].Value2.Trim() != string.Empty)
                        {
                            whereString = "and cdepcode <= " + "'" + EscapeQuote(filterService[mKey].Value2) + "'";
                        }
                        // As with customers, the department permission clause is added whether or
                        // not a range was entered.
                        whereString += this.GetRecordAuth(2);
                        break;
                    case "cpersoncode":
                        // 给当前过滤条件赋值
                        if (filterService[mKey].Value1.Trim() != string.Empty && filterService[mKey].Value2.Trim() != string.Empty)
                        {
                            if (filterService[mKey].Value1 != filterService[mKey].Value2)
                            {
                                whereString = " and cpersoncode >= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'" + " and cpersoncode<= " + "'" + EscapeQuote(filterService[mKey].Value2) + "'";
                            }
                            else
                            {
                                whereString = " and cpersoncode= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'";
                            }
                        }
                        else if (filterService[mKey].Value1.Trim() != string.Empty && filterService[mKey].Value2.Trim() == string.Empty)
                        {
                            whereString = "and cpersoncode >= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'";
                        }
                        else if (filterService[mKey].Value1.Trim() == string.Empty && filterService[mKey].Value2.Trim() != string.Empty)
                        {
                            whereString = "and cpersoncode <= " + "'" + EscapeQuote(filterService[mKey].Value2) + "'";
                        }
                        // The salesperson permission clause is added whether or not a range was
                        // entered.
                        whereString += this.GetRecordAuth(3);
                        break;
                    // Head-customer codes, like dates, get only the range rule and no permission
                    // clause.
                    case "ccusheadcode":
                        // 给当前过滤条件赋值
                        if (filterService[mKey].Value1.Trim() != string.Empty && filterService[mKey].Value2.Trim() != string.Empty)
                        {
                            if (filterService[mKey].Value1 != filterService[mKey].Value2)
                            {
                                whereString = " and ccusheadcode >= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'" + " and ccusheadcode<= " + "'" + EscapeQuote(filterService[mKey].Value2) + "'";
                            }
                            else
                            {
                                whereString = " and ccusheadcode= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'";
                            }
                        }
                        else if (filterService[mKey].Value1.Trim() != string.Empty && filterService[mKey].Value2.Trim() == string.Empty)
                        {
                            whereString = "and ccusheadcode >= " + "'" + EscapeQuote(filterService[mKey].Value1) + "'";
                        }
                        else if (filterService[mKey].Value1.Trim() == string.Empty && filterService[mKey].Value2.Trim() != string.Empty)
                        {
                            whereString = "and ccusheadcode <= " + "'" + EscapeQuote(filterService[mKey].Value2) + "'";
                        }
                        break;
                    // This case ignores the filter item's values and appends the prepared
                    // condition from FilterResultDic verbatim after " and ". The item must still
                    // exist in the filter service for this case to be reached.
                    case "ccuscreditcompany":
                        // 给当前过滤条件赋值
                        if (FilterResultDic.ContainsKey("ccuscreditcompany"))
                        {
                            whereString = " and " + FilterResultDic["ccuscreditcompany"];
                        }
                        break;
                    case "repstyle":
                        if (filterService[mKey].Value1.Trim() != string.Empty)
                        {
                            // The label text chooses the mode: the customer label gives 1, the
                            // department label 2, the salesperson label 3, and any other non-blank
                            // text 1. This matches GetRecordAuth's numbering, and a blank value
                            // also gives 1.
                            switch (filterService[mKey].Value1)
                            {
                                case "客户":
                                    intStyle = 1;
                                    break;
                                case "部门":
                                    intStyle = 2;
                                    break;
                                case "业务员":
                                    intStyle = 3;
                                    break;
                                default:
                                    intStyle = 1;
                                    break;
                            }
                        }
                        else
                        {
                            intStyle = 1;
                        }
                        break;
                }
            }
            // Every path that found a filter service ends here with one trailing space; for
            // example, equal department ends 01 give " and cdepcode= '01' ".
            return whereString + " ";
        }
    }
}
