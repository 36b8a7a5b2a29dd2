using Sage.PL.Reports.Model;

namespace Sage.PL.Reports.Services.Interfaces
{
    /// <summary>
    /// Which documentation the worker asked for.
    /// </summary>
    public interface IDocumentService
    {
        GetDocumentationFor GetDocumentationFor { get; set; }
    }
}
