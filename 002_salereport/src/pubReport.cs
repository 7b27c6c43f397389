/*
 * Builds row-level permission clauses for report queries and provides small database helpers. Each
 * Get*Condition method reads an account option flag through GetRecLimitOptionCn or
 * GetRecLimitOptionCnCrm and skips admins. It then takes a clsRowAuth either from the login or as
 * a new instance initialised with the database name and user id, asks it for the allowed values,
 * and wraps them into a SQL predicate on the given field. IsReturnSqlQuery reads a registry
 * setting that chooses between GetAuthStringEx and GetAuthString2 on the login's permission
 * object. Both option readers open the passed connection if it is closed and close it before
 * returning.
 */
using System;
using UFIDA.U8.UAP.Services.ReportData;
using UFIDA.U8.UAP.Services.ReportFilterService;
using U8RowAuthsvr;
using U8Login;
using System.Data;
using System.Data.SqlClient;

namespace salereport
{
    /// <summary>
    /// Every member is static, so the class carries no state between calls; each result depends
    /// only on its arguments, the registry and the database.
    /// </summary>
    class pubReport
    {
        /// <summary>
        /// 获取数据权限控制条件(返回值)
        /// </summary>
        /// <param name="objU8Login">u8login登陆对象</param>
        /// <param name="cBusObID">权限项</param>
        /// <param name="cClassCode">单据类型</param>
        /// <param name="cFuncID">功能号</param>
        /// <param name="IsSuper">打开Login时的返回值 true:老方式登录，false:新方式登录</param>
        /// <returns></returns>
        public static string GetAuthString(clsLogin objU8Login, string cBusObID, string cClassCode = null, string cFuncID = null,bool IsSuper = true)
        {
            // The permission object comes from GetRowAuth and the three values are passed straight
            // to its GetAuthString without calling Init. With IsSuper true, a login whose RowAuth
            // is not a clsRowAuth yields null, and the next call then throws.
            clsRowAuth RowAuthClass = GetRowAuth(objU8Login, IsSuper);
            return RowAuthClass.GetAuthString(cBusObID, cClassCode, cFuncID);
        }

        #region 控制条件

        /// <summary>
        /// 取得客户权限条件(返回值)
        /// </summary>
        /// <param name="mconn"></param>
        /// <param name="strConn"></param>
        /// <param name="StrField"></param>
        /// <param name="objU8Login">U8Login实体类</param>
        /// <param name="IsSuper">打开Login时的返回值 true:老方式登录，false:新方式登录</param>
        /// <returns></returns>
        public static string GetCustomerCondition(SqlConnection mconn, string StrField, clsLogin objU8Login, string strConn, bool IsSuper = true)
        {
            // Returns an empty string, meaning no limit, when the sales option bAuth_Cus is not
            // exactly "True", when no permission object is available, or when the user is an
            // admin.
            string condition = string.Empty;
            var RowAuthClass = GetRowAuth(objU8Login, IsSuper);
            // strConn is overwritten with the login's database name, so the caller's connection
            // string is never used; the value reaches Init only on the IsSuper false path.
            strConn = objU8Login.UfDbName;
            if (GetRecLimitOptionCn(mconn, blnCustomer: true) && RowAuthClass != null && !objU8Login.IsAdmin)
            {
                if (IsSuper)
                {
                    // With IsSuper true, the registry setting picks GetAuthStringEx (also the
                    // default when the setting is missing) or GetAuthString2. With IsSuper false,
                    // the new object is initialised with the database name and user id and queried
                    // through GetAuthString.
                    if (IsReturnSqlQuery())//是否设置权限SQL查询方式
                    {
                        condition =RowAuthClass.GetAuthStringEx("Customer", null, "R");
                    }
                    else
                    {
                        condition = RowAuthClass.GetAuthString2("Customer", null, "R");
                    }
                }
                else
                {
                    RowAuthClass.Init(strConn, objU8Login.cUserId);
                    condition =RowAuthClass.GetAuthString("Customer", null, "R");
                }
                // The allowed values are wrapped so that blank codes still pass; for example,
                // field cCusCode with result 'C1','C2' gives (isnull(cCusCode,N'')=N'' or cCusCode
                // in ('C1','C2')). A result equal to "1=2" after Trim is returned unchanged, as a
                // predicate no row meets.
                if (!string.IsNullOrEmpty(condition) && condition.Trim() != "1=2")
                {
                    condition = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in (" + condition + "))";
                }
            }
            return condition;
        }

