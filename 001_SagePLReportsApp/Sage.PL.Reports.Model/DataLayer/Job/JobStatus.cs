namespace Sage.PL.Reports.Model.DataLayer.Job
{
    /// <summary>
    /// Status of a planned job (column ProductionOrderPlannedJob.Status).
    /// </summary>
    public enum JobStatus
    {
        Planned,
        Started,
        Stopped,
        Completed
    }
}
