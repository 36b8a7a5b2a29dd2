namespace Sage.PL.Reports.Model.Order
{
    /// <summary>
    /// Receipt (recipe) an order was made from (MF.ProductionReceipt).
    /// </summary>
    public class Receipt
    {
        public int ID { get; set; }

        public int ItemID { get; set; }

        /// <summary>
        /// Unit in which the product is received (Sage.PL.Manufacturing.Core.Enums.UoMDefaultSelected).
        /// </summary>
        public int? UoMSelected { get; set; }
    }
}
