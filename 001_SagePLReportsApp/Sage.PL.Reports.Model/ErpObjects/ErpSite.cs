namespace Sage.PL.Reports.Model.ErpObjects
{
    /// <summary>
    /// A warehouse's card in the ERP, as kept with the panel's site.
    /// </summary>
    public class ErpSite
    {
        public string Code { get; set; }
    }
}
