using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace VAS3000.Controls
{
    public delegate void PortControlComboBoxChanged(PortControl sender, int selectIndex, int tag);

    /// <summary>
    /// One port row of a settings page: its name, a function/priority list (ComboBox1) and a zone
    /// list (ComboBox3). A list is shown once the page gives it items.
    /// </summary>
    public partial class PortControl : UserControl
    {
        public event PortControlComboBoxChanged ComboBoxChangedEvent;

        public PortControl()
        {
            InitializeComponent();
        }

        public string portname
        {
            get { return PortName.Text; }
            set { PortName.Text = value; }
        }

        public List<string> ComboBox1List
        {
            get { return ComboBox1.ItemsSource as List<string>; }
            set { ComboBox1.ItemsSource = value; ComboBox1.Visibility = Visibility.Visible; }
        }

        public List<string> ComboBox3List
        {
            get { return ComboBox3.ItemsSource as List<string>; }
            set { ComboBox3.ItemsSource = value; ComboBox3.Visibility = Visibility.Visible; }
        }

        public int ComboBox1SelectedIndex
        {
            get { return ComboBox1.SelectedIndex; }
            set { ComboBox1.SelectedIndex = value; }
        }

        public int ComboBox3SelectedIndex
        {
            get { return ComboBox3.SelectedIndex; }
            set { ComboBox3.SelectedIndex = value; }
        }

        // The tag is the port's index, the number after the '_' in its x:Name (e.g. Emergency_4).
        private void ComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxChangedEvent != null)
                ComboBoxChangedEvent(this, ComboBox1.SelectedIndex, int.Parse(Name.Split('_')[1]));
        }
    }
}
