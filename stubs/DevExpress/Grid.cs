// Stand-in for the DevExpress WPF controls: the grid column header.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// A header whose default template (replaced by any styled one) is a Border named PART_Border around its content.
    /// </summary>
    public class GridColumnHeader : ContentControl
    {
        public GridColumnHeader()
        {
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border), "PART_Border");
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            SetCurrentValue(TemplateProperty, new ControlTemplate(typeof(GridColumnHeader)) { VisualTree = border });
        }
    }
}
