/*
 * Fills a report's template table with current stock rows per warehouse and item by building and
 * running one SELECT ... INTO statement. GetSql takes the login, filter service and target table
 * name from the filter arguments, merges any extra filter fragments into FilterResultDic, then
 * calls MoveDataDetail. MoveDataDetail first calls GetdomCtlCurrentStock to build the
 * available-quantity expressions kept in two fields. It then calls GetWhere to turn the filter
 * keys into a WHERE fragment and a unit number. Next it appends inventory and warehouse permission
 * clauses, depending on AccInformation switches, and runs the statement on mconn.
 * GetdomCtlCurrentStock must run before GetWhere, because the "canzero" filter and the select list
 * both embed its expressions.
 */
using UFIDA.U8.UAP.Services.ReportFilterService;
using UFIDA.U8.UAP.Services.ReportData;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using U8Login;
using System.Collections.Generic;
using System;

namespace salereport
{
    public partial class clsReportNCS :IGetSql
    {
        private const string mViewSaleDetailTemptable = "Sa_CurrentStock";
        /// <summary>
        /// Opened from the login's connection string in GetSql and reused for every query made
        /// during the call.
        /// </summary>
        public SqlConnection mconn;
        /// <summary>
        /// Filter service from the arguments; when null, GetWhere adds no conditions.
        /// </summary>
        private FilterSrv objFlt;
        private clsLogin objLogin;

        /// <summary>
        /// 取Sql语句
        /// </summary>
        /// <param name="e"></param>
        public void GetSql(IFilterArgs e)
        {
            Dictionary<string, string> customParams = null;

            // The login can arrive either as a U8LoginInfor wrapper or as a clsLogin itself; both
            // paths set objLogin.
            if (e.Login is U8LoginInfor)
            {
                var loginInfo = e.Login as U8LoginInfor;
                this.objLogin = loginInfo.U8LoginClass;
            }
            else
            {
                this.objLogin = e.Login as clsLogin;
            }

            this.mconn = new SqlConnection(((_clsLogin)this.objLogin).UFDataConnstringForNet);
            this.objFlt = e.FltSrv;
            // DataSource.SQL holds the name of the table that the SELECT ... INTO creates. Type is
            // set to TemplateTable so the report reads its rows from that table.
            this.tempTblName = e.DataSource.SQL;
            e.DataSource.Type = CustomDataSourceTypeEnum.TemplateTable;
            // Optional map from filter key to SQL fragment. A repeated key overwrites the stored
            // fragment, and keys match case-insensitively because of the dictionary's comparer.
            customParams = e.Args["filterresultdic"] as Dictionary<string, string>;
            if (customParams != null)
            {
                foreach (string key in customParams.Keys)
                {
                    if (this.FilterResultDic.ContainsKey(key))
                    {
                        this.FilterResultDic[key] = customParams[key];
                    }
                    else
                    {
                        this.FilterResultDic.Add(key, customParams[key]);
                    }
                }
            }
            MoveDataDetail();
        }