        /// <summary>
        /// 取得供应商权限条件(返回值)
        /// </summary>
        /// <param name="mconn"></param>
        /// <param name="strConn"></param>
        /// <param name="StrField"></param>
        /// <param name="objU8Login">U8Login实体类</param>
        /// <param name="IsSuper">打开Login时的返回值 true:老方式登录，false:新方式登录</param>
        /// <returns></returns>
        public static string GetSupplierCondition(SqlConnection mconn, string StrField, clsLogin objU8Login, string strConn, bool IsSuper = true)
        {
            string condition = string.Empty;
            var RowAuthClass = GetRowAuth(objU8Login, IsSuper);
            strConn = objU8Login.UfDbName;
            // Here the switch comes from GetRecLimitOptionCnCrm, which reads the vendor row's
            // bAuthcontrol flag in AA_BusObject, and the permission object is queried for
            // "vendor"; the wrapping then follows GetCustomerCondition.
            if (GetRecLimitOptionCnCrm(mconn, blnSupplier: true) && RowAuthClass != null && !objU8Login.IsAdmin)
            {
                if (IsSuper)
                {
                    if (IsReturnSqlQuery())//是否设置权限SQL查询方式
                    {
                        condition =RowAuthClass.GetAuthStringEx("vendor", null, "R");
                    }
                    else
                    {
                        condition = RowAuthClass.GetAuthString2("vendor", null, "R");
                    }
                }
                else
                {
                    RowAuthClass.Init(strConn, objU8Login.cUserId);
                    condition = RowAuthClass.GetAuthString("vendor", null, "R");
                }
                if (!string.IsNullOrEmpty(condition) && condition.Trim() != "1=2")
                {
                    condition = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in (" + condition + "))";
                }
            }
            return condition;
        }

        /// <summary>
        /// 取得部门权限条件(返回值)
        /// </summary>
        /// <param name="mconn"></param>
        /// <param name="strConn"></param>
        /// <param name="StrField"></param>
        /// <param name="objU8Login">U8Login实体类</param>
        /// <param name="IsSuper">打开Login时的返回值 true:老方式登录，false:新方式登录</param>
        /// <returns></returns>
        public static string GetDepartmentCondition(SqlConnection mconn, string StrField, object objU8Login, string strConn, bool IsSuper = true)
        {
            string condition = string.Empty;
            // objU8Login is taken as object and cast, so a non-clsLogin argument leaves
            // tempU8Login null, and the following lines then dereference it.
            clsLogin tempU8Login = objU8Login as clsLogin;
            var RowAuthClass = GetRowAuth(tempU8Login, IsSuper);
            strConn = tempU8Login.UfDbName;
            if (GetRecLimitOptionCn(mconn, blnDepartment: true)&& RowAuthClass != null && !tempU8Login.IsAdmin) //控制是否启用
            {
                if (IsSuper)
                {
                    if (IsReturnSqlQuery())//是否设置权限SQL查询方式
                    {
                        condition = RowAuthClass.GetAuthStringEx("Department", null, "R");//获取权限
                    }
                    else
                    {
                        condition = RowAuthClass.GetAuthString2("Department", null, "R");//获取权限
                    }
                }
                else
                {
                    RowAuthClass.Init(strConn, tempU8Login.cUserId);
                    condition = RowAuthClass.GetAuthString("Department", null, "R");//获取权限
                }
                // Here "1=2", compared without Trim, is replaced by a predicate that admits only
                // blank codes, so a user with no department rights still sees rows that have no
                // department. An empty result stays empty and means no limit.
                if (condition != "1=2")
                {
                    if (!string.IsNullOrEmpty(condition))
                    {
                        condition = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in(" + condition + "))";
                    }
                }
                else
                {
                    condition = "isnull(" + StrField + ",N'')=N''";
                }
            }
            return condition;
        }

        /// <summary>
        /// 取得业务员权限条件(返回值)
        /// </summary>
        /// <param name="mconn"></param>
        /// <param name="strConn"></param>
        /// <param name="StrField"></param>
        /// <param name="objU8Login">U8Login实体类</param>
        /// <param name="IsSuper">打开Login时的返回值 true:老方式登录，false:新方式登录</param>
        /// <returns></returns>
        public static string GetPersonCondition(SqlConnection mconn, string StrField, object objU8Login, string strConn, bool IsSuper = true)
        {
            var tempU8Login = objU8Login as clsLogin;
            string condition = string.Empty;
            var RowAuthClass = GetRowAuth(tempU8Login, IsSuper);
            strConn = tempU8Login.UfDbName;
            // The switch is the sales option bAuth_Per, read through GetRecLimitOptionCn.
            if (GetRecLimitOptionCn(mconn, blnPerson: true) && RowAuthClass != null && !tempU8Login.IsAdmin) //控制是否启用
            {
                if (IsSuper)
                {
                    if (IsReturnSqlQuery())//是否设置权限SQL查询方式
                    {
                        condition =RowAuthClass.GetAuthStringEx("Person", null, "R");//获取权限
                    }
                    else
                    {
                        condition = RowAuthClass.GetAuthString2("Person", null, "R");//获取权限
                    }
                }
                else
                {
                    RowAuthClass.Init(strConn, tempU8Login.cUserId);
                    condition = RowAuthClass.GetAuthString("Person", null, "R");//获取权限
                }
                // The outcomes match GetDepartmentCondition: allowed values are wrapped with the
                // blank-code allowance, "1=2" becomes a blank-only predicate, and an empty result
                // means no limit.
                if (condition != "1=2")
                {
                    if (!string.IsNullOrEmpty(condition))
                    {
                        condition = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in (" + condition + "))";
                    }
                }
                else
                {
                    condition = "isnull(" + StrField + ",N'')=N''";
                }
            }
            return condition;
        }

        /// <summary>
        /// 取得账套主管权限条件(返回值)
        /// </summary>
        /// <param name="mconn"></param>
        /// <param name="strConn"></param>
        /// <param name="StrField"></param>
        /// <param name="objU8Login">U8Login实体类</param>
        /// <param name="IsSuper">打开Login时的返回值 true:老方式登录，false:新方式登录</param>
        /// <returns></returns>
        public static string GetOperatorCondition(SqlConnection mconn, string StrField, object objU8Login, string strConn, bool IsSuper = true)
        {
            clsLogin tempU8Login = objU8Login as clsLogin;
            string strField = null;
            strConn = tempU8Login.UfDbName;
            // The option read here is bMaker, and GetRecLimitOptionCn inverts it for operators:
            // this check passes when bMaker holds a non-empty value other than "True".
            if (GetRecLimitOptionCn(mconn, blnOperator: true))
            {
                clsRowAuth mrowAuth;
                if (IsSuper)
                {
                    // The permission object is chosen inline with the same rule GetRowAuth uses.
                    mrowAuth = tempU8Login.RowAuth as clsRowAuth;
                }
                else
                {
                    mrowAuth = new clsRowAuthClass();
                }
                strField = null;
                if (mrowAuth != null && !tempU8Login.IsAdmin) //控制是否启用
                {
                    if (IsSuper)
                    {
                        
                        if (IsReturnSqlQuery())//是否设置权限SQL查询方式
                        {
                            strField =mrowAuth.GetAuthStringEx("USER", null, "R"); //获取权限
                        }
                        else
                        {
                            strField = mrowAuth.GetAuthString2("USER", null, "R"); //获取权限
                        }
                    }
                    else
                    {
                        
                        mrowAuth.Init(strConn, tempU8Login.cUserId);
                        strField =mrowAuth.GetAuthString("USER", null, "R"); //获取权限
                    }
                    
                    // A non-empty result other than "1=2" becomes a plain membership test with no
                    // blank-value allowance; for example, field F with result 'u1' gives F in
                    // ('u1'). A result of "1=2" or an empty result is returned as it is.
                    if (strField != "1=2" && !string.IsNullOrEmpty(strField))
                    {
                        
                        strField = StrField + " in (" + strField + ")";

                    }

                }
            }
            // Returns null, not an empty string, when the option is off, no permission object
            // exists, or the user is an admin, so callers get either null or empty when no limit
            // applies.
            return strField;
        }



        /// <summary>
        /// 取得存货权限条件(返回值)
        /// </summary>
        /// <param name="mconn"></param>
        /// <param name="strConn"></param>
        /// <param name="StrField"></param>
        /// <param name="objU8Login">U8Login实体类</param>
        /// <param name="IsSuper">打开Login时的返回值 true:老方式登录，false:新方式登录</param>
        /// <returns></returns>
        public static string GetInventoryCondition(SqlConnection mconn, string StrField, object objU8Login, string strConn, bool IsSuper = true)
        {
            clsLogin tempU8Login = objU8Login as clsLogin;
            string strField = null;
            strConn = tempU8Login.UfDbName;
            // The switch is the sales option bAuth_Inv; when it is off the method returns null.
            if (GetRecLimitOptionCn(mconn, blnInventory: true))
            {
                clsRowAuth mrowAuth;
                if(IsSuper)
                {
                    mrowAuth = tempU8Login.RowAuth as clsRowAuth;
                }
                else 
                {
                    mrowAuth = new clsRowAuthClass();
                }
                strField = null;
                if (mrowAuth != null && !tempU8Login.IsAdmin) //控制是否启用
                {
                    if (IsSuper)
                    {
                        if (IsReturnSqlQuery())//是否设置权限SQL查询方式
                        {
                            strField = mrowAuth.GetAuthStringEx("Inventory", null, "R"); //获取权限
                        }
                        else
                        {
                            strField = mrowAuth.GetAuthString2("Inventory", null, "R"); //获取权限
                        }
                    }
                    else
                    {
                        mrowAuth.Init(strConn, tempU8Login.cUserId);
                        strField = mrowAuth.GetAuthString("Inventory", null, "R"); //获取权限
                    }
                    if (strField != "1=2")
                    {
                        if (!string.IsNullOrEmpty(strField))
                        {
                            // The permission result is matched against inventory.iid and mapped
                            // back to cInvCode through a subquery; for example, result R on field
                            // F gives (isnull(F,N'')=N'' or F in (select cInvCode from inventory
                            // where iid in (R))).
                            strField = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in (select cInvCode from inventory where iid in (" + strField + ")))";
                        }
                    }
                    else
                    {
                        // A "1=2" result admits only rows whose inventory code is blank.
                        strField = "isnull(" + StrField + ",N'')=N''";
                    }
                }
            }
            return strField;
        }


        /// <summary>
        /// 取得销售类型权限条件(返回值)
        /// </summary>
        /// <param name="mconn"></param>
        /// <param name="strConn"></param>
        /// <param name="StrField"></param>
        /// <param name="objU8Login">U8Login实体类</param>
        /// <param name="IsSuper">打开Login时的返回值 true:老方式登录，false:新方式登录</param>
        /// <returns></returns>
        public static string GetSaleTypeCondition(SqlConnection mconn, string StrField, object objU8Login, string strConn, bool IsSuper = true)
        {
            clsLogin tempU8Login = objU8Login as clsLogin;
            string strField = null;
            strConn = tempU8Login.UfDbName;
            // The switch is the sales option bAuth_ST; the method returns null when it is off,
            // when no permission object exists, or when the user is an admin.
            if (GetRecLimitOptionCn(mconn, blnSaleType: true))
            {
                clsRowAuth mrowAuth;
                if (IsSuper)
                {
                    mrowAuth = tempU8Login.RowAuth as clsRowAuth;
                }
                else
                {
                    mrowAuth = new clsRowAuthClass();
                }
                strField = null;
                if (mrowAuth != null && !tempU8Login.IsAdmin) //控制是否启用
                {
                    if (IsSuper)
                    {
                        if (IsReturnSqlQuery())//是否设置权限SQL查询方式
                        {
                            strField = mrowAuth.GetAuthStringEx("SaleType", null, "R"); //获取权限
                        }
                        else
                        {
                            strField = mrowAuth.GetAuthString2("SaleType", null, "R"); //获取权限
                        }
                    }
                    else
                    {
                        mrowAuth.Init(strConn, tempU8Login.cUserId);
                        strField = mrowAuth.GetAuthString("SaleType", null, "R"); //获取权限
                    }
                    // Like the department rule, "1=2" becomes a blank-only predicate, other
                    // non-empty results are wrapped with the blank-code allowance, and an empty
                    // result is returned as empty.
                    if (strField != "1=2")
                    {
                        if (!string.IsNullOrEmpty(strField))
                        {
                            strField = "(isnull(" + StrField + ",N'')=N'' or " + StrField + " in (" + strField + "))";
                        }
                    }
                    else
                    {
                        strField = "isnull(" + StrField + ",N'')=N''";
                    }
                }
            }
            return strField;
        }
        #endregion
        /// <summary>
        /// 获取账套参数值
        /// </summary>
        /// <param name="SysID">系统编号</param>
        /// <param name="sKey">键</param>
        /// <param name="mconn">连接</param>
        /// <returns></returns>
        public static string GetSysOption(string SysID, string sKey, SqlConnection mconn)
        {
            string condString = string.Empty;
            // Both arguments are trimmed and have their single quotes doubled before being placed
            // in N'...' literals; both must be non-null, because Trim is called on them.
            condString = " Select cValue From AccInformation where cSysID=N'" +SysID.Trim().Replace("'", "''") + "' and cName=N'" + sKey.Trim().Replace("'", "''") + "' ";
            DataTable tmtable = ExecText(mconn, condString);
            if (tmtable != null && tmtable.Rows.Count > 0)
            {
                // Only the first column of the first row is used. No row gives an empty string,
                // and so does a NULL cValue, since DBNull converts to an empty string.
                return tmtable.Rows[0][0].ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="mconn"></param>
        /// <param name="commandTxt"></param>
        public static void ExecProc(SqlConnection mconn, string commandTxt)
        {
            // commandTxt is run as a stored procedure name, not as SQL text, with no command time
            // limit. The connection is closed afterwards even if the caller had it open.
            SqlCommand tmpcom = new SqlCommand();
            if (mconn.State == System.Data.ConnectionState.Closed)
            {
                mconn.Open();
            }
            tmpcom.Connection = mconn;
            tmpcom.CommandText = commandTxt;
            tmpcom.CommandType = CommandType.StoredProcedure;
            tmpcom.CommandTimeout = 0;
            tmpcom.ExecuteNonQuery();
            mconn.Close();
        }
        /// <summary>
        /// 执行SQL语句并获取返回值
        /// </summary>
        /// <param name="mconn"></param>
        /// <param name="commandTxt"></param>
        /// <returns></returns>
        public static DataTable ExecText(SqlConnection mconn, string commandTxt)
        {
            // SqlDataAdapter.Fill opens a closed connection and closes it again, and leaves an
            // open connection open, so the caller's connection state is unchanged. A batch that
            // returns no result set gives null rather than an empty table.
            SqlDataAdapter tmpda = new SqlDataAdapter(commandTxt, mconn);
            DataSet tmpds = new DataSet();
            tmpda.Fill(tmpds);
            if (tmpds.Tables.Count > 0)
            {
                return tmpds.Tables[0];
            }
            return null;
        }
        /// <summary>
        /// 获取不同对象的权限控制标记
        /// </summary>
        /// <param name="adoconn"></param>
        /// <param name="blnCustomer"></param>
        /// <param name="blnDepartment"></param>
        /// <param name="blnOperator"></param>
        /// <param name="blnPerson"></param>
        /// <param name="blnInventory"></param>
        /// <param name="blnwharehouse"></param>
        /// <param name="blnSaleType"></param>
        /// <returns></returns>
        private static bool GetRecLimitOptionCn(SqlConnection adoconn,bool blnCustomer = false, bool blnDepartment = false, bool blnOperator = false, bool blnPerson = false, bool blnInventory = false
            , bool blnwharehouse = false, bool blnSaleType = false)
        {
            // Each flag overwrites strSql, so exactly one flag is expected, and every caller in
            // this class passes one. If several are set, the last one checked (blnwharehouse)
            // wins; if none is set, the command text stays empty and ExecuteReader throws.
            string strSql = string.Empty;
            bool retTag = false;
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
            if (adoconn.State == System.Data.ConnectionState.Closed)
            {
                adoconn.Open();
            }
            SqlCommand command = new SqlCommand(strSql, adoconn);
            SqlDataReader reader;
            reader = command.ExecuteReader();
            // A non-operator flag is on only when cValue is exactly "True", which is
            // case-sensitive. The operator flag is on when cValue is non-empty and not "True", so
            // "False" gives false for bAuth_Cus but true for bMaker. A missing row or an empty
            // cValue gives false for every flag.
            if (reader.Read() && !string.IsNullOrEmpty(reader["cvalue"].ToString()))
            {
                if (reader["cvalue"].ToString() == "True")
                {
                    if (!blnOperator)
                    {
                        retTag = true;
                    }
                }
                else
                {
                    if (blnOperator)
                    {
                        retTag = true;
                    }
                }
            }
            // The connection is closed whatever its state was on entry.
            adoconn.Close();
            return retTag;
        }
        /// <summary>
        /// 获取不同对象的权限控制标记
        /// </summary>
        /// <param name="adoconn"></param>
        /// <param name="blnCustomer"></param>
        /// <param name="blnDepartment"></param>
        /// <param name="blnOperator"></param>
        /// <param name="blnPerson"></param>
        /// <param name="blnInventory"></param>
        /// <param name="blnwharehouse"></param>
        /// <param name="blnSaleType"></param>
        /// <returns></returns>
        private static bool GetRecLimitOptionCnCrm(SqlConnection adoconn, bool blnCustomer = false, bool blnDepartment = false, bool blnOperator = false, bool blnPerson = false
            , bool blnInventory = false, bool blnwharehouse = false, bool blnSaleType = false, bool blnSupplier = false)
        {
            // Follows the same pattern against AA_BusObject rows with iauthtype 0, reading
            // bAuthcontrol; blnSupplier is checked last, so it wins over any other flag that is
            // set.
            string strSql = string.Empty;
            bool retTag = false;
            if (blnCustomer)
            {
                strSql = "select bAuthcontrol from AA_BusObject where cbusobid='customer' and iauthtype=0  ";
            }
            if (blnDepartment)
            {
                strSql = "select bAuthcontrol from AA_BusObject where cbusobid='department' and iauthtype=0  ";
            }
            if (blnOperator)
            {
                strSql = "select bAuthcontrol from AA_BusObject where cbusobid='user' and iauthtype=0  ";
            }
            if (blnPerson)
            {
                strSql = "select bAuthcontrol from AA_BusObject where cbusobid='person' and iauthtype=0  ";
            }
            if (blnInventory)
            {
                strSql = "select bAuthcontrol from AA_BusObject where cbusobid='inventory' and iauthtype=0  ";
            }
            if (blnSaleType)
            {
                strSql = "select bAuthcontrol from AA_BusObject where cbusobid='SaleType' and iauthtype=0  ";
            }
            if (blnwharehouse)
            {
                strSql = "select bAuthcontrol from AA_BusObject where cbusobid='warehouse' and iauthtype=0  ";
            }
            if (blnSupplier)
            {
                strSql = "select bAuthcontrol from AA_BusObject where cbusobid='vendor' and iauthtype=0  ";
            }
            if (adoconn.State == System.Data.ConnectionState.Closed)
            {
                adoconn.Open();
            }
            SqlCommand command = new SqlCommand(strSql, adoconn);
            SqlDataReader reader;
            reader = command.ExecuteReader();
            if (reader.Read() && !string.IsNullOrEmpty(reader["bAuthcontrol"].ToString()))
            {
                // The same rule as in GetRecLimitOptionCn applies to the text of bAuthcontrol:
                // exactly "True" turns a non-operator flag on, and any other non-empty text turns
                // the operator flag on.
                if (reader["bAuthcontrol"].ToString() == "True")
                {
                    if (!blnOperator)
                    {
                        retTag = true;
                    }
                }
                else
                {
                    if (blnOperator)
                    {
                        retTag = true;
                    }
                }
            }
            adoconn.Close();
            return retTag;
        }

        /// <summary>
        /// 获取权限行集
        /// </summary>
        /// <param name="tempU8Login">U8login登陆对象</param>
        /// <param name="IsSuper">打开Login时的返回值 true:老方式登录，false:新方式登录</param>
        /// <returns></returns>
        private static clsRowAuth GetRowAuth(clsLogin tempU8Login,bool IsSuper)
        {
            // With IsSuper true, the object is the one attached to the login, and a RowAuth that
            // is not a clsRowAuth gives null, which the Get*Condition callers treat as no limit.
            // With IsSuper false, a new uninitialised instance is returned, and those callers call
            // Init before querying it.
            clsRowAuth RowAuthClass;
            if (IsSuper)
            {
                RowAuthClass = tempU8Login.RowAuth as clsRowAuth;
            }
            else 
            {
                RowAuthClass =new clsRowAuthClass();
            }
            return RowAuthClass;
        }


        /// <summary>
        /// 是否开启了权限控制器SQL查询方式
        /// </summary>
        /// <returns></returns>
        private static bool IsReturnSqlQuery()
        {
          
            // Opens a machine-wide key read-only under HKEY_LOCAL_MACHINE; the retsql value is
            // consulted only when that key exists and its hkey value is non-empty.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\UFIDA\SA\salereport", false);
          
            if (key!= null&&!string.IsNullOrEmpty(Convert.ToString(key.GetValue("hkey")))) //路径下创建了建值
            {             
                object str = key.GetValue("retsql");  //查询权限控制器 key
                bool retSql;
                // bool.TryParse accepts "true" or "false" in any casing. A missing or unparsable
                // retsql falls through to true, so GetAuthStringEx is the default.
                if (bool.TryParse(Convert.ToString(str), out retSql))
                {
                    return retSql;
                }
            }
            return true;
        }
    }



}
