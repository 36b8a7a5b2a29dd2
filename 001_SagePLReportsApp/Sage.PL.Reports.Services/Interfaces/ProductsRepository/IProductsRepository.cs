/*
 * Returns products as a filtered IQueryable, so callers can still add ordering or projection
 * before the database query runs.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Sage.PL.Reports.DAL.PMF;

namespace Sage.PL.Reports.Services.Interfaces.ProductsRepository
{
    /// <summary>
    /// The ERP's products (MF.ProductsView).
    /// </summary>
    public interface IProductsRepository
    {
        IQueryable<ProductsView> GetProductsQueryable(Expression<Func<ProductsView, bool>> filter);
    }
}
