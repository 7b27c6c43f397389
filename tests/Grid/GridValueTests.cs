using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ELRIVEL.Controls;
using Xunit;

namespace Tests.Grid
{
    // The grid's rows need WPF at run time; the value rules they rest on do not.
    public class GridValueTests
    {
        public class Line { public decimal Qty { get; set; } }
        public class Customer { public string Name { get; set; } }
        public class Order
        {
            public Customer Customer { get; set; }
            public List<Line> Lines { get; set; }
        }

        // EntityObjectCollection_Dynamic: a row reads its cells live through the column's binding path.
        [Fact]
        public void DynamicRowsReadThroughTheBindingPath()
        {
            var order = new Order { Customer = new Customer { Name = "Li" }, Lines = new List<Line> { new Line(), new Line { Qty = 4m } } };
            Assert.Equal("Li", TendGridFunction.GetValue(order, "Customer.Name"));
            Assert.Equal(4m, TendGridFunction.GetValue(order, "Lines[1].Qty"));
            Assert.Null(TendGridFunction.GetValue(order, "Lines[5].Qty"));
            Assert.Null(TendGridFunction.GetValue(new Order(), "Customer.Name"));
        }

        // A committed edit is converted to the column's type; text the type does not take is refused.
        [Fact]
        public void EditedTextIsConvertedToTheColumnType()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                object result;
                Assert.True(TendGridFunction.TryConvert("12.5", typeof(decimal), out result));
                Assert.Equal(12.5m, result);
                Assert.True(TendGridFunction.TryConvert(" ", typeof(int?), out result));
                Assert.Null(result);
                Assert.False(TendGridFunction.TryConvert("abc", typeof(int), out result));
                Assert.True(TendGridFunction.TryConvert("abc", null, out result));
                Assert.Equal("abc", result);
                // Formatting converts a cell to the type named before applying the format.
                Assert.Equal(12.5m, TendGridFunction.convertSpecifyType("12.5", "Decimal"));
                Assert.Equal("x", TendGridFunction.convertSpecifyType("x", "Int32"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // Sums, minimum, maximum and average take the cells that hold a number, as value or text.
        [Fact]
        public void SummariesCountNumbersAndNumericText()
        {
            decimal d;
            Assert.True(TendGridFunction.TryGetDecimal(3, out d) && d == 3m);
            Assert.True(TendGridFunction.TryGetDecimal("2.25", out d) && d == 2.25m);
            Assert.False(TendGridFunction.TryGetDecimal("n/a", out d));
            Assert.False(TendGridFunction.TryGetDecimal(true, out d));
            Assert.False(TendGridFunction.TryGetDecimal(null, out d));
        }
    }
}
