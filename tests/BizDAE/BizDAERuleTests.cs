using System;
using System.Collections.Generic;
using System.Linq;
using UFIDA.U8.UAP.Services.BizDAE.ConfigureServices;
using UFIDA.U8.UAP.Services.BizDAE.Elements;
using Xunit;

namespace Tests.BizDAE
{
    // The rules the jobs rest on: unique names and aliases, what a removal takes with it, the
    // written forms that must read back.
    [Collection("BizDAE")]
    public class BizDAERuleTests
    {
        [Fact]
        public void ErDataSourcesStayUniqueAndRemovalTakesDependents()
        {
            var q = BizDAEJobTests.ErQuery();
            var events = new List<string>();
            q.DataSourceRemove += (s, e) => events.Add("ds-");
            q.RelationRemove += (s, e) => events.Add("rel-");
            // Aliases are compared trimmed and ignoring case, so " A " clashes with "a".
            Assert.ThrowsAny<Exception>(() => q.BaseSetting.AddDataSource(new EntityRef(" A ", "x")));
            // Renaming onto an alias already in use throws as well.
            Assert.ThrowsAny<Exception>(() => q.BaseSetting.GetDataSourceByAlias("a").Alias = "b");
            // A relation between a and b already exists; the reversed pair counts as a duplicate.
            Assert.ThrowsAny<Exception>(() => q.BaseSetting.AddRelation(new DataSourceRelation("b", "orderId", "a", "id")));

            // Removing a data source takes its relations, its sorts and the columns bound to its
            // alias. The formula column "amt" stays.
            q.BaseSetting.RemoveDataSource("a");
            Assert.Equal(new[] { "b" }, q.BaseSetting.GetAllDataSource().Select(d => d.Alias));
            Assert.Empty(q.Sorts);
            Assert.Empty(q.BaseSetting.GetRelationByDataSourceAlias("b"));
            Assert.Equal(new[] { "amt" }, q.QueryResultTable.Columns.Select(c => c.Name));
            // The relation removal is announced before the data source's own removal.
            Assert.Equal(new[] { "rel-", "ds-" }, events);
        }

        [Fact]
        public void EntityNamesStayUniqueAndTableRemovalTakesDependents()
        {
            var e = new Entity("E", "");
            e.BaseSetting.AddTable("t", "1", "T1", TableTypeEnum.MainTable);
            e.BaseSetting.AddTable("s", "2", "T2", TableTypeEnum.UnKnown);
            e.BaseSetting.AddRelation(new PhysicsTableRelation("r", "t", "id", "s", "tid"));
            e.Properties.Add(new ColumnProperty("a", "s", "ca", DataTypeEnum.String, ""));
            e.Properties.Add(new EnumProperty("b", "en", "s", "cb", ""));
            e.Properties.Add(new CalcProperty("c", DataTypeEnum.Int32, "#P[t.x]", ""));
            // Property names are compared trimmed and ignoring case, on add and on rename.
            Assert.ThrowsAny<Exception>(() => e.Properties.Add(new CalcProperty(" C", DataTypeEnum.Int32, "", "")));
            Assert.ThrowsAny<Exception>(() => e.Properties["a"].Name = "B");
            // A table cannot be renamed onto another table's alias.
            Assert.ThrowsAny<Exception>(() => e.BaseSetting.GetTableByAlias("s").Alias = "t");

            // Removing table s takes the column and enum properties on it and its relation. The
            // calculated property stays.
            e.BaseSetting.RemoveTable("s");
            Assert.Equal(new[] { "c" }, e.Properties.Select(p => p.Name));
            Assert.Empty(e.BaseSetting.GetAllRelations());
        }

        [Fact]
        public void TableColumnNamesStayUnique()
        {
            var t = new PhysicsTable("T", "");
            t.Columns.Add(new PhysicsTableColumn("id", DataTypeEnum.Int32, true, ""));
            t.Columns.Add(new PhysicsTableColumn("code", DataTypeEnum.String, false, ""));
            // Column names ignore case on add and on rename. A new name is then found by any
            // casing.
            Assert.ThrowsAny<Exception>(() => t.Columns.Add(new PhysicsTableColumn("ID", DataTypeEnum.Int32, false, "")));
            Assert.ThrowsAny<Exception>(() => t.Columns["code"].Name = "Id");
            t.Columns["code"].Name = "cCode";
            Assert.NotNull(t.Columns["ccode"]);
        }

        [Fact]
        public void WrittenFormsReadBack()
        {
            // A condition is written as a fragment inside the query XML, with markup escaped.
            var c = new Condition("a < 1 & b", true);
            // The fragment begins with the element itself, with no XML declaration before it.
            Assert.StartsWith("<Condition", c.Serialize());
            var cBack = new Condition();
            cBack.Deserialize(c.Serialize());
            Assert.Equal("a < 1 & b", cBack.Content);
            Assert.True(cBack.BeSystemCondition);

            // A SQL child query keeps its script and runtime flags.
            var child = new SQLChildQuery { Name = "C", SQLScript = "select * from t where a<1", UseTempTable = true };
            var childBack = new SQLChildQuery();
            childBack.Deserialize(child.Serialize());
            Assert.Equal("select * from t where a<1", childBack.SQLScript);
            Assert.True(childBack.UseTempTable);

            // A business object keeps a name and entity with markup characters and quotes.
            var bo = new BusinessObject("A&B \"1\"", "ent<1>", "d");
            var boBack = new BusinessObject();
            boBack.Deserialize(bo.Serialize());
            Assert.Equal("A&B \"1\"", boBack.Name);
            Assert.Equal("ent<1>", boBack.EntityID);

            // An ER child query keeps its script with markup characters.
            var erChild = new ERChildQuerySetting("E", "") { SQLScript = "select * from t where a<1" };
            var erChildBack = new ERChildQuerySetting();
            erChildBack.Deserialize(erChild.Serialize());
            Assert.Equal("select * from t where a<1", erChildBack.SQLScript);

            // Boolean travels in data contracts like every other data type; a new extension bag
            // serializes with its connection strings unset.
            Assert.Equal(DataTypeEnum.Boolean, BizDAEJobTests.RoundTrip(DataTypeEnum.Boolean));
            // With a null second argument, the DBConnStr from the first argument still survives
            // the round trip.
            Assert.Equal("db", BizDAEJobTests.RoundTrip(new InvokeExtensionInfo("db", null)).DBConnStr);
        }
    }
}
