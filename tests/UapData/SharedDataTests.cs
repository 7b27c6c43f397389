/*
 * Checks the lightweight DataSet and login helpers that several modules call. It covers loading
 * XML written by System.Data, row and column lookups and defaults, date and user tokens resolved
 * from a login, and the attribute readers on XElement.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SelsaRo.U8.Framework.Login.UI;
using SelsaRo.U8.Framework.LoginContext;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.UAP.Runtime.Common;
using Xunit;

namespace Tests.UapData
{
    // The shared data set and runtime-common classes as 008, 013, 022, 023 and 025 call them.
    public class SharedDataTests
    {
        [Fact]
        public void DataSet_LoadsMicrosoftDataSetXml()
        {
            // The source mixes string, int and DateTime columns, a caption on one column, a row of
            // nulls, and a table with no rows, so each case of the loader is hit.
            var ms = new System.Data.DataSet("root");
            var menus = ms.Tables.Add("menu");
            menus.Columns.Add("cMenu_id", typeof(string));
            menus.Columns.Add("iOrder", typeof(int)).Caption = "Order";
            menus.Columns.Add("dDate", typeof(DateTime));
            menus.Rows.Add("M1", 7, new DateTime(2024, 3, 1));
            menus.Rows.Add("M2", DBNull.Value, DBNull.Value);
            ms.Tables.Add("empty").Columns.Add("x");
            var text = new StringWriter();
            // WriteSchema puts the schema in the XML, which is where the column types and caption
            // come from.
            ms.WriteXml(text, System.Data.XmlWriteMode.WriteSchema);

            var ds = new DataSet();
            ds.FromMSDataSet(text.ToString());

            Assert.Equal(2, ds.Tables.Count);
            DataTable t = ds.Tables[0];
            Assert.Equal("menu", t.TableName);
            // Column types survive, but values come back as strings: the int 7 reads as "7" and
            // the date as ISO text.
            Assert.Equal(typeof(int), t.Columns["iOrder"].DataType);
            Assert.Equal("Order", t.Columns[1].Caption);
            // A column without its own caption falls back to its name.
            Assert.Equal("cMenu_id", t.Columns[0].Caption);
            Assert.Equal(2, t.Rows.Count);
            // The upper-case name still finds cMenu_id, so lookup by column name ignores case.
            Assert.Equal("M1", t.Rows[0]["CMENU_ID"]);
            Assert.Equal("7", t.Rows[0][1]);
            Assert.StartsWith("2024-03-01T00:00:00", t.Rows[0]["dDate"]);
            // DBNull reads as null, and ItemArray shows it as an empty value.
            Assert.Null(t.Rows[1]["iOrder"]);
            Assert.Equal(new[] { "cMenu_id=M2", "iOrder=", "dDate=" }, t.Rows[1].ItemArray.Select(f => f.ColumnName + "=" + f.Value));
            Assert.Empty(ds.Tables[1].Rows);

            // XML without a schema also loads, with repeated T elements becoming rows of one table
            // holding string values.
            ds.FromMSDataSet("<NewDataSet><T><a>1</a></T><T><a>2</a></T></NewDataSet>");
            Assert.Equal("2", ds.Tables[0].Rows[1]["a"]);
            // Blank input leaves no tables, so each load replaces what was there before.
            ds.FromMSDataSet(" ");
            Assert.Empty(ds.Tables);
        }

        [Fact]
        public void DataRow_UnknownColumn_Throws_AndNewColumnsTakeTheirDefault()
        {
            var t = new DataTable("t");
            t.Columns.Add(new DataColumn("a", typeof(string)));
            DataRow row = t.NewRow();
            row["a"] = "1";
            t.Rows.Add(row);
            // A column added after a row exists gives that row its default value.
            t.Columns.Add(new DataColumn("b", typeof(string)) { DefaultValue = "x" });

            Assert.Equal("x", t.Rows[0]["b"]);
            Assert.False(t.Columns.Contains("c"));
            Assert.Null(t.Columns["c"]);
            // A missing column gives null from Columns but an ArgumentException from the row
            // indexer.
            Assert.Throws<ArgumentException>(() => t.Rows[0]["c"]);
        }

        internal static clsLogin Login()
        {
            // The operating date and iMonth fall in different months, so tokens tied to one or the
            // other give different answers.
            return new clsLogin
            {
                LoginUserData = new UserData
                {
                    UserId = "demo", UserName = "Demo", AccID = "001", LanguageID = "zh-CN",
                    operDate = "2024-03-15", iYear = "2024", iMonth = 2
                }
            };
        }

        [Theory]
        [InlineData("@Date001", "2024-03-01")]
        [InlineData("@Date002", "2024-02-01")]
        [InlineData("@Date003", "2024-03-15")]
        [InlineData("@Date004", "2024-03-14")]
        [InlineData("@Date005", "2024-03-31")]
        [InlineData("@Date006", "2024-01-01")]
        [InlineData("@Date007", "2024-02-01")]
        [InlineData("@Date008", "2024-02-29")]
        [InlineData("@Date009", "@Date009")]
        public void LoginInfo_ResolvesDateTokens(string token, string expected)
        {
            // Each @DateNNN token maps to a date derived from the operating date, the login year
            // or iMonth. @Date009 shows that an unknown token is returned unchanged.
            Assert.Equal(expected, new LoginInfo(Login()).GetDateVerbValue(token));
        }

        [Fact]
        public void LoginInfo_ReadsLanguageMetaDbAndUserTokens()
        {
            var info = new LoginInfo(Login());
            Assert.Equal("zh-CN", info.Language);
            // The meta database name is "UFMeta_" followed by the account id, here 001.
            Assert.Equal("UFMeta_001", info.UFMetaDbName);
            // The user token works with or without the leading @, and an unknown token comes back
            // as given.
            Assert.Equal("demo", info.GetLoginUserVerbValue("@UserID"));
            Assert.Equal("Demo", info.GetLoginUserVerbValue("UserName"));
            Assert.Equal("@Other", info.GetLoginUserVerbValue("@Other"));
        }

        [Fact]
        public void PublicFunction_ReadsAttributes()
        {
            XElement node = XElement.Parse("<n a=\"x\" t=\"True\" o=\"1\" f=\"no\"/>");
            Assert.Equal("x", node.GetNodeAttribValueToString("a"));
            Assert.Equal("", node.GetNodeAttribValueToString("missing"));
            Assert.True(node.GetNodeAttribValueToBool("t"));
            // "True" and "1" read as true, while other text and a missing attribute read as false.
            // For strings, a missing attribute reads as "".
            Assert.True(node.GetNodeAttribValueToBool("o"));
            Assert.False(node.GetNodeAttribValueToBool("f"));
            Assert.False(node.GetNodeAttribValueToBool("missing"));
        }
    }
}
