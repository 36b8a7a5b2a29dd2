/*
 * Picks a WPF data template for a toggle-button item by its runtime type. A BomItem gets one of
 * two templates depending on its state, Delivery and InventoryState items get their own, and
 * anything else falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Bom;
using Sage.PL.Reports.Model.ErpObjects;
using Sage.PL.Reports.Model.InventoryState;

namespace Sage.PL.Reports.App.Utils
{
    public class BomToggleButtonTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is BomItem bomItem)
            {
                // Only the Actual state gets BomItemTemplate; every other BomItemState value gets
                // NewBomItemTemplate.
                if (bomItem.BomItemState == BomItemState.Actual)
                {
                    return BomItemTemplate;
                }

                return NewBomItemTemplate;
            }
            else if (item is Delivery)
            {
                return DeliveryTemplate;
            }
            else if (item is InventoryState)
            {
                return InventoryStateTemplate;
            }

            return base.SelectTemplate(item, container);
        }

        /// <summary>
        /// A template property that was never set is null, and that null is what gets returned for
        /// the matching items.
        /// </summary>
        public DataTemplate BomItemTemplate { get; set; }
        public DataTemplate DeliveryTemplate { get; set; }
        public DataTemplate NewBomItemTemplate { get; set; }
        public DataTemplate InventoryStateTemplate { get; set; }
    }
}
