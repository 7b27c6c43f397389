/*
 * Runs the stored procedure Sa_MoveSaleCircsAnalyse for a report whose data source is a temporary
 * table. GetSql records the login, connection, filter service and table name, and merges the
 * framework's filterresultdic clauses into FilterResultDic. MoveDataDetail then builds one
 * condition string from those clauses through GetWhere and gets a record-permission string from
 * the sales authority service through GetRecordAuth. It passes both, with the table name and three
 * option values, as procedure parameters. GetWhere relies on FilterResultDic being filled first,
 * so the order of steps in GetSql matters.
 */
using System;
using System.Collections.Generic;
using UFIDA.U8.UAP.Services.ReportFilterService;
using UFIDA.U8.UAP.Services.ReportData;
using System.Data.SqlClient;
using System.Data;
using U8Login;

namespace salereport
{
    internal class clsReportXSQKFX : IGetSql
    {
        //过程名
        private const string mProcedureDetailData = "Sa_MoveSaleCircsAnalyse";

        public SqlConnection mconn;
        /// <summary>
        /// 登陆信息
        /// </summary>
        private U8Login.clsLogin objLogin;
        //筛选服务
        private FilterSrv objFlter;
        public string tempTblName;
        public string MConnectionString = string.Empty;
        /// <summary>
        /// Case-insensitive map from filter key to a ready-made SQL condition; entries persist for
        /// the life of the instance and are overwritten, not cleared, by later GetSql calls.
        /// </summary>
        private Dictionary<string, string> FilterResultDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// 执行过滤方案操作，得到数据
        /// </summary>
        /// <param name="e">自动传入</param>
        public void GetSql(IFilterArgs e)
        {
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
                objLogin = e.Login as U8Login.clsLogin;
            }
            mconn = new SqlConnection(objLogin_1.UFDataConnstringForNet);
            MConnectionString = objLogin_1.UFDataConnstringForNet;
            objFlter = e.FltSrv;
            tempTblName = e.DataSource.SQL.Replace("tempdb..", "");
            e.DataSource.Type = CustomDataSourceTypeEnum.Table;
            
            // When filterresultdic is absent or of another type, dic is null and FilterResultDic
            // keeps its earlier contents.
            Dictionary<string, string> dic = e.Args["filterresultdic"] as Dictionary<string, string>;

            if (dic != null)
            {
                foreach (string str in dic.Keys)
                {
                    if (this.FilterResultDic.ContainsKey(str))
                        this.FilterResultDic[str] = dic[str];
                    else
                        this.FilterResultDic.Add(str, dic[str]);
                }
            }
            MoveDataDetail();//移动数据及统计表
        }

        /// <summary>
        ///移动出库明细数据
        /// </summary>
        private void MoveDataDetail()
        {
            string strwhere = string.Empty;
            string strReferCount = string.Empty;
            string strisShowOverOrder = string.Empty;
            string strRuleClose = string.Empty;

            strwhere = GetWhere(ref strReferCount, ref strisShowOverOrder, ref strRuleClose);

            // Empty and over-length conditions are both replaced by a single space, so a condition
            // longer than 4000 characters is dropped entirely rather than cut short.
            if (string.IsNullOrEmpty(strwhere))
            {
                strwhere = " ";
            }
            if (strwhere.Length > 4000)
            {
                strwhere = " ";
            }
            string strAuthWhere = GetRecordAuth();

            if (string.IsNullOrEmpty(strAuthWhere))
            {
                strAuthWhere = " ";
            }

            

            SqlCommand sqlcomd = new SqlCommand();
            if (mconn == null)
            {
                mconn = new SqlConnection(MConnectionString);
                mconn.Open();
            }

            // The parameters are VarChar with no size, so SqlClient takes each size from its
            // value.
            SqlParameter param = new SqlParameter("chrtmptable", System.Data.SqlDbType.VarChar);
            param.Value = tempTblName;
            sqlcomd.Parameters.Add(param);

            param = new SqlParameter("ReferCount", System.Data.SqlDbType.VarChar);
            param.Value = strReferCount;
            sqlcomd.Parameters.Add(param);

            param = new SqlParameter("isShowOverOrder", System.Data.SqlDbType.VarChar);
            param.Value = strisShowOverOrder;
            sqlcomd.Parameters.Add(param);

            param = new SqlParameter("RuleClose", System.Data.SqlDbType.VarChar);
            param.Value = strRuleClose;
            sqlcomd.Parameters.Add(param);

            param = new SqlParameter("chrWhere", System.Data.SqlDbType.VarChar);
            param.Value = strwhere;
            sqlcomd.Parameters.Add(param);

            param = new SqlParameter("chrRecordAuth", System.Data.SqlDbType.VarChar);
            param.Value = strAuthWhere;
            sqlcomd.Parameters.Add(param);

            if (mconn.State == ConnectionState.Closed)
            {
                mconn.Open();
            }

            sqlcomd.Connection = mconn; //指定命名对象用的是那个连接
            sqlcomd.CommandText = mProcedureDetailData; //指定执行存储过程名
            sqlcomd.CommandType = CommandType.StoredProcedure;//指定执行的是存储过程
            // A timeout of 0 lets the procedure run with no time limit.
            sqlcomd.CommandTimeout = 0;
            sqlcomd.ExecuteNonQuery(); //执行命令

            // With the filter service cleared, a repeated MoveDataDetail without a new GetSql
            // would build an empty condition.
            this.objFlter = null;
            mconn.Close();

        }

