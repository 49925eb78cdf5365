using System;
using System.Windows;
using MahApps.Metro.Controls;
using VAS3000.Adapter;

namespace VAS3000.PagesLevelII
{
    /// <summary>
    /// Edits the 24 sub-zones (50 zone bytes, one per main/EX unit, and a 16-byte name each) in
    /// the store of the page that opens it: CVASData for VASConfigPage, CAVS100Data for
    /// AVS_100_BGM_page. OK keeps the names and answers true; the opener then sends the preset.
    /// </summary>
    public partial class SubZoneSettingWindow : MetroWindow
    {
        public const int Max_SubZone = 24;
        public VASConfigPage _parentWin;
        public AVS_100_BGM_page _parentWin2;
        public int AppID;
        public int DeviceID;
        public string DeviceName;

        public SubZoneSettingWindow()
        {
            InitializeComponent();
            m_zonGroup.setRowZoneShare(Max_SubZone);
            m_zonGroup.m_ZoneGroupClickEvent += (index, e) => refreshZoneRow();
            m_rowZone.m_OnPageZoneClickEvent += (devindex, mdata, e) => Array.Copy(mdata, zoneData[m_zonGroup.selZoneIndex], 50);
        }

        private bool isBGM
        {
            get { return _parentWin2 != null; }
        }

        // Read anew each time: selectAllSubZones replaces the row arrays.
        private byte[][] zoneData
        {
            get { return isBGM ? CAVS100Data.mCAVS100Data.m_SubZonedata : CVASData.mCVASData.m_SubZonedata; }
        }

        private byte[][] zoneNames
        {
            get { return isBGM ? CAVS100Data.mCAVS100Data.SubZoneName : CVASData.mCVASData.SubZoneName; }
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Title_Name.Text = " Device Name :" + DeviceName + "  Device ID :" + DeviceID.ToString("x2");
            updateSubZoneGUI();
        }

        /// <summary>
        /// Shows the store's names and the selected sub-zone's zones (also after a preset recall).
        /// </summary>
        public void updateSubZoneGUI()
        {
            for (int i = 0; i < Max_SubZone; i++)
                Array.Copy(zoneNames[i], m_zonGroup.m_ZoneName[i], 16);
            m_zonGroup.refreshAllZoneName();
            refreshZoneRow();
        }

        private void refreshZoneRow()
        {
            Array.Copy(zoneData[m_zonGroup.selZoneIndex], m_rowZone.m_singleZoneByte, 50);
            m_rowZone.setDeviceCount(isBGM ? CAVS100Data.mCAVS100Data.getMainDeviceCount() : CVASData.mCVASData.getMainDeviceCount());
            m_rowZone.refreshAllSingPorts();
        }

        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            if (isBGM)
                CAVS100Data.mCAVS100Data.clearCurrentSubZone(m_zonGroup.selZoneIndex);
            else
                CVASData.mCVASData.clearCurrentSubZone(m_zonGroup.selZoneIndex);
            refreshZoneRow();
        }

        private void btnSelAll_Click(object sender, RoutedEventArgs e)
        {
            if (isBGM)
                CAVS100Data.mCAVS100Data.selectAllSubZones(m_zonGroup.selZoneIndex);
            else
                CVASData.mCVASData.selectAllSubZones(m_zonGroup.selZoneIndex);
            refreshZoneRow();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            m_zonGroup.calcAllZoneNameB_ytes_fromAllItems_toGroups();
            for (int i = 0; i < Max_SubZone; i++)
                Array.Copy(m_zonGroup.m_ZoneName[i], zoneNames[i], 16);
            DialogResult = true;
        }
    }
}
