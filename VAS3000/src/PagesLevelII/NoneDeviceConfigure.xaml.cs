using System.Windows.Controls;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// Shown in place of a settings page while no device is selected.
    /// </summary>
    public partial class NoneDeviceConfigure : Page
    {
        public NoneDeviceConfigure()
        {
            InitializeComponent();
        }
    }
}
