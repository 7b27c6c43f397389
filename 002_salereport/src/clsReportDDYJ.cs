/*
 * Fills a report's temporary table by running the SA_SaleDDYJ stored procedure, acting as the
 * report's IGetSql hook. GetSql resolves the login, keeps the filter service and the temp table
 * name from the data source, merges the caller's filter-result clauses into FilterResultDic, and
 * then calls MoveDataDetail. MoveDataDetail reads the current date, warning-day and overdue-day
 * values and the remaining clauses through GetWhere. It appends six record-permission clauses from
 * GetRecordAuth and passes everything as procedure parameters. The filter service is cleared and
 * the connection closed after each run, so GetSql must supply them again before the next run.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using UFIDA.U8.UAP.Services.ReportData;
using UFIDA.U8.UAP.Services.ReportFilterService;
using System.Collections.Generic;
namespace salereport
{
    internal class clsReportDDYJ : IGetSql
    {
        /// <summary>
        /// Stored procedure that MoveDataDetail runs; it receives the temp table name, the date,
        /// both day counts and the combined where text as parameters.
        /// </summary>
        private const string mProcedureDetailData = "SA_SaleDDYJ";
        //临时表
        private const string mViewSaleDetailTemptable = "Sa_TempsaleDDYJ";
        //存储过程过滤参数名
        private const string mfilterParaname = "chrWhereCode";
        /// <summary>
        /// These names must match the procedure's declared parameters: dCurDate takes the
        /// comparison date, iPreDay and iOverDay the two day counts, and chrWhere1 the combined
        /// filter and permission text.
        /// </summary>
        private const string mfilterParaname1 = "dCurDate";
        private const string mfilterParaname2 = "iPreDay";
        private const string mfilterParaname3 = "iOverDay";
        private const string mfilterParaname4 = "chrWhere1";
        //存储过程随机临时表名参数
        private const string mtemptableparaname = "chrTable";
        /// <summary>
        /// Created in GetSql without being opened; MoveDataDetail opens it if it is closed and
        /// closes it after the procedure returns.
        /// </summary>
        public SqlConnection mconn;

        private U8Login.clsLogin objLogin;
        private FilterSrv objFlt;
        public string ReportTitle = string.Empty;
        public string MConnectionString = string.Empty;
        private string mstrSubTitle = string.Empty;
        private string mstrorder = string.Empty;
        private string tempTblName = string.Empty;
        private string strWhereDate = string.Empty;
        private string intWherePreDay = string.Empty;
        private string intWhereOverDay = string.Empty;
        private string strWhereOth = string.Empty;
        /// <summary>
        /// Filter-result clauses keyed by filter field name, compared without regard to case;
        /// entries persist across GetSql calls, and a later value overwrites an earlier one for the
        /// same key.
        /// </summary>
        private Dictionary<string, string> FilterResultDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Entry point called with the filter arguments; it ends by running the procedure, so the
        /// temp table is filled before this returns.
        /// </summary>
        public void GetSql(IFilterArgs e)
        {
            // The login can arrive either wrapped in U8LoginInfor or as the login class itself;
            // both paths set objLogin, which later supplies the connection string and the current
            // date.
            if (e.Login is U8LoginInfor)
            {
                U8LoginInfor U8Logininfor = e.Login as U8LoginInfor;
                objLogin = U8Logininfor.U8LoginClass;
            }
            else
            {
                objLogin = e.Login as U8Login.clsLogin;
            }

            mconn = new SqlConnection(objLogin.UFDataConnstringForNet);
            MConnectionString = objLogin.UFDataConnstringForNet;
            objFlt = e.FltSrv;
            // Only the "tempdb.." prefix is stripped from the data source SQL, and the rest is
            // sent as the temp table name.
            tempTblName = e.DataSource.SQL.Replace("tempdb..", "");
            e.DataSource.Type = CustomDataSourceTypeEnum.StoredProcedure;
            // Merged key by key instead of replacing the dictionary, so a key absent from this
            // call keeps its value from an earlier call.
            var filterresultdic = e.Args["filterresultdic"] as Dictionary<string, string>;

            if (filterresultdic != null)
            {
                foreach (string key in filterresultdic.Keys)
                {
                    if (FilterResultDic.ContainsKey(key))
                    {
                        FilterResultDic[key] = filterresultdic[key];
                    }
                    else
                    {
                        FilterResultDic.Add(key, filterresultdic[key]);
                    }
                }
            }
            MoveDataDetail();
        }

        private void MoveDataDetail()
        {
            SqlCommand sqlcmdsale = new SqlCommand();
            //参数的过滤条件的变量
            string strWhereValue="";
            //打开连接            
            if (mconn == null)
            {
                // Reached only when mconn is null; this path builds the connection from the stored
                // connection string and opens it.
                mconn = new SqlConnection(MConnectionString);
                mconn.Open();
            }
            
            //存储过程看板放入临时表表名变量
            SqlParameter tempParaName = new SqlParameter(mtemptableparaname, SqlDbType.VarChar);
            tempParaName.Value = tempTblName;
            sqlcmdsale.Parameters.Add(tempParaName);
            //日期比较参数
            strWhereDate = getWhereCurDate();
            
            SqlParameter sqlParawhere;
            //sql参数添加
            sqlParawhere = new SqlParameter(mfilterParaname1, SqlDbType.VarChar);
            
            // getWhereCurDate always appends a space, so the value is trimmed before the check; a
            // blank result, as when there is no filter service, sends the login's current date
            // instead.
            if (strWhereDate.Trim() != string.Empty && strWhereDate.Trim() != "")
            {
                sqlParawhere.Value = strWhereDate;
            }
            else
            {
                sqlParawhere.Value = objLogin.CurDate.ToString();
            }
            sqlcmdsale.Parameters.Add(sqlParawhere);
            //factor1日期参数
            strWhereValue = getWherePreDay();
            //此处转换预警期间
            if (!String.IsNullOrEmpty(strWhereValue.Trim()))
            {
                double tempValue = 0.0;
                // A non-numeric entry leaves tempValue at 0, so 0 is sent; Convert.ToInt32 rounds
                // to even, so 7.6 becomes 8 and 6.5 becomes 6. The parse accepts the trailing
                // space that getWherePreDay adds.
                Double.TryParse(strWhereValue, out tempValue);
                intWherePreDay = Convert.ToInt32(tempValue).ToString();
            }
               
            //sql参数添加 
            if (String.IsNullOrEmpty(strWhereValue.Trim()))
            {
                // With no warning-day filter, the parameter is added with no Value set, and
                // intWherePreDay keeps whatever it held before.
                sqlParawhere = new SqlParameter(mfilterParaname2, SqlDbType.BigInt);
            }
            else
            {
                sqlParawhere = new SqlParameter(mfilterParaname2, SqlDbType.BigInt);
                sqlParawhere.Value = intWherePreDay;
            }
            
            sqlcmdsale.Parameters.Add(sqlParawhere);
            //factor2日期参数
            strWhereValue = getWhereOverDay();
            //此处转换超期预警期间
            if (!String.IsNullOrEmpty(strWhereValue.Trim()))
            {
                double tempValue = 0.0;
                Double.TryParse(strWhereValue, out tempValue);
                // Same conversion as for the warning days: for example, 30.4 becomes 30, and text
                // that does not parse becomes 0.
                intWhereOverDay = Convert.ToInt32(tempValue).ToString();
            }
               
            //sql参数添加 
            if (String.IsNullOrEmpty(strWhereValue.Trim()))
            {
                sqlParawhere = new SqlParameter(mfilterParaname3, SqlDbType.BigInt);
            }
            else
            {
                sqlParawhere = new SqlParameter(mfilterParaname3, SqlDbType.BigInt);
                sqlParawhere.Value = intWhereOverDay;
            }
            sqlcmdsale.Parameters.Add(sqlParawhere);
            ////本表条件
            strWhereOth = " " + GetWhereOth();
            
            ////增加权限
            strWhereOth = strWhereOth + GetRecordAuth(1);//客户权限
            // Each permission call appends either nothing or a clause starting with " and", so the
            // order of types 1 to 6 only sets the order of clauses in the text.
            strWhereOth = strWhereOth + GetRecordAuth(2);//部门权限
            strWhereOth = strWhereOth + GetRecordAuth(3);//业务员权限
            strWhereOth = strWhereOth + GetRecordAuth(4);//操作员权限            
            strWhereOth = strWhereOth + GetRecordAuth(5);//存货权限
            strWhereOth = strWhereOth + GetRecordAuth(6);//销售类型权限
            
            //增加权限
            sqlParawhere = new SqlParameter(mfilterParaname4, SqlDbType.VarChar);
            // The text sent holds a leading space, then the " And " filter clauses, then the
            // permission clauses, all as one string.
            sqlParawhere.Value = strWhereOth;

            sqlcmdsale.Parameters.Add(sqlParawhere);               
                
            if (mconn.State == ConnectionState.Closed)
            {
                mconn.Open();
            }
            sqlcmdsale.Connection = mconn;
            sqlcmdsale.CommandText = mProcedureDetailData;
            sqlcmdsale.CommandType = CommandType.StoredProcedure;
            // A timeout of 0 lets the procedure run without a time limit.
            sqlcmdsale.CommandTimeout = 0;
            sqlcmdsale.ExecuteNonQuery();
            // Clearing objFlt makes GetWhere return empty text until GetSql sets the filter
            // service again.
            objFlt = null;
            mconn.Close();
        }

        private string GetWhereDate()
        {
            // Returns the ddate range clause built by GetWhere, with one more trailing space.
            string strWhere = GetWhere("ddate")+" ";
            return strWhere;
        }

        private string getWhereOverDay()
        {
            string strWhere = GetWhere("ioverday")+" ";
            return strWhere;
        }

        private string getWherePreDay()
        {
            string strWhere = GetWhere("ipreday")+" ";
            return strWhere;
        }

        private string getWhereCurDate()
        {
            string strWhere = GetWhere("dcurdate");            
            strWhere = strWhere + " ";
            return strWhere;
        }

        #region 获取条件语句

        private string GetWhereOth()
        {
            string strWhere = GetWhere(" ")+" ";
            return strWhere;
        }
        /// <summary>
        /// Finds a filter field by exact match against the lowercased name, so a filter key must be
        /// lowercase to be found. A null filter service or a missing ipreday, ioverday or dcurdate
        /// field returns empty text; other paths add a trailing space.
        /// </summary>
        private string GetWhere(string strWhere)
        {
            string sFld = "";
            bool bFind = false;
            string rstr = string.Empty;
           
            FilterSrv tmpFlt = objFlt;
            if (tmpFlt == null)
            {
                return string.Empty;
            }
            foreach (string s in tmpFlt.Keys)
            {
                if (s == strWhere.ToLower())
                {
                    bFind = true;
                    sFld = s;
                    break;
                }
            }

            if (bFind)
            {
                switch (strWhere.ToLower())
                {
                    case "ddate": if (tmpFlt[sFld].Value1.Trim() != string.Empty && tmpFlt[sFld].Value2.Trim() != string.Empty)
                        {
                            if (tmpFlt[sFld].Value1 != tmpFlt[sFld].Value2)
                            {
                                // When both bounds are set and differ, this builds a closed range;
                                // equal bounds give an equality test. Single quotes in the values
                                // are doubled before they are embedded.
                                rstr = " and ddate >= '" + tmpFlt[sFld].Value1.Replace("'", "''") + "' and ddate<= '" + tmpFlt[sFld].Value2.Replace("'", "''") + "'";
                            }
                            else
                            {
                                rstr = " and ddate= '" + tmpFlt[sFld].Value1.Replace("'", "''") + "'";
                            }
                        }
                        else if (tmpFlt[sFld].Value1.Trim() != string.Empty && tmpFlt[sFld].Value2.Trim() == String.Empty)
                        {
                            // With only one bound set, the clause starts with "and" and has no
                            // leading space.
                            rstr = "and ddate >= '" + tmpFlt[sFld].Value1.Replace("'", "''") + "'";
                        }
                        else if (tmpFlt[sFld].Value1.Trim() == string.Empty && tmpFlt[sFld].Value2.Trim() != String.Empty)
                        {
                            rstr = "and ddate <= '" + tmpFlt[sFld].Value2.Replace("'", "''") + "'";
                        } break;
                    // The day counts and the current date come back as raw text without quote
                    // doubling, for MoveDataDetail to parse or pass on.
                    case "ipreday": if (tmpFlt[sFld].Value1.Trim() != string.Empty)
                        {
                            rstr = tmpFlt[sFld].Value1;
                        }
                        break;
                    case "ioverday": if (tmpFlt[sFld].Value1.Trim() != string.Empty)
                        {
                            rstr = tmpFlt[sFld].Value1;
                        }
                        break;
                    case "dcurdate": if (tmpFlt[sFld].Value1.Trim() != string.Empty)
                        {
                            rstr = tmpFlt[sFld].Value1;
                        }
                        // A blank dcurdate value falls back to the login's current date, so a
                        // dcurdate field that is found never yields empty text.
                        if (string.IsNullOrEmpty(rstr))
                        {
                            rstr = objLogin.CurDate.ToString();
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // These three names stay out of the generic clause build and return empty text
                // when their field is absent.
                if (strWhere == "ipreday" || strWhere == "ioverday" || strWhere == "dcurdate")
                {
                    return "";
                }
                else
                {
                    // Any other name that is not found, such as the single space that GetWhereOth
                    // passes, builds the general clause. Each filter key other than the three
                    // special ones adds " And " plus its FilterResultDic text when that text is
                    // not empty. For example, keys a and b mapping to "x=1" and "" give " And x=1
                    // ".
                    foreach (string key in tmpFlt.Keys)
                    {
                        if (key == "ipreday" || key == "ioverday" || key == "dcurdate")
                        {
                            rstr = rstr ?? "";
                        }
                        else
                        {
                            if (FilterResultDic.ContainsKey(key))
                            {
                                rstr += FilterResultDic[key] == "" ? "" : " And " + FilterResultDic[key];
                            }

                        }
                    }
                }
            }
            return rstr + " ";
        }


        /// <summary>
        /// Builds one permission clause by type: 1 customer, 2 department, 3 salesperson, 4
        /// operator, 5 inventory, 6 sale type. Any other value returns empty text.
        /// </summary>
        private string GetRecordAuth(int intGetAuthType)
        {
            string sAuthCondition = string.Empty;
            string sAuthCondition2 = string.Empty;
            switch (intGetAuthType)
            {
                case 1: sAuthCondition = pubReport.GetCustomerCondition(mconn, " SO_SOMain.cCusCode", objLogin, MConnectionString,true); break;
                case 2: sAuthCondition = pubReport.GetDepartmentCondition(mconn, " SO_SOMain.cDepCode", objLogin, MConnectionString, true); break;
                case 3: sAuthCondition = pubReport.GetPersonCondition(mconn, " SO_SOMain.cPersonCode", objLogin, MConnectionString, true); break;
                case 4: sAuthCondition = pubReport.GetOperatorCondition(mconn, " SO_SOMain.cMaker", objLogin, MConnectionString, true); break;
                case 5: sAuthCondition = pubReport.GetInventoryCondition(mconn, " SO_SODetails.cInvCode", objLogin, MConnectionString, true); break;
                case 6: sAuthCondition = pubReport.GetSaleTypeCondition(mconn, " SO_SOMain.cstCode", objLogin, MConnectionString, true); break;
                default:
                    break;
            }
            // A non-empty condition is wrapped so that rows whose column is null or empty still
            // pass, as in " and ( isnull(SO_SOMain.cCusCode,'')='' or ( cond))". An empty
            // condition adds nothing.
            if (!String.IsNullOrEmpty(sAuthCondition))
            {
                switch (intGetAuthType)
                {
                    case 1: sAuthCondition2 = " and ( isnull(SO_SOMain.cCusCode,'')='' or ( " + sAuthCondition + "))"; break;//客户
                    case 2: sAuthCondition2 = " and ( isnull(SO_SOMain.cDepcode,'')='' or (" + sAuthCondition + "))"; break;//部门
                    case 3: sAuthCondition2 = " and ( isnull(SO_SOMain.cPersonCode,'')='' or (" + sAuthCondition + "))"; break;//业务员
                    case 4: sAuthCondition2 = " and ( isnull(SO_SOMain.cMaker,'')='' or (" + sAuthCondition + "))"; break;//操作员
                    case 5: sAuthCondition2 = " and ( isnull(SO_SODetails.cInvCode,'')='' or (" + sAuthCondition + "))"; break;//存货
                    case 6: sAuthCondition2 = " and ( isnull(SO_SOMain.cstCode,'')='' or (" + sAuthCondition + "))"; break;//销售类型
                    default:
                        break;
                }
            }
            else
            {
                sAuthCondition2 = string.Empty;
            }
            return sAuthCondition2;
        }

        #endregion

    }

}
