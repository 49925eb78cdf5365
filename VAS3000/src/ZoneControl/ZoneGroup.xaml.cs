/*
 * Builds 96 zone items, each a number label beside a 16-character name box, and highlights the
 * selected item. A mouse press anywhere on an item moves the highlight and raises
 * m_ZoneGroupClickEvent with the item's index. Names travel as 16-byte arrays in m_ZoneName.
 * CopytoAllZoneName fills them, refreshAllZoneName shows them, and the edited text goes back only
 * through calcAllZoneNameB_ytes_fromAllItems_toGroups, so the boxes and m_ZoneName differ until
 * that call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommLibrary;

namespace VAS3000.ZoneControl
{
    /// <summary>
    /// The keys (zones) of an RPM/RFM with their editable 16-byte names; a click selects the key
    /// whose zone row is shown.
    /// </summary>
    public partial class ZoneGroup : UserControl
    {
        public const int Max_Zones = 96;
        private const int LEN_NAME = 16;

        public delegate void OnZoneGrupSelectEvent(int index, MouseButtonEventArgs e);
        public event OnZoneGrupSelectEvent m_ZoneGroupClickEvent;

        public byte[][] m_ZoneName = new byte[Max_Zones][];
        private readonly TextBox[] names = new TextBox[Max_Zones];
        private int m_selZoneIndex;

        public ZoneGroup()
        {
            InitializeComponent();
            for (int i = 0; i < Max_Zones; i++)
            {
                m_ZoneName[i] = new byte[LEN_NAME];
                names[i] = new TextBox { MaxLength = LEN_NAME };
                // The item's Tag holds its index, which the click handler reads back as the
                // selection.
                DockPanel item = new DockPanel { Tag = i, Margin = new Thickness(1) };
                item.Children.Add(new TextBlock { Text = (i + 1).ToString(), Width = 28, VerticalAlignment = VerticalAlignment.Center });
                item.Children.Add(names[i]);
                // The preview event comes before the TextBox handles the press, so a click inside
                // the name box also selects the zone.
                item.PreviewMouseLeftButtonDown += item_PreviewMouseLeftButtonDown;
                zonePanel.Children.Add(item);
            }
            // m_selZoneIndex is already 0 here, so the setter only clears and then highlights item
            // 0.
            selZoneIndex = 0;
        }

        public int selZoneIndex
        {
            get { return m_selZoneIndex; }
            // Clears the old item's background before moving on, so only one item is highlighted.
            // A value outside 0-95 throws at the Children index after the old highlight is gone.
            set
            {
                ((Panel)zonePanel.Children[m_selZoneIndex]).ClearValue(Panel.BackgroundProperty);
                m_selZoneIndex = value;
                ((Panel)zonePanel.Children[value]).Background = SystemColors.HighlightBrush;
            }
        }

        private void item_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            selZoneIndex = (int)((FrameworkElement)sender).Tag;
            if (m_ZoneGroupClickEvent != null)
                m_ZoneGroupClickEvent(selZoneIndex, e);
        }

        // Shows the first zonNum keys (the max zone setting).
        public void setRowZoneShare(int zonNum)
        {
            // Only visibility changes, so the selected index can point at a hidden item.
            for (int i = 0; i < Max_Zones; i++)
                zonePanel.Children[i].Visibility = i < zonNum ? Visibility.Visible : Visibility.Collapsed;
        }

        public void CopytoAllZoneName(byte[][] zoneNames)
        {
            for (int i = 0; i < Max_Zones; i++)
                Array.Copy(zoneNames[i], m_ZoneName[i], LEN_NAME);
        }

        public void refreshAllZoneName()
        {
            for (int i = 0; i < Max_Zones; i++)
                names[i].Text = UtilCover.bytesToString(m_ZoneName[i], LEN_NAME);
        }

        // The edited names back into m_ZoneName.
        public void calcAllZoneNameB_ytes_fromAllItems_toGroups()
        {
            for (int i = 0; i < Max_Zones; i++)
                m_ZoneName[i] = UtilCover.stringToBytes(names[i].Text, LEN_NAME);
        }
    }
}
