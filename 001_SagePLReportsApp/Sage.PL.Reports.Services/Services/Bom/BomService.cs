/*
 * Turns the panel's stock operations on an order into ERP documents and records each one.
 * MakeInventoryDocument checks the worker's permission for the kind and then dispatches to Issue,
 * Return, Receive, CorrectReceipt or ReceiveTrash. Each of these builds ERP lines, calls
 * StockDocuments.Make and passes the result to Record, which writes the header before its lines.
 * Issue and Return group BOM items by their selected warehouse and make one document per group. A
 * thrown exception comes back as a failed FeedbackMessage together with the headers recorded up to
 * that point. The remaining methods prepare quantities for the screens or read recorded lines back
 * for them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Sage.PL.Manufacturing.Module;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.DAL.PMF.Context;
using Sage.PL.Reports.DialogBox.Interface;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Model.ErpObjects;
using Sage.PL.Reports.Model.Exceptions;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Model.Utils.Enum;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Orders;
using Sage.PL.Reports.Services.Interfaces.Settings;
using Sage.PL.Reports.Services.Interfaces.User;
using TradingApp;
using Permissions = Sage.PL.Reports.Model.WorkerPermissions.WorkerPermissions;

namespace Sage.PL.Reports.Services.Services.Bom
{
    /// <summary>
    /// Makes the order's stock documents in the ERP and records them in MF.ProductionInventoryDoc
    /// (a header, and a line for each ERP line with its delivery in MF.ProductionDelivery*Relation).
    /// Quantities are kept positive; the kind tells their direction.
    /// </summary>
    public class BomService : IBomService
    {
        private readonly IDatabaseRepository _databaseRepository;
        /// <summary>
        /// SelectedOrder is the source for Issue, Receive, AddSet and FillBom. Return,
        /// CorrectReceipt and ReceiveTrash take their order from the parameter or from the stored
        /// record instead.
        /// </summary>
        private readonly IOrderRepository _orderRepository;
        private readonly IUserRepository _userRepository;
        private readonly ISettingsService _settingsService;
        private readonly IBomRepository _bomRepository;
        private readonly IDialogService _dialogService;
        private readonly ILanguageManager _languageManager;

        public BomService(IDatabaseRepository databaseRepository, IOrderRepository orderRepository, IUserRepository userRepository,
            ISettingsService settingsService, IBomRepository bomRepository, IDialogService dialogService, ILanguageManager languageManager)
        {
            _databaseRepository = databaseRepository;
            _orderRepository = orderRepository;
            _userRepository = userRepository;
            _settingsService = settingsService;
            _bomRepository = bomRepository;
            _dialogService = dialogService;
            _languageManager = languageManager;
        }

        /// <summary>
        /// Returns a Tuple&lt;FeedbackMessage, List&lt;object&gt;&gt; typed as object, so callers
        /// must cast it; the list holds the InventoryDocument headers written by Record.
        /// </summary>
        public object MakeInventoryDocument(MakeInventoryDocumentParam param)
        {
            var documents = new List<object>();
            // A missing permission is refused before any context is opened, so nothing is written.
            if (!_userRepository.IsPermitted(Permission(param.StockDocKind)))
            {
                return Result(false, _languageManager.CommonManager.NoPermission, documents);
            }

            try
            {
                using (var context = _databaseRepository.GetDbContext())
                {
                    // Issue and Return can make several documents. If a later warehouse fails, the
                    // documents made before it remain in the ERP and in the records, and they are
                    // still listed in the failed result.
                    switch (param.StockDocKind)
                    {
                        case StockDocKind.InventoryRW256:
                            Issue(context, documents);
                            break;
                        case StockDocKind.SD_WY:
                            Return(context, param, documents);
                            break;
                        case StockDocKind.InventoryReceipt:
                            Receive(context, param.Quantity, documents);
                            break;
                        case StockDocKind.PIIntMaterialCorr:
                            CorrectReceipt(context, param, documents);
                            break;
                        case StockDocKind.STDIssue:
                            ReceiveTrash(context, param, documents);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // The ERP refusing the document (InvalidOperationException, e.g. too little stock) and
                // a database error alike end as a refused document, so the screen that waits for the
                // result unlocks again and shows why.
                return Result(false, e.Message, documents);
            }

            // Each header's ERP document is looked up again to show its number; if Find returns
            // nothing, string.Join leaves an empty entry for that document.
            var numbers = documents.Cast<InventoryDocument>().Select(d => StockDocuments.Find(d.StockDocumentID.GetValueOrDefault())?.Number);
            return Result(true, _languageManager.Text("Utworzono dokument", "Document created") + ": " + string.Join(", ", numbers), documents);
        }

        public bool AreIssueDocumentsExists(Order order)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Any issue header or line counts, and a return does not cancel it.
                return context.InventoryDocuments.Any(d => d.OrderID == order.ID && d.StockDocKind == StockDocKind.InventoryRW256);
            }
        }

        public Task AddSet(InventoryIssueViewState viewState)
        {
            var order = _orderRepository.SelectedOrder;
            // The check for a zero or missing planned quantity on the order guards the division
            // below.
            if (viewState == InventoryIssueViewState.ProductChoose && order?.BomItems != null && order.QTYPlanned.GetValueOrDefault() != 0)
            {
                foreach (var item in ActualItems(order))
                {
                    // Adds one finished unit's share of each line, with no cap at stock: a line
                    // planned at 20 on an order planned at 5 gains 4 per call.
                    item.QuantityToRelease += (double)(item.QTYPlanned.GetValueOrDefault() / order.QTYPlanned.Value);
                }
            }

            return Task.CompletedTask;
        }

        public Task FillBom(InventoryIssueViewState viewState)
        {
            var order = _orderRepository.SelectedOrder;
            if (viewState == InventoryIssueViewState.ProductChoose && order?.BomItems != null)
            {
                foreach (var item in ActualItems(order))
                {
                    // What is still to issue counts collections from every warehouse, while the
                    // cap uses only the selected one. With planned 10 and collected 7, a stock of
                    // 2 gives 2 and a stock of 5 gives 3. Collected above planned, or no selected
                    // warehouse, gives 0.
                    var left = (double)item.QTYPlanned.GetValueOrDefault() - item.InventoryStates.Sum(s => s.QtyCollected);
                    item.QuantityToRelease = Math.Max(0, Math.Min(left, item.SelectedInventory?.State ?? 0));
                }
            }

            return Task.CompletedTask;
        }

        public void FillBomItemDeliveries(BomItem bomItem, bool reload)
        {
            // Deliveries are loaded only on request or when none are loaded yet, and only when a
            // warehouse is selected; the collection itself must not be null.
            if ((reload || bomItem.Deliveries.Count == 0) && bomItem.SelectedInventory != null)
            {
                _bomRepository.GetDeliveries(bomItem, bomItem.SelectedInventory.InventoryID);
            }

            // A split the worker already made over the deliveries is kept.
            if (Math.Abs(bomItem.Deliveries.Sum(d => d.QuantityToRelease) - bomItem.QuantityToRelease) < 0.00001)
            {
                return;
            }

            // Spreads the quantity over the deliveries in order, each taking at most its stock: 7
            // over stocks of 5 and 4 gives 5 and 2, then 0 for any later delivery. If stock is
            // short, the rest is left unassigned.
            var left = bomItem.QuantityToRelease;
            foreach (var delivery in bomItem.Deliveries)
            {
                delivery.QuantityToRelease = Math.Max(0, Math.Min(left, delivery.ProductState));
                left -= delivery.QuantityToRelease;
            }
        }

        public IEnumerable<InventoryDocumentDTO> GetIncomeDocumentToCorrection(Order order)
        {
            // Only receipt lines are returned; Lines leaves the headers out.
            return GetLines(d => d.OrderID == order.ID && d.StockDocKind == StockDocKind.InventoryReceipt);
        }

        public Task GetQuantityAfterCorrection(IEnumerable<InventoryDocumentDTO> documents)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                foreach (var document in documents)
                {
                    // One sum query per document runs within a single context; a receipt with no
                    // corrections keeps its full quantity because Corrected returns 0.
                    document.QtyAfterCorrection = document.QTY - Corrected(context, document.ID);
                }
            }

            return Task.CompletedTask;
        }

        public IEnumerable<InventoryDocumentDTO> GetIncomeDocumentByTypeSerialNumber(Order order, int typeSerialNumbers)
        {
            // Filters on the serial-number type that Receive stored with the receipt.
            return GetLines(d => d.OrderID == order.ID && d.StockDocKind == StockDocKind.InventoryReceipt && d.TypeSerialNumbers == typeSerialNumbers);
        }

        public ObservableCollection<DeliveryDTO> GetDeliveriesByRwDocumentPosition(int stockDocLineId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Both relation tables are searched, so the method works for issue and receipt
                // lines alike. Each table is read into memory first, so the Concat over the common
                // DeliveryRelation base runs in memory rather than in SQL.
                var relations = context.DeliveryRwRelations.AsNoTracking().Where(r => r.StockDocLineID == stockDocLineId).ToList()
                    .Concat<DeliveryRelation>(context.DeliveryPwRelations.AsNoTracking().Where(r => r.StockDocLineID == stockDocLineId).ToList());
                return new ObservableCollection<DeliveryDTO>(relations.Select(r => new DeliveryDTO { DeliveryCode = r.DeliveryCode, QTY = r.QTY }));
            }
        }

        public ObservableCollection<InventoryDocumentDTO> GetTrashDocuments(int orderId)
        {
            // In this class only ReceiveTrash sets TrashID, so these are waste receipt lines.
            return GetLines(d => d.OrderID == orderId && d.TrashID != null);
        }

        public ObservableCollection<InventoryDocumentDTO> GetTrashDocuments(TrashItem trashItem)
        {
            return GetLines(d => d.TrashID == trashItem.Id);
        }

        /// <summary>
        /// Makes no checks of its own; those are in CanAttachProductToOrderBom in BomRepository. It
        /// adds a BOM line planned at 0 and then shows a message. A product missing from
        /// ProductsView leaves name null, and the message ends after the colon.
        /// </summary>
        public void ShowAttachProductDialog(int orderId, int hmid)
        {
            string name;
            using (var context = _databaseRepository.GetDbContext())
            {
                name = context.ProductsView.Where(p => p.HMID == hmid).Select(p => p.ItemName).FirstOrDefault();
                context.BomItems.Add(new BomItem { OrderID = orderId, ItemID = hmid, QTYPlanned = 0 });
                context.SaveChanges();
            }

            // Reloading gives new BomItem objects, so quantities typed on the old ones are not
            // carried over.
            if (_orderRepository.SelectedOrder?.ID == orderId)
            {
                _orderRepository.SelectedOrder.BomItems = _bomRepository.GetBomItems(orderId);
            }

            _dialogService.ShowMessage(_languageManager.Text("Dodano produkt do BOM: ", "Product added to the BOM: ") + name);
        }

        /// <summary>
        /// Every kind not named here, STDIssue included, requires the InventoryTrash permission.
        /// </summary>
        private static Func<Permissions, bool> Permission(StockDocKind kind)
        {
            switch (kind)
            {
                case StockDocKind.InventoryRW256:
                    return p => p.InventoryIssue;
                case StockDocKind.SD_WY:
                    return p => p.InventoryIssueCorrection;
                case StockDocKind.InventoryReceipt:
                    return p => p.InventoryIncome;
                case StockDocKind.PIIntMaterialCorr:
                    return p => p.InventoryIncomeCorrection;
                default:
                    return p => p.InventoryTrash;
            }
        }

        private static Tuple<FeedbackMessage, List<object>> Result(bool success, string message, List<object> documents)
        {
            return Tuple.Create(new FeedbackMessage { IsSuccess = success, MessageToUser = message }, documents);
        }

        private static IEnumerable<BomItem> ActualItems(Order order)
        {
            // Lines without a loaded Product are left out, because the quantity methods read its
            // stock states.
            return order.BomItems.Where(i => i.BomItemState == BomItemState.Actual && i.Product != null);
        }

        private ObservableCollection<InventoryDocumentDTO> GetLines(System.Linq.Expressions.Expression<Func<InventoryDocument, bool>> filter)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Lines materialises the query before the context is disposed.
                return BomRepository.Lines(context, filter);
            }
        }

        /// <summary>
        /// Quantity taken back from a receipt line by its corrections.
        /// </summary>
        private static decimal Corrected(PMFContext context, int receiptLineId)
        {
            // Only correction lines carry CorrectedDocumentID, and Record never sets it on
            // headers, so each correction is counted once. Summing over no rows gives null in
            // Entity Framework, hence the fallback to 0.
            return context.InventoryDocuments.Where(d => d.CorrectedDocumentID == receiptLineId && d.StockDocKind == StockDocKind.PIIntMaterialCorr)
                .Sum(d => d.QTY) ?? 0;
        }

        private void Issue(PMFContext context, List<object> documents)
        {
            // Only actual lines with a selected warehouse and a positive quantity are issued; if
            // there are none, an exception is thrown.
            var items = _orderRepository.SelectedOrder?.BomItems?
                .Where(i => i.BomItemState == BomItemState.Actual && i.Product != null && i.SelectedInventory != null && i.QuantityToRelease > 0)
                .ToList();
            if (items == null || items.Count == 0)
            {
                throw new InventoryDocumentException(_languageManager.CommonManager.NoProductsAreIndicated);
            }

            // Makes one RW document per warehouse. A line split over deliveries gives one ERP line
            // per delivery with a positive share, and if the split adds up to less, only the split
            // is issued. Without a split, one line without a delivery code carries the whole
            // quantity. The quantities are negative here, and Record stores them as positive.
            foreach (var site in items.GroupBy(i => i.SelectedInventory.InventoryID))
            {
                var lines = new List<StockDocumentLine>();
                foreach (var item in site)
                {
                    var deliveries = item.Deliveries.Where(d => d.QuantityToRelease > 0).ToList();
                    lines.AddRange(deliveries.Count > 0
                        ? deliveries.Select(d => new StockDocumentLine { ItemId = item.Product.HMID, Quantity = -(decimal)d.QuantityToRelease, DeliveryCode = d.Code })
                        : new[] { new StockDocumentLine { ItemId = item.Product.HMID, Quantity = -(decimal)item.QuantityToRelease } });
                }

                var stockDocument = StockDocuments.Make("RW", site.First().SelectedInventory.Code, lines);
                // Each ERP line is linked back to a BOM line in this warehouse's group by the
                // product's HMID.
                documents.Add(Record(context, StockDocKind.InventoryRW256, _orderRepository.SelectedOrder.ID, site.Key, stockDocument,
                    l => new InventoryDocument { BomLineID = site.First(i => i.Product.HMID == l.ItemId).Id }));
                // Quantities are cleared only after this warehouse's document is recorded, so a
                // failure at a later warehouse leaves that warehouse's entries in place.
                foreach (var item in site)
                {
                    item.QuantityToRelease = 0;
                    foreach (var delivery in item.Deliveries)
                    {
                        delivery.QuantityToRelease = 0;
                    }
                }
            }
        }

        private void Return(PMFContext context, MakeInventoryDocumentParam param, List<object> documents)
        {
            // Items come from the parameter, not from the selected order.
            var items = param.BomItems?.Where(i => i.QtyToCorrection > 0 && i.SelectedInventory != null).ToList();
            if (items == null || items.Count == 0)
            {
                throw new InventoryDocumentException(_languageManager.CommonManager.NoProductsAreIndicated);
            }

            // An item cannot return more than its net collection at the selected warehouse: with 5
            // issued and 2 already returned, QtyCollected is 3, so 4 is refused.
            var tooMuch = items.FirstOrDefault(i => i.QtyToCorrection > i.SelectedInventory.QtyCollected);
            if (tooMuch != null)
            {
                throw new InventoryDocumentException(_languageManager.Text("Nie można zwrócić więcej niż wydano: ", "Cannot return more than was issued: ") + tooMuch.Product?.ItemName);
            }

            foreach (var site in items.GroupBy(i => i.SelectedInventory.InventoryID))
            {
                // Each line goes back to the delivery of its last issue from this warehouse.
                var siteId = site.Key;
                var issues = new Dictionary<int, InventoryDocument>();
                var lines = new List<StockDocumentLine>();
                foreach (var item in site)
                {
                    // If no issue line from param.Documents is found at this warehouse, the return
                    // line has no delivery code and CorrectedDocumentID stays null.
                    var issuedIds = param.Documents.Where(d => !d.IsCorrection && d.BomLineID == item.Id).Select(d => d.ID).ToList();
                    var issue = context.InventoryDocuments.AsNoTracking().Where(d => issuedIds.Contains(d.ID) && d.SiteID == siteId)
                        .OrderByDescending(d => d.ID).FirstOrDefault();
                    var deliveryCode = issue == null ? null : context.DeliveryRwRelations.Where(r => r.StockDocLineID == issue.StockDocLineID)
                        .Select(r => r.DeliveryCode).FirstOrDefault();
                    issues[item.Product.HMID] = issue;
                    lines.Add(new StockDocumentLine { ItemId = item.Product.HMID, Quantity = (decimal)item.QtyToCorrection, DeliveryCode = deliveryCode });
                }

                var stockDocument = StockDocuments.Make("RW", site.First().SelectedInventory.Code, lines);
                // The order comes from the group's first item.
                documents.Add(Record(context, StockDocKind.SD_WY, site.First().OrderID, site.Key, stockDocument,
                    l => new InventoryDocument { BomLineID = site.First(i => i.Product.HMID == l.ItemId).Id, CorrectedDocumentID = issues[l.ItemId]?.ID }));
                foreach (var item in site)
                {
                    item.QtyToCorrection = 0;
                }
            }
        }

        private void Receive(PMFContext context, decimal quantity, List<object> documents)
        {
            if (quantity <= 0)
            {
                throw new InventoryDocumentException(_languageManager.CommonManager.TheAcceptableQuantityMustBeGreaterThanZero);
            }

            var selectedOrder = _orderRepository.SelectedOrder;
            // The order is read again with its product to get current values for ItemID, SiteID
            // and the serial flag. First throws if the order no longer exists, which ends as a
            // failed result.
            var order = context.Orders.AsNoTracking().Include(o => o.ProductView).First(o => o.ID == selectedOrder.ID);
            // The warehouse chosen on screen takes precedence over the order's own warehouse.
            var siteId = selectedOrder.SelectedSite?.Id ?? order.SiteID;
            var site = context.Sites.AsNoTracking().FirstOrDefault(s => s.Id == siteId)
                       ?? throw new InventoryDocumentException(_languageManager.Text("Nie wybrano magazynu", "No warehouse selected"));

            // Only when the setting is "1" does this check run: net receipts (receipt lines minus
            // correction lines) plus this quantity may not exceed the planned quantity. With 100
            // planned, 80 received and 5 corrected, the net is 75, so 25 is accepted and 26 is
            // refused. A missing planned quantity counts as 0.
            if (_settingsService.GetProductionSetting(Defs.ParametersCompareIncomeQuantityWithPlannedQuantity)?.Value == "1")
            {
                var receiptLines = context.InventoryDocuments
                    .Where(d => d.OrderID == order.ID && d.HeaderID != null && d.StockDocKind == StockDocKind.InventoryReceipt);
                var received = (receiptLines.Sum(d => d.QTY) ?? 0) - (context.InventoryDocuments
                    .Where(d => d.OrderID == order.ID && d.HeaderID != null && d.StockDocKind == StockDocKind.PIIntMaterialCorr).Sum(d => d.QTY) ?? 0);
                if (received + quantity > order.QTYPlanned.GetValueOrDefault())
                {
                    throw new InventoryDocumentException(_languageManager.CommonManager.TheAcceptedQuantityCannotBeGreaterThanThePlannedQuantity);
                }
            }

            // The serial type is stored on the header and on the lines, and
            // GetIncomeDocumentByTypeSerialNumber filters on it.
            var typeSerialNumbers = (int)(order.ProductView.EnableSerialNumbers == true ? TypeEnableSerialNumbers.WITH_SERIALS : TypeEnableSerialNumbers.NO_SERIALS);
            var stockDocument = StockDocuments.Make("PW", site.KH.Code, new[] { new StockDocumentLine { ItemId = order.ItemID, Quantity = quantity } });
            documents.Add(Record(context, StockDocKind.InventoryReceipt, order.ID, site.Id, stockDocument, l => new InventoryDocument(), typeSerialNumbers));
        }

        private void CorrectReceipt(PMFContext context, MakeInventoryDocumentParam param, List<object> documents)
        {
            if (param.Document == null)
            {
                throw new InventoryDocumentException(_languageManager.CommonManager.TheDocumentToBeCorrectedHasNotBeenSelected);
            }

            // The receipt line is read again by ID; First throws if it no longer exists.
            var receipt = context.InventoryDocuments.AsNoTracking().First(d => d.ID == param.Document.ID);
            // With 10 received and 3 corrected earlier, 7 is left: 8 is refused, and the message
            // shows 7.
            var left = receipt.QTY.GetValueOrDefault() - Corrected(context, receipt.ID);
            if (param.Quantity <= 0 || param.Quantity > left)
            {
                throw new InventoryDocumentException(_languageManager.Text("Ilość korekty musi być większa od zera i nie większa niż ", "The correction quantity must be above zero and at most ") + left);
            }

            var code = context.Sites.Where(s => s.Id == receipt.SiteID).Select(s => s.KH.Code).FirstOrDefault();
            // The correction is made against the receipt's own delivery, found through its PW
            // relation, as a negative PW line.
            var deliveryCode = context.DeliveryPwRelations.Where(r => r.StockDocLineID == receipt.StockDocLineID).Select(r => r.DeliveryCode).FirstOrDefault();
            var stockDocument = StockDocuments.Make("PW", code,
                new[] { new StockDocumentLine { ItemId = receipt.ItemID.GetValueOrDefault(), Quantity = -param.Quantity, DeliveryCode = deliveryCode } });
            // The correction keeps the receipt's order, warehouse and serial type, and
            // CorrectedDocumentID lets Corrected count it against that receipt.
            documents.Add(Record(context, StockDocKind.PIIntMaterialCorr, receipt.OrderID, receipt.SiteID, stockDocument,
                l => new InventoryDocument { CorrectedDocumentID = receipt.ID }, receipt.TypeSerialNumbers));
        }

        private void ReceiveTrash(PMFContext context, MakeInventoryDocumentParam param, List<object> documents)
        {
            var trash = param.TrashItem ?? throw new InventoryDocumentException(_languageManager.CommonManager.NoWasteWasSelectedForAcceptance);
            if (param.Quantity <= 0)
            {
                throw new InventoryDocumentException(_languageManager.CommonManager.TheAcceptableQuantityMustBeGreaterThanZero);
            }

            // The waste is received into its own destination warehouse, not the order's warehouse.
            var site = context.Sites.AsNoTracking().FirstOrDefault(s => s.Id == trash.DestSiteId)
                       ?? throw new InventoryDocumentException(_languageManager.Text("Odpad nie ma magazynu", "The waste has no warehouse"));
            var stockDocument = StockDocuments.Make("PW", site.KH.Code, new[] { new StockDocumentLine { ItemId = trash.ItemID, Quantity = param.Quantity } });
            // TrashID on the lines is what GetTrashDocuments filters on.
            documents.Add(Record(context, StockDocKind.STDIssue, trash.OrderId, site.Id, stockDocument, l => new InventoryDocument { TrashID = trash.Id }));
        }

        /// <summary>
        /// Writes the header and, for each line of the ERP document, a line made by newLine with its delivery.
        /// </summary>
        private static InventoryDocument Record(PMFContext context, StockDocKind kind, int orderId, int? siteId, StockDocument stockDocument,
            Func<StockDocumentLine, InventoryDocument> newLine, int? typeSerialNumbers = null)
        {
            // The header carries no HeaderID, ItemID or QTY, and Lines filters headers out by
            // their null HeaderID.
            var header = new InventoryDocument
            {
                OrderID = orderId,
                DocType = stockDocument.DocType,
                StockDocKind = kind,
                Status = (int)InventoryDocumentStatus.Approved,
                SiteID = siteId,
                StockDocumentID = stockDocument.Id,
                TypeSerialNumbers = typeSerialNumbers
            };
            context.InventoryDocuments.Add(header);
            // Saving here generates the header ID that the lines point to. The header therefore
            // stays saved even if saving the lines fails.
            context.SaveChanges();
            foreach (var erpLine in stockDocument.Lines)
            {
                // newLine supplies only the links specific to the kind; the shared fields are set
                // afterwards, so any value newLine gives them is replaced.
                var line = newLine(erpLine);
                line.OrderID = orderId;
                line.DocType = stockDocument.DocType;
                line.StockDocKind = kind;
                line.Status = header.Status;
                line.SiteID = siteId;
                line.HeaderID = header.ID;
                line.ItemID = erpLine.ItemId;
                line.StockDocumentID = stockDocument.Id;
                line.StockDocLineID = erpLine.LineId;
                line.TypeSerialNumbers = typeSerialNumbers;
                line.QTY = Math.Abs(erpLine.Quantity);
                context.InventoryDocuments.Add(line);
                // Issue and return lines keep their delivery in the RW relation table and every
                // other kind in the PW table; Return, CorrectReceipt and
                // GetDeliveriesByRwDocumentPosition read these tables. The delivery code may be
                // null.
                if (kind == StockDocKind.InventoryRW256 || kind == StockDocKind.SD_WY)
                {
                    context.DeliveryRwRelations.Add(new DeliveryRwRelation { StockDocLineID = erpLine.LineId, DeliveryCode = erpLine.DeliveryCode, QTY = line.QTY.Value });
                }
                else
                {
                    context.DeliveryPwRelations.Add(new DeliveryPwRelation { StockDocLineID = erpLine.LineId, DeliveryCode = erpLine.DeliveryCode, QTY = line.QTY.Value });
                }
            }

            // The lines and relations are saved together in one call.
            context.SaveChanges();
            return header;
        }
    }
}
