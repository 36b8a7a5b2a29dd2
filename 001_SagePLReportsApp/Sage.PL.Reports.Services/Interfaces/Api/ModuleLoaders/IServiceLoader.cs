namespace Sage.PL.Reports.Services.Interfaces.Api.ModuleLoaders
{
    /// <summary>
    /// Gives the panel's registered services and view models to screens and external modules.
    /// </summary>
    public interface IServiceLoader
    {
        T ResolveType<T>();
    }
}
