/*
 * Builds "joint query" entities from metadata tables and carries one of them out by opening a
 * portal menu. CreateJointQuerys reads the joint query rows for a source, keeps the description in
 * the login's language, and attaches conditions from GetConditionHashtable; that method turns Time
 * and LoginUser fields into values through LoginInfo. ExcuteJoinQuery then takes one entity. For
 * ReportView targets it finds the menu whose Paramters match the report and passes the conditions
 * as a <data> fragment. For other targets it resolves the voucher's primary key and builds a
 * command line or navigation XML. All members are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UFIDA.U8.Silverlight.DataSet;      //DataTable. 
using UFIDA.U8.UAP.JoinQuery.DataEntity; //JointQueryEntity.
using SelsaRo.U8.Framework.Login.UI;
using UFIDA.U8.UAP.Runtime.BusinessObject;
using UFIDA.U8.UAP.Runtime.Common;

using System.Xml.Linq;

using UFIDA.U8.UAP.Runtime.PortalHelper;
namespace UFIDA.U8.UAP.Runtime.JointQuery
{
    /// <summary>
    /// Has no fields, so every call is independent and builds its own LoginInfo from the login it
    /// is given.
    /// </summary>
    public class JointQueryManager
    {
        public static List<JoinQueryEntity> CreateJointQuerys(clsLogin u8Login, string sourceID)
        {
            // Passes an empty token, and the query compares SourceToken by exact equality, so only
            // rows stored with an empty SourceToken match through this overload.
            return CreateJointQuerys(u8Login, sourceID, "");
        }
        /// <summary>
        /// 工厂方法,解析用户设置的联查对象.统一入口
        /// </summary>
        /// <param name="u8Login">U8Login用户</param>
        /// <param name="sourceID">联查源ID。依据规则而定</param>
        /// <param name="sourceToken">联查源标识</param>
        /// <returns>jionQuery对象集合</returns>
        public static List<JoinQueryEntity> CreateJointQuerys(clsLogin u8Login, string sourceID, string sourceToken)
        {
            // LoginInfo supplies the Language used to filter descriptions and resolves Time and
            // LoginUser condition fields further down.
            LoginInfo uapLogin = new LoginInfo(u8Login);
            List<JoinQueryEntity> jointQueryEntities = new List<JoinQueryEntity>();
            // A null or empty sourceID returns an empty list without touching the database.
            if (string.IsNullOrEmpty(sourceID))
            {
                return jointQueryEntities;
            }

            // Only rows with JointType=0 are read. The inner join drops any joint query that has
            // no description row for the login's language. Both IDs are quote-escaped first, for
            // example a'b becomes a''b.
            string strSql = string.Format("select a.JointQuery_ID,a.TargetID,a.TargetType,b.Description,a.JointType,a.SubID,a.ProjectNO from UAP_JointQuery as a inner join UAP_JointQuery_Description as b with(nolock) on a.JointQuery_ID=b.JointQuery_ID where a.SourceID='{0}' and a.SourceToken='{1}' and b.LanguageID='{2}' and a.JointType=0", EscapeSqlValue(sourceID), EscapeSqlValue(sourceToken), uapLogin.Language);
            JoinQueryEntity jointQueryEntity = null;
            DataTable dtJointQuery = BusinessObjectUtil.ExcuteSqlQueryInMetaForDataTable(strSql);
            string jointQueryID = string.Empty;
            string targetID = string.Empty;
            JointQueryEntityType jointQueryEntityType;
            string jointQueryDescription = string.Empty;
            JointTypeEnum jointQueryType;
            // Builds one entity per result row; with no ORDER BY, the list order is whatever the
            // database returns.
            for (int i = 0; i < dtJointQuery.Rows.Count; i++)
            {
                DataRow dr = dtJointQuery.Rows[i];
                jointQueryID = dr["JointQuery_ID"];
                targetID = dr["TargetID"];
                // Enum.Parse ignores case and accepts a member name or a numeric string; a name
                // that is not in the enum throws ArgumentException.
                jointQueryEntityType = (JointQueryEntityType)Enum.Parse(typeof(JointQueryEntityType), dr["TargetType"], true);
                jointQueryDescription = dr["Description"];
                jointQueryType = (JointTypeEnum)Enum.Parse(typeof(JointTypeEnum), dr["JointType"], true);
                string subID = dr["SubID"];
                string projectNo = dr["ProjectNO"];
                // Conditions are loaded with a separate query for each joint query row, so n rows
                // cost n+1 queries.
                ConditionCollections conditionCollectionHashtable = GetConditionHashtable(uapLogin, jointQueryID);
                jointQueryEntity = new JoinQueryEntity();
                jointQueryEntity.JointQueryID = jointQueryID;
                jointQueryEntity.TargetID = targetID;
                jointQueryEntity.TargetType = jointQueryEntityType;
                // The description collection gets a single entry, tagged with the login's
                // language.
                jointQueryEntity.DescriptionCollections.Add(new Description(jointQueryDescription, uapLogin.Language));
                jointQueryEntity.ConditionCollections = conditionCollectionHashtable;
                jointQueryEntity.JointQueryTypeEnum = jointQueryType;
                // SourceID and SourceToken come from the arguments, not from the row, since the
                // query already filtered on them.
                jointQueryEntity.SourceID = sourceID;
                jointQueryEntity.SourceToken = sourceToken;
                jointQueryEntity.SubID = subID;
                jointQueryEntity.ProjectNo = projectNo;
                jointQueryEntities.Add(jointQueryEntity);
            }
            return jointQueryEntities;
        }
        internal static ConditionCollections GetConditionHashtable(LoginInfo uapLogin, string jointQueryID)
        {
            // Returns a new collection every time; an empty joint query ID yields it empty,
            // without a query.
            ConditionCollections conditionCollections = new ConditionCollections();
            if (string.IsNullOrEmpty(jointQueryID))
            {
                return conditionCollections;
            }
            // Reads every condition row for one joint query, with no ordering.
            string strSql = string.Format("select Condition,SourceField1,SourceField2,SourceField1Type,SourceField2Type from UAP_JointQuery_Condition with(nolock) where JointQuery_ID='{0}' ", EscapeSqlValue(jointQueryID));
            DataTable dtConditions = BusinessObjectUtil.ExcuteSqlQueryInMetaForDataTable(strSql);
            DataRow dr;
            string condition = string.Empty;
            string sourceField1 = string.Empty;
            string sourceField2 = string.Empty;
            ConditionFieldType sourceField1Type = ConditionFieldType.NULL;
            ConditionFieldType sourceField2Type = ConditionFieldType.NULL;
            for (int i = 0; i < dtConditions.Rows.Count; i++)
            {
                dr = dtConditions.Rows[i];
                condition = dr["Condition"];
                sourceField1 = dr["SourceField1"];
                sourceField2 = dr["SourceField2"];
                // An empty type column maps to 0; a non-numeric string makes Convert.ToInt16 throw
                // FormatException.
                sourceField1Type = (ConditionFieldType)(string.IsNullOrEmpty(dr["SourceField1Type"]) ? 0 : Convert.ToInt16(dr["SourceField1Type"]));
                sourceField2Type = (ConditionFieldType)(string.IsNullOrEmpty(dr["SourceField2Type"]) ? 0 : Convert.ToInt16(dr["SourceField2Type"]));
                Condition conditionItem = new Condition(condition, sourceField1, sourceField1Type, sourceField2, sourceField2Type);

                // For Time and LoginUser types the field text is handed to LoginInfo, which
                // produces the actual value. The value is therefore fixed when the entity is
                // loaded, not when the query is executed. Other types keep whatever the Condition
                // constructor set.
                if (conditionItem.SourceField1Type == ConditionFieldType.Time)
                {
                    conditionItem.SourceField1Value = uapLogin.GetDateVerbValue(conditionItem.SourceField1);
                }
                if (conditionItem.SourceField2Type == ConditionFieldType.Time)
                {
                    conditionItem.SourceField2Value = uapLogin.GetDateVerbValue(conditionItem.SourceField2);
                }
                if (conditionItem.SourceField1Type == ConditionFieldType.LoginUser)
                {
                    conditionItem.SourceField1Value = uapLogin.GetLoginUserVerbValue(conditionItem.SourceField1); ;
                }
                if (conditionItem.SourceField2Type == ConditionFieldType.LoginUser)
                {
                    conditionItem.SourceField2Value = uapLogin.GetLoginUserVerbValue(conditionItem.SourceField2);
                }

                // Conditions are added in row order, and ExcuteJoinQuery relies on index 0 for
                // voucher targets.
                conditionCollections.Add(conditionItem);
            }
            return conditionCollections;
        }
        /// <summary>
        /// 通过联查ID获取联查实体
        /// </summary>
        /// <param name="u8Login">U8Login用户</param>
        /// <param name="jointQueryID">联查ID</param>
        /// <returns>联查实体</returns>
        public static JoinQueryEntity GetJointQueryEntity(clsLogin u8Login, string jointQueryID)
        {
            // An empty ID returns null. If no row matches, a non-null entity with unset fields is
            // returned instead, so callers cannot rely on null to detect a missing joint query.
            LoginInfo uapLogin = new LoginInfo(u8Login);
            if (string.IsNullOrEmpty(jointQueryID))
            {
                return null;
            }
            JoinQueryEntity jointQuery = new JoinQueryEntity();
            // Uses the same join as CreateJointQuerys but is keyed by JointQuery_ID, and it also
            // reads SourceToken because no token is passed in.
            string strSql = string.Format("select a.SourceID,a.TargetID,a.TargetType,b.Description,a.JointType,a.SourceToken,a.SubID,a.ProjectNO from UAP_JointQuery as a inner join UAP_JointQuery_Description as b with(nolock) on a.JointQuery_ID=b.JointQuery_ID where a.JointQuery_ID='{0}' and b.LanguageID='{1}' and a.JointType=0", EscapeSqlValue(jointQueryID), uapLogin.Language);
            string sourceID = string.Empty;
            string targetID = string.Empty;
            JointQueryEntityType targetType;
            string description = string.Empty;
            JointTypeEnum jointType;
            DataTable dtJointQuery = BusinessObjectUtil.ExcuteSqlQueryInMetaForDataTable(strSql);
            // If several rows match, the scalar fields are overwritten by the last row, while each
            // row adds another Description and reloads the conditions.
            for (int i = 0; i < dtJointQuery.Rows.Count; i++)
            {
                DataRow dr = dtJointQuery.Rows[i];
                sourceID = dr["SourceID"];
                targetID = dr["TargetID"];
                // Here TargetType goes through Convert.ToInt32, unlike Enum.Parse above, so the
                // column must hold an integer string; a member name would throw FormatException.
                targetType = (JointQueryEntityType)Convert.ToInt32(dr["TargetType"]);
                description = dr["Description"];
                // The int is narrowed to byte in an unchecked context before the enum cast, so 256
                // would become 0.
                jointType = (JointTypeEnum)(byte)Convert.ToInt32(dr["JointType"]);
                string subID = dr["SubID"];
                string projectNo = dr["ProjectNO"];
                ConditionCollections conditionCollectionHashtable = GetConditionHashtable(uapLogin, jointQueryID);
                jointQuery.JointQueryID = jointQueryID;
                jointQuery.TargetID = targetID;
                jointQuery.TargetType = targetType;
                jointQuery.DescriptionCollections.Add(new Description(description, uapLogin.Language));
                jointQuery.ConditionCollections = conditionCollectionHashtable;
                jointQuery.JointQueryTypeEnum = jointType;
                jointQuery.SourceToken = dr["SourceToken"];
                jointQuery.SubID = subID;
                jointQuery.ProjectNo = projectNo;
                jointQuery.SourceID = sourceID;
            }
            return jointQuery;
        }

        /// <summary>
        /// 根据u8Login和联查源ID获取该单据的联查菜单集合。
        /// </summary>
        /// <param name="u8Login">u8Login</param>
        /// <param name="reportViewID">联查源ID</param>
        /// <returns>联查菜单的集合</returns>
        public static List<JoinQueryEntity> CreateReportJointQueryVoucher(clsLogin u8Login, string reportViewID)
        {
            // Keeps only entities whose TargetType is Report, looked up with an empty source
            // token.
            return CreateJointQuerys(u8Login, reportViewID, JointQueryEntityType.Report);
        }
        public static List<JoinQueryEntity> CreateReportJointQueryReport(clsLogin u8Login, string reportViewID)
        {
            // Same filtering as above, but keeps ReportView targets.
            return CreateJointQuerys(u8Login, reportViewID, JointQueryEntityType.ReportView);
        }
        /// <summary>
        /// Differs from the public overloads by its enum third parameter. It loads through the
        /// two-argument overload, so the token is empty, and filters while preserving the original
        /// order.
        /// </summary>
        private static List<JoinQueryEntity> CreateJointQuerys(clsLogin u8Login, string sourceID, JointQueryEntityType targetType)
        {
            List<JoinQueryEntity> listEntity = new List<JoinQueryEntity>();
            List<JoinQueryEntity> listEntitys = CreateJointQuerys(u8Login, sourceID);
            foreach (JoinQueryEntity item in listEntitys)
            {
                if (item.TargetType == targetType)
                {
                    listEntity.Add(item);
                }
            }
            return listEntity;
        }
        internal static DataTable VoucherInfo(LoginInfo uapLogin, string voucherID)
        {
            // Returns null for an empty ID; ExcuteJoinQuery treats null and zero rows the same
            // way.
            if (string.IsNullOrEmpty(voucherID))
            {
                return null;
            }
            // Reads the voucher type from the metadata database named by UFMetaDbName. It unions
            // menus from ufsystem and the current database, with captions in the login's language.
            // The left join keeps the voucher row even when no menu matches, leaving MenuName,
            // SubID and AuthID null.
            string strSql = string.Format("select v.CardNumber,v.VoucherType,v.MenuID,m.cSub_ID as SubID,m.cMenu_Name as MenuName,m.cAuth_id as AuthID,v.VoucherKind as VoucherKind,v.cDefWhere as cDefWhere from {0}..UAP_VoucherTypes as v left join ((select sMenu.cMenu_ID,sMenuLang.Caption as cMenu_Name,sMenu.cAuth_Id,sMenu.cSub_Id from ufsystem..UA_Menu as sMenu left join ufsystem..UFMenu_Business_Lang as sMenuLang on sMenu.cMenu_ID = sMenuLang.MenuId where sMenuLang.LocaleId='{2}') union (select sMenu.cMenu_ID,sMenuLang.Caption as cMenu_Name,sMenu.cAuth_Id,sMenu.cSub_Id from UA_Menu as sMenu left join UFMenu_Business_Lang as sMenuLang on sMenu.cMenu_ID = sMenuLang.MenuId  where sMenuLang.LocaleId='{2}')) as m on v.MenuID=m.cMenu_id where v.VoucherID='{1}'", uapLogin.UFMetaDbName, EscapeSqlValue(voucherID), uapLogin.Language);
            return BusinessObjectUtil.ExcuteSqlQueryInDataForDataTable(strSql);
        }
        internal static void GetVoucherID(LoginInfo uapLogin, string cardNumber, string voucherCode, string cDefWhere, out string BTPrimaryKey, out string BTPrimaryKeyValue)
        {
            // Both outputs are cleared first so every early return leaves them empty; the caller
            // treats an empty key value as "not found".
            BTPrimaryKeyValue = "";
            BTPrimaryKey = "";
            if (string.IsNullOrEmpty(voucherCode))
            {
                return;
            }
            if (string.IsNullOrEmpty(cardNumber))
            {
                return;
            }
            // vouchers_base maps a card number to its header table, its key column names and the
            // field that holds the document number.
            string strVoucherSql = string.Format("select BTTblName,vchtblPrimaryKeyNames,ReceiptNOFieldName from vouchers_base where cardnumber='{0}'", EscapeSqlValue(cardNumber));
            try
            {
                DataTable dtVouchInfo = BusinessObjectUtil.ExcuteSqlQueryInDataForDataTable(strVoucherSql);
                // With no vouchers_base row, the method returns with both outputs empty rather
                // than throwing.
                if (dtVouchInfo.Rows.Count > 0)
                {
                    DataRow drVoucherInfo = dtVouchInfo.Rows[0];
                    string bTTblName = drVoucherInfo["BTTblName"];
                    string vchtblPrimaryKeyNames = drVoucherInfo["vchtblPrimaryKeyNames"];
                    string receiptNOFieldName = drVoucherInfo["ReceiptNOFieldName"];
                    BTPrimaryKey = vchtblPrimaryKeyNames;
                    // Any of the three names being empty throws, because the lookup SQL below
                    // cannot be built without them.
                    if (string.IsNullOrEmpty(bTTblName) || string.IsNullOrEmpty(vchtblPrimaryKeyNames) || string.IsNullOrEmpty(receiptNOFieldName))
                    {
                        throw new Exception("没有从vouchers_base表中找到cardnumber:" + cardNumber + " 对应的信息");
                    }
                    else
                    {
                        // A number field written as "first{##}second" must split into exactly two
                        // non-empty parts, and only the first is used. "cCode{##}x" gives "cCode",
                        // while "cCode{##}" leaves one part and throws.
                        if (receiptNOFieldName.IndexOf("{##}") > -1)
                        {
                            string[] reptFields = receiptNOFieldName.Split(new string[] { "{##}" }, StringSplitOptions.RemoveEmptyEntries);
                            if (reptFields.Length != 2)
                            {
                                throw new Exception("出现异常");
                            }
                            receiptNOFieldName = reptFields[0];
                        }
                        string strFilter = "";
                        // cDefWhere is appended as an extra SQL condition, prefixed with " and ".
                        if (!string.IsNullOrEmpty(cDefWhere))
                        {
                            strFilter = " and " + cDefWhere;
                        }
                        string strVouchSql = null;
                        // Card numbers NE03 and NE02, matched case-insensitively, read
                        // NE_ExpenVouch joined to NE_OperationType. They differ only in the TypeID
                        // literal and ignore the vouchers_base names and cDefWhere.
                        if (cardNumber.ToUpper() == "NE03")
                        {
                            strVouchSql = string.Format("select id  from NE_ExpenVouch inner join NE_OperationType on  NE_ExpenVouch.OperationTypeCode = NE_OperationType.Code where NE_ExpenVouch.code = '{0}' and NE_OperationType.TypeID = '2'", EscapeSqlValue(voucherCode));
                        }
                        else if (cardNumber.ToUpper() == "NE02")
                        {
                            strVouchSql = string.Format("select id  from NE_ExpenVouch inner join NE_OperationType on  NE_ExpenVouch.OperationTypeCode = NE_OperationType.Code where NE_ExpenVouch.code = '{0}' and NE_OperationType.TypeID = '1'", EscapeSqlValue(voucherCode));
                        }
                        else
                        {
                            // The format puts the code ({4}) before the filter ({3}). With key
                            // "K", table "T" and field "F", code "0001" and no cDefWhere, the
                            // query is: select K from T with(nolock) where F='0001'.
                            strVouchSql = string.Format("select {0} from {1} with(nolock) where {2}='{4}' {3}", vchtblPrimaryKeyNames, bTTblName, receiptNOFieldName, strFilter, EscapeSqlValue(voucherCode));
                        }
                        // A non-null result becomes the key value through ToString; a null result
                        // leaves BTPrimaryKeyValue empty.
                        object objVouchID = BusinessObjectUtil.ExcuteSqlQueryInDataForObject(strVouchSql);
                        if (objVouchID != null)
                        {
                            BTPrimaryKeyValue = objVouchID.ToString();
                        }
                    }
                }
            }
            catch (Exception StrEx)
            {
                throw StrEx;
            }
        }
        internal static DataTable GetVoucherMenuInfo(LoginInfo uapLogin, string menuID)
        {
            DataTable dt = new DataTable();
            // Reads Paramters for the menu from both the current and the UFSystem menu tables.
            // UNION merges identical values into one row, while differing values give two rows,
            // which the caller rejects.
            string StrMenuSql = string.Format("select Paramters from ua_menu where cMenu_ID = '{0}' union select Paramters from UFSystem..ua_menu where cMenu_ID = '{0}'", EscapeSqlValue(menuID));
            dt = BusinessObjectUtil.ExcuteSqlQueryInDataForDataTable(StrMenuSql);
            return dt;
        }
        internal static void GetReportFilterID(LoginInfo uapLogin, string reportID, out string filterID)
        {
            filterID = string.Empty;
            string strSql = string.Empty;
            // Looks in the metadata uap_report table by id and in rpt_glbdef_base by id cast to
            // text. TOP 1 has no ORDER BY, so when both tables match, which filterid wins is not
            // fixed.
            strSql = string.Format("select top 1 * from ( select filterid from {0}..uap_report where id = '{1}' " +
                               " union " +
                               " select filterid from rpt_glbdef_base where cast(id as nvarchar(50))='{1}' " +
                               " ) as a "

                , uapLogin.UFMetaDbName, EscapeSqlValue(reportID));
            DataTable dt = BusinessObjectUtil.ExcuteSqlQueryInDataForDataTable(strSql);
            if (dt.Rows.Count > 0)
            {
                // filterID stays empty when neither table has the report.
                filterID = dt.Rows[0]["filterid"];
            }
            return;
        }
        internal static void GetReportQueryAuthID(LoginInfo uapLogin, string reportID, out string authID)
        {
            authID = string.Empty;
            string strSql = string.Empty;
            // Forms the auth ID by appending "_01" to ReportId or whereex, so "R1" yields "R1_01".
            // Like the filter lookup, it takes the first row with no ordering.
            strSql = string.Format(" select top 1 * from ( select ReportId+'_01' as auth_id from {0}..uap_reportview_authid where reportguid='{1}'  union  select whereex+'_01' as auth_id from rpt_glbdef_base where cast(id as nvarchar(50)) = '{1}') as z"
                , uapLogin.UFMetaDbName, EscapeSqlValue(reportID));
            DataTable dt = BusinessObjectUtil.ExcuteSqlQueryInDataForDataTable(strSql);
            if (dt.Rows.Count > 0)
            {
                authID = dt.Rows[0]["auth_id"];
            }
            return;
        }

        internal static DataTable GetReportName(LoginInfo uapLogin, string reportId)
        {
            DataTable dt = null;
            // An empty reportId returns null without querying.
            if (string.IsNullOrEmpty(reportId))
            {
                return dt;
            }
            string strSql = string.Empty;
            // Reads the report name and subsystem from the metadata report tables for the login's
            // language.
            strSql = " select b.name,a.subID from {0}..UAP_Report as a inner join {0}..UAP_Report_Lang as b with(nolock) on a.id=b.reportid where a.id='{1}' and b.localeID='{2}'";
            strSql = string.Format(strSql, uapLogin.UFMetaDbName, EscapeSqlValue(reportId), uapLogin.Language);

            try
            {
                dt = BusinessObjectUtil.ExcuteSqlQueryInMetaForDataTable(strSql);
                // When no row is found, the fallback table is queried instead, and the returned
                // table then has name, systemID and id columns rather than name and subID. Callers
                // must handle both shapes.
                if (dt.Rows.Count < 1)
                {
                    //如果取不到报表单据，那么取自定义报表
                    int rptid = 0;
                    // The fallback ID must parse as an int. "12" proceeds, while "abc" throws with
                    // the ID in the message.
                    if (!int.TryParse(reportId, out rptid))
                    {
                        throw new Exception(string.Format("报表ID{0}错误", reportId));
                    }
                    strSql = "select top 1 [name],systemID,cast(id as nvarchar(50)) as [id] from rpt_glbdef_base with(nolock) where id='{0}'  and localeID='{1}'";
                    strSql = string.Format(strSql, reportId, uapLogin.Language);
                    dt = BusinessObjectUtil.ExcuteSqlQueryInDataForDataTable(strSql);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// 根据条件表达式,获取在条件属性集合中对应的表达式
        /// </summary>
        private static Condition GetQueryCondition(ConditionCollections conditions, string conditionStr)
        {
            // Matching is case-insensitive through ToLower, and the first match wins; null is
            // returned when nothing matches.
            foreach (Condition condition in conditions)
            {
                if (condition.ConditionStr.ToLower() == conditionStr.ToLower())
                {
                    return condition;
                }
            }
            return null;
        }
        /// <summary>
        /// 执行联查
        /// </summary>
        /// <param name="u8Login">U8Login用户</param>
        /// <param name="joinQuery">联查实体</param>
        public static void ExcuteJoinQuery(clsLogin u8Login, JoinQueryEntity joinQuery)
        {
            // LoginInfo is built before the argument checks; it gives the menu language and the
            // database names.
            LoginInfo uapLogin = new LoginInfo(u8Login);
            // A null entity, an empty TargetID or an empty SourceID is rejected before any query
            // runs.
            if (null == joinQuery)
            {
                throw new ArgumentNullException("joinQuery", "");
            }
            if (string.IsNullOrEmpty(joinQuery.TargetID))
            {
                throw new ArgumentException("joinQuery.TargetID");
            }
            if (string.IsNullOrEmpty(joinQuery.SourceID))
            {
                throw new ArgumentException("joinQuery.SourceID");
            }
            // This branch always returns, so the code after it only handles non-report targets.
            if (joinQuery.TargetType == JointQueryEntityType.ReportView)//报表联查
            {
                string targetID = joinQuery.TargetID;
                string filterID = string.Empty;

                string paramter = string.Empty;
                bool parameterIsXml = true;
                // The single quotes are doubled so the XML can sit inside the N'...' SQL literal.
                // It matches menus whose Paramters hold <property type='Report' reportid='...'>.
                paramter = string.Format("<property type=''Report'' reportid=''{0}''></property>", EscapeSqlValue(targetID));

                // paramter already carries doubled quotes, so it is inserted without a further
                // escape. Both the current and the UFSystem menu tables are searched, with
                // captions in the login's language.
                string strMenuSql = string.Format("select a.cMenu_id,b.Caption,a.cSub_id,a.cAuth_id from ua_menu as a left join UFMENU_BUSINESS_LANG as b on a.cMenu_id = b.MenuId where a.Paramters = N'{0}' and b.Localeid = N'{1}' union select a.cMenu_id,b.Caption,a.cSub_id,a.cAuth_id from UFSystem..ua_menu as a left join UFSystem..UFMENU_BUSINESS_LANG as b on a.cMenu_id = b.MenuId where a.Paramters = N'{0}' and b.Localeid = N'{1}'", paramter, uapLogin.Language);
                DataTable dtResult = BusinessObjectUtil.ExcuteSqlQueryInDataForDataTable(strMenuSql);
                // If no menu has the property-XML parameter, a second lookup uses
                // "targetID&filterID" as the Paramters value. parameterIsXml is cleared so the
                // conditions are appended as "&<data>..." instead of being added as XML attributes.
                if (dtResult.Rows.Count < 1)
                {
                    // If no filter is found, filterID is empty and the key becomes "targetID&".
                    GetReportFilterID(uapLogin, targetID, out filterID);
                    paramter = targetID + "&" + filterID;
                    strMenuSql = string.Format("select a.cMenu_id,b.Caption,a.cSub_id,a.cAuth_id from ua_menu as a left join UFMENU_BUSINESS_LANG as b on a.cMenu_id = b.MenuId where a.Paramters = N'{0}' and b.Localeid = N'{1}' union select a.cMenu_id,b.Caption,a.cSub_id,a.cAuth_id from UFSystem..ua_menu as a left join UFSystem..UFMENU_BUSINESS_LANG as b on a.cMenu_id = b.MenuId where a.Paramters = N'{0}' and b.Localeid = N'{1}'", EscapeSqlValue(paramter), uapLogin.Language);
                    dtResult = BusinessObjectUtil.ExcuteSqlQueryInDataForDataTable(strMenuSql);
                    // The fallback lookup must find exactly one menu; none or several throws with
                    // the Paramters text in the message.
                    if (dtResult.Rows.Count < 1)
                    {
                        throw new Exception(string.Format("未获得Paramters为：{0} 的菜单信息", paramter));
                    }
                    if (dtResult.Rows.Count > 1)
                    {
                        throw new Exception(string.Format("获得多条Paramters为：{0} 的菜单信息,无法确定菜单数据", paramter));
                    }
                    parameterIsXml = false;
                }

                // Applies the same uniqueness rule to the first lookup, so exactly one row reaches
                // the reads below.
                if (dtResult.Rows.Count > 1)
                {
                    throw new Exception(string.Format("获得多条Paramters为：{0} 的菜单信息,无法确定菜单数据", paramter));
                }

                string strMenu_ID = dtResult.Rows[0]["cMenu_id"];
                string strMenu_Caption = dtResult.Rows[0]["Caption"];
                string strsubID = dtResult.Rows[0]["cSub_id"];
                string strAuth_id = dtResult.Rows[0]["cAuth_id"];

                // Builds one <item> per condition that has at least one non-NULL field; conditions
                // with both fields NULL add nothing. With only field 1 set you get <item name='c'
                // value='A'  />. With only field 2 set, value is empty and value2 carries the
                // second value.
                StringBuilder strBuilder = new StringBuilder("<data>");
                foreach (Condition tmp in joinQuery.ConditionCollections)
                {
                    bool itemOpened = false;
                    if (tmp.SourceField1Type != ConditionFieldType.NULL)
                    {
                        strBuilder.Append(string.Format("<item name='{0}' value='{1}' ", tmp.ConditionStr, tmp.SourceField1Value));
                        itemOpened = true;
                    }
                    if (tmp.SourceField2Type != ConditionFieldType.NULL)
                    {
                        if (itemOpened)
                        {
                            strBuilder.Append(string.Format(" value2='{0}' ", tmp.SourceField2Value));
                        }
                        else
                        {
                            strBuilder.Append(string.Format("<item name='{0}' value='' value2='{1}'", tmp.ConditionStr, tmp.SourceField2Value));
                            itemOpened = true;
                        }
                    }
                    if (itemOpened)
                    {
                        strBuilder.Append(" />");
                    }
                }
                strBuilder.Append("</data>");

                // The stored XML form is parsed after undoing the quote doubling. The isjoinquery
                // and condition attributes are added, and the <data> text in condition is escaped
                // when serialized. If parsing fails, the code falls back to the "&<data>" form.
                if (parameterIsXml)
                {
                    //将参数解析成xml并添加'strBuilder'属性
                    try
                    {
                        XDocument param = XDocument.Parse(paramter.Replace("''", "'"));
                        XAttribute paramType = param.Root.Attribute(XName.Get("reportid"));
                        XAttribute isJoinQueryX = new XAttribute(XName.Get("isjoinquery"), true);
                        param.Root.Add(isJoinQueryX);
                        XAttribute conditionX = new XAttribute(XName.Get("condition"), strBuilder.ToString());
                        param.Root.Add(conditionX);
                        paramter = param.ToString();
                    }
                    catch
                    {
                        paramter = paramter + "&" + strBuilder.ToString();
                    }
                }
                else
                {
                    paramter = paramter + "&" + strBuilder.ToString();
                }

                // The menu opens with the row's ID, subsystem, auth ID and caption, plus the
                // assembled parameter.
                PortalUtil.OpenPortalMenu(strMenu_ID, strsubID, strAuth_id, strMenu_Caption, paramter, "");
                return;

            }

            // Non-report targets need exactly one condition, because its first field value is
            // taken as the document number.
            if (joinQuery.ConditionCollections.Count != 1)
            {
                throw new ArgumentException("joinQuery.ConditionCollections.Count != 1");
            }

            //通用部分,先取出voucherCode,然后获取voucherid(主键值).通过后台解决问题
            DataTable drVoucher = VoucherInfo(uapLogin, joinQuery.TargetID);
            if (null == drVoucher || drVoucher.Rows.Count < 1)
            {
                throw new Exception(string.Format("未获取联查到的单据 {0}的信息", joinQuery.TargetID));
            }
            // Only the first row is read; VoucherInfo can return more when menu captions differ
            // between the two menu tables.
            string cardNumber = drVoucher.Rows[0]["CardNumber"];
            string voucherType = drVoucher.Rows[0]["VoucherType"];
            string menuID = drVoucher.Rows[0]["MenuID"];
            string menuName = drVoucher.Rows[0]["MenuName"];
            string subSysID = drVoucher.Rows[0]["SubID"];
            string authID = drVoucher.Rows[0]["AuthID"];
            string cDefWhere = drVoucher.Rows[0]["cDefWhere"];
            // VoucherKind must be numeric text, converted with Convert.ToInt16 before the enum
            // cast.
            U8orUAPVoucher voucherKind = (U8orUAPVoucher)Convert.ToInt16(drVoucher.Rows[0]["VoucherKind"]);
            bool isResUAPMenu = string.IsNullOrEmpty(authID);
            // The collection must be a List<Condition> at runtime for this cast, and
            // SourceField1Value must be non-null for ToString.
            string voucherCode = ((List<Condition>)joinQuery.ConditionCollections)[0].SourceField1Value.ToString();

            string BTPrimaryKey = "";
            string voucherID = "";
            if (string.IsNullOrEmpty(voucherCode))
            {
                throw new Exception("传入单据号为空，无法执行查询");
            }
            // Proc targets use the document number directly as the key value, leaving BTPrimaryKey
            // empty; all others resolve it through vouchers_base.
            if (joinQuery.TargetType != JointQueryEntityType.Proc)
            {
                GetVoucherID(uapLogin, cardNumber, voucherCode, cDefWhere, out BTPrimaryKey, out voucherID);
            }
            else
            {
                voucherID = voucherCode;
            }
            //subSysID为空表示给一个默认值
            if (string.IsNullOrEmpty(subSysID))
            {
                subSysID = "DP";
            }
            // An empty key value means no record matched the document number, which is treated as
            // an error.
            if (string.IsNullOrEmpty(voucherID))
            {
                string err_msg = "返回的主键值为空，说明没有找到当前单据编号对应的单据数据";
                throw new Exception(err_msg);
            }
            // Missing card number, menu ID or menu name returns silently without opening anything;
            // subSysID cannot be empty here because of the default above.
            if (string.IsNullOrEmpty(cardNumber) || string.IsNullOrEmpty(menuID) || string.IsNullOrEmpty(menuName) || string.IsNullOrEmpty(subSysID))
            {
                return;
            }
            if (menuID.Length > 3 && menuID.Substring(0, 3) == "AAA") //只有通过U8菜单打开的单据才有AAA的前缀
            {
                // "AAA123" becomes "123", while a bare "AAA" is kept because its length is not
                // over 3.
                menuID = menuID.Substring(3);
            }
            string cmdLine = "";
            // With menu "M1", name "N", subsystem "S", auth "A", card "C" and key "7", the result
            // is ID:M1&&&Name:N&&&SubSysID:S&&&AuthID:A&&&CMDLINE:C then a tab then 7.
            if (voucherKind == U8orUAPVoucher.U8)
            {
                cmdLine = string.Format("ID:{0}&&&Name:{1}&&&SubSysID:{2}&&&AuthID:{3}&&&CMDLINE:{4}\t{5}", menuID, menuName, subSysID, authID, cardNumber, voucherID);

            }
            else
            {
                // Other kinds load the menu's Paramters with the stripped menu ID, and it must
                // yield exactly one non-empty value.
                DataTable dt = GetVoucherMenuInfo(uapLogin, menuID);
                if (dt.Rows.Count != 1)
                {
                    throw new Exception(string.Format("菜单号为：{0} 查询得到的信息不正确", menuID));
                }

                string sParamters = dt.Rows[0][0];
                if (string.IsNullOrEmpty(sParamters))
                {
                    throw new Exception(string.Format("菜单号为：{0} 查询得到的Paramters信息不正确", menuID));
                }

                // XDocument.Parse throws XmlException if the stored Paramters are not XML.
                XDocument doc = XDocument.Parse(sParamters);
                XElement root = doc.Root;

                // The attribute name "opration" is written exactly as given, and SetAttributeValue
                // replaces any existing value.
                root.SetAttributeValue("opration", "navigate");

                //添加显示到触发的单据
                XElement voucherid = new XElement("voucherid");
                // Adds a voucherid child carrying the key column names and the resolved key value.
                voucherid.Add(new XAttribute("key", BTPrimaryKey), new XAttribute("value", voucherID));
                root.Add(voucherid);
                cmdLine = doc.ToString();
            }
            // The stripped menu ID is used here too, with either the command-line string or the
            // serialized XML.
            PortalUtil.OpenPortalMenu(menuID, subSysID, authID, menuName, cmdLine, "");
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes so a value stays inside its '...' SQL literal, turning a'b
            // into a''b. Null passes through, and string.Format renders it as empty.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
