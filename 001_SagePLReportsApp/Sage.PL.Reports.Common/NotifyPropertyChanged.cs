using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Sage.PL.Reports.Common
{
    /// <summary>
    /// Base of the panel's view models and bindable objects.
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the calling property or the given name; an empty name tells
        /// the bindings that every property changed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