        /// <summary>
        /// 设置查询条件
        /// </summary>
        /// <returns></returns>
        private string GetWhere(ref string strReferCount, ref string strisShowOverOrder, ref string strRuleClose)
        {
            // The three option outputs default to a single space, not an empty string, when their
            // key is missing or blank.
            strReferCount = " ";
            strisShowOverOrder =  " ";
            strRuleClose = " " ;
            if (this.objFlter == null)
                return string.Empty;
            string strResult = string.Empty;
            foreach (string str1 in this.objFlter.Keys)
            {
                // The key is matched case-sensitively here, while the FilterResultDic lookup in
                // the default branch ignores case.
                switch (str1)
                {
                    case "refercount":
                        if (!string.IsNullOrEmpty(this.objFlter[str1].Value1))
                        {
                            strReferCount = this.objFlter[str1].Value1;
                        } break;
                    case "isshowoverorder":
                        if (!string.IsNullOrEmpty(this.objFlter[str1].Value1))
                        {
                            strisShowOverOrder = this.objFlter[str1].Value1;
                        }
                        break;
                    case "ruleclose":
                        if (!string.IsNullOrEmpty(this.objFlter[str1].Value1))
                        {
                            strRuleClose = this.objFlter[str1].Value1;
                        }
                        break;
                    // Date-period keys are accepted but add no condition.
                    case "autocurrentduration":


                        break;
                    case "weekduration":

                        break;
                    case "monthduration":

                        break;
                    case "quarterduration":

                        break;
                    case "datedirection":

                        break;
                    default:
                        // Any other key contributes its prepared clause only when FilterResultDic
                        // holds one for it.
                        if (this.FilterResultDic.ContainsKey(str1))
                        {
                            strResult = strResult + this.FilterResultDic[str1] + " AND ";
                        }

                        break;
                }
            }

            // Removes the trailing " AND " (5 characters), for example "a=1 AND b=2 AND " becomes
            // "a=1 AND b=2".
            if (!string.IsNullOrEmpty(strResult))
                strResult = strResult.Substring(0, strResult.Length - 5);
            return strResult;
        }


        /// <summary>
        /// 获取记录权限
        /// </summary>
        /// <returns></returns>
        private string GetRecordAuth()
        {
            string strResult = string.Empty;
                       
            // Opens an ADODB connection using the login's UfDbName as its connection string,
            // initialises the sales authority object for the current user on the
            // SA_REF_SaleOrder_SA voucher list, and asks for the search-operation permission
            // clause. The two ref strings are filled by the call, but only the return value is
            // used.
            Interop.SaVoucherService.clsSAAuthClass objSaAuth = new Interop.SaVoucherService.clsSAAuthClass();

            ADODB.Connection conn = new ADODB.ConnectionClass();
            conn.ConnectionString = objLogin.UfDbName;
            conn.Open("", "", "", -1);

            objSaAuth.Init(conn, objLogin.cUserId, "voucherlist", "SA_REF_SaleOrder_SA");

            string strOperation = "search";
            string strAuth = string.Empty; string strVouchAuthSQL = string.Empty;
            strResult = objSaAuth.GetAuthStringByOperation(strOperation, ref strAuth, ref strVouchAuthSQL);

            conn.Close();

            return strResult;
        }


    }

  
}
