namespace Sage.PL.Reports.Model.ErpObjects
{
    /// <summary>
    /// Quantity of a delivery on a line of a stock document.
    /// </summary>
    public abstract class DeliveryRelation
    {
        public int ID { get; set; }

        public int StockDocLineID { get; set; }

        public string DeliveryCode { get; set; }

        public decimal QTY { get; set; }
    }

    /// <summary>
    /// Delivery issued on an issue (RW) line (MF.ProductionDeliveryRwRelation).
    /// </summary>
    public class DeliveryRwRelation : DeliveryRelation
    {
    }

    /// <summary>
    /// Delivery made by a receipt (PW) line (MF.ProductionDeliveryPwRelation).
    /// </summary>
    public class DeliveryPwRelation : DeliveryRelation
    {
    }
}
