// Stand-in for the DevExpress WPF controls: the splash screen and the visual tree search.
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// One splash window at a time, shown with Show and closed with Close.
    /// </summary>
    public static class DXSplashScreen
    {
        private static Window _window;

        public static bool IsActive => _window != null;

        public static void Show<T>() where T : UIElement, new()
        {
            _window = new Window
            {
                Content = new T(),
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = false,
                Topmost = true
            };
            _window.Show();
        }

        public static void Close()
        {
            _window?.Close();
            _window = null;
        }
    }
}

namespace DevExpress.Xpf.Core.Native
{
    public static class LayoutHelper
    {
        /// <summary>
        /// Returns the first element named <paramref name="name"/> in the visual tree of
        /// <paramref name="root"/> (the root included, depth first), or null.
        /// </summary>
        public static FrameworkElement FindElementByName(FrameworkElement root, string name)
        {
            if (root.Name == name)
            {
                return root;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                FrameworkElement found = VisualTreeHelper.GetChild(root, i) is FrameworkElement child
                    ? FindElementByName(child, name)
                    : null;
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
