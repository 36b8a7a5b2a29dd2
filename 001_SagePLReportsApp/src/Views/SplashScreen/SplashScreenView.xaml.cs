/*
 * Closes the DevExpress splash screen six seconds after this view is created, using a dispatcher
 * timer that ticks on the view's thread, then stops the timer so the close runs only once.
 */
using DevExpress.Xpf.Core;
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Sage.PL.Reports.App.Views.SplashScreen
{
    /// <summary>
    /// Interaction logic for SplashScreenView.xaml
    /// </summary>
    public partial class SplashScreenView : UserControl
    {
        private DispatcherTimer _timer = new DispatcherTimer();
        public SplashScreenView()
        {
            InitializeComponent();
            _timer.Tick += TimerOnTick;
            _timer.Interval = TimeSpan.FromSeconds(6);
            _timer.Start();
        }

        private void TimerOnTick(object sender, EventArgs e)
        {
            // Close is called only while the splash screen is still active.
            if (DXSplashScreen.IsActive)
            {
                DXSplashScreen.Close();
            }

            if (_timer.IsEnabled)
            {
                _timer.Stop();
            }
            _timer = null;
        }
    }
}
