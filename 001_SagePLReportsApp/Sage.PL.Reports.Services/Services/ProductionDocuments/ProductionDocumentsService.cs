/*
 * Returns the attachments of the order's receipt, of the order itself or of one operation, chosen
 * by the documentationFor value. Each query runs without tracking and is listed before the context
 * closes.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Documentation;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.ProductionDocuments;

namespace Sage.PL.Reports.Services.Services.ProductionDocuments
{
    /// <summary>
    /// Attachments from MF.ProductionReceiptAttachments, MF.ProductionOrderAttachments and
    /// MF.ProductionOperationAttachments.
    /// </summary>
    public class ProductionDocumentsService : IProductionDocumentsService
    {
        private readonly IDatabaseRepository _databaseRepository;

        public ProductionDocumentsService(IDatabaseRepository databaseRepository)
        {
            _databaseRepository = databaseRepository;
        }

        public List<DocumentBase> GetDocuments(GetDocumentationFor documentationFor, Order order, OrderOperation operation)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                switch (documentationFor)
                {
                    case GetDocumentationFor.ReceiptNumber:
                        // ToList<DocumentBase> lists each kind of attachment row under their
                        // common base type, so callers get one list type for all three sources.
                        return context.ReceiptAttachments.AsNoTracking().Where(a => a.ReceiptID == order.ReceiptID).ToList<DocumentBase>();
                    case GetDocumentationFor.OrderNumber:
                        return context.OrderAttachments.AsNoTracking().Where(a => a.OrderID == order.ID).ToList<DocumentBase>();
                    default:
                        // Every value other than the two cases above reads operation attachments.
                        // With no operation the result is an empty list, never null.
                        return operation == null
                            ? new List<DocumentBase>()
                            : context.OperationAttachments.AsNoTracking().Where(a => a.OperationID == operation.OperationId).ToList<DocumentBase>();
                }
            }
        }
    }
}
