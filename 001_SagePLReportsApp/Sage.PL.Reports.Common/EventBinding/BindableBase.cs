namespace Sage.PL.Reports.Common.EventBinding
{
    /// <summary>
    /// Base of the view models whose views bind events to commands.
    /// </summary>
    public abstract class BindableBase : NotifyPropertyChanged
    {
    }
}
