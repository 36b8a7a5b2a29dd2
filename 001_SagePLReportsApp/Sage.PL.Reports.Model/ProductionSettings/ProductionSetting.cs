namespace Sage.PL.Reports.Model.ProductionSettings
{
    /// <summary>
    /// A production setting of the module (MF.ProductionSysSettings), by the keys of
    /// Sage.PL.Manufacturing.Module.Defs; "1" means on.
    /// </summary>
    public class ProductionSetting
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
