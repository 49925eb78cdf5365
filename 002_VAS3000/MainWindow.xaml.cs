using MahApps.Metro.Controls;

namespace VAS3000
{
    public partial class MainWindow : MetroWindow
    {
        // Members the pages call; declared for them to compile, the MainWindow work fills them.
        public static int pagetag;
        public static int CurrentPageAppID;
        public static int CurrentPageDevID;
        public static void able_pagebtn() { }
        public static void Disable_pagebtn() { }
        public void showPage(int index) { }
        public void setRoteSpin(bool on) { }

        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
