/*
 * Chooses a button template from the runtime type of the bound item: BOM items, delivery DTOs and
 * inventory states each get their own template. The first matching type check wins. Any other item
 * goes to the base selector, which returns no template.
 */
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.DTO;
using Sage.PL.Reports.Model.InventoryState;

namespace Sage.PL.Reports.App.Utils
{
    public class IssueCorrectionButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BomItemTemplate { get; set; }
        public DataTemplate DeliveryDtoTemplate { get; set; }
        public DataTemplate InventoryStateTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is BomItem)
            {
                return BomItemTemplate;
            }
            if (item is DeliveryDTO)
            {
                return DeliveryDtoTemplate;
            }
            if (item is InventoryState)
            {
                return InventoryStateTemplate;
            }
            return base.SelectTemplate(item, container);
        }
    }
}
