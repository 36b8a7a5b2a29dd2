using System.Windows;
using System.Windows.Controls;
using Sage.PL.Reports.Model.DTO;

namespace Sage.PL.Reports.App.Utils
{
    /// <summary>
    /// Picks the button template for inventory documents or deliveries. Any other item falls back
    /// to the base selector.
    /// </summary>
    public class PrintSelectionButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DocumentTemplate { get; set; }
        public DataTemplate DeliveryTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is InventoryDocumentDTO)
            {
                return DocumentTemplate;
            }
            if (item is DeliveryDTO)
            {
                return DeliveryTemplate;
            }
            return base.SelectTemplate(item, container);
        }
    }
}
