using Sage.PL.Reports.Model.Operations;

namespace Sage.PL.Reports.Model.Notes
{
    /// <summary>
    /// A ready note a worker can put on a job report (MF.ProductionNotes).
    /// </summary>
    public class WorkerNote
    {
        public int ID { get; set; }

        public string Note { get; set; }
    }

    /// <summary>
    /// A note offered for an operation (MF.ProductionNotesOperation).
    /// </summary>
    public class NotesOperation
    {
        public int ID { get; set; }

        public int NoteID { get; set; }

        public WorkerNote Notes { get; set; }

        public int OperationID { get; set; }

        public Operation Operation { get; set; }
    }
}
