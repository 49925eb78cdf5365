/*
 * Lays out one row of 50 SingleZoneUnit children, all collapsed at first, and keeps one byte per
 * unit in m_singleZoneByte. A click on a unit packs that unit's port array into its byte and
 * raises m_OnPageZoneClickEvent with the whole row array. refreshAllSingPorts goes the other way,
 * unpacking each byte into its unit and redrawing it. setDeviceCount chooses how many units show,
 * and updateAllSingleZoneUnit numbers them for the given row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Lib.Controls;

namespace VAS3000.ZoneControl
{
    /// <summary>
    /// The zones of one key: one SingleZoneUnit per main/EX unit, and one byte per unit holding
    /// its selected ports in bits 0-5 (the 50 bytes of an RPM/RFM zone row).
    /// </summary>
    public partial class RowZoneUnit : UserControl
    {
        public const int Max_SingleZone = 50;

        public byte[] m_singleZoneByte = new byte[Max_SingleZone];

        public delegate void OnPageZoneClickEvent(int devindex, byte[] mdata, RoutedEventArgs e);
        public event OnPageZoneClickEvent m_OnPageZoneClickEvent;

        private readonly List<SingleZoneUnit> units = new List<SingleZoneUnit>();

        public RowZoneUnit()
        {
            InitializeComponent();
            for (int i = 0; i < Max_SingleZone; i++)
            {
                // GroupDevID "100", "200"... is what the unit's click turns back into its index.
                SingleZoneUnit unit = new SingleZoneUnit { Visibility = Visibility.Collapsed, GroupDevID = (100 + i * 100).ToString() };
                // Each unit reports its own index as devindex, so the handler can write its byte
                // without searching units.
                unit.m_SingleZoneClickEvent += unit_m_SingleZoneClickEvent;
                units.Add(unit);
                zoneUnits.Children.Add(unit);
            }
        }

        private void unit_m_SingleZoneClickEvent(int devindex, int index, byte[] data, RoutedEventArgs e)
        {
            // devindex must lie in 0-49 or this write throws; only the clicked unit's byte
            // changes.
            m_singleZoneByte[devindex] = CUlitity.convertByte6ToLow6(data);
            // Listeners get the row array itself, not a copy, so later clicks change the array
            // they hold.
            if (m_OnPageZoneClickEvent != null)
                m_OnPageZoneClickEvent(devindex, m_singleZoneByte, e);
        }

        public void refreshAllSingPorts()
        {
            for (int i = 0; i < Max_SingleZone; i++)
            {
                // Copies MaxSinglePort entries, so the unpacked array must hold at least that
                // many.
                Array.Copy(CUlitity.catsByteHLToByteAry8(m_singleZoneByte[i]), units[i].m_singleZone, SingleZoneUnit.MaxSinglePort);
                units[i].refreshAllPorts();
            }
        }

        public void setDeviceCount(int deviceCount)
        {
            for (int i = 0; i < Max_SingleZone; i++)
                units[i].Visibility = i < deviceCount ? Visibility.Visible : Visibility.Collapsed;
        }

        public void updateAllSingleZoneUnit(int rindex)
        {
            // Tags run on across rows: for rindex 2, unit 3 gets 50 * 2 + 3 = 103.
            for (int i = 0; i < Max_SingleZone; i++)
                units[i].iTag = Max_SingleZone * rindex + i;
        }
    }
}
