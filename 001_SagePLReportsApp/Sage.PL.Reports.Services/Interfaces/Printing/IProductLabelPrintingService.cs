using System.Threading.Tasks;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Model.Template;

namespace Sage.PL.Reports.Services.Interfaces.Printing
{
    /// <summary>
    /// Product labels filled from the receipt document, the product and the order, sent to the label printer.
    /// </summary>
    public interface IProductLabelPrintingService
    {
        ProductLabel GetDefaultProductLabel();

        /// <summary>
        /// The panel's header of the ERP stock document.
        /// </summary>
        InventoryDocument GetInventoryDocumentByStockDockId(int stockDocumentId);

        /// <summary>
        /// Whether the order's product takes serial numbers: (on issue, on receipt).
        /// </summary>
        (bool?, bool?) GetInfoAboutProduct(Order order);

        /// <summary>
        /// One label for each line of the document, or for each delivery when numberType is WITH_SERIALS.
        /// </summary>
        Task PrintLableForDocument(InventoryDocument document, Order order, int numberType);

        /// <summary>
        /// One label for each selected document line (InventoryDocumentDTO) or delivery (DeliveryDTO) of the source.
        /// </summary>
        Task PrintProductsForSelectedItems(object source);
    }
}
