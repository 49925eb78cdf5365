/*
 * Builds six key rows in code, each with a mode combo and a value combo. The value combo lists
 * either 90 zones or 6 messages, depending on the mode. updateButton loads a key from data without
 * raising the change event. A choice made by the user is reported through
 * OnSingleDeviceDataChanged as key index, mode byte and index byte.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace VAS3000.ZoneControl.NewRPMControl
{
    /// <summary>
    /// buttonIndex is the key from 0 to 5, mode is 0 for zone or 1 for message, and data is the
    /// selected index in that list.
    /// </summary>
    public delegate void SingleDeviceDataChanged(object sender, int buttonIndex, byte mode, byte data);

    /// <summary>
    /// The six keys of one RPM unit: per key a mode (0 zone, 1 message) and the zone or message it
    /// calls.
    /// </summary>
    public partial class NewSingleZoneUnit : UserControl
    {
        private const int MaxButtons = 6;
        private static readonly string[] modeNames = { "Zone", "Message" };
        private readonly List<string> zoneNames = new List<string>();
        private readonly List<string> messageNames = new List<string>();
        private readonly ComboBox[] modes = new ComboBox[MaxButtons];
        private readonly ComboBox[] values = new ComboBox[MaxButtons];
        private bool isUpdating;

        public event SingleDeviceDataChanged OnSingleDeviceDataChanged;

        public NewSingleZoneUnit()
        {
            InitializeComponent();
            // Zone entries read "Zone 1" to "Zone 90", so index 0 is shown as "Zone 1". Message
            // entries run from "Message 0" to "Message 5".
            for (int i = 0; i < 90; i++)
                zoneNames.Add("Zone " + (i + 1));
            for (int i = 0; i < 6; i++)
                messageNames.Add("Message " + i);
            for (int i = 0; i < MaxButtons; i++)
            {
                // Tag holds the key index, which both handlers read to find their row.
                modes[i] = new ComboBox { ItemsSource = modeNames, Tag = i, Width = 80 };
                values[i] = new ComboBox { Tag = i, Width = 90 };
                modes[i].SelectionChanged += mode_SelectionChanged;
                values[i].SelectionChanged += value_SelectionChanged;
                StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(1) };
                row.Children.Add(new TextBlock { Text = "Key " + (i + 1), Width = 40, VerticalAlignment = VerticalAlignment.Center });
                row.Children.Add(modes[i]);
                row.Children.Add(values[i]);
                buttons.Children.Add(row);
            }
        }

        public void updateButton(int buttonIndex, int modeIndex, int zoneIndex, int messageIndex)
        {
            // isUpdating stays set while both indexes change. The mode change resets the value to
            // 0, and that reset, along with the final value, must not be reported as a user edit.
            isUpdating = true;
            // Any mode other than 0 is shown as Message. A mode byte of 2, for example, appears as
            // Message.
            modes[buttonIndex].SelectedIndex = modeIndex == 0 ? 0 : 1;
            // The mode handler has already swapped the list, so the index lands in the matching
            // list. Zone index 4 shows "Zone 5".
            values[buttonIndex].SelectedIndex = modeIndex == 0 ? zoneIndex : messageIndex;
            isUpdating = false;
        }

        private void mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int i = (int)((ComboBox)sender).Tag;
            // Swapping the list can first fire value_SelectionChanged with -1. That is filtered
            // out, and the reset to 0 below then reports the first zone or message.
            values[i].ItemsSource = modes[i].SelectedIndex == 0 ? zoneNames : messageNames;
            values[i].SelectedIndex = 0;
        }

        private void value_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int i = (int)((ComboBox)sender).Tag;
            // For example, a user choosing "Message 2" on key 3 raises (this, 2, 1, 2). Loads
            // through updateButton and cleared selections raise nothing.
            if (!isUpdating && values[i].SelectedIndex >= 0 && OnSingleDeviceDataChanged != null)
                OnSingleDeviceDataChanged(this, i, (byte)modes[i].SelectedIndex, (byte)values[i].SelectedIndex);
        }
    }
}
