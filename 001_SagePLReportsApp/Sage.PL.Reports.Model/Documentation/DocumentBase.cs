namespace Sage.PL.Reports.Model.Documentation
{
    /// <summary>
    /// An attached file: its bytes and extension (.txt, .ini, .xml, .doc, .docx, .rtf).
    /// </summary>
    public abstract class DocumentBase
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string Extension { get; set; }

        public byte[] Picture { get; set; }
    }

    /// <summary>
    /// MF.ProductionOrderAttachments.
    /// </summary>
    public class OrderAttachment : DocumentBase
    {
        public int OrderID { get; set; }
    }

    /// <summary>
    /// Attachment of a catalogue operation (MF.ProductionOperationAttachments).
    /// </summary>
    public class OperationAttachment : DocumentBase
    {
        public int OperationID { get; set; }
    }

    /// <summary>
    /// MF.ProductionReceiptAttachments.
    /// </summary>
    public class ReceiptAttachment : DocumentBase
    {
        public int ReceiptID { get; set; }
    }
}
