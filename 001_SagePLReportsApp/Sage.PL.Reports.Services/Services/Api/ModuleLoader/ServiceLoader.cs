using CommonServiceLocator;
using Sage.PL.Reports.Services.Interfaces.Api.ModuleLoaders;

namespace Sage.PL.Reports.Services.Services.Api.ModuleLoader
{
    /// <summary>
    /// Resolves through the application's service locator, so T must be registered there.
    /// </summary>
    public class ServiceLoader : IServiceLoader
    {
        public T ResolveType<T>()
        {
            return ServiceLocator.Current.GetInstance<T>();
        }
    }
}
