using MahApps.Metro.Controls;

namespace VAS3000
{
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
