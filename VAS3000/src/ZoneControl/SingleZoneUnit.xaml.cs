using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace VAS3000.ZoneControl
{
    /// <summary>
    /// The zone ports of one device in a zone row: one toggle per port, m_singleZone[i] is 1 when
    /// port i is selected.
    /// </summary>
    public partial class SingleZoneUnit : UserControl
    {
        public const int MaxSinglePort = 6;

        public delegate void OnSingleZoneClickEvent(int devindex, int index, byte[] data, RoutedEventArgs e);
        public event OnSingleZoneClickEvent m_SingleZoneClickEvent;

        public byte[] m_singleZone = new byte[MaxSinglePort];
        public int iTag;
        public string zoneName;

        public SingleZoneUnit()
        {
            InitializeComponent();
            for (int i = 0; i < MaxSinglePort; i++)
            {
                ToggleButton port = new ToggleButton { Content = "Zone " + (i + 1), Tag = i, Margin = new Thickness(1) };
                port.Click += port_Click;
                ports.Children.Add(port);
            }
        }

        public string GroupTitle
        {
            get { return edTitle.Text; }
            set { edTitle.Text = value; }
        }

        /// <summary>
        /// "100" for the first device of a row, "200" for the second...; the click reports
        /// GroupDevID / 100 - 1 as the device index.
        /// </summary>
        public string GroupDevID
        {
            get { return edDevID.Text; }
            set { edDevID.Text = value; }
        }

        public void refreshAllPorts()
        {
            for (int i = 0; i < MaxSinglePort; i++)
                ((ToggleButton)ports.Children[i]).IsChecked = m_singleZone[i] != 0;
        }

        private void port_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton port = (ToggleButton)sender;
            int index = (int)port.Tag;
            m_singleZone[index] = (byte)(port.IsChecked == true ? 1 : 0);
            if (m_SingleZoneClickEvent != null)
                m_SingleZoneClickEvent(int.Parse(GroupDevID) / 100 - 1, index, m_singleZone, e);
        }
    }
}
