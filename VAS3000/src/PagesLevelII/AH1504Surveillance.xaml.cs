using System.Windows.Controls;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// Surveillance view of the AH-1504 and of every model without supervision flags (DS02, DS08,
    /// RVC-100D): SurveillancePage shows it without IDs and sends it nothing, as the adapter keeps
    /// no supervision data for them.
    /// </summary>
    public partial class AH1504Surveillance : Page
    {
        public AH1504Surveillance()
        {
            InitializeComponent();
        }
    }
}
