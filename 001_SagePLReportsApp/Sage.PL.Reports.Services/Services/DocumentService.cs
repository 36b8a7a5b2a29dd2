using Sage.PL.Reports.Model;
using Sage.PL.Reports.Services.Interfaces;

namespace Sage.PL.Reports.Services.Services
{
    /// <summary>
    /// Remembers which documentation the worker asked for.
    /// </summary>
    public class DocumentService : IDocumentService
    {
        public GetDocumentationFor GetDocumentationFor { get; set; }
    }
}
