/*
 * Drives the inventory screens' services against a test database and the trading application's
 * stock. The constructor seeds a product, a warehouse, one BOM line planned at 4 and the inventory
 * permissions. It also puts 10 of the material on stock with a PW document and builds the services
 * around the selected worker and order. Each test then makes issues, returns, receipts,
 * corrections or waste receipts through MakeInventoryDocument. It checks the local inventory
 * documents, the BOM quantities and the ERP deliveries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LabelPrinter;
using Sage.PL.Manufacturing.Module;
using Sage.PL.Reports.DAL.PMF;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.Documentation;
using Sage.PL.Reports.Model.ErpObjects;
using Sage.PL.Reports.Model.ProductionSettings;
using Sage.PL.Reports.Model.Template;
using Sage.PL.Reports.Model.Utils.Enum;
using Sage.PL.Reports.Services.Services;
using Sage.PL.Reports.Services.Services.Bom;
using Sage.PL.Reports.Services.Services.Orders;
using Sage.PL.Reports.Services.Services.Printing;
using Sage.PL.Reports.Services.Services.ProductionDocuments;
using Sage.PL.Reports.Services.Services.Products;
using Sage.PL.Reports.Services.Services.Settings;
using Sage.PL.Reports.Services.Services.User;
using TradingApp;
using Xunit;
using Result = System.Tuple<Sage.PL.Reports.Model.FeedbackMessage, System.Collections.Generic.List<object>>;

namespace Reports.Services.Tests
{
    /// <summary>
    /// The order's stock documents as the inventory screens make them. Each test has its own
    /// warehouse code and material, since the trading application's stock outlives a test.
    /// </summary>
    public class BomServiceTests
    {
        private static int _lastKey;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own key, and
        /// Interlocked keeps keys distinct even when instances are built at once.
        /// </summary>
        private readonly int _key = Interlocked.Increment(ref _lastKey);
        /// <summary>
        /// A new TestDatabase per instance, so local documents from one test are not seen by
        /// another.
        /// </summary>
        private readonly TestDatabase _db = new TestDatabase();
        private readonly OrderRepository _orders = new OrderRepository();
        private readonly UserRepository _users;
        private readonly BomRepository _bomRepository;
        private readonly BomService _bomService;
        private readonly ProductLabelPrintingService _printing;
        private readonly Site _site;

        public BomServiceTests()
        {
            using (var context = _db.Context())
            {
                // The material's HMID comes from the key, so its ERP stock starts empty for this
                // test.
                context.ProductsView.Add(new ProductsView { HMID = Material, ItemCode = "BRD", ItemName = "Board", UoM = "szt" });
                context.Sites.Add(new Site { KH = new ErpSite { Code = "MG" + _key }, Description = "Main" });
                // Planned quantity 4 is the amount a default issue takes.
                context.BomItems.Add(new BomItem { OrderID = _db.Order.ID, ItemID = Material, QTYPlanned = 4 });
                // The worker's permission row already exists, and only the five inventory flags
                // are switched on.
                var permissions = context.WorkerPermissions.Single(p => p.WorkerID == _db.Worker.ID);
                permissions.InventoryIssue = permissions.InventoryIssueCorrection = permissions.InventoryIncome =
                    permissions.InventoryIncomeCorrection = permissions.InventoryTrash = true;
                context.SaveChanges();
                // Single holds only while this database has exactly the one site added above, and
                // it yields the site with its saved Id.
                _site = context.Sites.Single();
            }

            // Puts 10 of the material into the test's warehouse, so an issue of 4 leaves 6 and an
            // issue of 11 exceeds the stock.
            StockDocuments.Make("PW", _site.KH.Code, new[] { new StockDocumentLine { ItemId = Material, Quantity = 10 } });
            _users = new UserRepository(_db.Repository, _db.Dialogs, _db.Language);
            _users.SelectedUser = _users.GetUsers().Single(u => u.Code == "W1");
            // Permissions are read after the flags were saved above and attached to the selected
            // user, where the service checks them.
            _users.SelectedUser.WorkerPermissions = _users.GetWorkerPermissions(_users.SelectedUser.ID);
            _orders.SelectedOrder = _db.Order;
            // The order's selected site sets the warehouse the documents are made in.
            _db.Order.SelectedSite = _site;
            _bomRepository = new BomRepository(_db.Repository);
            _bomService = new BomService(_db.Repository, _orders, _users, new SettingsService(_db.Repository), _bomRepository, _db.Dialogs, _db.Language);
            _printing = new ProductLabelPrintingService(_db.Repository, _orders, _db.Dialogs, _db.Language);
        }

        /// <summary>
        /// Material codes start at 1000 plus the key, waste at 2000 and extra products at 3000, so
        /// one test's items stay apart from another's.
        /// </summary>
        private int Material => 1000 + _key;

        [Fact]
        public void IssuingMaterialsMakesTheIssueDocumentAndTakesTheStock()
        {
            var result = Issue();

            Assert.True(result.Item1.IsSuccess, result.Item1.MessageToUser);
            var item = _bomRepository.GetBomItems(_db.Order.ID).Single();
            // The whole planned 4 was collected, and the stock left is 10 − 4 = 6.
            Assert.Equal(4, item.SelectedInventory.QtyCollected);
            Assert.Equal(6, item.SelectedInventory.State);
            using (var context = _db.Context())
            {
                // Only the document line has a HeaderID, which tells it apart from the header row.
                var line = context.InventoryDocuments.Single(d => d.HeaderID != null);
                Assert.Equal(StockDocKind.InventoryRW256, line.StockDocKind);
                Assert.Equal(item.Id, line.BomLineID);
                // The delivery relation records that all 4 came from the PW delivery made in the
                // constructor.
                Assert.Equal(4, context.DeliveryRwRelations.Single(r => r.StockDocLineID == line.StockDocLineID).QTY);
            }

            Assert.True(_bomService.AreIssueDocumentsExists(_db.Order));
        }

        [Fact]
        public void ReturningIssuedMaterialsPutsThemBackOnTheirDelivery()
        {
            Issue();
            var items = new ObservableCollection<BomItem>(_bomRepository.GetBomItems(_db.Order.ID));
            var issued = _bomRepository.GetIssueDocummentsForOrderAsync(_db.Order);
            // Returns 1.5 of the 4 issued.
            items[0].QtyToCorrection = 1.5;

            // SD_WY takes the BOM lines and the issue documents they correct.
            var result = Make(new MakeInventoryDocumentParam(items, StockDocKind.SD_WY, issued));

            Assert.True(result.Item1.IsSuccess, result.Item1.MessageToUser);
            var item = _bomRepository.GetBomItems(_db.Order.ID).Single();
            // Collected drops to 4 − 1.5 = 2.5, and the delivery goes back up to 6 + 1.5 = 7.5.
            Assert.Equal(2.5, item.SelectedInventory.QtyCollected);
            Assert.Equal(7.5m, StockDocuments.GetDeliveries(Material, _site.KH.Code).Single().Value);
            var correction = _bomRepository.GetIssueDocummentsForOrderAsync(_db.Order).Single(d => d.IsCorrection);
            Assert.Equal(1.5m, correction.QTY);
        }

        [Fact]
        public void ReceivingProductMakesTheReceiptThatTheLimitAndTheLabelRead()
        {
            // A receipt of 3 of the order's product.
            var result = Make(new MakeInventoryDocumentParam(StockDocKind.InventoryReceipt, 3));

            Assert.True(result.Item1.IsSuccess, result.Item1.MessageToUser);
            // Item2 holds the objects created, here the one document header.
            var header = (InventoryDocument)result.Item2.Single();
            using (var context = _db.Context())
            {
                // The sum that the receipt screen compares with the planned quantity.
                Assert.Equal(3, context.InventoryDocuments.Where(c => c.OrderID == _db.Order.ID &&
                    c.StockDocKind == StockDocKind.InventoryReceipt && c.Status == (int)InventoryDocumentStatus.Approved).Sum(c => c.QTY).GetValueOrDefault());
            }

            // The receipt reaches the ERP as a delivery of 3 of the order's product in the same
            // warehouse.
            Assert.Equal(3, StockDocuments.GetDeliveries(_db.Order.ItemID, _site.KH.Code).Sum(d => d.Value));
            // The printing service finds the local document by its ERP stock document id and
            // reports it as having no serial numbers.
            Assert.Equal((int)TypeEnableSerialNumbers.NO_SERIALS, _printing.GetInventoryDocumentByStockDockId(header.StockDocumentID.Value).TypeSerialNumbers);
        }

        [Fact]
        public async Task PrintingALabelFillsItFromTheReceiptProductAndOrder()
        {
            using (var context = _db.Context())
            {
                // Fields are filled into the placeholders, so the expected text has the same
                // semicolon layout.
                context.ProductLabels.Add(new ProductLabel { Name = "Std", IsDefault = true, Template = "{ItemName};{Quantity};{OrderNumber};{DocumentNumber}" });
                context.SaveChanges();
            }

            var header = (InventoryDocument)Make(new MakeInventoryDocumentParam(StockDocKind.InventoryReceipt, 3)).Item2.Single();

            await _printing.PrintLableForDocument(header, _db.Order, (int)TypeEnableSerialNumbers.NO_SERIALS);

            // Device.Sent collects what was sent to the printer. The line is the product name, the
            // quantity 3, the order number and the ERP number of the receipt.
            Assert.Contains($"Table;3;ZP 1/2024;{StockDocuments.Find(header.StockDocumentID.Value).Number}", Device.Sent);
        }

        [Fact]
        public async Task CorrectingAReceiptLowersItsQuantityAndRefusesMoreThanIsLeft()
        {
            Make(new MakeInventoryDocumentParam(StockDocKind.InventoryReceipt, 5));
            var receipts = _bomService.GetIncomeDocumentToCorrection(_db.Order).ToList();

            // A correction of 2 against the receipt of 5.
            var result = Make(new MakeInventoryDocumentParam(StockDocKind.PIIntMaterialCorr, 2, receipts.Single()));
            // Fills QtyAfterCorrection on the listed receipts from their corrections, which gives
            // 5 − 2 = 3.
            await _bomService.GetQuantityAfterCorrection(receipts);

            Assert.True(result.Item1.IsSuccess, result.Item1.MessageToUser);
            Assert.Equal(3, receipts.Single().QtyAfterCorrection);
            // Correcting 4 more would exceed the 3 that remain, so it is refused.
            Assert.False(Make(new MakeInventoryDocumentParam(StockDocKind.PIIntMaterialCorr, 4, receipts.Single())).Item1.IsSuccess);
        }

        [Fact]
        public void RegisteringWasteReceivesItIntoItsWarehouse()
        {
            TrashItem trash;
            using (var context = _db.Context())
            {
                context.ProductsView.Add(new ProductsView { HMID = 2000 + _key, ItemName = "Sawdust", UoM = "kg" });
                // The returned entity gets its Id on SaveChanges, and the test later compares that
                // Id with the document's waste line.
                trash = context.Trashes.Add(new TrashItem { OrderId = _db.Order.ID, ItemID = 2000 + _key, ItemUoM = "kg", QTYPlanned = 5, DestSiteId = _site.Id });
                context.SaveChanges();
            }

            // With IsTrashIncome the STDIssue kind receives the waste into the trash item's
            // destination site.
            var result = Make(new MakeInventoryDocumentParam(StockDocKind.STDIssue, 2) { IsTrashIncome = true, TrashItem = trash });

            Assert.True(result.Item1.IsSuccess, result.Item1.MessageToUser);
            // Documents are read once by trash item and once by order id, and both point at the
            // same waste line.
            Assert.Equal(2, _bomService.GetTrashDocuments(trash).Sum(d => d.QTY));
            Assert.Equal(trash.Id, _bomService.GetTrashDocuments(_db.Order.ID).Single().TrashLine);
        }

        [Fact]
        public void AddingAProductToTheBomListsItThenAttachesItOnce()
        {
            using (var context = _db.Context())
            {
                context.ProductsView.Add(new ProductsView { HMID = 3000 + _key, ItemName = "Screw" });
                context.SaveChanges();
            }

            // The BOM is reloaded first, so the exclusion list below holds the board already on
            // it.
            _db.Order.BomItems = _bomRepository.GetBomItems(_db.Order.ID);
            var idList = _db.Order.BomItems.Where(x => x.Product != null).Select(c => c.Product.HMID);
            // The query excludes products already on the BOM and the order's own product, which
            // leaves only the new screw.
            var products = new ProductsRepository(_db.Repository)
                .GetProductsQueryable(x => !idList.Contains(x.HMID) && x.HMID != _db.Order.ProductView.HMID).ToList();

            Assert.Equal(new[] { 3000 + _key }, products.Select(p => p.HMID));
            Assert.True(_bomRepository.CanAttachProductToOrderBom(_db.Order.ID, 3000 + _key));
            // Attaching adds the screw to the order's BomItems, after which the same product can
            // no longer be attached.
            _bomService.ShowAttachProductDialog(_db.Order.ID, 3000 + _key);
            Assert.Contains(_db.Order.BomItems, i => i.Product.ItemName == "Screw");
            Assert.False(_bomRepository.CanAttachProductToOrderBom(_db.Order.ID, 3000 + _key));
        }

        [Fact]
        public void DocumentationOfAnOrderIsItsAttachments()
        {
            using (var context = _db.Context())
            {
                context.OrderAttachments.Add(new OrderAttachment { OrderID = _db.Order.ID, Name = "Drawing", Extension = ".txt", Picture = new byte[] { 65 } });
                context.SaveChanges();
            }

            // Documentation is chosen by order number, which yields the order's attachments.
            var documentService = new DocumentService { GetDocumentationFor = GetDocumentationFor.OrderNumber };
            var documents = new ProductionDocumentsService(_db.Repository).GetDocuments(documentService.GetDocumentationFor, _db.Order, _db.Cutting);

            Assert.Equal("Drawing", documents.Single().Name);
        }

        [Fact]
        public void ReceiptBeyondThePlannedQuantityIsRefusedWhenTheSettingIsOn()
        {
            using (var context = _db.Context())
            {
                // A value of 1 switches on the comparison of received quantity with the planned
                // quantity.
                context.ProductionSettings.Add(new ProductionSetting { Name = Defs.ParametersCompareIncomeQuantityWithPlannedQuantity, Value = "1" });
                context.SaveChanges();
            }

            // The receipt of 8 is accepted, and the later 3 is judged against the 8 already
            // received.
            Assert.True(Make(new MakeInventoryDocumentParam(StockDocKind.InventoryReceipt, 8)).Item1.IsSuccess);
            var refused = Make(new MakeInventoryDocumentParam(StockDocKind.InventoryReceipt, 3));

            Assert.False(refused.Item1.IsSuccess);
            Assert.Equal(_db.Language.CommonManager.TheAcceptedQuantityCannotBeGreaterThanThePlannedQuantity, refused.Item1.MessageToUser);
        }

        [Fact]
        public void AWorkerWithoutThePermissionMakesNoDocument()
        {
            // W2 is used because the inventory flags above were set for the test database's
            // worker.
            _users.SelectedUser = _users.GetUsers().Single(u => u.Code == "W2");
            _users.SelectedUser.WorkerPermissions = _users.GetWorkerPermissions(_users.SelectedUser.ID);

            var result = Issue();

            // The refusal comes back as a feedback message and no document is written.
            Assert.False(result.Item1.IsSuccess);
            Assert.Equal(_db.Language.CommonManager.NoPermission, result.Item1.MessageToUser);
            using (var context = _db.Context())
            {
                Assert.Empty(context.InventoryDocuments);
            }
        }

        [Fact]
        public void ADatabaseErrorIsRefusedWithItsMessage()
        {
            // Effort gives an in-memory connection with no tables, marked initialized so the
            // repository uses it. The database failure then comes back as a message, not an
            // exception.
            _db.Repository.SetDbContext(new Database("No tables", Effort.DbConnectionFactory.CreateTransient()) { Initialized = true });

            var result = Make(new MakeInventoryDocumentParam(StockDocKind.InventoryReceipt, 3));

            Assert.False(result.Item1.IsSuccess);
            Assert.False(string.IsNullOrEmpty(result.Item1.MessageToUser));
        }

        [Fact]
        public void IssuingMoreThanTheStockIsRefusedByTheErpAndNothingIsRecorded()
        {
            _db.Order.BomItems = _bomRepository.GetBomItems(_db.Order.ID);
            // 11 is more than the 10 on stock, so the ERP refuses.
            _db.Order.BomItems[0].QuantityToRelease = 11;

            var result = Make(new MakeInventoryDocumentParam(StockDocKind.InventoryRW256));

            Assert.False(result.Item1.IsSuccess);
            using (var context = _db.Context())
            {
                // No local document is kept when the ERP refuses.
                Assert.Empty(context.InventoryDocuments);
            }
        }

        private Result Issue()
        {
            _db.Order.BomItems = _bomRepository.GetBomItems(_db.Order.ID);
            // Wait blocks until FillBom has set the quantities to release, so the RW issues the
            // planned 4.
            _bomService.FillBom(InventoryIssueViewState.ProductChoose).Wait();
            return Make(new MakeInventoryDocumentParam(StockDocKind.InventoryRW256));
        }

        /// <summary>
        /// MakeInventoryDocument returns object, and the cast gives the feedback in Item1 and the
        /// created objects in Item2.
        /// </summary>
        private Result Make(MakeInventoryDocumentParam param) => (Result)_bomService.MakeInventoryDocument(param);
    }
}
