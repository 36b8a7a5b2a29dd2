// Stand-in for the host's trading application's stock documents: it makes them and keeps the stock per item, warehouse and delivery.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingApp
{
    /// <summary>
    /// A line of a stock document: the item, the signed quantity (+ into stock, - out of it) and
    /// the delivery it moves; with no delivery, an outgoing line takes the oldest deliveries and
    /// an incoming line makes a new delivery named after the document.
    /// </summary>
    public class StockDocumentLine
    {
        public int LineId { get; internal set; }

        public int ItemId { get; set; }

        public decimal Quantity { get; set; }

        public string DeliveryCode { get; set; }
    }

    public class StockDocument
    {
        public int Id { get; internal set; }

        public string Number { get; internal set; }

        public string DocType { get; internal set; }

        public string WarehouseCode { get; internal set; }

        public List<StockDocumentLine> Lines { get; } = new List<StockDocumentLine>();
    }

    /// <summary>
    /// The stock documents of the running trading application, kept in memory.
    /// </summary>
    public static class StockDocuments
    {
        private static readonly List<StockDocument> _documents = new List<StockDocument>();
        private static readonly List<(int ItemId, string Warehouse, string Delivery, decimal Quantity)> _stock =
            new List<(int, string, string, decimal)>();
        private static int _lastId;
        private static int _lastLineId;

        /// <summary>
        /// Makes and approves a document; a line with no delivery code may come back split over
        /// several deliveries. Throws InvalidOperationException when the stock is too short.
        /// </summary>
        public static StockDocument Make(string docType, string warehouseCode, IEnumerable<StockDocumentLine> lines)
        {
            lock (_documents)
            {
                var document = new StockDocument { Id = _lastId + 1, DocType = docType, WarehouseCode = warehouseCode };
                document.Number = $"{docType}/{document.Id}";
                foreach (var line in lines)
                {
                    if (line.Quantity > 0)
                    {
                        document.Lines.Add(new StockDocumentLine { ItemId = line.ItemId, Quantity = line.Quantity, DeliveryCode = line.DeliveryCode ?? document.Number });
                        continue;
                    }

                    var left = -line.Quantity;
                    var deliveries = GetDeliveries(line.ItemId, warehouseCode)
                        .Where(d => line.DeliveryCode == null || d.Key == line.DeliveryCode);
                    foreach (var delivery in deliveries)
                    {
                        var taken = Math.Min(left, delivery.Value);
                        if (taken <= 0)
                        {
                            continue;
                        }

                        document.Lines.Add(new StockDocumentLine { ItemId = line.ItemId, Quantity = -taken, DeliveryCode = delivery.Key });
                        left -= taken;
                    }

                    if (left > 0)
                    {
                        throw new InvalidOperationException($"Not enough stock of item {line.ItemId} in warehouse {warehouseCode}.");
                    }
                }

                _lastId = document.Id;
                foreach (var line in document.Lines)
                {
                    line.LineId = ++_lastLineId;
                    _stock.Add((line.ItemId, warehouseCode, line.DeliveryCode, line.Quantity));
                }

                _documents.Add(document);
                return document;
            }
        }

        public static StockDocument Find(int id)
        {
            lock (_documents)
            {
                return _documents.FirstOrDefault(d => d.Id == id);
            }
        }

        /// <summary>
        /// The item's deliveries in stock in the warehouse, oldest first, with their quantities.
        /// </summary>
        public static List<KeyValuePair<string, decimal>> GetDeliveries(int itemId, string warehouseCode)
        {
            lock (_documents)
            {
                return _stock.Where(s => s.ItemId == itemId && s.Warehouse == warehouseCode)
                    .GroupBy(s => s.Delivery)
                    .Select(g => new KeyValuePair<string, decimal>(g.Key, g.Sum(s => s.Quantity)))
                    .Where(d => d.Value > 0)
                    .ToList();
            }
        }
    }
}
