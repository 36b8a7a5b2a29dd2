using System.Windows;

namespace Sage.PL.Reports.Common
{
    /// <summary>
    /// Button of a card in a card list; ContainerVisibility shows or hides the whole card.
    /// </summary>
    public class CardViewButtonDescription : ButtonDescription
    {
        private int _containerVisibility;

        public Visibility ContainerVisibility
        {
            get => (Visibility)_containerVisibility;
            set
            {
                _containerVisibility = (int)value;
                OnPropertyChanged();
            }
        }
    }
}
