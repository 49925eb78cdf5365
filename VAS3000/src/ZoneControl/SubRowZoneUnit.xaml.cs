/*
 * Hosts up to 16 SingleZoneUnit children, found by name as singleDev_N or zoneBtn_N, and keeps one
 * byte per device in m_singleZoneByte. The constructor allocates that array and subscribes to each
 * child's click event. A click reduces the child's data to one byte, stores it at the device index
 * and raises m_OnPageZoneClickEvent with the whole array. refreshAllSingPorts goes the other way,
 * expanding each stored byte back into the child's port bytes. It locates each slot through the
 * GroupDevID values that setDeviceCount assigns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using Lib.Controls;

namespace VAS3000.ZoneControl
{
    /// <summary>
    /// SubRowZoneUnit.xaml 的交互逻辑
    /// </summary>
    public partial class SubRowZoneUnit : UserControl
    {
        /// <summary>
        /// Number of device children searched in each loop and the length of m_singleZoneByte.
        /// </summary>
        public const int Max_SingleZone = 16;
        /// <summary>
        /// Count of port bytes copied into each child's m_singleZone on refresh.
        /// </summary>
        public const int MaxSinglePort = 6;
        public const int Max_Zones = 96;

        /// <summary>
        /// Indexed by device index; each slot holds the byte stored from that device's last click
        /// and is read back by refreshAllSingPorts.
        /// </summary>
        public byte[] m_singleZoneByte;//one byte represent one device

        /// <summary>
        /// Registered under the name "SubRowindex" and wrapped by Rowindex; a change renumbers the
        /// children's iTag through onRowIndexChange.
        /// </summary>
        public static readonly DependencyProperty RowindexProperty = DependencyProperty.Register(
           "SubRowindex", typeof(int), typeof(SubRowZoneUnit),
           new FrameworkPropertyMetadata(DefaultRindex, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(onRowIndexChange)));


        private const int DefaultRindex = 0;
        public const int COLMAX = 12;

        public delegate void OnPageZoneClickEvent(int devindex, byte[] mdata, RoutedEventArgs e);
       
        public SubRowZoneUnit()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that FindName can resolve the named children when
            // subscribing.
            initialSingleRowByte();
        }
        public void initialSingleRowByte()
        {
            // Replaces any existing array, so calling this again clears all stored bytes and also
            // adds another handler to each child.
            m_singleZoneByte = new byte[Max_SingleZone];

            initalAllDev();
        }

        public void initalAllDev()
        {
            SingleZoneUnit sgzUnit = null;
            string strname = string.Empty;

            for (int i = 0; i < Max_SingleZone; i++)
            {
                strname = string.Format("singleDev_{0}", i);
                sgzUnit = (SingleZoneUnit)this.FindName(strname);
                // Names that are not found are skipped.
                if (sgzUnit != null)
                {
                    sgzUnit.m_SingleZoneClickEvent += new SingleZoneUnit.OnSingleZoneClickEvent(sgzUnit_m_SingleZoneClickEvent);
                };
            }


        }
        public event OnPageZoneClickEvent m_OnPageZoneClickEvent;
        private void sgzUnit_m_SingleZoneClickEvent(int devindex, int index, byte[] data, RoutedEventArgs e)
        {

            // Reduces the child's data array to the single byte kept for that device.
            byte value = CUlitity.convertByte6ToLow6(data);
            m_singleZoneByte[devindex] = value;
            Debug.WriteLine(value);
            CommLibrary.IPProces.printAryByte("\n before  ...Single Zone bytes: ", data);
            if (m_OnPageZoneClickEvent != null)
            {
                // Subscribers receive the shared array itself, not a copy, so they see later
                // changes to it.
                m_OnPageZoneClickEvent(devindex, m_singleZoneByte, e);
            }
        }
        public void refreshAllSingPorts()
        {
            SingleZoneUnit sgzUnit = null;
            string strname = string.Empty;

            for (int i = 0; i < Max_SingleZone; i++)
            {
                strname = string.Format("singleDev_{0}", i);
                sgzUnit = (SingleZoneUnit)this.FindName(strname);
                // setVisbility sets GroupDevID to 100 times (index + 1), so dividing by 100 and
                // subtracting 1 recovers the index: "300" gives 300 / 100 - 1 = 2.
                int index = int.Parse(sgzUnit.GroupDevID) / 100 - 1;
                byte value = m_singleZoneByte[index];
                // Expands the stored byte into an array; only the first MaxSinglePort entries go
                // into the child before it redraws its ports.
                byte[] singlebytes = CUlitity.catsByteHLToByteAry8(value);
                if (sgzUnit != null)
                {
                    Array.Copy(singlebytes, sgzUnit.m_singleZone, MaxSinglePort);
                    sgzUnit.refreshAllPorts();
                }
            }
        }
        public void setRowZoneShare(int zonNum)
        {
            // Accepts 0 through 16; 0 disables every child and 16 enables them all.
            if (zonNum < 0 || zonNum > Max_SingleZone) return;
            SingleZoneUnit sgzUnit = null;
            string strname = string.Empty;


            for (int j = 0; j < Max_SingleZone; j++)
            {
                strname = string.Format("singleDev_{0}", j);
                sgzUnit = (SingleZoneUnit)this.FindName(strname);
                if (sgzUnit != null)
                {

                    // Children below zonNum are enabled: zonNum 4 enables singleDev_0 to
                    // singleDev_3.
                    if (j < zonNum)
                        sgzUnit.IsEnabled = true;
                    else
                        sgzUnit.IsEnabled = false;
                }


            }
        }

        #region Base Function (Rindex support,zonename support)
        public int Rowindex
        {
            get { return (int)GetValue(RowindexProperty); }
            set { SetValue(RowindexProperty, value); }
        }
        private static void onRowIndexChange(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {

            SubRowZoneUnit dataControl = obj as SubRowZoneUnit;
            if (dataControl != null)
            {
                int index = (int)args.NewValue;
                dataControl.updateAllSingleZoneUnit(index);

            }
        }
        public void setZoneName(int index, string strName)
        {
            SingleZoneUnit sgzUnit = null;
            string strname = string.Empty;
            // Uses zoneBtn_ names, unlike the singleDev_ names in the device methods; if no child
            // has the name, nothing changes.
            strname = string.Format("zoneBtn_{0}", index);
            sgzUnit = (SingleZoneUnit)this.FindName(strname);
            if (sgzUnit != null)
            {
                sgzUnit.zoneName = strName;
            }

        }
        public string getZoneName(int index)
        {
            SingleZoneUnit sgzUnit = null;
            string strname = string.Empty;
            strname = string.Format("zoneBtn_{0}", index);
            sgzUnit = (SingleZoneUnit)this.FindName(strname);
            if (sgzUnit != null)
            {
                return sgzUnit.zoneName;
            }
            return string.Empty;
        }
        public void updateAllSingleZoneUnit(int rindex)
        {
            SingleZoneUnit sgzUnit = null;
            string strname = string.Empty;

            for (int i = 0; i < Max_SingleZone; i++)
            {
                strname = string.Format("zoneBtn_{0}", i);
                sgzUnit = (SingleZoneUnit)this.FindName(strname);
                if (sgzUnit != null)
                {
                    // Numbers each child across rows: row 2, column 3 gives 12 * 2 + 3 = 27.
                    sgzUnit.iTag = COLMAX * rindex + i;
                }
            }
        }
        #endregion


        public void setDeviceCount(int deviceCount)
        {
            // Every child of zoneUnits is cast to SingleZoneUnit and hidden first, so only the
            // first deviceCount end up visible.
            foreach (SingleZoneUnit child in zoneUnits.Children)
            {
                child.Visibility = System.Windows.Visibility.Collapsed;
            }

            for (int i = 0; i < deviceCount; i++)
            {
                setVisbility(i);
            }
        }

        private void setVisbility(int index)
        {
            SingleZoneUnit sgzUnit = null;
            string strname = string.Empty;

            strname = string.Format("singleDev_{0}", index);
            sgzUnit = (SingleZoneUnit)this.FindName(strname);
            if (sgzUnit != null)
            {
                sgzUnit.Visibility = System.Windows.Visibility.Visible;
                // Index 0 gets "100", index 1 gets "200", and so on; refreshAllSingPorts turns
                // these back into array indexes.
                sgzUnit.GroupDevID = (100 + index * 100).ToString();
            }
        }

        public void setDeviceName(int index, string name)
        {
            SingleZoneUnit sgzUnit = null;
            string strname = string.Empty;

            strname = string.Format("singleDev_{0}", index);
            sgzUnit = (SingleZoneUnit)this.FindName(strname);
            if (sgzUnit != null)
            {
                // Sets the title of the device named singleDev_index; an index with no such child
                // is ignored.
                sgzUnit.GroupTitle = name;
            }
        }

    }

}
