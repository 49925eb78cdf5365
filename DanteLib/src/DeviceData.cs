using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace DanteLib
{
    public enum _Direction
    {
        Left,
        Top
    }

    /// <summary>
    /// State of one tree line or matrix cell. SingleBool is "open" for a tree header and
    /// "shown" for a cell (for a block corner: the whole block is open).
    /// </summary>
    public class CellState : INotifyPropertyChanged
    {
        public int FRow { get; set; }
        public int FCol { get; set; }
        // Size of the block (or device) the cell belongs to.
        public int NRows { get; set; }
        public int NCols { get; set; }

        private bool m_IsSelect;
        private bool m_SingleBool;
        private bool m_IsConnected;

        public bool IsSelect
        {
            get { return m_IsSelect; }
            set { setValue(ref m_IsSelect, value, "IsSelect"); }
        }

        public bool SingleBool
        {
            get { return m_SingleBool; }
            set { setValue(ref m_SingleBool, value, "SingleBool"); }
        }

        public bool IsConnected
        {
            get { return m_IsConnected; }
            set { setValue(ref m_IsConnected, value, "IsConnected"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void setValue(ref bool field, bool value, string name)
        {
            if (field == value)
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// Model behind DanteGridView. Lines are counted over all devices, each device taking one
    /// header line plus one line per port; rows are receive (left tree), columns transmit (top tree).
    /// </summary>
    public class DeviceData
    {
        // Per device: header state first, then one per port.
        public List<List<CellState>> m_LeftPortList = new List<List<CellState>>();
        public List<List<CellState>> m_TopPortList = new List<List<CellState>>();
        // Per block of the matrix, in build order (block index = corner button iTag), row by row.
        public List<List<CellState>> m_CenterPortList = new List<List<CellState>>();
        // Lines of each device (ports + 1).
        public List<int> m_DeviceAbout_MainPort_NumberList = new List<int>();
        public int deviceNumber = 0;
        public int leftTopDevNumber = 0;

        public void clearDevicData()
        {
            m_LeftPortList.Clear();
            m_TopPortList.Clear();
            m_CenterPortList.Clear();
            m_DeviceAbout_MainPort_NumberList.Clear();
            deviceNumber = 0;
            leftTopDevNumber = 0;
        }

        public int getLeft_TreeDevicePorts()
        {
            return m_LeftPortList.Sum(l => l.Count);
        }

        public int getTop_TreeDevicePorts()
        {
            return m_TopPortList.Sum(l => l.Count);
        }

        public int getTotal_MainRC_CellNumbers()
        {
            return m_DeviceAbout_MainPort_NumberList.Sum();
        }

        // First line of device index.
        public int getTotal_LastMainRC_CellNumbers(int index)
        {
            return m_DeviceAbout_MainPort_NumberList.Take(index).Sum();
        }

        public void expand_leftTreeDevice(int itag, bool isOpen)
        {
            m_LeftPortList[itag][0].SingleBool = isOpen;
            refreshCells();
        }

        public void expand_TopTreeDevice(int itag, bool isOpen)
        {
            m_TopPortList[itag][0].SingleBool = isOpen;
            refreshCells();
        }

        // A block button opens or closes the rows and the columns of its block.
        public void expander_cosllapProcess(int itag, bool isOpen)
        {
            CellState corner = m_CenterPortList[itag][0];
            int offset;
            m_LeftPortList[deviceOfLine(corner.FRow, out offset)][0].SingleBool = isOpen;
            m_TopPortList[deviceOfLine(corner.FCol, out offset)][0].SingleBool = isOpen;
            refreshCells();
        }

        public void collapseAll()
        {
            foreach (List<CellState> l in m_LeftPortList.Concat(m_TopPortList))
                l[0].SingleBool = false;
            refreshCells();
        }

        public void cellRowColumn_MouseSelect(int row, int col)
        {
            foreach (List<CellState> block in m_CenterPortList)
                foreach (CellState cs in block)
                    cs.IsSelect = cs.FRow == row || cs.FCol == col;
        }

        public void cellRowColumnClick_Connected(int row, int col)
        {
            cellRowColumnClick_Connected(row, col, true);
        }

        public void cellRowColumnClick_Connected(int row, int col, bool isConnected)
        {
            CellState cs = findCell(row, col);
            if (cs == null)
                return;
            // A receive line has one source, as in DanteGridView.DataArray.
            if (isConnected)
                foreach (List<CellState> block in m_CenterPortList)
                    foreach (CellState c in block)
                        if (c.FRow == row)
                            c.IsConnected = false;
            cs.IsConnected = isConnected;
        }

        // The line to clear comes first: DanteGridView.clearColumn passes a receive line.
        public void setClickedFalse(int row, int col)
        {
            CellState cs = findCell(row, col);
            if (cs != null)
                cs.IsConnected = false;
        }

        // A port line of the trees shows as connected when a cell on its line is.
        public void setMutiBinding_forLeftTree(DeviceControlItem item)
        {
            setMutiBinding(item, cs => cs.FRow == item.FRow);
        }

        public void setMutiBinding_forTopTree(DeviceControlItem item)
        {
            setMutiBinding(item, cs => cs.FCol == item.FCol);
        }

        private void setMutiBinding(DeviceControlItem item, System.Func<CellState, bool> onLine)
        {
            MultiBinding mb = new MultiBinding { Mode = BindingMode.OneWay, Converter = Converter.BooleanOrConverter };
            foreach (List<CellState> block in m_CenterPortList)
                foreach (CellState cs in block.Where(onLine))
                    mb.Bindings.Add(new Binding("IsConnected") { Source = cs });
            item.SetBinding(DeviceControlItem.IsConnectedProperty, mb);
        }

        private CellState findCell(int row, int col)
        {
            foreach (List<CellState> block in m_CenterPortList)
            {
                CellState c0 = block[0];
                int r = row - c0.FRow, c = col - c0.FCol;
                if (r >= 0 && r < c0.NRows && c >= 0 && c < c0.NCols)
                    return block[r * c0.NCols + c];
            }
            return null;
        }

        // Device of a matrix line; offset is the line inside the device (0 = header line).
        private int deviceOfLine(int line, out int offset)
        {
            int d = 0;
            offset = line;
            while (d < m_DeviceAbout_MainPort_NumberList.Count - 1 && offset >= m_DeviceAbout_MainPort_NumberList[d])
            {
                offset -= m_DeviceAbout_MainPort_NumberList[d];
                d++;
            }
            return d;
        }

        // A cell is shown when the devices of its port row and port column are open; a block
        // corner shows "open" when both are.
        private void refreshCells()
        {
            foreach (List<CellState> block in m_CenterPortList)
                foreach (CellState cs in block)
                {
                    int ro, co;
                    bool r = m_LeftPortList[deviceOfLine(cs.FRow, out ro)][0].SingleBool;
                    bool c = m_TopPortList[deviceOfLine(cs.FCol, out co)][0].SingleBool;
                    cs.SingleBool = (ro == 0 && co == 0) ? r && c : (ro == 0 || r) && (co == 0 || c);
                }
        }
    }
}
