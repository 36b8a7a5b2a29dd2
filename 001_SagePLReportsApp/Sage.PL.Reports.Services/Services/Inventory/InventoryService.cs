/*
 * Reads production sites through a new context from the database repository for each call and
 * disposes the context before returning. GetSites lists every site by Id without change tracking.
 * GetErpSiteCodeById maps one site id to the Code of its KH relation.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.Inventory;

namespace Sage.PL.Reports.Services.Services.Inventory
{
    /// <summary>
    /// The warehouses of MF.ProductionSites.
    /// </summary>
    public class InventoryService : IInventoryService
    {
        private readonly IDatabaseRepository _databaseRepository;

        public InventoryService(IDatabaseRepository databaseRepository)
        {
            _databaseRepository = databaseRepository;
        }

        public IEnumerable<Site> GetSites()
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // ToList runs the query while the context is still open; the context is disposed
                // at the end of the using block.
                return context.Sites.AsNoTracking().OrderBy(s => s.Id).ToList();
            }
        }

        public string GetErpSiteCodeById(int? siteId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // FirstOrDefault gives null when no site matches.
                return context.Sites.Where(s => s.Id == siteId).Select(s => s.KH.Code).FirstOrDefault();
            }
        }
    }
}
