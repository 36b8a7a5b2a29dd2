using Sage.PL.Reports.Model.Interfaces;

namespace Sage.PL.Reports.Model.Utils
{
    /// <summary>
    /// The "none" entry of a selection list (e.g. no machine).
    /// </summary>
    public class NullViewItem : INullViewItem
    {
    }
}
