/*
 * Chooses the template for each entry in the work card selection list from its runtime type: an
 * order operation, merged machines, a site, or a NullViewItem placeholder. The first matching
 * check wins. Any other item goes to the base selector, which returns no template.
 */
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Reports.Model;
using Sage.PL.Reports.Model.Order;
using Sage.PL.Reports.Model.Utils;
using Sage.PL.Reports.Services.Services.Machines;

namespace Sage.PL.Reports.App.Utils
{
    public class WorkCardSelectionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OperationTemplate { get; set; }
        public DataTemplate MachineTemplate { get; set; }
        public DataTemplate SiteTemplate { get; set; }
        public DataTemplate NullItem { get; set; }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is OrderOperation)
            {
                return OperationTemplate;
            }
            if (item is MergedMachines)
            {
                return MachineTemplate;
            }
            if (item is Site)
            {
                return SiteTemplate;
            }

            if (item is NullViewItem)
            {
                return NullItem;
            }
            return base.SelectTemplate(item, container);
        }
    }
    
}
