namespace Sage.PL.Reports.DAL.PMF
{
    /// <summary>
    /// A product of the ERP's item catalogue, read through the view MF.ProductsView.
    /// </summary>
    public class ProductsView
    {
        /// <summary>
        /// The item's id in the ERP.
        /// </summary>
        public int HMID { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        public string UoM { get; set; }

        public string UoMAdd1 { get; set; }

        public string UoMAdd2 { get; set; }

        public string UoMDef { get; set; }

        public decimal UoMAdd1Converter { get; set; }

        public decimal UoMAdd2Converter { get; set; }

        public decimal UoMDefConverter { get; set; }

        public bool? EnableSerialNumbers { get; set; }
    }
}
