using System.Windows.Controls;
using System.Windows.Data;
using Sage.PL.Reports.DAL.PMF;

namespace Sage.PL.Reports.App.Views
{
    /// <summary>
    /// Products that can be added to the order's BOM, searched by code or name.
    /// </summary>
    public partial class AddProductView : UserControl
    {
        public AddProductView()
        {
            InitializeComponent();
        }

        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Products.ItemsSource == null)
            {
                return;
            }

            var text = Search.Text.ToUpper();
            CollectionViewSource.GetDefaultView(Products.ItemsSource).Filter = item => item is ProductsView product &&
                ((product.ItemCode ?? "").ToUpper().Contains(text) || (product.ItemName ?? "").ToUpper().Contains(text));
        }
    }
}
