/*
 * Reads note operations with their notes and operations, and worker notes sorted by text. It also
 * copies a chosen note's text onto a finished job's comments. Each call opens and disposes its own
 * context, so the returned entities are detached.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Sage.PL.Reports.Model.Notes;
using Sage.PL.Reports.Services.Interfaces;
using Sage.PL.Reports.Services.Interfaces.Database;

namespace Sage.PL.Reports.Services.Services
{
    public class WorkerNotesService : IWorkerNotesService
    {
        private readonly IDatabaseRepository _databaseRepository;

        public WorkerNotesService(IDatabaseRepository databaseRepository)
        {
            _databaseRepository = databaseRepository;
        }

        public IEnumerable<NotesOperation> GetAllNotesOperation()
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                // Include loads the notes and operation in the same query, because the context is
                // gone once the list is returned.
                return context.NotesOperations.AsNoTracking().Include(n => n.Notes).Include(n => n.Operation).ToList();
            }
        }

        public IEnumerable<WorkerNote> GetNotes()
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                return context.WorkerNotes.AsNoTracking().OrderBy(n => n.Note).ToList();
            }
        }

        public bool AddNoteToFinishedJob(WorkerNote workerNote, int finishedJobId)
        {
            using (var context = _databaseRepository.GetDbContext())
            {
                var job = context.FinishedJobs.Find(finishedJobId);
                // Returns false without saving when either the job id matches no row or no note
                // was given.
                if (job == null || workerNote == null)
                {
                    return false;
                }

                // Replaces whatever comments the job already had with the note's text.
                job.Comments = workerNote.Note;
                context.SaveChanges();
                return true;
            }
        }
    }
}
