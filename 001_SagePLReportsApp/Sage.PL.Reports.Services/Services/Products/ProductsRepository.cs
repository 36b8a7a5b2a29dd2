using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Sage.PL.Reports.DAL.PMF;
using Sage.PL.Reports.Services.Interfaces.Database;
using Sage.PL.Reports.Services.Interfaces.ProductsRepository;

namespace Sage.PL.Reports.Services.Services.Products
{
    /// <summary>
    /// The ERP's products (MF.ProductsView).
    /// </summary>
    public class ProductsRepository : IProductsRepository
    {
        private readonly IDatabaseRepository _databaseRepository;

        public ProductsRepository(IDatabaseRepository databaseRepository)
        {
            _databaseRepository = databaseRepository;
        }

        /// <summary>
        /// The query runs when the caller reads it, so its context is left to the garbage collector.
        /// </summary>
        public IQueryable<ProductsView> GetProductsQueryable(Expression<Func<ProductsView, bool>> filter)
        {
            return _databaseRepository.GetDbContext().ProductsView.AsNoTracking().Where(filter);
        }
    }
}