        public void MoveDataDetail()
        {
            string strWhere = string.Empty;
            string strAuth = string.Empty;
            int intUnitNum = 0;
            // Must run before GetWhere, since the "canzero" case copies strBatchStockMethod into
            // the clause.
            GetdomCtlCurrentStock();
            // The clause and the unit number come back through the ref parameters; the return
            // value is not used.
            this.GetWhere(ref strWhere, ref intUnitNum);
            bool bAuth = GetAccinformationB(mconn, "bAuth_Inv");

            if (bAuth)
            {
                // A result of "1=2" replaces the whole clause, dropping every other condition, so
                // the table gets no rows. Any other non-empty result is a list used inside IN.
                strAuth = pubReport.GetAuthString(this.objLogin, "INVENTORY", null, "R", true);
                if (strAuth == "1=2") { strWhere = "1=2"; }
                else if (!string.IsNullOrEmpty(strAuth))
                {
                    // Example: strWhere " 1=1 " and strAuth "3,5" give " 1=1  and  (I.iid in
                    // (3,5))".
                    strWhere = strWhere + (strAuth == "" ? "" : (strWhere == "" ? "" : " and ") + " (I.iid in (" + strAuth + "))");
                }
            }

            bool bAuthwh = GetAccinformationB(mconn, "bAuth_Wh");
            // When set, iInvTaxSCost is the cost with tax added; otherwise it is the plain cost.
            bool bCurrentPrice = GetAccinformationB(mconn, "bSalePrice");

            if (bAuthwh)
            {
                strAuth = pubReport.GetAuthString(this.objLogin, "WAREHOUSE", null, "R", true);
                if (strAuth == "1=2") { strWhere = "1=2"; }
                else if (!string.IsNullOrEmpty(strAuth))
                {
                    // Same rule as the inventory check, applied to warehouse codes.
                    strWhere = strWhere + (strAuth == "" ? "" : (strWhere == "" ? "" : " and ") + " (w.cwhcode in (" + strAuth + "))");
                }
            }
            // strWhere is empty only when there is no filter service and no permission clause
            // applies; then the final append adds its own "Where".
            if (strWhere.Trim() != string.Empty)
            {
                strWhere = "where " + strWhere;
            }
            else
            {
                strWhere = "";
            }
            StringBuilder strSql = new StringBuilder("");
            // For items with igrouptype 1, piece counts are worked out by dividing a quantity by
            // the unit's change rate instead of reading the stored num column. Example: iQuantity
            // 120 with ichangrate 12 gives inum 10.
            strSql.Append("SELECT CS.cWhCode ,W.cWhName,CS.cInvCode ,I.cInvName as 存货名称,I.cInvStd as 规格型号,unit1.cComUnitName as unit_m,case when i.igrouptype=0 then null else ComputationUnit.cComUnitName end as unit_A,case when i.igrouptype=1 then cs.iQuantity/ComputationUnit.ichangrate else CS.iNum end");
            strSql.Append(" as inum, CS.iQuantity, case when i.igrouptype=1 then cs.foutquantity/ComputationUnit.ichangrate else CS.fOutNum end as foutnum,CS.fOutQuantity, case when i.igrouptype=1 then CS.fInQuantity/ComputationUnit.ichangrate else CS.fInNum end as finnum,CS.fInQuantity,");
            strSql.Append(" case when i.igrouptype=1 then cs.fTransoutquantity/ComputationUnit.ichangrate else CS.fTransOutNum end as fTransoutnum,CS.fTransOutQuantity, case when i.igrouptype=1 then CS.fTransInQuantity/ComputationUnit.ichangrate else CS.fTransInNum end as fTransinnum,CS.fTransInQuantity,");
            // Rows frozen by bgspstop or bstopflag show zero available quantity and zero available
            // pieces.
            strSql.Append(" case when isnull(bgspstop,0) =1 or isnull(bstopflag,0) =1 then 0 else  case when i.igrouptype=1 then (");
            strSql.Append(strBatchStockMethod);
            strSql.Append(")/ComputationUnit.ichangrate else ");
            strSql.Append(strBatchStockNumMethod + " end end AS fKYNum,");

            strSql.Append(" case when isnull(bgspstop,0) =1 or isnull(bstopflag,0) =1 then 0 else ");
            strSql.Append(strBatchStockMethod);
            strSql.Append(" end AS fKYQuantity,");

            strSql.Append(" I.iInvSCost, I.cInvAddCode as 存货代码,csocode as 订单号,cast(irowno as nvarchar(30)) as 订单行号, ");
            strSql.Append(" enum.enumname as 订单类别,enum1.enumname as iexpiratdatecalcu,cs.imassdate");
            // Adds ten batch property columns and ten free item columns, followed by sixteen
            // inventory define columns.
            for (int i = 1; i <= 10; i++)
            {
                strSql.Append(",cbatchproperty" + i);
                strSql.Append(",cs.cFree" + i);
            }
            for (int i = 1; i <= 16; i++)
            {
                strSql.Append(",i.cInvDefine" + i);
            }
            strSql.Append(",");
            strSql.Append(!bCurrentPrice ? " I.iInvSCost " : "  I.iInvSCost*(1+I.iTaxRate/100.0)");
            strSql.Append(" AS iInvTaxSCost,I.iInvWeight,I.iVolume,cs.cBatch,cs.dvdate,cs.dmdate,cs.cexpirationdate as 有效期,enum2.enumname as 保质期单位,I.iTaxRate,iInvLSCost,ipeqty,case when i.igrouptype=1 then cs.ipeqty/ComputationUnit.ichangrate else ipenum end as ipenum,");
            // Frozen rows report their whole quantity as frozen; other rows report fStopQuantity.
            strSql.Append(" case when isnull(bgspstop,0) =1 or isnull(bstopflag,0) =1 then cs.iquantity else fStopQuantity end"
                            + "  as 冻结数量,");
            strSql.Append(" case when isnull(bgspstop,0) =1 or isnull(bstopflag,0) =1 then ");
            strSql.Append(" case when i.igrouptype=1 then cs.iquantity/ComputationUnit.ichangrate else CS.inum end");
            strSql.Append(" else ");
            strSql.Append(" case when i.igrouptype=1 then cs.fstopquantity/ComputationUnit.ichangrate else CS.fstopnum end");
            strSql.Append(" end " + " as 冻结件数,cs.cvmivencode as 供应商编码,vendor.cvenname as 供应商名称 ");
            strSql.Append(" into ");
            strSql.Append(tempTblName);
            // Batch properties are matched on item, batch and all ten free items. isnull maps NULL
            // to an empty string, so a NULL on one side matches an empty string on the other.
            strSql.Append(" FROM (Warehouse AS W INNER JOIN sa_currentstock AS CS ON W.cWhCode = CS.cWhCode) left join aa_batchproperty on CS.cinvcode=aa_batchproperty.cinvcode and isnull(CS.cbatch,N'')=isnull(aa_batchproperty.cbatch,N'') and isnull(CS.cfree1,N'')=isnull(aa_batchproperty.cfree1,N'') and isnull(CS.cfree2,N'')=isnull(aa_batchproperty.cfree2,N'') and isnull(CS.cfree3,N'')=isnull(aa_batchproperty.cfree3,N'') and isnull(CS.cfree4,N'')=isnull(aa_batchproperty.cfree4,N'') and isnull(CS.cfree5,N'')=isnull(aa_batchproperty.cfree5,N'') and isnull(CS.cfree6,N'')=isnull(aa_batchproperty.cfree6,N'') and isnull(CS.cfree7,N'')=isnull(aa_batchproperty.cfree7,N'') and isnull(CS.cfree8,N'')=isnull(aa_batchproperty.cfree8,N'') and isnull(CS.cfree9,N'')=isnull(aa_batchproperty.cfree9,N'') and isnull(CS.cfree10,N'')=isnull(aa_batchproperty.cfree10,N'')");
            strSql.Append(" left join v_aa_enum as enum on isnull(CS.isotype,0) = enum.enumcode and enum.enumtype = 'ST.Sotype' left join vendor on cs.cvmivencode=vendor.cvencode");
            strSql.Append(" left join v_aa_enum as enum1 on isnull(CS.iexpiratdatecalcu,0) = enum1.enumcode and enum1.enumtype = 'SCM.ExpiratDateCalcu' ");
            strSql.Append(" left join v_aa_enum as enum2 on isnull(CS.cmassunit,0) = enum2.enumcode and enum2.enumtype = 'U8.AA.ARCHIVE.COMMON.cmassunit' ");
            strSql.Append(" INNER JOIN Inventory AS I ON CS.cInvCode = I.cInvCode inner join ComputationUnit as unit1 on i.cComUnitCode=unit1.cComunitCode and unit1.bmainunit=1");
            // Unit number 0 joins the item's sales unit. Any other number joins every non-main
            // unit in the item's unit group, and the final condition narrows these.
            strSql.Append(intUnitNum == 0 ? " left join ComputationUnit on i.cSAComUnitcode=ComputationUnit.cComunitCode " : " left join ComputationUnit on i.cgroupcode=ComputationUnit.cgroupcode and isnull(ComputationUnit.bmainunit,0)=0");
            strSql.Append(" " + strWhere);
            // 不计算成件数或操做人心中选择了主计量单位
            strSql.Append(intUnitNum == 0 ? (strWhere == "" ? " Where " : " and ") + " bsale=1" : " " + (strWhere == "" ? " Where " : " and ") + "((igrouptype=1 and ComputationUnit.inumber=" + intUnitNum + ") or (igrouptype=2 and ComputationUnit.bmainunit=0) or (igrouptype=0)) and bsale=1");
            // The statement only fills tempTblName; no rows are returned here.
            pubReport.ExecText(mconn, strSql.ToString());
        }

