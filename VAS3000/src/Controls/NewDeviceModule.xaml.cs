using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VAS3000.Controls
{
    /// <summary>
    /// One device entry of the left device list on the General and Surveillance pages.
    /// </summary>
    public partial class NewDeviceModule : UserControl
    {
        public delegate void onClick(object sender, RoutedEventArgs e);
        public event onClick onclickEvent;

        public int appID;
        public int devID;
        public int iTag;
        public string DevAddr;

        /// <summary>
        /// The hosts disable every entry on a click and turn this timer on; if no reply re-enables
        /// the list first, the tick does it.
        /// </summary>
        public DispatcherTimer stopTimer = new DispatcherTimer();

        public NewDeviceModule()
        {
            InitializeComponent();
            stopTimer.Interval = TimeSpan.FromSeconds(5);
            stopTimer.Tick += (s, e) => { stopTimer.Stop(); enableDevice(); };
        }

        public string DeviceName
        {
            get { return edTitle.Text; }
            set { edTitle.Text = value; }
        }

        public string DevId
        {
            get { return edDevId.Text; }
            set { edDevId.Text = value; }
        }

        private bool m_isSelected;
        public bool isSelected
        {
            get { return m_isSelected; }
            set
            {
                m_isSelected = value;
                if (value)
                    devButton.Background = SystemColors.HighlightBrush;
                else
                    devButton.ClearValue(Control.BackgroundProperty);
            }
        }

        public void enableDevice()
        {
            devButton.IsEnabled = true;
        }

        public void disableDevice()
        {
            devButton.IsEnabled = false;
        }

        private void devButton_Click(object sender, RoutedEventArgs e)
        {
            if (onclickEvent != null)
                onclickEvent(this, e);
        }
    }
}
