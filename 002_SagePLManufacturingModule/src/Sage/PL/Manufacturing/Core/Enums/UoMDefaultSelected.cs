namespace Sage.PL.Manufacturing.Core.Enums
{
    /// <summary>
    /// The unit a receipt reports in (MF.ProductionReceipt.UoMSelected): the product's primary
    /// unit, its first or second additional unit, or its default unit.
    /// </summary>
    public enum UoMDefaultSelected
    {
        Primary = 0,
        Add1 = 1,
        Add2 = 2,
        Def = 3
    }
}
