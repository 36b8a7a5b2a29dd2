using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Model.Order;

namespace Sage.PL.Reports.Services.Interfaces.Bom
{
    /// <summary>
    /// The stock documents of an order: issue, return, receipt, receipt correction and waste.
    /// </summary>
    public interface IBomService
    {
        /// <summary>
        /// Makes the stock document in the ERP and the panel's record of it; returns
        /// Tuple&lt;FeedbackMessage, List&lt;object&gt;&gt; whose list holds the headers (InventoryDocument) made.
        /// </summary>
        object MakeInventoryDocument(MakeInventoryDocumentParam param);

        bool AreIssueDocumentsExists(Order order);

        /// <summary>
        /// Adds to each line of the selected order the quantity one product needs.
        /// </summary>
        Task AddSet(InventoryIssueViewState viewState);

        /// <summary>
        /// Sets each line of the selected order to what is still to issue, as far as the stock goes.
        /// </summary>
        Task FillBom(InventoryIssueViewState viewState);

        /// <summary>
        /// Spreads the line's quantity to release over its deliveries, oldest first.
        /// </summary>
        void FillBomItemDeliveries(BomItem bomItem, bool reload);

        IEnumerable<InventoryDocumentDTO> GetIncomeDocumentToCorrection(Order order);

        Task GetQuantityAfterCorrection(IEnumerable<InventoryDocumentDTO> documents);

        IEnumerable<InventoryDocumentDTO> GetIncomeDocumentByTypeSerialNumber(Order order, int typeSerialNumbers);

        ObservableCollection<DeliveryDTO> GetDeliveriesByRwDocumentPosition(int stockDocLineId);

        ObservableCollection<InventoryDocumentDTO> GetTrashDocuments(int orderId);

        ObservableCollection<InventoryDocumentDTO> GetTrashDocuments(TrashItem trashItem);

        /// <summary>
        /// Adds the product to the order's BOM and tells the worker.
        /// </summary>
        void ShowAttachProductDialog(int orderId, int hmid);
    }
}
