using System;

namespace Sage.PL.Reports.Model.Exceptions
{
    /// <summary>
    /// A stock document cannot be made; the message is for the worker.
    /// </summary>
    public class InventoryDocumentException : Exception
    {
        public InventoryDocumentException(string message) : base(message)
        {
        }
    }
}
