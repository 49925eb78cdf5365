using System.ComponentModel;
using System.Windows;
using MahApps.Metro.Controls;
using VAS3000.Adapter;

namespace VAS3000.MyPages
{
    /// <summary>
    /// The prompt shown while the main unit is locked. It closes only when the typed password is
    /// the device's (which unlocks the device) or when the device reports itself unlocked.
    /// </summary>
    public partial class PasswordWindow : MetroWindow
    {
        public bool IsChangePSWMode1;   // false: enter the password (the lock prompt)
        public string password;         // the device's password
        public bool pswConfirm;         // true once the window may close

        public PasswordWindow()
        {
            InitializeComponent();
            Loaded += (s, e) => pswBox.Focus();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (pswBox.Password == password)
            {
                pswConfirm = true;
                CVASData.mCVASData.loackFlag = false;
                CVASData.mCVASData.writePassword();
                Close();
            }
            else
            {
                WarningMSG.Text = "Wrong password";
                pswBox.Clear();
            }
        }

        private void MetroWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !pswConfirm;
        }
    }
}
