using System.Windows;
using VAS3000.Language;

namespace VAS3000
{
    public partial class App : Application
    {
        // The reply path made at start; MainWindow joins the pages to it.
        public static ReplyRouter Router;

        protected override void OnStartup(StartupEventArgs e)
        {
            Router = AppStart.Start(Dispatcher);
            LocalizationXamlResources.Attach(Resources);
            base.OnStartup(e);
        }
    }
}
