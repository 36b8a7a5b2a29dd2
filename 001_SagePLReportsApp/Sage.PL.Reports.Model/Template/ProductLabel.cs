namespace Sage.PL.Reports.Model.Template
{
    /// <summary>
    /// A product label layout (MF.ProductionProductLabel).
    /// </summary>
    public class ProductLabel
    {
        public int ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Label text with fields to fill from the document, product and order.
        /// </summary>
        public string Template { get; set; }

        public bool IsDefault { get; set; }
    }
}
