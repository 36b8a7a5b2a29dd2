/*
 * Maps true to Visible and false to Collapsed, or to Hidden when the caller asks for it.
 */
using System.Windows;

namespace Sage.PL.Reports.App.Utils
{
    public static class VisibilityConverter
    {
        public static Visibility Convert(bool flag, Visibility hiddenOrCollapsed = Visibility.Collapsed)
        {
            return flag ? Visibility.Visible : hiddenOrCollapsed;
        }
    }
    
}
