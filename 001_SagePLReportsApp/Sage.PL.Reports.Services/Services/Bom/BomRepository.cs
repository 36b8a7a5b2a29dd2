/*
 * Loads an order's BOM lines and attaches to each line a stock state for every site, then selects
 * one warehouse per line. Stock comes from one ERP delivery lookup per line and site. The
 * collected quantity is summed from the panel's issue and return lines, which are read in a single
 * query for all lines. A warehouse the line already had is kept across a refresh; otherwise the
 * one with the most stock is chosen. Lines and ToDto are shared with BomService, which reads the
 * panel's document lines through them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Sage.PL.Reports.DAL.PMF.Context;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Model.ErpObjects;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Services.Interfaces.Bom;
using Sage.PL.Reports.Services.Interfaces.Database;
using TradingApp;
using InventoryState = Sage.PL.Reports.Model.InventoryState.InventoryState;

namespace Sage.PL.Reports.Services.Services.Bom
{
    /// <summary>
    /// BOM lines from MF.ProductionOrderBOM; the stock per warehouse and delivery comes from the
    /// ERP, the quantity issued to a line from the panel's issue and return records.
    /// </summary>
    public class BomRepository : IBomRepository
    {
        /// <summary>
        /// Each method that opens a context from this repository disposes it before returning, so
        /// every query is materialised inside its using block.
        /// </summary>
        private readonly IDatabaseRepository _databaseRepository;

        public BomRepository(IDatabaseRepository databaseRepository)
        {
            _databaseRepository = databaseRepository;
        }

        public List<BomItem> GetBomItems(int orderId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Product and the operation are loaded eagerly because the items are used after
                // the context is disposed, and FillInventoryStates needs Product.HMID; sorting by
                // Id keeps the list order stable between loads.
                var items = context.BomItems.AsNoTracking().Include(b => b.Product).Include(b => b.Operation.Operation)
                    .Where(b => b.OrderID == orderId).OrderBy(b => b.Id).ToList();
                FillInventoryStates(context, items);
                return items;
            }
        }

        /// <summary>
        /// Refreshes the objects already on screen: ToList copies only the references, so the
        /// BomItem instances in bomItems are the ones updated, and a warehouse the worker chose is
        /// kept.
        /// </summary>
        public void GetValuesForItems(ObservableCollection<BomItem> bomItems)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                FillInventoryStates(context, bomItems.ToList());
            }
        }

        public void SetInventory(BomItem bomItem, InventoryState inventoryState)
        {
            Select(bomItem, inventoryState);
        }

        /// <summary>
        /// Selection is by reference: if inventoryState is not one of the item's states, no state
        /// is marked, yet it still becomes SelectedInventory.
        /// </summary>
        private static void Select(BomItem bomItem, InventoryState inventoryState)
        {
            foreach (var state in bomItem.InventoryStates)
            {
                state.IsSelected = state == inventoryState;
            }

            bomItem.SelectedInventory = inventoryState;
        }

        public void GetDeliveries(BomItem bomItem, int inventoryId)
        {
            // If no state has this inventoryId, code is null and that null is passed on to the ERP
            // lookup.
            var code = bomItem.InventoryStates.FirstOrDefault(s => s.InventoryID == inventoryId)?.Code;
            bomItem.Deliveries = new ObservableCollection<Delivery>(StockDocuments.GetDeliveries(bomItem.Product.HMID, code)
                .Select(d => new Delivery { Code = d.Key, ProductState = (double)d.Value }));
        }

        public ObservableCollection<InventoryDocumentDTO> GetIssueDocummentsForOrderAsync(Order order)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Returns are included next to issues so that ToDto can show them as corrections;
                // Lines calls ToList, so the result is complete before the context is disposed.
                return Lines(context, d => d.OrderID == order.ID && (d.StockDocKind == StockDocKind.InventoryRW256 || d.StockDocKind == StockDocKind.SD_WY));
            }
        }

        public bool CanAttachProductToOrderBom(int orderId, int hmid)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                var order = context.Orders.AsNoTracking().FirstOrDefault(o => o.ID == orderId);
                // False for any failed check: a missing order, the order's own product, a
                // finished, closed or cancelled order, an unknown product, or a product already on
                // this order's BOM; the caller cannot tell which check it was.
                return order != null && order.ItemID != hmid &&
                       order.OrderStatus != OrderStatus.Completed && order.OrderStatus != OrderStatus.Closed &&
                       order.OrderStatus != OrderStatus.Cancelled &&
                       context.ProductsView.Any(p => p.HMID == hmid) &&
                       !context.BomItems.Any(b => b.OrderID == orderId && b.ItemID == hmid);
            }
        }

        /// <summary>
        /// The lines (not the headers) of the panel's records of stock documents that the filter takes, in order.
        /// </summary>
        internal static ObservableCollection<InventoryDocumentDTO> Lines(PMFContext context, Expression<Func<InventoryDocument, bool>> filter)
        {
            // The filter runs in SQL; ToList ends the query before ToDto is applied, because
            // Entity Framework cannot translate a call to a local method into SQL.
            return new ObservableCollection<InventoryDocumentDTO>(context.InventoryDocuments.AsNoTracking()
                .Where(d => d.HeaderID != null).Where(filter).OrderBy(d => d.ID).ToList().Select(ToDto));
        }

        /// <summary>
        /// A line of the panel's record of a stock document as the screens list it.
        /// </summary>
        private static InventoryDocumentDTO ToDto(InventoryDocument line)
        {
            // A missing StockDocLineID becomes 0; IsCorrection is true for issue returns and for
            // receipt corrections alike.
            return new InventoryDocumentDTO
            {
                ID = line.ID,
                StockDocumentID = line.StockDocumentID,
                StockDocLineID = line.StockDocLineID.GetValueOrDefault(),
                BomLineID = line.BomLineID,
                TrashLine = line.TrashID,
                IsCorrection = line.StockDocKind == StockDocKind.SD_WY || line.StockDocKind == StockDocKind.PIIntMaterialCorr,
                QTY = line.QTY
            };
        }

        private static void FillInventoryStates(PMFContext context, List<BomItem> items)
        {
            // Sorting the sites by Id gives every item its states in the same order, and this
            // order decides ties in the fallback selection below.
            var sites = context.Sites.AsNoTracking().OrderBy(s => s.Id).ToList();
            var ids = items.Select(i => i.Id).ToList();
            // A single query covers every item's issue and return lines; with no items, ids is
            // empty and the query returns no rows.
            var lines = context.InventoryDocuments.AsNoTracking()
                .Where(d => d.HeaderID != null && d.BomLineID != null && ids.Contains(d.BomLineID.Value) &&
                            (d.StockDocKind == StockDocKind.InventoryRW256 || d.StockDocKind == StockDocKind.SD_WY))
                .ToList();
            // Items without a Product are skipped and keep the states they already had.
            foreach (var item in items.Where(i => i.Product != null))
            {
                // Each item and site makes one ERP lookup. Stored quantities are positive, so
                // returns are negated here: issues of 10 and 4 with a return of 3 at one site give
                // QtyCollected 11.
                var states = sites.Select(s => new InventoryState
                {
                    InventoryID = s.Id,
                    Code = s.KH.Code,
                    State = (double)StockDocuments.GetDeliveries(item.Product.HMID, s.KH.Code).Sum(d => d.Value),
                    QtyCollected = (double)lines.Where(l => l.BomLineID == item.Id && l.SiteID == s.Id)
                        .Sum(l => l.StockDocKind == StockDocKind.SD_WY ? -l.QTY.GetValueOrDefault() : l.QTY.GetValueOrDefault())
                }).ToList();
                // Read before InventoryStates is replaced, because the old selected object belongs
                // to the old list; matching on InventoryID carries the choice over to the new
                // states.
                var selectedId = item.SelectedInventory?.InventoryID;
                item.InventoryStates = states;
                // The fallback is the most stock: states of 5, 12 and 0 pick 12, and equal stock
                // keeps the lowest site Id because the sort is stable. With no sites nothing is
                // selected, and the old SelectedInventory stays.
                var selected = states.FirstOrDefault(s => s.InventoryID == selectedId) ?? states.OrderByDescending(s => s.State).FirstOrDefault();
                if (selected != null)
                {
                    Select(item, selected);
                }
            }
        }
    }
}
