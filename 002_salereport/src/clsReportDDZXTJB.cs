/*
 * Builds filter and row-permission conditions for a sales-order report and runs the stored
 * procedure SA_SaleDDZXTJB with them, passing along the report's temp table name. GetSql is the
 * entry point: it stores the filter text, login object, connection string, filter service and temp
 * table name in fields, then calls MoveDataDetail. MoveDataDetail has GetWhere split the filters
 * into a general condition, a dKeepDate condition and a range condition. It then appends six
 * permission clauses from GetRecordAuth, cuts the combined text into 4000-character slices with
 * first4MSqlWhere and executes the procedure. Each permission helper reads one switch from
 * accinformation through GetRecLimitOptionCn, which closes the shared connection before returning.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using UFIDA.U8.UAP.Services.ReportFilterService;
using U8Login;
using U8RowAuthsvr;

namespace salereport
{
    /// <summary>
    /// Report data provider called through IGetSql; GetSql fills the fields that the helpers read,
    /// so it must run before any of them.
    /// </summary>
    class clsReportDDZXTJB : IGetSql
    {
        /// <summary>
        /// Connection to the account database. GetSql creates it, MoveDataDetail recreates it if
        /// null, and GetRecLimitOptionCn and MoveDataDetail open and close it repeatedly.
        /// </summary>
        private SqlConnection mconn;
        /// <summary>
        /// Filter service taken from the arguments. GetWhere and getFilterValue read it as
        /// FilterSrv and return early or empty when that cast fails. It is set to null after a
        /// successful run.
        /// </summary>
        private object objFlt;
        /// <summary>
        /// Login object passed to the permission helpers, which cast it to clsLogin.
        /// </summary>
        private object objLogin;
        private string tempTblName;
        /// <summary>
        /// Same connection string as mconn, handed to the permission helpers.
        /// </summary>
        private string MConnectionString;
        /// <summary>
        /// Holds the general condition plus all six permission clauses; it begins with " And " or
        /// with a single space.
        /// </summary>
        private string strWhereOth;//在子表中的条件

        /// <summary>
        /// Raw filter text from the data source. GetWhere edits it in place, cutting out the
        /// clauses it rebuilds itself.
        /// </summary>
        private string paramWhere = "";
        /// <summary>
        /// Filter results copied from the "filterresultdic" argument. Keys compare
        /// case-insensitively, so keys that differ only in case overwrite one another.
        /// </summary>
        Dictionary<string, string> FilterResultDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Name of the procedure parameter that receives tempTblName.
        /// </summary>
        const string mtemptableparaname = "@chrTable";
        /// <summary>
        /// Stored procedure executed by MoveDataDetail with CommandType.StoredProcedure.
        /// </summary>
        const string mProcedureDetailData = "SA_SaleDDZXTJB";

        #region IGetSql 成员

        /// <summary>
        /// Entry point. Stores everything the helpers need in fields, then runs the procedure
        /// synchronously; a failure there surfaces as the exception thrown by MoveDataDetail.
        /// </summary>
        public void GetSql(IFilterArgs e)
        {

            // A null or empty filter string becomes empty, so GetWhere can call Contains and
            // IndexOf on it without a null check.
            if (!string.IsNullOrEmpty(e.DataSource.FilterString))
            {
                paramWhere = e.DataSource.FilterString;
            }
            else
            {
                paramWhere = string.Empty;
            }
            clsLogin tempU8Login;
            // The login may arrive wrapped in a U8LoginInfor, whose U8LoginClass holds the
            // clsLogin; otherwise e.Login is used as the clsLogin itself. objLogin keeps the
            // untyped object for the permission helpers.
            if (e.Login is UFIDA.U8.UAP.Services.ReportData.U8LoginInfor)
            {
                UFIDA.U8.UAP.Services.ReportData.U8LoginInfor tempLogin = e.Login as UFIDA.U8.UAP.Services.ReportData.U8LoginInfor;
                tempU8Login = tempLogin.U8LoginClass as U8Login.clsLogin;
                objLogin = tempLogin.U8LoginClass;
            }
            else
            {
                tempU8Login = e.Login as U8Login.clsLogin;
                objLogin = e.Login;
            }

            // The connection string comes from the _clsLogin interface view of the login; the
            // connection is not opened here.
            mconn = new SqlConnection(((_clsLogin)tempU8Login).UFDataConnstringForNet);
            MConnectionString = ((_clsLogin)tempU8Login).UFDataConnstringForNet;

            objFlt = e.FltSrv;
            // Example: a data source SQL of "tempdb..#t1" gives "#t1".
            tempTblName = Replace(e.DataSource.SQL, "tempdb..", "");
            //自定义类型
            e.DataSource.Type = CustomDataSourceTypeEnum.StoredProc;
            // The data source type is switched to stored procedure before the filter results are
            // merged. Existing keys take the incoming value and new keys are added. A missing
            // entry, or one that is not a string dictionary, is skipped.
            Dictionary<string, string> args = e.Args["filterresultdic"] as Dictionary<string, string>;
            if (args != null)
            {
                foreach (string key in args.Keys)
                {
                    if (FilterResultDic.ContainsKey(key))
                    {
                        FilterResultDic[key] = args[key];
                    }
                    else
                    {
                        FilterResultDic.Add(key, args[key]);
                    }
                }
            }
            // Runs the query; the cast back to clsLogin is only used if mconn must be rebuilt.
            MoveDataDetail(((U8Login.clsLogin)tempU8Login));
        }

        /// <summary>
        /// Ordinal, case-sensitive replacement of every occurrence.
        /// </summary>
        private string Replace(string sSource, string sReplace, string sReplace2)
        {
            return sSource.Replace(sReplace, sReplace2);
        }

        /// <summary>
        /// Doubles single quotes so a filter value can sit inside a quoted SQL literal; null
        /// becomes an empty string. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        private void MoveDataDetail(U8Login.clsLogin tempU8Login)
        {
            string strSpeWhere = string.Empty; //存储过程特殊处理的条件串      
            string strdKeepDate = string.Empty;//单据日期条件
            string otherstr = string.Empty;//其他条件

            // Covers calls in which GetSql did not create the connection; the connection string is
            // read again from the login.
            if (mconn == null)
            {
                mconn = new SqlConnection(((_clsLogin)tempU8Login).UFDataConnstringForNet);
            }

            SqlCommand myCommand = new SqlCommand();
            // Fills the three condition strings; if there is no filter service, all three stay
            // empty.
            GetWhere(ref strSpeWhere, ref strdKeepDate, ref otherstr);
            SqlParameter sqlp = new SqlParameter(mtemptableparaname, SqlDbType.VarChar);
            sqlp.Value = tempTblName;
            myCommand.Parameters.Add(sqlp); sqlp = null;

            // A non-empty general condition gets a " And " prefix so it can be appended to another
            // WHERE clause; an empty one becomes a single space. Each permission call then adds
            // another " And ..." term or nothing.
            strWhereOth = (strSpeWhere.Trim() == string.Empty) ? " " : " And " + strSpeWhere;
            // Permission order: customer, department, salesperson, operator, inventory, sales
            // type. Each call reads its own switch, and each read closes mconn.
            strWhereOth += GetRecordAuth(1);
            strWhereOth += GetRecordAuth(2);
            strWhereOth += GetRecordAuth(3);
            strWhereOth += GetRecordAuth(4);
            strWhereOth += GetRecordAuth(5);
            strWhereOth += GetRecordAuth(6);

            // Working copy that first4MSqlWhere consumes slice by slice.
            string strzbWhere = strWhereOth; //子表条件
            // First slice. Example: a 9500-character condition gives 4000 characters here, 4000 to
            // chrWhere2, 1500 to chrWhere3, and empty strings to chrWhere4 and chrWhere5. Slices
            // are cut at fixed positions, so a term can be split across two parameters and only
            // forms valid SQL once the pieces are joined in order.
            string sSlipWhere = first4MSqlWhere(ref strzbWhere); //单止排序条件

            sqlp = new SqlParameter("chrWhere1", SqlDbType.VarChar);
            sqlp.Value = sSlipWhere;
            myCommand.Parameters.Add(sqlp); sqlp = null;

            //dKeepdate 日期条件
            sqlp = new SqlParameter("chrdKeepDate", SqlDbType.VarChar);
            sqlp.Value = strdKeepDate;
            myCommand.Parameters.Add(sqlp); sqlp = null;
            //otherWhere 其他条件
            sqlp = new SqlParameter("chrotherwhere", SqlDbType.VarChar);
            sqlp.Value = otherstr;
            myCommand.Parameters.Add(sqlp); sqlp = null;

            //剩余的子表条件
            sSlipWhere = first4MSqlWhere(ref strzbWhere);
            // Slices two to five continue where the previous call stopped; together the five
            // parameters carry at most 20000 characters.
            sqlp = new SqlParameter("chrWhere2", SqlDbType.VarChar);
            sqlp.Value = sSlipWhere;
            myCommand.Parameters.Add(sqlp);    sqlp = null;

            sSlipWhere = first4MSqlWhere(ref strzbWhere);
            sqlp = new SqlParameter("chrWhere3", SqlDbType.VarChar);
            sqlp.Value = sSlipWhere;
            myCommand.Parameters.Add(sqlp);    sqlp = null;

            sSlipWhere = first4MSqlWhere(ref strzbWhere);
            sqlp = new SqlParameter("chrWhere4", SqlDbType.VarChar);
            sqlp.Value = sSlipWhere;
            myCommand.Parameters.Add(sqlp);    sqlp = null;

            sSlipWhere = first4MSqlWhere(ref strzbWhere);
            sqlp = new SqlParameter("chrWhere5", SqlDbType.VarChar);
            sqlp.Value = sSlipWhere;
            myCommand.Parameters.Add(sqlp);    sqlp = null;

            // Value of the filter item named "组合套件", or "" when the filter service or the item is
            // absent.
            string strInvCodeChildOption = getFilterValue("组合套件");
            sqlp = new SqlParameter("cchilditem", SqlDbType.VarChar);
            sqlp.Value = strInvCodeChildOption;
            myCommand.Parameters.Add(sqlp);    

            try
            {
                // GetRecLimitOptionCn leaves mconn closed, so the connection is normally reopened
                // here.
                if (this.mconn.State == ConnectionState.Closed)
                    this.mconn.Open();
                myCommand.Connection = this.mconn;
                myCommand.CommandText = mProcedureDetailData;
                myCommand.CommandType = CommandType.StoredProcedure;
                //查询要尽量保证慢速机器也能成功
                myCommand.CommandTimeout = 0;
                // The zero CommandTimeout set above removes the ADO.NET time limit.
                // ExecuteNonQuery returns no rows to this code.
                myCommand.ExecuteNonQuery();
                myCommand = null;
                sqlp = null;
                objFlt = null;            
            }
            catch
            {

                // Any error from opening or executing is replaced by an Exception with a fixed
                // message, so the SqlException details are not passed on.
                throw new Exception("执行数据源出错，请检查查询填写是否正确"); 
            }
            finally
            {
                // Runs on both success and failure, leaving mconn closed.
                this.mconn.Close();
            } 
        }

        /// <summary>
        /// Returns the first value of a named filter item, or "" when the filter service is missing
        /// or lacks that item.
        /// </summary>
        private string getFilterValue(string filter)
        {
            string reValue = "";
            FilterSrv filterSvr1 = this.objFlt as FilterSrv;
            if (filterSvr1 == null)
            {
                return "";
            }
            if (filterSvr1.Contains(filter))
            {
                reValue = filterSvr1.GetValue1(filter);
            }
            return reValue;
        }

        #region 权限过滤
        /// <summary>
        /// Returns one permission clause by number, 1 to 6; any other number yields "". Cases 2 to
        /// 6 can return null when no restriction applies, and null adds nothing when concatenated.
        /// </summary>
        private string GetRecordAuth(int intGetAuthType)
        {
            string strAuthTmp;
            string strAuthCondition = "";
            switch (intGetAuthType)
            {
                //客户权限
                case 1:
                    // Only a non-empty result is used; otherwise the empty default stays.
                    strAuthTmp = GetCustomerAuth("SO_SOMain.cCusCode", objLogin, MConnectionString, true);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthTmp = " And " + strAuthTmp;
                        strAuthCondition = strAuthTmp;
                    }
                    break;
                //部门权限
                case 2:
                    // Department and salesperson clauses get an extra pair of parentheses; the
                    // others are appended as returned.
                    strAuthTmp = GetDepartmentCondition("SO_SOMain.cDepCode", objLogin, MConnectionString, true);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthTmp = " And (" + strAuthTmp + ")";
                    }
                    strAuthCondition = strAuthTmp;
                    break;
                //业务员权限
                case 3:
                    strAuthTmp = GetPersonCondition("SO_SOMain.cPersonCode", objLogin, MConnectionString);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthTmp = " And (" + strAuthTmp + ")";
                    }
                    strAuthCondition = strAuthTmp;
                    break;
                //操作员权限
                case 4:
                    // The operator helper can return "1=2" unchanged, which becomes " And 1=2" and
                    // excludes every row.
                    strAuthTmp = GetOperatorCondition("SO_SOMain.cMaker", objLogin, MConnectionString, true);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthTmp = " And " + strAuthTmp;
                    }
                    strAuthCondition = strAuthTmp;
                    break;
                //存货权限
                case 5:
                    // Inventory rights apply to the detail line's cInvCode, not to a header field.
                    strAuthTmp = GetInventoryCondition("SO_SODetails.cInvCode", objLogin, MConnectionString);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthTmp = " And " + strAuthTmp;
                    }
                    strAuthCondition = strAuthTmp;
                    break;
                //销售类型权限 
                case 6:
                    strAuthTmp = GetSaleTypeCondition("SO_SOMain.cstcode", objLogin, MConnectionString);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthTmp = " And " + strAuthTmp;
                    }
                    strAuthCondition = strAuthTmp;
                    break;
            }
            return strAuthCondition;
        }

        

        //存货权限
        private string GetInventoryCondition(string StrField, object objU8Login, string strConn)
        {
            // Builds the inventory restriction. Returns null when the inventory switch is off, the
            // login has no clsRowAuth, or the user is an administrator.
            clsLogin objLogin = objU8Login as clsLogin;
            string strAuth = null;
            strConn = ((_clsLogin)objLogin).UfDbName;	//得到帐套库名称
            // Only the blnInventory flag is true, so the switch read is bAuth_Inv.
            if (GetRecLimitOptionCn(this.mconn, false, false, false, false, true, false, false))
            {
                //调用权限设置服务器的相应接口
                clsRowAuth myAuth = ((_clsLogin)objLogin).RowAuth as clsRowAuth;
                //根据不同条件，取得不同的相关权限
                if (myAuth != null)
                {
                    if (((_clsLogin)objLogin).IsAdmin == false)
                    {
                        strAuth = myAuth.GetAuthStringEx("Inventory", null, "R");	//取存货档案权限
                        // The rights string is used as a list of inventory iid values and mapped
                        // to cInvCode through a subquery. "1=2" or null means no rights, which
                        // leaves only lines with an empty code. Example: rights "5,7" give
                        // "(isnull(F,N'')=N'' or F in (select cInvCode from inventory where iid in
                        // (5,7)))".
                        if (strAuth != null && strAuth != "1=2")
                        {
                            //增加空的情况
                            strAuth = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in (select cInvCode from inventory where iid in (" + strAuth + ")))";
                        }
                        else
                        {
                            //增加空的情况
                            strAuth = "isnull(" + StrField + ",N'')=N''";
                        }
                    }
                }

            }
            // Null here means no inventory restriction.
            return strAuth;
        }

        //销售类型权限
        private string GetSaleTypeCondition(string StrField, object objU8Login, string strConn)
        {
            // Follows the same pattern as the inventory helper, but reads bAuth_ST and uses the
            // rights string directly as the IN list for cstcode.
            clsLogin objLogin = objU8Login as clsLogin;
            string strAuth = null;
            strConn = ((_clsLogin)objLogin).UfDbName;	//得到帐套库名称
            if (GetRecLimitOptionCn(this.mconn, false, false, false, false, false, false, true))
            {
                //调用权限设置服务器的相应接口
                clsRowAuth myAuth = ((_clsLogin)objLogin).RowAuth as clsRowAuth;
                //根据不同条件，取得不同的相关权限
                if (myAuth != null)
                {
                    if (((_clsLogin)objLogin).IsAdmin == false)
                    {
                        strAuth = myAuth.GetAuthStringEx("SaleType", null, "R");	//取销售类型档案权限
                        // "1=2" or null becomes a test that matches only orders without a sales
                        // type.
                        if (strAuth != null && strAuth != "1=2")
                        {
                            //增加空的情况
                            strAuth = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in (" + strAuth + "))";
                        }
                        else
                        {
                            //增加空的情况
                            strAuth = "isnull(" + StrField + ",N'')=N''";
                        }
                    }
                }

            }
            return strAuth;
        }
        #endregion

        //此方法的作用是分别取出过滤条件表中的条件范围
        private void GetWhere(ref string strWhere, ref string strdKeepDate, ref string otherstr)
        {
            // strtemp gathers the execution-status terms. The out strings are reset here so they
            // are empty even when the method returns early.
            string strtemp = null;
            strdKeepDate = string.Empty;
            otherstr = string.Empty;
            // Without a FilterSrv the method returns before touching paramWhere, so strWhere keeps
            // the value the caller passed in.
            FilterSrv filterSvr = this.objFlt as FilterSrv;
            if (filterSvr == null)
            {
                return;
            }
            // Exact text the order-state clause is expected to have in paramWhere; its length
            // decides how many characters are replaced below. Both option labels have the same
            // length, so the span fits either one.
            string sOrderState = "orderstate = '未关闭'";            
            //去掉页面没有选择的过滤条件之前的AND字符
            if (paramWhere.Contains("execcondition"))
            {
                // Cuts the execcondition clause out of the filter text because it is rebuilt from
                // the filter service later. The cut runs from the name through the next "AND" (3
                // characters), or to the end if no AND follows. Example: "execcondition = 'a' AND
                // x=1" becomes " x=1".
                int iOrderStart = paramWhere.IndexOf("execcondition", 0);
                if (iOrderStart != -1)
                {
                    int iOrderEnd = paramWhere.IndexOf("AND", iOrderStart);
                    if (iOrderEnd != -1)
                    {
                        paramWhere = paramWhere.Remove(iOrderStart, iOrderEnd - iOrderStart + 3);
                    }
                    else
                    {
                        paramWhere = paramWhere.Remove(iOrderStart);
                    }
                }
            }
            if (paramWhere.Contains("fsumsignnum"))
            {
                // Same cut for the fsumsignnum range, which moves into otherstr.
                int iOrderStart = paramWhere.IndexOf("fsumsignnum", 0);
                if (iOrderStart != -1)
                {
                    int iOrderEnd = paramWhere.IndexOf("AND", iOrderStart);
                    if (iOrderEnd != -1)
                    {
                        paramWhere = paramWhere.Remove(iOrderStart, iOrderEnd - iOrderStart + 3);
                    }
                    else
                    {
                        paramWhere = paramWhere.Remove(iOrderStart);
                    }
                }
            }
            if (paramWhere.Contains("fsumsignquantity"))
            {
                // Same cut for the fsumsignquantity range.
                int iOrderStart = paramWhere.IndexOf("fsumsignquantity", 0);
                if (iOrderStart != -1)
                {
                    int iOrderEnd = paramWhere.IndexOf("AND", iOrderStart);
                    if (iOrderEnd != -1)
                    {
                        paramWhere = paramWhere.Remove(iOrderStart, iOrderEnd - iOrderStart + 3);
                    }
                    else
                    {
                        paramWhere = paramWhere.Remove(iOrderStart);
                    }
                }
            }
            // After the cuts, the text can end with a dangling AND. An "AND" found within the last
            // five characters is removed along with everything after it. Example: "x=1 AND "
            // searches from index 3, finds AND at 4 and leaves "x=1 ".
            if (paramWhere.Length > 5)
            {
                int i = paramWhere.IndexOf("AND", paramWhere.Length - 5);
                if (i != -1)
                {
                    paramWhere = paramWhere.Remove(i);
                }
            }

            // The remaining text is edited in a StringBuilder while the filter keys are walked.
            StringBuilder whereSB = new StringBuilder(paramWhere);

            // Keys are matched in lower case; keys not listed leave the text unchanged.
            foreach (string FilterKey in filterSvr.Keys)
            {
                switch (FilterKey.ToLower())
                {
                    case "dkeepdate":
                        //dKeepdate 日期筛选
                        strdKeepDate = "dKeepDate>='" + EscapeQuotes(filterSvr[FilterKey].Value1) + "'";
                        // The date moves to chrdKeepDate, so its clause is removed from the
                        // general text. j is the length of a sample clause in the form dKeepDate
                        // >= 'yyyy-mm-dd', 25 characters. When an AND appears after it, 4 more
                        // characters are removed to cover the following " AND".
                        int j = "dKeepDate >= '2012-12-13'".Length;
                        int k = whereSB.ToString().IndexOf("dKeepDate");
                        if (k != -1)
                        {
                            if (whereSB.ToString().IndexOf("AND", k) != -1)
                            {
                                whereSB.Remove(k, j + 4);
                            }
                            else
                            {
                                whereSB.Remove(k, j);
                            }
                        }
                        break;
                    case "orderstate":
                        // The clause at "orderstate" is replaced with a test on
                        // so_sodetails.csCloser: non-empty for "已关闭", empty for "未关闭". Any other
                        // value leaves the text as it was.
                        switch (filterSvr[FilterKey].Value1)
                        {
                            case "已关闭":
                                int iDetailOrderState = whereSB.ToString().IndexOf("orderstate", 0);
                                whereSB.Remove(iDetailOrderState, sOrderState.Length);

                                whereSB.Insert(iDetailOrderState, " isnull(so_sodetails.csCloser,'') <>'' ");//已关闭
                                break;
                            case "未关闭":
                                int iOrderState = whereSB.ToString().IndexOf("orderstate", 0);
                                whereSB.Remove(iOrderState, sOrderState.Length);

                                whereSB.Insert(iOrderState, " isnull(so_sodetails.csCloser,'') ='' ");//未关闭
                                break;
                        }

                        break;
                    case "fsumsignnum":
                        // Range filters are collected in otherstr for chrotherwhere, joined with
                        // "and" when both are set. Example: Value1 10 and Value2 20 give
                        // "(fsumsignnum >='10')and (fsumsignnum<='20')".
                        if (string.IsNullOrEmpty(otherstr))
                        {
                            otherstr = "(fsumsignnum >='" + EscapeQuotes(filterSvr[FilterKey].Value1)
                                + "')and (fsumsignnum<='" + EscapeQuotes(filterSvr[FilterKey].Value2) + "')";
                        }
                        else
                        {
                            otherstr = otherstr + "and (fsumsignnum >='" + EscapeQuotes(filterSvr[FilterKey].Value1)
                                + "')and (fsumsignnum<='" + EscapeQuotes(filterSvr[FilterKey].Value2) + "')";
                        }
                        break;
                    case "fsumsignquantity":
                        if (string.IsNullOrEmpty(otherstr))
                        {
                            otherstr = "(fsumsignquantity >='" + EscapeQuotes(filterSvr[FilterKey].Value1)
                                + "')and (fsumsignquantity<='" + EscapeQuotes(filterSvr[FilterKey].Value2) + "')";
                        }
                        else
                        {
                            otherstr = otherstr + "and (fsumsignquantity >='" + EscapeQuotes(filterSvr[FilterKey].Value1)
                                + "')and (fsumsignquantity<='" + EscapeQuotes(filterSvr[FilterKey].Value2) + "')";
                        }
                        break;
                    case "execcondition":
                        //执行情况
                        char[] _des = new char[] { ',' };
                        // The selected statuses arrive as one comma-separated string. Each known
                        // label adds one " AND ..." term on SO_SODetails and unknown labels are
                        // ignored, so selecting several labels requires all of them to hold.
                        var strScanType = filterSvr[FilterKey].Value1;
                        if (strScanType != null)
                        {
                            string[] execcondition = strScanType.Split(_des);
                            if (execcondition != null)
                            {
                                for (int x = 0; x < execcondition.Length; x++)
                                {
                                    switch (execcondition[x].ToLower())
                                    {
                                        case "发货已完成":
                                            // When iQuantity is 0, the line is judged by amount
                                            // (iFHMoney against iSum); otherwise it is judged by
                                            // quantity. Example: iQuantity 10 and iFHQuantity 8
                                            // give -2, which matches "发货未完成" but not this term.
                                            strtemp += " AND  (CASE WHEN ISNULL(SO_SODetails.iQuantity,0)=0 THEN ISNULL(SO_SODetails.iFHMoney,0)-ISNULL(SO_SODetails.iSum,0) ELSE ISNULL(SO_SODetails.iFHQuantity,0)-ISNULL(SO_SODetails.iQuantity,0) END ) >=0";
                                            break;
                                        case "发货未完成":
                                            strtemp += " AND  (CASE WHEN ISNULL(SO_SODetails.iQuantity,0)=0 THEN ISNULL(SO_SODetails.iFHMoney,0)-ISNULL(SO_SODetails.iSum,0) ELSE ISNULL(SO_SODetails.iFHQuantity,0)-ISNULL(SO_SODetails.iQuantity,0) END ) <0";
                                            break;
                                        case "发票已完成":
                                            // Same test for invoicing, using iKPMoney and
                                            // iKPQuantity.
                                            strtemp += " AND  (CASE WHEN ISNULL(SO_SODetails.iQuantity,0)=0 THEN ISNULL(SO_SODetails.iKPMoney,0)-ISNULL(SO_SODetails.iSum,0) ELSE ISNULL(SO_SODetails.iKPQuantity,0)-ISNULL(SO_SODetails.iQuantity,0) END ) >=0";
                                            break;
                                        case "发票未完成":
                                            strtemp += " AND  (CASE WHEN ISNULL(SO_SODetails.iQuantity,0)=0 THEN ISNULL(SO_SODetails.iKPMoney,0)-ISNULL(SO_SODetails.iSum,0) ELSE ISNULL(SO_SODetails.iKPQuantity,0)-ISNULL(SO_SODetails.iQuantity,0) END ) <0";
                                            break;
                                        case "出库已完成":
                                            // Outbound and payment statuses compare a single
                                            // column pair, with no zero-quantity fallback.
                                            strtemp += " AND  (ISNULL(SO_SODetails.foutquantity,0)-ISNULL(SO_SODetails.iQuantity,0)) >=0";
                                            break;
                                        case "出库未完成":
                                            strtemp += " AND  (ISNULL(SO_SODetails.foutquantity,0)-ISNULL(SO_SODetails.iQuantity,0)) <0";
                                            break;
                                        case "回款已完成":
                                            strtemp += " AND  (ISNULL(SO_SODetails.iexchsum,0)-ISNULL(SO_SODetails.iSum,0)) >=0";
                                            break;
                                        case "回款未完成":
                                            strtemp += " AND  (ISNULL(SO_SODetails.iexchsum,0)-ISNULL(SO_SODetails.iSum,0)) <0";
                                            break;
                                    }
                                }
                            }
                        }

                        // The terms begin with " AND", so an empty builder gets "1=1" first to
                        // keep the text valid. Example: selecting only "出库已完成" with no other
                        // filter gives "1=1 AND  (ISNULL(...)-...) >=0".
                        if (!string.IsNullOrEmpty(strtemp))
                        {
                            if (whereSB.Length == 0)
                            {
                                whereSB.Append("1=1" + strtemp);
                            }
                            else
                            {
                                whereSB.Append(strtemp);
                            }                           
                        }
                        break;
                }
            }

            // With no conditions at all, strWhere becomes " 1=1 ", so MoveDataDetail still
            // prefixes " And " to a valid expression.
            if (whereSB.Length == 0)
            {
                strWhere = " 1=1 ";
                return;
            }
            else if (whereSB.ToString().TrimStart().ToLower().StartsWith("and"))
            {
                // A leading "and" (any case, after spaces) is dropped together with anything
                // before it, because the caller adds its own " And ".
                int iWhere = whereSB.ToString().ToLower().IndexOf("and");
                strWhere = whereSB.ToString().Remove(0, iWhere + 3);
            }
            else
            {
                strWhere = whereSB.ToString();
            }
        }

        /// <summary>
        /// 如果要传递给SQLSERVER的语句长度大于4000个字符，则需要一段一段的传入
        /// 分割之后先传4000个字符，剩下的字符就挪到下一段中去执行
        /// </summary>
        /// <param name="myWhere"></param>
        /// <returns></returns>
        private string first4MSqlWhere(ref string myWhere)
        {
            // Returns the next slice of at most 4000 characters and leaves the rest in myWhere.
            // Null or empty input returns "" and leaves myWhere unchanged.
            string strTemp = null; //需要传给SQLSERVER的条件
            if (String.IsNullOrEmpty(myWhere))
            {
                return "";
            }
            // Text of 4000 characters or fewer is returned whole and myWhere becomes empty, so the
            // next call returns "".
            if (myWhere.Length <= 4000 && myWhere.Length > 0)
            {
                strTemp = myWhere;
                myWhere = "";
            }
            else
            {
                // For longer text, exactly the first 4000 characters are returned and the
                // remainder from index 4000 stays for the next call.
                strTemp = myWhere.Substring(0, 4000);
                myWhere = myWhere.Substring(4000, myWhere.Length - 4000);
            }
            return strTemp;
        }

        //读取权限控制参数
        private bool GetRecLimitOptionCn(SqlConnection adoconn, bool blnCustomer = false, bool blnDepartment = false, bool blnOperator = false, bool blnPerson = false, bool blnInventory = false, bool blnwharehouse = false, bool blnSaleType = false)
        {
            // Each flag selects the query for one switch in accinformation under csysid 'sa'. If
            // several flags were true, the last one checked would win, in the order customer,
            // department, operator, salesperson, inventory, sales type, warehouse. Every caller
            // here passes exactly one true flag.
            string strSql = string.Empty;
            bool bCtl = false;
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
            // The connection is opened here if needed and closed in the finally block, so callers
            // always find mconn closed afterwards.
            if (adoconn.State == ConnectionState.Closed)
            {
                adoconn.Open();
            }
            SqlCommand adocomm = new SqlCommand(strSql, adoconn);

            try
            {
                SqlDataReader adorst = adocomm.ExecuteReader();

                // No row, or an empty cValue, returns false.
                if (adorst.Read() && !string.IsNullOrEmpty(adorst["cvalue"].ToString()))
                {
                    // For every switch except the operator switch, a cValue of "True" enables the
                    // restriction. The operator switch is read the other way round: it returns
                    // true when cValue is non-empty and anything other than "True". The comparison
                    // is exact and case-sensitive.
                    if (adorst["cvalue"].ToString() == "True")
                    {
                        if (blnOperator == true)
                        {
                        }
                        else
                        {
                            bCtl = true;
                        }
                    }
                    else
                    {
                        if (blnOperator == true)
                        {
                            bCtl = true;
                        }
                    }
                }
            }
            finally
            {
                // Runs even when the query throws; the exception still propagates to the caller.
                adoconn.Close();
                adoconn.Close();
            }
            return bCtl;
        }

        //客户权限
        private string GetCustomerAuth(string StrField, object objU8Login, string strConn, bool sup = true)
        {
            // Customer restriction on the given field, controlled by bAuth_Cus. Returns null when
            // the switch is off, no clsRowAuth is available, or the user is an administrator.
            clsLogin objLogin = objU8Login as clsLogin;
            string strAuth = null;
            strConn = ((_clsLogin)objLogin).UfDbName;	//得到帐套库名称
            //从AccInformation表直接取权限控制选项，而不是调用存储过程
            if (GetRecLimitOptionCn(this.mconn, true, false, false, false, false, false, false))
            {
                //调用权限设置服务器的相应接口
                clsRowAuth myAuth = ((_clsLogin)objLogin).RowAuth as clsRowAuth;
                //根据不同条件，取得不同的相关权限
                if (myAuth != null)
                {
                    if (((_clsLogin)objLogin).IsAdmin == false)
                    {
                        strAuth = myAuth.GetAuthStringEx("Customer", null, "R");	//取客户档案权限
                        // Rights are customer iId values mapped to cCusCode through a subquery,
                        // and orders without a customer code always pass. "1=2" or null means no
                        // rights, so only those orders pass.
                        if (strAuth != null && strAuth != "1=2")
                        {
                            //增加空的情况
                            strAuth = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in(select cCusCode from Customer where iId in (" + strAuth + ")))";
                        }
                        else
                        {
                            //增加空的情况
                            strAuth = "isnull(" + StrField + ",N'')=N''";
                        }
                    }
                }

            }
            return strAuth;
        }

        //部门权限
        private string GetDepartmentCondition(string StrField, object objU8Login, string strConn, bool sup = true)
        {
            // Department restriction controlled by bAuth_Dep; the rights string is used directly
            // as the IN list. Returns null under the same conditions as the other helpers.
            clsLogin objLogin = objU8Login as clsLogin;
            string strAuth = null;
            strConn = ((_clsLogin)objLogin).UfDbName;	//得到帐套库名称
            //从AccInformation表直接取权限控制选项，而不是调用存储过程
            if (GetRecLimitOptionCn(this.mconn, false, true, false, false, false, false, false))
            {
                //调用权限设置服务器的相应接口
                clsRowAuth myAuth = ((_clsLogin)objLogin).RowAuth as clsRowAuth;
                //根据不同条件，取得不同的相关权限
                if (myAuth != null)
                {
                    if (((_clsLogin)objLogin).IsAdmin == false)
                    {
                        strAuth = myAuth.GetAuthStringEx("Department", null, "R");	//取部门档案权限
                        // Empty department codes always pass; with no rights ("1=2" or null), only
                        // they pass.
                        if (strAuth != null && strAuth != "1=2")
                        {
                            //增加空的情况
                            strAuth = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in(" + strAuth + "))";
                        }
                        else
                        {
                            //增加空的情况
                            strAuth = "isnull(" + StrField + ",N'')=N''";
                        }
                    }
                }

            }
            return strAuth;
        }

        //操作员权限
        private string GetOperatorCondition(string StrField, object objU8Login, string strConn, bool sup = true)
        {
            // Operator restriction controlled by bMaker, whose switch is read inverted in
            // GetRecLimitOptionCn. Unlike the other helpers, it adds no case for an empty value.
            clsLogin objLogin = objU8Login as clsLogin;
            string strAuth = null;
            strConn = ((_clsLogin)objLogin).UfDbName;	//得到帐套库名称
            //从AccInformation表直接取权限控制选项，而不是调用存储过程
            if (GetRecLimitOptionCn(this.mconn, false, false, true, false, false, false, false))
            {
                //调用权限设置服务器的相应接口
                clsRowAuth myAuth = ((_clsLogin)objLogin).RowAuth as clsRowAuth;
                //根据不同条件，取得不同的相关权限
                if (myAuth != null)
                {
                    if (((_clsLogin)objLogin).IsAdmin == false)
                    {	//取操作员档案权限
                        strAuth = myAuth.GetAuthStringEx("USER", null, "R");
                        // Only a usable rights string is wrapped in an IN test; "1=2" or null is
                        // returned unchanged.
                        if (strAuth != null && strAuth != "1=2")
                        {
                            strAuth = StrField + " in (" + strAuth + ")";
                        }
                    }
                }

            }
            return strAuth;
        }

        //业务员权限
        private string GetPersonCondition(string StrField, object objU8Login, string strConn)
        {
            // Salesperson restriction controlled by bAuth_Per, returning null under the same
            // conditions as the other helpers.
            clsLogin objLogin = objU8Login as clsLogin;
            string strAuth = null;
            strConn = ((_clsLogin)objLogin).UfDbName;	//得到帐套库名称
            //从AccInformation表直接取权限控制选项，而不是调用存储过程
            if (GetRecLimitOptionCn(this.mconn, false, false, false, true, false, false, false))
            {
                //调用权限设置服务器的相应接口
                clsRowAuth myAuth = ((_clsLogin)objLogin).RowAuth as clsRowAuth;
                //根据不同条件，取得不同的相关权限
                if (myAuth != null)
                {
                    if (((_clsLogin)objLogin).IsAdmin == false)
                    {	//取业务员档案权限
                        strAuth = myAuth.GetAuthStringEx("Person", null, "R");	//取业务员档案权限
                        // Here an empty rights string is treated like "1=2", which leaves only
                        // orders without a salesperson code.
                        if (!string.IsNullOrEmpty(strAuth) && strAuth != "1=2")
                        {
                            //增加空的情况
                            strAuth = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in (" + strAuth + "))";
                        }
                        else
                        {
                            //增加空的情况
                            strAuth = "isnull(" + StrField + ",N'')=N''";
                        }
                    }
                }

            }
            return strAuth;
        }
        #endregion
    }
}
