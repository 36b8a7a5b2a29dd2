/*
 * Builds printer text for production receipts from a label template, the product, the order and
 * stock documents, and sends one text for each label. Each public print method opens one context,
 * turns its input into (quantity, delivery code) pairs and hands them to Print. Print fetches the
 * label and the product once per call and fills the template for every pair.
 * GetDefaultProductLabel and Print both pick the template through DefaultLabel. All the work runs
 * synchronously, and the tasks returned are already complete.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using LabelPrinter;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DAL.PMF.Context;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Model.Template;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.Printing;
using TradingApp;

namespace Sage.PL.Reports.Services.Services.Printing
{
    /// <summary>
    /// Fills the default label (MF.ProductionProductLabel) from the receipt, the product and the
    /// order, and sends it to the label printer. The template's fields: {ItemCode}, {ItemName},
    /// {UoM}, {Quantity}, {OrderNumber}, {DocumentNumber}, {Delivery}.
    /// </summary>
    public class ProductLabelPrintingService : IProductLabelPrintingService
    {
        private readonly IDatabaseRepository _databaseRepository;
        private readonly IOrderRepository _orderRepository;
        private readonly IDialogService _dialogService;
        private readonly ILanguageManager _languageManager;

        public ProductLabelPrintingService(IDatabaseRepository databaseRepository, IOrderRepository orderRepository,
            IDialogService dialogService, ILanguageManager languageManager)
        {
            _databaseRepository = databaseRepository;
            _orderRepository = orderRepository;
            _dialogService = dialogService;
            _languageManager = languageManager;
        }

        public ProductLabel GetDefaultProductLabel()
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                return DefaultLabel(context);
            }
        }

        public InventoryDocument GetInventoryDocumentByStockDockId(int stockDocumentId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Only a header row matches, because rows with a HeaderID are lines of another
                // document. The result is null when no header has this StockDocumentID.
                return context.InventoryDocuments.AsNoTracking().FirstOrDefault(d => d.StockDocumentID == stockDocumentId && d.HeaderID == null);
            }
        }

        public (bool?, bool?) GetInfoAboutProduct(Order order)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Worked cases: EnableSerialNumbers true gives (true, false), false gives (false,
                // null), and no matching product gives (null, null). The second value is false
                // only when serials are on.
                var serials = context.ProductsView.Where(p => p.HMID == order.ItemID).Select(p => p.EnableSerialNumbers).FirstOrDefault();
                return (serials, serials == true ? false : (bool?)null);
            }
        }

        public Task PrintLableForDocument(InventoryDocument document, Order order, int numberType)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // The lines are rows whose HeaderID points at this header, and their delivery
                // relations supply the quantities and codes. Example without serials: a line with
                // deliveries of 2 and 3 gives one label of 5, carrying the first delivery's code.
                var lineIds = context.InventoryDocuments.Where(d => d.HeaderID == document.ID).Select(d => d.StockDocLineID).ToList();
                var deliveries = context.DeliveryPwRelations.AsNoTracking().Where(r => lineIds.Contains(r.StockDocLineID)).ToList();
                // With serial numbers each delivery is one piece; otherwise a line is one label.
                var labels = numberType == (int)TypeEnableSerialNumbers.WITH_SERIALS
                    ? deliveries.Select(d => (d.QTY, d.DeliveryCode))
                    : deliveries.GroupBy(d => d.StockDocLineID).Select(g => (g.Sum(d => d.QTY), g.First().DeliveryCode));
                // A document with no lines or no deliveries yields no pairs, so nothing is sent to
                // the printer.
                Print(context, order, document.StockDocumentID, labels);
            }

            return Task.CompletedTask;
        }

        public Task PrintProductsForSelectedItems(object source)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Print reads this order's ItemID and DocNumber for every label.
                var order = _orderRepository.SelectedOrder;
                if (source is IEnumerable<DeliveryDTO> deliveries)
                {
                    // Selected deliveries are printed per document, one label for each delivery.
                    // Deliveries with no document pass a null StockDocumentID.
                    foreach (var document in deliveries.Where(d => d.IsSelected).GroupBy(d => d.Document))
                    {
                        Print(context, order, document.Key?.StockDocumentID, document.Select(d => (d.QTY, d.DeliveryCode)));
                    }
                }
                else if (source is IEnumerable<InventoryDocumentDTO> documents)
                {
                    foreach (var document in documents.Where(d => d.IsSelected))
                    {
                        // One label for each selected document. The quantity is
                        // QtyAfterCorrection, else QTY, else 0, and the code is the first
                        // delivery's code, or null when there is none. A source of any other type
                        // prints nothing.
                        Print(context, order, document.StockDocumentID,
                            new[] { (document.QtyAfterCorrection ?? document.QTY.GetValueOrDefault(), document.Deliveries.FirstOrDefault()?.DeliveryCode) });
                    }
                }
            }

            return Task.CompletedTask;
        }

        private static ProductLabel DefaultLabel(PMFContext context)
        {
            // Rows flagged IsDefault come first and ties go to the lowest ID, so with no default
            // the lowest-ID label is used. The result is null when the table is empty.
            return context.ProductLabels.AsNoTracking().OrderByDescending(l => l.IsDefault).ThenBy(l => l.ID).FirstOrDefault();
        }

        private void Print(PMFContext context, Order order, int? stockDocumentId, IEnumerable<(decimal Quantity, string Delivery)> labels)
        {
            var label = DefaultLabel(context);
            // With no template the worker sees a message, and nothing is sent for any of the
            // pairs.
            if (label == null)
            {
                _dialogService.ShowMessage(_languageManager.Text("Brak etykiety produktu", "No product label"));
                return;
            }

            var product = context.ProductsView.AsNoTracking().FirstOrDefault(p => p.HMID == order.ItemID);
            // The product and the document number are fetched once and shared by all the labels
            // below.
            var documentNumber = StockDocuments.Find(stockDocumentId.GetValueOrDefault())?.Number;
            foreach (var (quantity, delivery) in labels)
            {
                // string.Replace with a null value removes the placeholder, so a missing product,
                // order number or delivery leaves that field blank. Quantity examples: 5.50 prints
                // as 5.5, 2 as 2 and 1.23456 as 1.2346, always with a dot as the separator.
                Device.Send((label.Template ?? string.Empty)
                    .Replace("{ItemCode}", product?.ItemCode)
                    .Replace("{ItemName}", product?.ItemName)
                    .Replace("{UoM}", product?.UoM)
                    .Replace("{Quantity}", quantity.ToString("0.####", CultureInfo.InvariantCulture))
                    .Replace("{OrderNumber}", order.DocNumber)
                    .Replace("{DocumentNumber}", documentNumber)
                    .Replace("{Delivery}", delivery));
            }
        }
    }
}