        //取 Where 条件
        private string GetWhere(ref string strWhere, ref int intUnitNum)
        {
            strWhere = "";
            String strBatchTemp = string.Empty;
            String strSpecialFilter = string.Empty;

            // With no filter service, strWhere stays empty and the unit number is left as passed
            // in.
            if (this.objFlt == null)
            {
                return string.Empty;
            }
            foreach (string sKey in this.objFlt.Keys)
            {
                switch (sKey)
                {
                    case "[inumber]":
                        // Parses the first two characters of Value1. Example: "02..." gives 2, and
                        // values above 20 fall back to 0. A value shorter than two characters
                        // makes Substring throw, and non-digits make int.Parse throw.
                        intUnitNum = int.Parse(this.objFlt[sKey].Value1.Trim().Substring(0, 2));
                        if (intUnitNum > 20)
                        {
                            intUnitNum = 0;
                        }//假若查詢按主計量單位,計算單位為計算單位,20無效，正常為0或1-99
                        strBatchTemp = strBatchTemp == null ? "" : strBatchTemp;
                        break;
                    case "bstopflag":
                        // Accepts either the code or its text label.
                        if (this.objFlt[sKey].Value1 == "0" || this.objFlt[sKey].Value1 == "未冻结")
                        {
                            strBatchTemp += " and (isnull(bstopflag,0)=0 and isnull(bgspstop,0)=0)";
                        }
                        else if (this.objFlt[sKey].Value1 == "1" || this.objFlt[sKey].Value1 == "已冻结")
                        {
                            strBatchTemp += " and (isnull(bstopflag,0)=1 or isnull(bgspstop,0)=1)";
                        }
                        break;
                    case "canzero":
                        // With "否", rows whose available-quantity expression evaluates to zero are
                        // excluded.
                        if (this.objFlt[sKey].Value1 == "否")
                        {
                            strBatchTemp = strBatchTemp + " and (isnull(" + strBatchStockMethod + ",0)<>0)";
                        }
                        break;
                    case "inventory.csrpolicy":
                        // Only PE and LP restrict the policy; any other value adds a neutral
                        // "1=1".
                        if (this.objFlt[sKey].Value1 == "PE")
                        {
                            strBatchTemp += " AND I.cSRPolicy=N'PE' ";
                        }
                        else if (this.objFlt[sKey].Value1 == "LP")
                        {
                            strBatchTemp += " AND I.cSRPolicy=N'LP' ";
                        }
                        else
                        {
                            strBatchTemp += " and 1=1 ";
                        }
                        break;
                    default:
                        // Keys not handled above add their matching FilterResultDic fragment
                        // followed by " AND ". Keys missing from the dictionary are ignored.
                        if (this.FilterResultDic.ContainsKey(sKey))
                        {
                            strSpecialFilter = strSpecialFilter + this.FilterResultDic[sKey] + " AND ";
                        }
                        break;
                }
            }
            if (!String.IsNullOrEmpty(strSpecialFilter))
            {
                // Strips the trailing " AND ", which is five characters long.
                strSpecialFilter = strSpecialFilter.Substring(0, strSpecialFilter.Length - 5);
            }
            // " 1=1 " is used only when there is no special filter, so that the leading " and " of
            // strBatchTemp still forms valid SQL. Example: fragments A and B plus bstopflag "0"
            // give "A AND B and (isnull(bstopflag,0)=0 ...)".
            strWhere = (strSpecialFilter == "" ? " 1=1 " : "") + strSpecialFilter + strBatchTemp;
            // The whole clause, literals included, is upper-cased so that [cs].[inum] is found in
            // any casing. It is then replaced by the same piece-count expression the select list
            // uses.
            strWhere = strWhere.ToUpper().Replace("[CS].[INUM]", "(case when i.igrouptype=1 then cs.iQuantity/ComputationUnit.ichangrate else CS.iNum end)");

            return strWhere;
        }

