namespace Sage.PL.Reports.App.ViewModel.WorkCard
{
    /// <summary>
    /// What the work-card selection screen lists: the order's operations or the machines for the
    /// selected operation.
    /// </summary>
    public enum SelectionType
    {
        Operation,
        Machine
    }
}
