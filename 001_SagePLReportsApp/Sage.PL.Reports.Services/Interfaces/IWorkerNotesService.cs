using System.Collections.Generic;
using Sage.PL.Reports.Model.Notes;

namespace Sage.PL.Reports.Services.Interfaces
{
    /// <summary>
    /// Ready notes (MF.ProductionNotes) a worker puts on a job report.
    /// </summary>
    public interface IWorkerNotesService
    {
        IEnumerable<NotesOperation> GetAllNotesOperation();

        IEnumerable<WorkerNote> GetNotes();

        bool AddNoteToFinishedJob(WorkerNote workerNote, int finishedJobId);
    }
}
