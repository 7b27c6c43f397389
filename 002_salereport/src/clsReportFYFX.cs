/*
 * Fills a report's temp table by building one SQL condition from the report filter and the login's
 * record permissions, then passing it with the table name to a stored procedure. The report
 * framework calls GetSql, which stores the login, connection string, filter service and temp table
 * name in fields, then calls MoveDataDetail. MoveDataDetail gets the condition from getWhere,
 * which joins the output of where for each filter key and of GetRecordAuth for each permission
 * kind. It then runs the procedure, clears the filter service and closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using UFIDA.U8.UAP.Services.ReportFilterService;
using U8Login;

namespace salereport
{
    /// <summary>
    /// Implements IGetSql so the report filter service can pass its arguments in; GetSql fills the
    /// fields below and the other methods read them.
    /// </summary>
    public class clsReportFYFX : IGetSql
    {
        public clsLogin objLogin;
        public SqlConnection mconn;//数据库连接
        /// <summary>
        /// Kept alongside mconn so a new connection can be made when mconn is null; it is also
        /// passed to every pubReport permission call.
        /// </summary>
        public string MConnectionString;
       
        /// <summary>
        /// Holds the filter service from the arguments. where casts it to FilterSrv, and
        /// MoveDataDetail sets it to null after one run.
        /// </summary>
        private object objFlt;//过滤条件服务器
        /// <summary>
        /// Name of the temp table the procedure receives, with any tempdb.. prefix removed, e.g.
        /// tempdb..#t1 becomes #t1.
        /// </summary>
        private string tempTblName;
        private int intStyle = 1;//1代表单品种，2代表多品种
        /// <summary>
        /// Built on the first matched filter key; it maps each known key to a case in where's
        /// switch so keys with the same condition format share a case.
        /// </summary>
        private Dictionary<string, int> dict;//用于取过滤条件，替代if else
        #region 参数
        const string mProcedureData = "TCProc_ReportGetFeeData";	//使用对应的存储过程

        #endregion

        #region 取得过滤条件
        public void GetSql(IFilterArgs e)
        {
            // The login may arrive wrapped in U8LoginInfor or as a clsLogin itself; either way
            // objLogin ends up as the clsLogin used for the connection string and the permission
            // lookups.
            if (e.Login is UFIDA.U8.UAP.Services.ReportData.U8LoginInfor)
            {
                UFIDA.U8.UAP.Services.ReportData.U8LoginInfor tempLogin = e.Login as UFIDA.U8.UAP.Services.ReportData.U8LoginInfor;
                objLogin = tempLogin.U8LoginClass;
            }
            else
            {
                objLogin = e.Login as U8Login.clsLogin;
            }
            // The connection is created here but not opened; MoveDataDetail opens it if it is
            // closed.
            mconn = new SqlConnection(((U8Login._clsLogin)objLogin).UFDataConnstringForNet);
            MConnectionString = ((U8Login._clsLogin)objLogin).UFDataConnstringForNet;
            objFlt = e.FltSrv;
            tempTblName = e.DataSource.SQL.Replace("tempdb..", "");
            // Marks the data source as a stored procedure, then fills the temp table straight
            // away.
            e.DataSource.Type = CustomDataSourceTypeEnum.StoredProc;
            MoveDataDetail();
        }

        /// <summary>
        /// 取数据源方法
        /// </summary>
        public void MoveDataDetail()
        {
            SqlCommand myCommand = new SqlCommand();
            // Only when mconn was never set does this branch build and open a connection from the
            // saved connection string.
            if (mconn == null)
            {
                mconn = new SqlConnection(MConnectionString);
                mconn.Open();
            }
            // Without a filter service nothing runs; because a run ends by clearing objFlt,
            // calling this again does nothing until GetSql supplies a new one.
            if (objFlt == null) return;
            string strTemp = getWhere();

            string csyWhere = ""; //后半段条件
            // Splits a long condition across two parameters with at most 4000 characters in the
            // first, e.g. a 4500-character string sends its first 4000 characters as @where and
            // the last 500 as @where1. A string of 4000 characters or fewer leaves @where1 empty.
            if (!string.IsNullOrEmpty(strTemp) && strTemp.Length > 4000)
            {
                csyWhere = strTemp.Substring(4000);
                strTemp = strTemp.Substring(0, 4000);
            }

            //传递条件的参数
            SqlParameter sqlPar = new SqlParameter("where", SqlDbType.VarChar);
            sqlPar.Value = strTemp;
            myCommand.Parameters.Add(sqlPar);

            sqlPar = new SqlParameter("where1", SqlDbType.VarChar);
            sqlPar.Value = csyWhere;
            myCommand.Parameters.Add(sqlPar);

            //创建临时表名参数
            sqlPar = new SqlParameter("chrtable", SqlDbType.VarChar);
            sqlPar.Value = tempTblName;
            myCommand.Parameters.Add(sqlPar);

            // Opens only if closed, so a connection already opened in the null branch above is not
            // opened again.
            if (mconn.State == ConnectionState.Closed)
                mconn.Open();
            myCommand.Connection = mconn;
            myCommand.CommandText = mProcedureData;
            myCommand.CommandType = CommandType.StoredProcedure;
            // A timeout of 0 lets the procedure run without a time limit.
            myCommand.CommandTimeout = 0;
            myCommand.ExecuteNonQuery();
            // Clearing the filter service makes each GetSql call produce a single run.
            objFlt = null;
            mconn.Close();
        }

        /// <summary>
        /// 取得过滤条件
        /// </summary>
        /// <returns></returns>
        private string getWhere()
        {
            // Starts with 1=1 so every piece appended after it can begin with and; filter pieces
            // are added in a fixed order and empty ones are skipped.
            string strTemp = " 1=1 ";
            string strWhere = @where("DocType");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = @where("DocState");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = @where("DocDate");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = @where("CurCode");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = @where("DepCode");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = @where("PersonCode");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = @where("InvCode");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }

            //权限
            strWhere = GetRecordAuth(1);
            // Permission kinds 1 to 6 follow the filter pieces, each adding a condition only when
            // GetRecordAuth returns one for this login.
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = GetRecordAuth(2);
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = GetRecordAuth(3);
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = GetRecordAuth(4);
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = GetRecordAuth(5);
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }
            strWhere = GetRecordAuth(6);
            if (!string.IsNullOrEmpty(strWhere))
            {
                strTemp += strWhere;
            }

            return strTemp;
        }

        /// <summary>
        /// 取出满足查询条件
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        private string where(string strWhere)
        {
            // Ends up holding the filter key actually found, which is then used to read Value1 and
            // Value2.
            string strInvCode = "";
            bool haveWhere = false;
            string sRe = string.Empty;
            FilterSrv mySflt = this.objFlt as FilterSrv;
            if (mySflt == null)
                return string.Empty;
            foreach (string Key in mySflt.Keys)
            {
                // Keys are compared with the lowercased name, so DocType matches only a key stored
                // as doctype, while the SQL column name still uses strWhere as given.
                if (Key == strWhere.ToLower())
                {
                    haveWhere = true;
                    strInvCode = Key;
                    break;
                }
            }
            if (haveWhere && strWhere != null)
            {
                if (dict == null)
                {
                    dict = new Dictionary<string, int>(7)
                    {
                        {"DocType",0},{"DocState",1},{"DepCode",2},{"PersonCode",3},{"DocDate",4},{"CurCode",5},{"InvCode",6}
                    };
                }
                int value;
                // A name missing from the dictionary leaves sRe empty, so no condition is added.
                if (dict.TryGetValue(strWhere, out value))
                {
                    switch (value)
                    {
                        // DocType and DocState turn a comma list in Value1 into an IN list, e.g.
                        // A,B gives and DocType in ('A','B').
                        case 0:
                        case 1:
                            {
                                if (!string.IsNullOrEmpty(mySflt[strInvCode].Value1))
                                {
                                    sRe = " and " + strWhere + " in ('" + EscapeQuotes(mySflt[strInvCode].Value1).Replace(",", "','") + "') ";
                                }
                                break;
                            }
                        // Department and person codes put all of Value1 into one quoted value
                        // without splitting commas, e.g. D1,D2 gives in ('D1,D2').
                        case 2:
                        case 3:
                            {
                                if (!string.IsNullOrEmpty(mySflt[strInvCode].Value1))
                                {
                                    sRe = " and " + strWhere + " in ('" + EscapeQuotes(mySflt[strInvCode].Value1) + "') ";
                                }
                                break;
                            }
                        // Date, currency and inventory use Value1 to Value2 as a range: both set
                        // and different gives >= and <=, both equal gives =, only one set gives a
                        // single bound, and both empty adds nothing.
                        case 4:
                        case 5:
                        case 6:
                            {
                                if (mySflt[strInvCode].Value1.Trim() != string.Empty && mySflt[strInvCode].Value2.Trim() != string.Empty)
                                {
                                    if (mySflt[strInvCode].Value1 != mySflt[strInvCode].Value2)
                                    {
                                        sRe = " and " + strWhere + " >= '" + EscapeQuotes(mySflt[strInvCode].Value1) + "' and " + strWhere + "<= '" + EscapeQuotes(mySflt[strInvCode].Value2) + "' ";
                                    }
                                    else
                                    {
                                        sRe = " and " + strWhere + "= '" + EscapeQuotes(mySflt[strInvCode].Value1) + "' ";
                                    }
                                }
                                else if (mySflt[strInvCode].Value1.Trim() != string.Empty && mySflt[strInvCode].Value2.Trim() == string.Empty)
                                {
                                    sRe = "and " + strWhere + " >= '" + EscapeQuotes(mySflt[strInvCode].Value1) + "' ";
                                }
                                else if (mySflt[strInvCode].Value1.Trim() == string.Empty && mySflt[strInvCode].Value2.Trim() != string.Empty)
                                {
                                    sRe = "and " + strWhere + " <= '" + EscapeQuotes(mySflt[strInvCode].Value2) + "' ";
                                }
                                break;
                            }    
                    }
                }
            }
            return sRe;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b; null becomes an empty string.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// 获取权限过滤字段
        /// </summary>
        /// <param name="intGetAuthType"></param>
        /// <returns></returns>
        private string GetRecordAuth(int intGetAuthType)
        {
            string strAuthTmp = string.Empty;
            string strAuthCondition = string.Empty;
            // Each kind asks pubReport for a condition on one column and wraps it so rows whose
            // value in that column is null or empty also pass, e.g. and ( isnull(DepCode,'')='' or
            // (cond)). Any other number, or an empty answer from pubReport, returns an empty
            // string.
            switch (intGetAuthType)
            {
                case 1:
                    strAuthTmp = pubReport.GetCustomerCondition(this.mconn, "CurCode", objLogin, MConnectionString, true);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthCondition = " and ( isnull(CurCode,'')='' or ( " + strAuthTmp + "))";
                    }
                    break;

                    //部门权限
                case 2:
                    strAuthTmp = pubReport.GetDepartmentCondition(this.mconn, "DepCode", objLogin, MConnectionString, true);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthCondition = " and ( isnull(DepCode,'')='' or (" + strAuthTmp + "))";
                    }
                    break;

                    //业务员权限
                case 3:
                    strAuthTmp = pubReport.GetPersonCondition(this.mconn, "PersonCode", objLogin, MConnectionString, true);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthCondition = " and ( isnull(PersonCode,'')='' or (" + strAuthTmp + "))";
                    }
                    break;

                    //操作员权限
                case 4:
                    // Operator permission is checked against the CMaker column.
                    strAuthTmp = pubReport.GetOperatorCondition(this.mconn, "CMaker", objLogin, MConnectionString, true);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthCondition = " and ( isnull(CMaker,'')='' or (" + strAuthTmp + "))";
                    }
                    break;

                    //存货权限
                case 5:
                    strAuthTmp = pubReport.GetInventoryCondition(this.mconn, "InvCode", objLogin, MConnectionString, true);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthCondition = " and ( isnull(InvCode,'')='' or (" + strAuthTmp + "))";
                    }
                    break;

                    //供应商权限
                case 6:
                    // Supplier permission is checked against the Supplier column.
                    strAuthTmp = pubReport.GetSupplierCondition(this.mconn, "Supplier", objLogin, MConnectionString, true);
                    if (!string.IsNullOrEmpty(strAuthTmp))
                    {
                        strAuthCondition = " and ( isnull(Supplier,'')='' or (" + strAuthTmp + "))";
                    }
                    break;
            }
            return strAuthCondition;
        }
    }
}
