using System.Collections.Generic;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Documentation;
using Sage.PL.Reports.Model.Order;

namespace Sage.PL.Reports.Services.Interfaces.ProductionDocuments
{
    /// <summary>
    /// The attachments of an order's receipt, of the order or of an operation.
    /// </summary>
    public interface IProductionDocumentsService
    {
        List<DocumentBase> GetDocuments(GetDocumentationFor documentationFor, Order order, OrderOperation operation);
    }
}
