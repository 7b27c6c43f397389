/*
 * Loads list metadata XML into UFGeneralListMeta and writes it back. The tests check that each
 * section maps to its properties and that Serialize reproduces the input text exactly. Element and
 * attribute order and the escaping inside ExtendInfo must therefore stay as they are.
 */
using UFIDA.U8.UAP.Runtime.List.Meta;
using Xunit;

namespace Tests.UapData
{
    // 023: the list metadata XML read and written back.
    public class ListMetaTests
    {
        /// <summary>
        /// Holds every section the meta reads: data access, filter set, display and column sets,
        /// the tree archive, and free extend items.
        /// </summary>
        private const string Xml =
            "<UFGeneralList supportVoucherSum=\"True\">" +
            "<DataAccess type=\"BO\"><Setting boid=\"b1\" /></DataAccess>" +
            "<Business><FilterSet id=\"f1\" excludefilter=\"x\"></FilterSet></Business>" +
            "<UI><DisplaySet showPagenationPanel=\"False\" defaultPageSize=\"50\"/><ColumnSet id=\"c1\" excludecolumns=\"y\"/></UI>" +
            "<TreeNavArchive ArchiveType=\"1\" BOID=\"t1\" Function=\"fn\" Query=\"q\" CodeRule=\"2,2\" CodeField=\"code\" TextField=\"name\" PrimaryKey=\"id\" FirstSubTFK=\"fk\" FirstSubTPK=\"pk\"></TreeNavArchive>" +
            "<ExtendInfo><Item a=\"1\">v &amp; w</Item></ExtendInfo></UFGeneralList>";

        [Fact]
        public void ListMeta_RoundTrips()
        {
            var meta = new UFGeneralListMeta();
            meta.Deserialize(Xml);

            Assert.True(meta.SupportVoucherSum);
            Assert.Equal("BO", meta.DataAccess.Type);
            Assert.Equal("f1", meta.FilterSet.FilterSetID);
            Assert.False(meta.DisplaySet.ShowPagenationPanel);
            Assert.Equal(50, meta.DisplaySet.DefaultPageSize);
            Assert.Equal("y", meta.ColumnSet.ExcludeColumns);
            // TreeNavArchive's BOID lands in BizDAEBOID, and FirstSubTPK in PKOfFirstSubTable.
            Assert.Equal("t1", meta.TreeArchive.BizDAEBOID);
            Assert.Equal("pk", meta.TreeArchive.PKOfFirstSubTable);
            // ExtendInfo keeps its inner XML as text, with the entity still escaped.
            Assert.Equal("<Item a=\"1\">v &amp; w</Item>", meta.ExtendInfo);
            Assert.Equal(Xml, meta.Serialize());

            var again = new UFGeneralListMeta();
            // Deserializing the output again shows the round trip is stable, not just an echo of
            // the input string.
            again.Deserialize(meta.Serialize());
            Assert.Equal(Xml, again.Serialize());
        }

        [Fact]
        public void ListMeta_MissingPartsStayUnset_BadPageSizeThrows()
        {
            var meta = new UFGeneralListMeta();
            meta.Deserialize("<UFGeneralList><UI/></UFGeneralList>");
            Assert.False(meta.SupportVoucherSum);
            Assert.Null(meta.DataAccess);
            Assert.Null(meta.TreeArchive);
            // Business, UI and ExtendInfo are written even when empty, and supportVoucherSum
            // defaults to False. An absent DataAccess and tree archive are left out.
            Assert.Equal("<UFGeneralList supportVoucherSum=\"False\"><Business></Business><UI></UI><ExtendInfo></ExtendInfo></UFGeneralList>", meta.Serialize());
            // A DisplaySet without defaultPageSize makes the page-size parse throw.
            Assert.Throws<System.FormatException>(() => meta.Deserialize("<UFGeneralList><UI><DisplaySet/></UI></UFGeneralList>"));
        }
    }
}
