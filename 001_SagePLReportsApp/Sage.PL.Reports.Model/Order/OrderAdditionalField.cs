namespace Sage.PL.Reports.Model.Order
{
    /// <summary>
    /// Value of an additional field on an order (MF.ProductionOrderAdditionalFields).
    /// </summary>
    public class OrderAdditionalField
    {
        public int ID { get; set; }

        public int OrderID { get; set; }

        public int AdditionalFieldID { get; set; }

        public AdditionalField AdditionalField { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Definition of an additional field (MF.ProductionAdditionalFields).
    /// </summary>
    public class AdditionalField
    {
        public int ID { get; set; }

        public string Caption { get; set; }
    }
}
