/*
 * Defines an attached Brush property that recolours a DevExpress grid column header. Setting it on
 * a GridColumnHeader finds the Border named PART_Border inside the header, gives it the brush as
 * its background and adds white 1-unit left and right borders. If the header is not loaded yet,
 * the change waits for a Loaded handler that runs once. Other kinds of object store the value, but
 * nothing is drawn.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;

namespace Sage.PL.Reports.App.Utils
{
    public class GridColumnHeaderProperties
    {
        public static readonly DependencyProperty BackgroundColorProperty
            = DependencyProperty.RegisterAttached(
                "BackgroundColor"
                , typeof(Brush)
                , typeof(GridColumnHeaderProperties)
                , new PropertyMetadata(default(Brush), BackgroundColorChanged));
 
        public static Brush GetBackgroundColor(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundColorProperty);
        }
 
        public static void SetBackgroundColor(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundColorProperty, value);
        }
 
        static void BackgroundColorChanged(
            DependencyObject dependencyObject
            , DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Only GridColumnHeader targets react; on any other element the value is just stored.
            GridColumnHeader columnHeader = dependencyObject as GridColumnHeader;
            if (columnHeader == null)
            {
                return;
            }
 
            Action setBackground = () =>
            {
                // The Border is looked up by name under the header; if none is found, the change
                // is dropped without an error.
                System.Windows.Controls.Border border = LayoutHelper.FindElementByName(
                        columnHeader
                        , "PART_Border") as System.Windows.Controls.Border;
                if (border == null)
                {
                    return;
                }
 
                border.BorderThickness = new Thickness(
                    left: 1
                    , top: 0
                    , right: 1
                    , bottom: 0);
                border.BorderBrush = Brushes.White;
                // A NewValue that is not a Brush, including null, clears the background.
                border.Background = dependencyPropertyChangedEventArgs.NewValue as Brush;
            };
 
            if (columnHeader.IsLoaded)
            {
                setBackground();
                return;
            }
 
            // The variable is declared before it is assigned so the lambda can refer to itself and
            // unsubscribe after the first Loaded. Without this, the brush would be applied again
            // on every later load.
            RoutedEventHandler loadedEventHandler = null;
            loadedEventHandler = (sender, args) =>
            {
                columnHeader.Loaded -= loadedEventHandler;
                setBackground();
            };
 
            columnHeader.Loaded += loadedEventHandler;
        }
    }
}
