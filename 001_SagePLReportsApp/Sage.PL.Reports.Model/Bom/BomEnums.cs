namespace Sage.PL.Reports.Model.Bom
{
    /// <summary>
    /// Actual: a line of the order's BOM; NoProduct: the screens' tile for adding a product.
    /// </summary>
    public enum BomItemState
    {
        Actual,
        NoProduct
    }

    /// <summary>
    /// How serial numbers apply to received product (InventoryDocument.TypeSerialNumbers).
    /// </summary>
    public enum TypeEnableSerialNumbers
    {
        NO_SERIALS,
        WITH_SERIALS,
        INDIFFERENT_SERIALS
    }
}
