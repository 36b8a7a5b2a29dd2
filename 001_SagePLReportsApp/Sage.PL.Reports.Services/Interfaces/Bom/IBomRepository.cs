using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Model.Order;
using InventoryState = Sage.PL.Reports.Model.InventoryState.InventoryState;

namespace Sage.PL.Reports.Services.Interfaces.Bom
{
    /// <summary>
    /// The order's BOM lines (MF.ProductionOrderBOM) with their stock per warehouse and deliveries.
    /// </summary>
    public interface IBomRepository
    {
        /// <summary>
        /// The order's BOM lines, each with its stock per warehouse and the warehouse with most stock selected.
        /// </summary>
        List<BomItem> GetBomItems(int orderId);

        /// <summary>
        /// Reads again the stock per warehouse of the lines, keeping the selected warehouse.
        /// </summary>
        void GetValuesForItems(ObservableCollection<BomItem> bomItems);

        void SetInventory(BomItem bomItem, InventoryState inventoryState);

        /// <summary>
        /// The deliveries of the line's product in stock in the warehouse.
        /// </summary>
        void GetDeliveries(BomItem bomItem, int inventoryId);

        /// <summary>
        /// The lines of the order's issue documents and of their returns (IsCorrection).
        /// </summary>
        ObservableCollection<InventoryDocumentDTO> GetIssueDocummentsForOrderAsync(Order order);

        /// <summary>
        /// Whether the product may join the order's BOM: the order is open, and the product is
        /// neither its own product nor already in the BOM.
        /// </summary>
        bool CanAttachProductToOrderBom(int orderId, int hmid);
    }
}
