/*
 * Read-only lookups of warehouses: the full list, and one warehouse's ERP code by its panel id.
 */
using System.Collections.Generic;
using Sage.PL.Reports.Model;

namespace Sage.PL.Reports.Services.Interfaces.Inventory
{
    /// <summary>
    /// The warehouses (MF.ProductionSites).
    /// </summary>
    public interface IInventoryService
    {
        IEnumerable<Site> GetSites();

        string GetErpSiteCodeById(int? siteId);
    }
}
