using System.Windows;
using DevExpress.Xpf.Core;
using Sage.PL.Reports.App.Views.SplashScreen;

namespace Sage.PL.Reports.App
{
    /// <summary>
    /// The panel's start: the splash screen shows while the shell window (StartupUri) loads; it
    /// closes itself after a few seconds.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            DXSplashScreen.Show<SplashScreenView>();
            base.OnStartup(e);
        }
    }
}
