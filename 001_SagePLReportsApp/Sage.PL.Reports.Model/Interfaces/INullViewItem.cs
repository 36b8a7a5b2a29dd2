namespace Sage.PL.Reports.Model.Interfaces
{
    /// <summary>
    /// An entry of a list that may also hold the "none" entry (NullViewItem).
    /// </summary>
    public interface INullViewItem
    {
    }
}
