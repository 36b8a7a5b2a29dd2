using Sage.PL.Reports.Common;
using Sage.PL.Reports.Services.Interfaces.Api.Navigator;

namespace Sage.PL.Reports.Services.Services.Api.Navigator
{
    /// <summary>
    /// Keeps the top bar's extra button; the shell shows it through the change notification.
    /// </summary>
    public class PmfViewRegistry : NotifyPropertyChanged, IPmfViewRegistry
    {
        private ButtonDescription _extraButtonOnTopBar;

        public ButtonDescription ExtraButtonOnTopBar
        {
            get => _extraButtonOnTopBar;
            set
            {
                _extraButtonOnTopBar = value;
                OnPropertyChanged();
            }
        }
    }
}
