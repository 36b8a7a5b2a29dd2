/*
 * Checks that picking the first additional unit returns that product's conversion factor when the
 * thread culture writes decimals with a dot.
 */
using System.Globalization;
using System.Threading;
using Sage.PL.Manufacturing.Core.Enums;
using Sage.PL.Reports.App.Utils;
using Sage.PL.Reports.DAL.PMF;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Services.Services.Orders;
using Xunit;

namespace Reports.App.Tests
{
    public class UoMTests
    {
        [Fact]
        public void SelectedUnitConverter_UnderADotCulture_IsTheProductsFactor()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The culture is swapped only for this thread and restored in finally, so later tests
            // on the thread keep their culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                var orders = new OrderRepository { SelectedOrder = new Order { ProductView = new ProductsView { UoMAdd1Converter = 1.5m } } };

                // Add1 selects UoMAdd1Converter from the selected order's product view, which here
                // is 1.5.
                Assert.Equal(1.5m, UoMFunction.GetSelectedUoMConverter((int)UoMDefaultSelected.Add1, orders));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