        private void GetdomCtlCurrentStock()
        {
            string strSql = string.Empty; //SQL语句
            string strSqlc = string.Empty;
            pubReport.GetSysOption("SA", "bBatchOverStock", mconn);


            // The base available amount is on-hand minus frozen; the options below add or subtract
            // further terms.
            string strMethod = "ISNULL(iQuantity,0)-isnull(fStopQuantity,0)";
            string strNumMethod = "ISNULL(iNum,0)-isnull(fStopNum,0)";

            // Reads the SA options named bStockCtl... and drops the 9-character prefix. Example:
            // "bStockCtlbOnCheck" becomes "bOnCheck".
            strSql = "SELECT RIGHT(cName, LEN(cName)-9) AS cName, cValue, cDefault From AccInformation "
                   + "WHERE (cSysID = N'SA') AND (LEFT(cName,  9) = N'bStockCtl') ";

            DataTable temptable = pubReport.ExecText(mconn, strSql);
            if (temptable != null)
            {
                if (temptable.Rows.Count > 0)
                {
                    foreach (DataRow dr in temptable.Rows)
                    {
                        strSql += " " + dr["cName"] + "='" + (dr["cValue"] == null ? ((dr["cDefault"].ToString().ToUpper() == "TRUE") ? 1 : 0) : (dr["cValue"].ToString().ToUpper() == "TRUE") ? 1 : 0) + "'";
                        strSqlc += " " + dr["cName"] + "='" + (dr["cValue"] == null ? ((dr["cDefault"].ToString().ToUpper() == "TRUE") ? 1 : 0) : (dr["cValue"].ToString().ToUpper() == "TRUE") ? 1 : 0) + "'";
                        // Each recognised option whose cValue parses as true changes both
                        // expressions. Example: with bOnCheck and bOnDispatch true, strMethod
                        // becomes "ISNULL(iQuantity,0)-isnull(fStopQuantity,0)
                        // +ISNULL(fInQuantity,0) - ISNULL(fOutQuantity,0)".
                        switch (dr["cName"].ToString().ToLower())
                        {
                            case "boncheck":
                                strMethod += ToBool(dr["cValue"]) ? " +ISNULL(fInQuantity,0)" : "";
                                strNumMethod += ToBool(dr["cValue"]) ? (" + ISNULL(fInNum,0)") : "";
                                break;

                            case "bontransway":
                                strMethod += ToBool(dr["cValue"]) ? " + ISNULL(fTransInQuantity,0)" : "";
                                strNumMethod += ToBool(dr["cValue"]) ? " + ISNULL(fTransInNum,0)" : "";
                                break;
                            case "bontransout":
                                strMethod += ToBool(dr["cValue"]) ? " - ISNULL(fTransOutQuantity,0)" : "";
                                strNumMethod += ToBool(dr["cValue"]) ? " - ISNULL(fTransOutNum,0)" : "";
                                break;
                            case "bondispatch":
                                strMethod += ToBool(dr["cValue"]) ? " - ISNULL(fOutQuantity,0)" : "";
                                strNumMethod += ToBool(dr["cValue"]) ? " - ISNULL(fOutNum,0)" : "";
                                break;
                        }
                    }
                    // The fields are assigned only when the query returns rows; otherwise they
                    // keep their earlier values, which are empty on the first call.
                    strBatchStockNumMethod = strNumMethod;
                    strBatchStockMethod = strMethod;
                }
            }
        }

