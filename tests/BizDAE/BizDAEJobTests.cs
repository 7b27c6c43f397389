/*
 * Exercises the business-metadata library by building each metadata type in memory, writing it
 * with Serialize, reading it back with Deserialize into a new instance, and checking that names,
 * types and renamed aliases survive. RoundTrip and ErQuery are shared helpers. RoundTrip pushes
 * data contracts through DataContractSerializer. ErQuery builds a two-source query whose alias a
 * is used in several places, so a rename can be checked in each of them. The remaining tests drive
 * the string, type and connection helpers directly. The registry test changes a shared singleton
 * and then restores it with Refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using SelsaRo.U8.Framework.Login.UI;
using UFIDA.U8.UAP.Services.BizDAE;
using UFIDA.U8.UAP.Services.BizDAE.ConfigureServices;
using UFIDA.U8.UAP.Services.BizDAE.DBServices;
using UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices;
using UFIDA.U8.UAP.Services.BizDAE.Elements;
using Xunit;

namespace Tests.BizDAE
{
    // One test per job of the business-metadata library (027): each saves and loads its own XML or
    // computes through the library's entry points. Sequential: the querist registry is one instance.
    [Collection("BizDAE")]
    public class BizDAEJobTests
    {
        /// <summary>
        /// Writes value to an in-memory stream and reads a new object back with the same
        /// serializer, so any member asserted on the result must be part of the data contract.
        /// </summary>
        internal static T RoundTrip<T>(T value)
        {
            var dcs = new DataContractSerializer(typeof(T));
            using (var ms = new MemoryStream())
            {
                dcs.WriteObject(ms, value);
                // Rewinds the stream, because WriteObject leaves the position at the end and
                // ReadObject would otherwise find no data to read.
                ms.Position = 0;
                return (T)dcs.ReadObject(ms);
            }
        }

        /// <summary>
        /// Builds a query over two entities joined on a.id = b.orderId. Alias a is referenced from
        /// five places: the relation, the condition text, the sort, a plain column and a calculated
        /// column's formula. ErQueryFollowsAliasRenameAndRoundTrips checks each of them.
        /// </summary>
        internal static ERQuerySetting ErQuery()
        {
            var q = new ERQuerySetting("Q", "orders");
            q.BaseSetting.AddDataSource(new EntityRef("a", "ent.order"));
            q.BaseSetting.AddDataSource(new EntityRef("b", "ent.line"));
            q.BaseSetting.AddRelation(new DataSourceRelation("a", "id", "b", "orderId"));
            // The #P[alias.property] token is the form that RegexUtil.ReplaceOwner rewrites, as
            // RegexUtilFindsAndRewritesTokens shows.
            q.Conditions.Add(new Condition("#P[a.code] <> 'x'", false));
            q.Sorts.Add(new SortItem("a", "code", SortValueEnum.Desc));
            q.QueryResultTable.Columns.Add(new ERQueryResultColumn { Name = "code", DataSourceAlias = "a", PropertyName = "code" });
            // A formula column sets no DataSourceAlias, so its aliases, b and a, appear only
            // inside CalcFormula.
            q.QueryResultTable.Columns.Add(new ERQueryResultColumn { Name = "amt", SourceType = ERColumnSourceTypeEnum.CalculateFormula, CalcFormula = "#P[b.qty]*#P[a.rate]" });
            return q;
        }

        [Fact]
        public void BusinessObjectWithQueryFunctionRoundTrips()
        {
            var bo = new BusinessObject("Bo", "ent.order", "orders");
            var fn = new QueryFunction("F", "list");
            fn.Parameters.Add(new Parameter("top", DataTypeEnum.Int32, "5", "rows"));
            fn.QuerySettings.Add(new SQLQuerySetting("Q", new SQLScript("select 1"), "one"));
            fn.QuerySettings.Add(ErQuery());
            bo.Functions.Add(fn);

            string xml = bo.Serialize();
            var back = new BusinessObject();
            back.Deserialize(xml);

            // Functions is indexed by name, while Parameters and QuerySettings are read by
            // position, so the order in which they were added must survive the XML.
            var f = (QueryFunction)back.Functions["F"];
            Assert.Equal("ent.order", back.EntityID);
            Assert.Equal("top", ((Parameter)f.Parameters[0]).Name);
            Assert.IsType<SQLQuerySetting>(f.QuerySettings[0]);
            Assert.Single(((ERQuerySetting)f.QuerySettings[1]).Conditions);
            // Serialising the loaded copy must give the same text, which shows that nothing is
            // lost or reordered on load.
            Assert.Equal(xml, back.Serialize());
        }

        [Fact]
        public void SqlQueryAssemblesAndRoundTrips()
        {
            // ORDER BY is passed before GROUP BY and HAVING, so the assertions below show that
            // ToSqlString puts the parts in SQL order itself.
            var script = new SQLScript(true, "SELECT a,b", "FROM t", "WHERE a>1", "ORDER BY a", "GROUP BY a,b", "HAVING count(*)>1", 10);
            // Collapses runs of whitespace to one space, so the checks do not depend on the line
            // breaks or padding that ToSqlString puts between parts.
            string sql = System.Text.RegularExpressions.Regex.Replace(script.ToSqlString(), @"\s+", " ");
            // The true flag and the count 10 appear as DISTINCT TOP 10, placed right after the
            // SELECT keyword of the select part.
            Assert.StartsWith("SELECT DISTINCT TOP 10 a,b", sql.Trim());
            Assert.True(sql.IndexOf("FROM t") < sql.IndexOf("WHERE a>1") && sql.IndexOf("HAVING") < sql.IndexOf("ORDER BY"));

            var q = new SQLQuerySetting("Q", script, "d");
            q.QueryResultTable.Columns.Add(new QueryResultColumn { Name = "a", DataType = DataTypeEnum.Int32 });
            var back = new SQLQuerySetting();
            back.Deserialize(q.Serialize());
            Assert.Equal("WHERE a>1", back.Script.WherePart);
            Assert.Equal(DataTypeEnum.Int32, back.QueryResultTable.Columns["a"].DataType);

            // A custom setting stores a type reference string and free-form type info, and both
            // must come back unchanged.
            var custom = new CustomQuerySetting("C", "Ns.Source,Asm", "info", "d");
            var cBack = new CustomQuerySetting();
            cBack.Deserialize(custom.Serialize());
            Assert.Equal("Ns.Source,Asm", cBack.DllType);
            Assert.Equal("info", cBack.TypeInfo);
        }

        [Fact]
        public void ErQueryFollowsAliasRenameAndRoundTrips()
        {
            // Renames alias a to o after the query is built. Every place that named a must now
            // read o, while b stays as it was.
            var q = ErQuery();
            q.BaseSetting.GetDataSourceByAlias("a").Alias = "o";

            var back = new ERQuerySetting();
            back.Deserialize(q.Serialize());
            // The order of the data sources is kept, so the renamed source is still first.
            Assert.Equal(new[] { "o", "b" }, back.BaseSetting.GetAllDataSource().Select(d => d.Alias));
            Assert.Equal("#P[o.code] <> 'x'", ((Condition)back.Conditions[0]).Content);
            Assert.Equal("o", ((SortItem)back.Sorts[0]).DataSourceAlias);
            var cols = back.QueryResultTable.Columns.Cast<ERQueryResultColumn>().ToArray();
            Assert.Equal("o", cols[0].DataSourceAlias);
            // Only the owner part of each token changes: #P[b.qty] keeps b, and #P[a.rate] becomes
            // #P[o.rate].
            Assert.Equal("#P[b.qty]*#P[o.rate]", cols[1].CalcFormula);
            Assert.Equal(ERColumnSourceTypeEnum.CalculateFormula, cols[1].SourceType);
            // The relation is found through its other side, b, and its DataSourceAlias holds the
            // renamed side, o.
            Assert.Equal("o", back.BaseSetting.GetRelationByDataSourceAlias("b")[0].DataSourceAlias);
        }

        [Fact]
        public void EntityWithThreePropertyKindsFollowsTableRename()
        {
            // Renames table alias t to m after adding three properties that refer to the table in
            // three different ways.
            var e = new Entity("Order", "orders");
            e.BaseSetting.AddTable("t", "tid", "SO_Main", TableTypeEnum.MainTable);
            e.Properties.Add(new ColumnProperty("code", "t", "cCode", DataTypeEnum.String, "Code"));
            e.Properties.Add(new CalcProperty("amt", DataTypeEnum.Decimal, "#P[t.qty]*#P[t.price]", "Amount"));
            e.Properties.Add(new EnumProperty("state", "enum.state", "t", "cState", "State"));
            e.BaseSetting.GetTableByAlias("t").Alias = "m";

            var back = new Entity();
            back.Deserialize(e.Serialize());
            // Properties come back in name order, amt, code, state, not in the order they were
            // added.
            Assert.Equal(new[] { "amt", "code", "state" }, back.Properties.Select(p => p.Name));
            Assert.Equal("#P[m.qty]*#P[m.price]", ((CalcProperty)back.Properties["amt"]).CalcFormula);
            var col = (ColumnProperty)back.Properties["code"];
            // A column property's TableName holds the table alias, so it reads m after the rename.
            Assert.Equal("m.cCode", col.TableName + "." + col.ColumnName);
            // An enum property keeps the table alias in EnumValueTable, and that field follows the
            // rename too.
            Assert.Equal("m", ((EnumProperty)back.Properties["state"]).EnumValueTable);
            Assert.Equal(DataTypeEnum.Decimal, back.Properties["amt"].DataType);
            Assert.Equal("m", back.BaseSetting.GetMainTable().Alias);
        }

        [Fact]
        public void PhysicsTableKeepsOnePrimaryKeyAndRoundTrips()
        {
            var t = new PhysicsTable("SO_Main", "orders");
            t.Columns.Add(new PhysicsTableColumn("id", DataTypeEnum.Int32, true, "Id"));
            t.Columns.Add(new PhysicsTableColumn("code", DataTypeEnum.String, false, "Code"));
            ((PhysicsTableColumn)t.Columns["code"]).BePrimaryKey = true;
            // Marking code as primary key cleared the flag on id, the column that held it before.
            Assert.False(((PhysicsTableColumn)t.Columns["id"]).BePrimaryKey);

            var back = new PhysicsTable();
            back.Deserialize(t.Serialize());
            // After load, GetPrimaryKey returns the one column that still carries the flag.
            Assert.Equal("code", back.GetPrimaryKey().Name);
            Assert.Equal(DataTypeEnum.Int32, back.Columns["id"].DataType);
        }

        [Fact]
        public void EnumMetaRoundTrips()
        {
            var m = new EnumMeta();
            // Hand-written XML with two enumitem entries and one otheritem entry is the starting
            // point for the round trip.
            m.Deserialize("<enumdef id=\"e1\"><enum type=\"state\" name=\"State\"><enumitem caption=\"Open\" value=\"1\"/><enumitem caption=\"Closed\" value=\"2\"/><otheritem caption=\"Other\"/></enum></enumdef>");
            var back = new EnumMeta();
            back.Deserialize(m.Serialize());
            Assert.Equal("e1", back.EnumID);
            Assert.Equal("Closed", back.EnumItems["2"]);
            // EnumItems maps each value to its caption, and the otheritem caption is stored under
            // the key otheritem.
            Assert.Equal("Other", back.EnumItems["otheritem"]);
            // A caption containing an ampersand and quotes checks that Serialize escapes them, so
            // the second load reads back the same text.
            m.EnumItems["3"] = "A & \"B\"";
            var back2 = new EnumMeta();
            back2.Deserialize(m.Serialize());
            Assert.Equal("A & \"B\"", back2.EnumItems["3"]);
        }

        [Fact]
        public void RequestContractsCarryTypedParametersAndToken()
        {
            var r = new QueryRequest("bo1", "F", "app", "meta", QueryActionEnum.GetData);
            // LoadParames converts each item by its dataType, so the values come back as int and
            // DateTime rather than strings.
            r.LoadParames("<root><item name=\"Top\" dataType=\"int\" value=\"12\"/><item name=\"d\" dataType=\"datetime\" value=\"2020-01-02\"/></root>");
            r.Login = new clsLogin { userToken = "tok-1" };
            r.DynamicQuerySettings.Add(new DynamicQuerySetting("Q", "select a", "where a>1", DynamicQuerySetting.S_UNCHANGE, DynamicQuerySetting.S_UNCHANGE, DynamicQuerySetting.S_UNCHANGE, true, true, 2, 10));

            var back = RoundTrip(r);
            // Parameter lookup ignores case: Top is found as top, and d is found as D.
            Assert.Equal(12, back.Parameters["top"]);
            Assert.Equal(new DateTime(2020, 1, 2), back.Parameters["D"]);
            // The token set through Login is exposed as LoginToken after the data-contract round
            // trip.
            Assert.Equal("tok-1", back.LoginToken);
            Assert.Equal(2, ((DynamicQuerySetting)back.DynamicQuerySettings[0]).CurrentPageIndex);

            var a = new DynamicQuerySetting("Q", "select a", "where a>1", "", "", "", false, false, 1, 30);
            // Clone keeps every part that GetCacheStr reads, so the two keys are equal.
            Assert.Equal(a.GetCacheStr(), a.Clone().GetCacheStr());
            a.WherePart = "where a>2";
            // After WherePart changes, the key differs from that of a fresh setting built with the
            // old where part, so the cache key depends on WherePart.
            Assert.NotEqual(a.GetCacheStr(), new DynamicQuerySetting("Q", "select a", "where a>1", "", "", "", false, false, 1, 30).GetCacheStr());
        }

        [Fact]
        public void RegexUtilFindsAndRewritesTokens()
        {
            var u = new RegexUtil();
            // Order appears twice in the text but is returned once, and names come back in order
            // of first appearance.
            Assert.Equal(new[] { "Order", "Line" }, u.MatchEntity("from #Entity[Order] join #Entity[Line] on #Entity[Order].id"));
            // ReplaceEntity substitutes the mapped value and adds the entity name as a column
            // alias.
            Assert.Equal("from o.id as Order", u.ReplaceEntity("from #Entity[Order]", new Dictionary<object, object> { { "Order", "o.id" } }));
            Assert.Equal(new[] { "a.qty", "b.rate" }, u.MatchProperty("#P[a.qty]*#P[b.rate]"));
            // Tokens with no entry in the map, here #P[b.rate], are left unchanged.
            Assert.Equal("q*#P[b.rate]", u.ReplaceProperty("#P[a.qty]*#P[b.rate]", new Dictionary<object, object> { { "a.qty", "q" } }));
            Assert.Equal("#P[x.qty]+#P[b.rate]", new RegexUtil().ReplaceOwner("#P[a.qty]+#P[b.rate]", new Dictionary<string, string> { { "a", "x" } }));
            // A result column is wrapped in #c( ... ), and only its contents are returned.
            Assert.Equal(new[] { "c1 AS k" }, u.MatchResultColumn("select #c(c1 AS k)"));
            // The existing TOP count is replaced by the new one, and DISTINCT is kept.
            Assert.Equal("SELECT DISTINCT TOP 5 a", u.ReplaceTopNum("SELECT DISTINCT TOP 100 a", 5));
        }

        [Fact]
        public void ConnectionStringsAndEndpointsParse()
        {
            var u = new RegexUtil();
            // Converts an OLE DB style string for the .NET SQL client: Provider is dropped,
            // Database becomes Initial Catalog, and uid and pwd become User ID and Password.
            Assert.Equal("Data Source=srv;Initial Catalog=UFDATA;User ID=sa;Password=pw;",
                u.GetNetDBConnStr("Provider=SQLOLEDB.1;Data Source=srv;Database=UFDATA;uid=sa;pwd=pw"));
            // With both flags set, the result is keyed by lowercase names without spaces, and the
            // value is lowercased too.
            Assert.Equal("ufdata", u.ParseDBConnStr("Data Source = srv; Initial Catalog=UFDATA", true, true)["initialcatalog"]);
            var info = new RemotingObjectInfo();
            // Parse splits a remoting endpoint string so that Port can be read, and ToString
            // rebuilds the same text.
            info.Parse("tcp://localhost:9023/ReportEngine");
            Assert.Equal(9023, info.Port);
            Assert.Equal("tcp://localhost:9023/ReportEngine", info.ToString());

            var ext = new InvokeExtensionInfo("db", info);
            ext.AppDBConnStr = "app";
            // AppDBConnStr is set after construction and must still be part of the serialised
            // data.
            Assert.Equal("app", RoundTrip(ext).AppDBConnStr);
        }

        [Fact]
        public void TypeHelpersAndCaseInsensitiveTable()
        {
            // Parse trims the input, ignores case and maps the SQL type nvarchar to String.
            Assert.Equal(DataTypeEnum.String, DataTypeUtil.Parse(" NVarChar "));
            Assert.Equal(42L, DataTypeUtil.ConvertTo("42", DataTypeEnum.Int64));
            // An empty string converts to zero of the target type instead of failing. The next
            // line checks Int16, Decimal and Double the same way, and the boxed types must match
            // exactly.
            Assert.Equal(0L, DataTypeUtil.ConvertTo("", DataTypeEnum.Int64));
            Assert.Equal(new object[] { (short)0, 0m, 0d }, new[] { DataTypeEnum.Int16, DataTypeEnum.Decimal, DataTypeEnum.Double }.Select(t => DataTypeUtil.ConvertTo("", t)));
            Assert.Equal("datetime", DataTypeUtil.ToSqlDbType(DataTypeEnum.DateTime));
            // tinyint passes through Parse and then ToSqlDbType unchanged.
            Assert.Equal("tinyint", DataTypeUtil.ToSqlDbType(DataTypeUtil.Parse("tinyint")));
            string enc = XmlEncodingUtil.Encode("a<b & c");
            Assert.Equal("a&lt;b &amp; c", enc);
            Assert.Equal("a<b & c", XmlEncodingUtil.Decode(enc));
            // VBHashtable ignores the case of keys for both ContainsKey and the indexer.
            var h = new VBHashtable();
            h["Key"] = 1;
            Assert.True(h.ContainsKey("KEY"));
            Assert.Equal(1, h["key"]);
        }

        [Fact]
        public void RegistryResolvesQueristsAndRegisteredProcessors()
        {
            // Uses the shared ConfigurationUtil instance. The processor registered below is
            // removed again by Refresh, which leaves the registry as other tests expect it.
            var reg = ConfigurationUtil.Instance;
            Assert.Equal(typeof(ERQuerySetting), reg.GetQuerySettingType("ERQuerist"));
            Assert.Equal(typeof(SQLQuerySetting), reg.GetQuerySettingType("SQLQuerist"));
            Assert.Null(reg.GetQuerySettingType("none"));
            reg.RegisterProcessor(new ConfigurationUtil.DataProcessorRegistItem("P", typeof(object), typeof(DataProcessSetting), DataProcessorSupportTypeEnum.Query, "p"));
            Assert.Equal(typeof(DataProcessSetting), reg.GetProcessSettingType("P"));
            Assert.Equal(DataProcessorSupportTypeEnum.Query, reg.GetProcessorSupportType("P"));
            // Refresh drops the processor registered at run time, while the built-in querist types
            // remain resolvable.
            reg.Refresh();
            Assert.Null(reg.GetProcessSettingType("P"));
            Assert.Equal(typeof(CustomQuerySetting), reg.GetQuerySettingType("CustomQuerist"));
        }

        [Fact]
        public void PartnerItemsKeptAsSecDevItemsAreRestoredOnLoad()
        {
            var bo = new BusinessObject("Bo", "ent", "d");
            var fn = new QueryFunction("F", "f");
            var q = new SQLQuerySetting("Q", new SQLScript("select 1"), "q");
            q.Parameters.Add(new Parameter("own", DataTypeEnum.String, "", ""));
            // The second argument, a project number, marks the partner parameter and the filter
            // condition as secondary-development items.
            q.Parameters.Add(new Parameter("partner", DataTypeEnum.Int32, "1", ""), "P9");
            q.FilterConditions.Add(new FilterCondition("pf", "a > 1", ""), "P02");
            fn.QuerySettings.Add(q);
            bo.Functions.Add(fn);
            ((IXmlFormatter)bo).IncludeSecDevInfo = false;

            // With IncludeSecDevInfo off, the marked items are left out of the XML but remain
            // available through SecDevItems.
            string plain = bo.Serialize();
            Assert.DoesNotContain("partner", plain);
            // With an empty item list, AddSecDevInfo only returns the document reformatted as its
            // root element's text.
            Assert.Equal(System.Xml.Linq.XDocument.Parse(plain).Root.ToString(), SecDevUtil.AddSecDevInfo(plain, new List<SecDevItem>()));
            // Merging the kept items back in gives XML from which Deserialize restores them in
            // place.
            string xml = SecDevUtil.AddSecDevInfo(plain, ((IXmlFormatter)bo).SecDevItems);

            var back = new BusinessObject();
            back.Deserialize(xml);
            var ps = ((QueryFunction)back.Functions["F"]).QuerySettings["Q"].Parameters.Cast<Parameter>().ToArray();
            // The partner parameter comes back after own and keeps its project number.
            Assert.Equal(new[] { "own", "partner" }, ps.Select(p => p.Name));
            Assert.Equal("P9", ((IXmlFormatter)ps[1]).SecDevProjectNo);
            var fc = (FilterCondition)((QueryFunction)back.Functions["F"]).QuerySettings["Q"].FilterConditions[0];
            Assert.Equal("P02", ((IXmlFormatter)fc).SecDevProjectNo);
        }
    }
}
