using Sage.PL.Reports.Services.Interfaces.Scanning;

namespace Sage.PL.Reports.Services.Interfaces.Messages
{
    /// <summary>
    /// Sent after each scanned code, so that external modules can use the codes too.
    /// </summary>
    public class CodeScannedMessage
    {
        public CodeScannedMessage(string code, ScannedCodeKind kind)
        {
            Code = code;
            Kind = kind;
        }

        public string Code { get; }

        public ScannedCodeKind Kind { get; }
    }
}