        /// <summary>
        /// 将AccInformation表的值 转变为bool ，供本类内部调用
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private bool ToBool(object o)
        {
            bool bRes;
            // Null or empty gives false. Boolean.TryParse accepts "true" or "false" in any casing,
            // and anything else, such as "1", gives false.
            if (o == null || String.IsNullOrEmpty(o.ToString())) return false;
            else if (Boolean.TryParse(o.ToString(), out bRes))
            {
                return bRes;
            }
            else return false;
        }


        private bool GetAccinformationB(SqlConnection CN, string cName)
        {
            DataTable temptable = null;
            // Looks up by name only, without cSysID, and reads the first row returned.
            string sSql = "select cvalue,cdefault from accinformation where cname=N'" + cName + "'";
            temptable = pubReport.ExecText(CN, sSql);
            if (temptable != null && temptable.Rows.Count > 0)
            {
                // Only cvalue is used; cdefault is fetched but not read.
                return ToBool(temptable.Rows[0][0]);
            }
            else
            {
                return false;
            }
        }
        private string strBatchStockNumMethod = string.Empty;
        private string strBatchStockMethod = string.Empty;
        private string tempTblName = string.Empty;

        /// <summary>
        /// Keys compare case-insensitively, so filter keys that differ only in case map to the same
        /// fragment.
        /// </summary>
        Dictionary<string, string> FilterResultDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    }
}
