/*
 * Row of 16 NewSingleZoneUnit children found by the names SingleControl_0 to SingleControl_15.
 * Each child has 6 buttons whose mode, zone and message bytes are mirrored in one deviceData per
 * child. Child change events write into that model, updateWholeUnitsfromData loads the whole model
 * from a byte block, and refreshUnits pushes every button back to its child. A pop-up selection
 * list offers 90 zone names or 6 message names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using VAS3000.ZoneControl.NewRPMControl;

namespace VAS3000.Controls.NewRPMControl
{
    public partial class NewRowZoneUnits : UserControl
    {
        /// <summary>
        /// Number of children looked up by name, and the length of the model array.
        /// </summary>
        private const int maxDevices = 16;
        private deviceData[] unitsData = new deviceData[maxDevices];
        private List<string> zoneNames = new List<string>();
        private List<string> messageNames = new List<string>();
        private int temp_ZoneIndex;
        private int temp_MessageIndex;

        public NewRowZoneUnits()
        {
            InitializeComponent();

            // Zone names are 1-based, "Zone 1" to "Zone 90", while message names run from "Message
            // 0" to "Message 5".
            for (int i = 0; i < 90; i++)
            {
                zoneNames.Add("Zone " + (i + 1));
            }
            for (int i = 0; i < 6; i++)
            {
                messageNames.Add("Message " + i);
            }

            for (int i = 0; i < unitsData.Length; i++)
            {
                unitsData[i] = new deviceData();
            }

            InitEvents();
        }

        private void InitEvents()
        {
            for (int i = 0; i < maxDevices; i++)
            {
                String searchpath = "SingleControl_" + i;
                // Missing children are skipped here, whereas updateControl requires every one to
                // exist.
                NewSingleZoneUnit temp_Control = (NewSingleZoneUnit)FindName(searchpath);

                if (temp_Control != null)
                {
                    temp_Control.OnSingleDeviceDataChanged += DeviceDataChanged;
                }

            }
        }


        /// <summary>
        /// The child's Tag must hold its index as text. Mode 0 stores data as the zone and any
        /// other mode as the message, leaving the other array untouched. For example, Tag "3",
        /// button 2, mode 1 and data 4 set Modes[2] to 1 and Messages[2] to 4 in unitsData[3].
        /// </summary>
        private void DeviceDataChanged(object sender, int buttonIndex, byte mode, byte data)
        {
            NewSingleZoneUnit control = (NewSingleZoneUnit)sender;

            int currentcontrolidx = int.Parse(control.Tag.ToString());
            unitsData[currentcontrolidx].Modes[buttonIndex] = mode;
            if (mode == 0)
            {
                unitsData[currentcontrolidx].Zones[buttonIndex] = data;
            }
            else
            {
                unitsData[currentcontrolidx].Messages[buttonIndex] = data;
            }

            Debug.WriteLine(currentcontrolidx + " 台设备的 " + buttonIndex + " 按钮设置模式为 " + mode);
        }

        private void showSelectionChange(int mode)
        {
            String name = "";
            // Mode 0 fills the list with zone names, any other mode with message names.
            if (mode == 0)
            {
                name = "Zone";
              
                Selection.ItemsSource = zoneNames;
            }
            else
            {
                name = "Message";

                Selection.ItemsSource = messageNames;
            }
            ModeNmae.Content = name;
            SelectionChange.Visibility = Visibility.Visible;
        }

        private void save_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, SelectedIndex is -1, which this cast turns into 255.
            byte temp_index = (byte)Selection.SelectedIndex;
            SelectionChange.Visibility = Visibility.Collapsed;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            SelectionChange.Visibility = Visibility.Collapsed;
        }

        private void updateControl(int deviceIndex, int buttonIndex, byte modeIndex, byte ZoneIndex, byte MessageIndex)
        {
            String searchpath = "SingleControl_" + deviceIndex;

            NewSingleZoneUnit temp_Control = (NewSingleZoneUnit)FindName(searchpath);
            temp_Control.updateButton(buttonIndex, modeIndex, ZoneIndex, MessageIndex);
        }

        /// <summary>
        /// Needs 288 bytes in three 96-byte blocks: all modes, then all zones, then all messages,
        /// each ordered device by device and button by button. Fewer bytes throw and extra ones are
        /// ignored. For example, data[111] is the zone of device 2, button 3 (96 + 2*6 + 3).
        /// </summary>
        public void updateWholeUnitsfromData(byte[] data)
        {
            int dataIndex = 0;
            for (int i = 0; i < maxDevices; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    unitsData[i].Modes[j] = data[dataIndex++];
                }
            }
            for (int i = 0; i < maxDevices; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    unitsData[i].Zones[j] = data[dataIndex++];
                }
            }
            for (int i = 0; i < maxDevices; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    unitsData[i].Messages[j] = data[dataIndex++];
                }
            }

            refreshUnits();
        }

        /// <summary>
        /// Pushes all 16×6 model entries to their children; every SingleControl_n must exist.
        /// </summary>
        public void refreshUnits()
        {
            for (int i = 0; i < maxDevices; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    byte temp_Message_index = unitsData[i].Messages[j];
                    byte temp_zone_index = unitsData[i].Zones[j];
                    byte temp_mode_index = unitsData[i].Modes[j];

                    updateControl(i, j, temp_mode_index, temp_zone_index, temp_Message_index);
                }
            }
        }
    }


    /// <summary>
    /// Per-device model made of three parallel 6-byte arrays indexed by button. The getters hand
    /// out the arrays themselves, which is how callers write into them, and the setters swap in any
    /// array without a length check.
    /// </summary>
    public class deviceData
    {
        private byte[] modes = new byte[6];
        private byte[] zones = new byte[6];
        private byte[] messages = new byte[6];

        public byte[] Modes
        {
            set { modes = value; }
            get { return modes; }
        }
        public byte[] Zones
        {
            set { zones = value; }
            get { return zones; }
        }
        public byte[] Messages
        {
            set { messages = value; }
            get { return messages; }
        }
    }
}
