using System.Windows;

namespace Sage.PL.Reports.Common.Navigation
{
    /// <summary>
    /// Data template of a screen that the navigation can show; the application's resources hold
    /// one per screen under the screen's name.
    /// </summary>
    public class NavigationDataTemplate : DataTemplate
    {
    }
}
