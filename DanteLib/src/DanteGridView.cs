/*
 * A WPF control that lays out a routing matrix for a set of devices, using three Grids: a left
 * tree with one row per device plus one per input port, a top tree with one column per device plus
 * one per output port, and a center grid of cells where those rows and columns cross. Devices
 * arrive through ItemsSource. Each new device updates the size bookkeeping (DataSize,
 * DataSizeList, InterfaceCountList, DevDic) and then adds tree items and center cells whose
 * appearance is bound to CellState objects held in the shared DeviceData instance gDeviceData.
 * Clicking a connectable cell translates its grid position into port indices and toggles
 * DataArray, which is a square port-by-port byte matrix. It then raises OnDataChangeEvent.
 * updateDanteWithData does the reverse: it loads a matrix and maps each set entry back to a grid
 * cell. Grid indices count one extra header row or column per device, while DataArray indices
 * count ports only, so every crossing between the two adds or removes the header count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DanteLib
{
    /// <summary>
    /// Control whose visual pieces are the three Grid properties below; it has no items control of
    /// its own, so the template must place those Grids for anything to show.
    /// </summary>
    public class DanteGridView : Control
    {
        /// <summary>
        /// Starts Collapsed and becomes Visible once the collection-change handler has added at
        /// least one device.
        /// </summary>
        public static readonly DependencyProperty DanteGridViewVisibilityProperty;

        /// <summary>
        /// The three Grid properties are registered read-only, so only code holding the key can set
        /// them; the instance constructor uses the keys to give each control its own fresh Grid.
        /// </summary>
        public static readonly DependencyPropertyKey TopTreeViewPropertyKey;
        public static readonly DependencyProperty TopTreeViewProperty;

        public static readonly DependencyPropertyKey LeftTreeViewPropertyKey;
        public static readonly DependencyProperty LeftTreeViewProperty;

        public static readonly DependencyPropertyKey InterfaceViewPropertyKey;
        public static readonly DependencyProperty InterfaceViewProperty;

        /// <summary>
        /// Side length in device-independent units given to each center cell, and the value passed
        /// when adding row and column definitions.
        /// </summary>
        const int CWd = 20;
        /// <summary>
        /// Registers the dependency properties once per type and overrides DefaultStyleKey so WPF
        /// looks up a default style keyed by DanteGridView.
        /// </summary>
        static DanteGridView()
        {
            DanteGridViewVisibilityProperty = DependencyProperty.Register("DanteGridViewVisibility", typeof(Visibility), typeof(DanteGridView), new PropertyMetadata(Visibility.Collapsed));

            TopTreeViewPropertyKey = DependencyProperty.RegisterReadOnly("TopTreeView", typeof(Grid), typeof(DanteGridView), new PropertyMetadata(null, null));
            TopTreeViewProperty = TopTreeViewPropertyKey.DependencyProperty;

            LeftTreeViewPropertyKey = DependencyProperty.RegisterReadOnly("LeftTreeView", typeof(Grid), typeof(DanteGridView), new PropertyMetadata(null, null));
            LeftTreeViewProperty = LeftTreeViewPropertyKey.DependencyProperty;

            InterfaceViewPropertyKey = DependencyProperty.RegisterReadOnly("InterfaceView", typeof(Grid), typeof(DanteGridView), new PropertyMetadata(null, null));
            InterfaceViewProperty = InterfaceViewPropertyKey.DependencyProperty;

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DanteGridView), new FrameworkPropertyMetadata(typeof(DanteGridView)));
        }


        /// <summary>
        /// Backing store for ItemsSource; the setter moves the CollectionChanged subscription from
        /// the old collection to the new one.
        /// </summary>
        private ObservableCollection<DanteDeviceInfo> _ItemsSource;
        public Grid TopTreeView
        {
            get
            {
                return (Grid)GetValue(TopTreeViewPropertyKey.DependencyProperty);
            }
        }

        public Visibility DanteGridViewVisibility
        {
            get { return (Visibility)GetValue(DanteGridViewVisibilityProperty); }
            set { SetValue(DanteGridViewVisibilityProperty, value); }
        }


        public Grid LeftTreeView
        {
            get
            {
                return (Grid)GetValue(LeftTreeViewPropertyKey.DependencyProperty);
            }
        }

        public Grid InterfaceView
        {
            get
            {
                return (Grid)GetValue(InterfaceViewPropertyKey.DependencyProperty);
            }
        }

        public ObservableCollection<DanteDeviceInfo> ItemsSource
        {
            get { return _ItemsSource; }
            set
            {
                // Unhooks the previous collection so its later changes no longer add devices to
                // this view.
                if (_ItemsSource != null)
                    _ItemsSource.CollectionChanged -= _ItemsSource_CollectionChanged;
                _ItemsSource = value;
                _ItemsSource.CollectionChanged += _ItemsSource_CollectionChanged;
            }
        }


        /// <summary>
        /// Handles only added items and ignores removals. For each new device it updates the size
        /// bookkeeping before building the grids, because AddCells_edge_toGrid calls IsInSameArea
        /// with DataSize, and that value must already appear in DataSizeList for the device's own
        /// port cells to be disabled.
        /// </summary>
        void _ItemsSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (DanteDeviceInfo devf in e.NewItems)
                {
                    // DataSize is the running total of ports across devices. For devices with 2
                    // and then 3 interfaces it goes 2, then 5.
                    DataSize += devf.InterfaceCount;
                    // DataSizeList is seeded with 0 so that entry i holds the number of ports
                    // before device i. With interface counts 2 and 3 the list becomes [0, 2, 5].
                    if (DataSizeList.Count == 0)
                        DataSizeList.Add(0);

                    DataSizeList.Add(DataSize);
                    InterfaceCountList.Add(devf.InterfaceCount);

                    // DevDic keys are 1-based device numbers taken from DeviceCount, and each
                    // value is that device's interface count; the index conversions below walk it
                    // from the highest key down.
                    DeviceCount++;
                    DevDic.Add(DeviceCount, devf.InterfaceCount);
                    addDeviceToGrids(devf);

                    Debug.WriteLine("item new add now..........");
                }

                // Allocates a new all-zero DataSize-by-DataSize matrix after the batch, so any
                // values it held before are dropped and must be reloaded through
                // updateDanteWithData.
                DataArray = new byte[DataSize][];
                for (int i = 0; i < DataArray.Length; i++)
                {
                    DataArray[i] = new byte[DataSize];
                }


                // Runs over the stored tree items of every device added so far, not only the ones
                // in this batch.
                setLeft_TopTreeitemMutiBind();

                if (DeviceCount > 0)
                    DanteGridViewVisibility = Visibility.Visible;
                else

                    DanteGridViewVisibility = Visibility.Collapsed;
            }


        }


        /// <summary>
        /// Flips IsOpen on every DeviceControlButtonCell in the center grid and reports each new
        /// state with the cell's iTag to DeviceData, so cells that were open end up closed.
        /// </summary>
        public void expandAll()
        {
            foreach (object o in InterfaceView.Children)
            {
                if (o is DeviceControlButtonCell)
                {
                    DeviceControlButtonCell cell = (DeviceControlButtonCell)o;
                    int itag = cell.iTag;
                    cell.IsOpen = !cell.IsOpen;
                    gDeviceData.expander_cosllapProcess(itag, cell.IsOpen);
                }
            }
        }

        /// <summary>
        /// Clears the control lists and DeviceData, empties the children of all three Grids, and
        /// resets the counters and DevDic, so the next added device again gets DevDic key 1.
        /// </summary>
        public void removeAll()
        {

            removeControlList();
            this.LeftTreeView.Children.Clear();
            this.TopTreeView.Children.Clear();
            this.InterfaceView.Children.Clear();

            gDeviceData.clearDevicData();


            DataSize = 0;
            DataSizeList.Clear();
            this.InterfaceCountList.Clear();

            DeviceCount = 0;
            DevDic.Clear();

        }


        /// <summary>
        /// Drops the stored tree item lists and clears DeviceData; removeAll calls this first and
        /// then clears DeviceData once more.
        /// </summary>
        public void removeControlList()
        {
            m_LeftControlList.Clear();
            m_TopControlList.Clear();

            if (gDeviceData != null)
            {
                gDeviceData.clearDevicData();
            }

        }


        /// <summary>
        /// Shared state for every cell and tree item. It holds the per-device CellState lists, the
        /// device size list and the counters used for tags and positions.
        /// </summary>
        DeviceData gDeviceData = new DeviceData();
        /// <summary>
        /// One inner list per device, in the order devices were added, with the device header item
        /// first and then one item per port.
        /// </summary>
        private List<List<DeviceControlItem>> m_LeftControlList = new List<List<DeviceControlItem>>();
        private List<List<DeviceControlItem>> m_TopControlList = new List<List<DeviceControlItem>>();


        /// <summary>
        /// Gives each instance its own three Grids through the read-only keys, so instances never
        /// share panels; DevDic is also created here.
        /// </summary>
        public DanteGridView()
        {
            SetValue(LeftTreeViewPropertyKey, new Grid());
            SetValue(TopTreeViewPropertyKey, new Grid());
            SetValue(InterfaceViewPropertyKey, new Grid());
            if (gDeviceData == null)
                gDeviceData = new DeviceData();
            DevDic = new Dictionary<int, int>();
        }


        public void collapseAll()
        {
            gDeviceData.collapseAll();
        }


        /// <summary>
        /// Adds one row definition and one column definition sized Auto. It is called once per
        /// center cell, so the definition counts grow with the number of cells.
        /// </summary>
        private void generateNewRowAndColumn(int fwidth, Grid mGrid)
        {
            mGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(fwidth, GridUnitType.Auto) });
            mGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(fwidth, GridUnitType.Auto) });
        }




        /// <summary>
        /// Adds the control to the grid's children and sets its attached Row and Column; the two
        /// Set calls can follow the Add because they are attached properties on the control.
        /// </summary>
        private void AddNewControlToGrid(Control control, int row, int column, Grid grid)
        {
            grid.Children.Add(control);
            Grid.SetRow(control, row);
            Grid.SetColumn(control, column);
        }




        /// <summary>
        /// The order matters. Center cells come first, then the left tree, then the top tree,
        /// because the top-tree pass is the one that increments DeviceData.leftTopDevNumber, which
        /// is the tag shared by both tree headers of this device.
        /// </summary>
        public void addDeviceToGrids(DanteDeviceInfo devf)
        {
            addCenterCellToCenterGid(devf, devf.InterfaceCount, InterfaceView);
            addControll_toLeftTopScroll(devf, LeftTreeView, true);
            addControll_toLeftTopScroll(devf, TopTreeView, false);
        }


        /// <summary>
        /// Builds one header item plus one item per port for a device, in a column of the left tree
        /// or a row of the top tree. It records a CellState for each item in DeviceData and wires
        /// the header so it opens and closes its ports and shows whether any port is connected.
        /// </summary>
        public void addControll_toLeftTopScroll(DanteDeviceInfo mDevinfo, Grid mgrid, bool isAddToLeftTree)
        {
            List<DeviceControlItem> mtreeControlList = new List<DeviceControlItem>();
            List<CellState> seakInfoList = new List<CellState>();


            // One slot for the device header plus one per interface. Left items are named from
            // InputArray and top items from OutputArray, so both arrays need at least
            // InterfaceCount entries.
            int gridRowOrCoumnSize = mDevinfo.InterfaceCount + 1;
            for (int i = 0; i < gridRowOrCoumnSize; i++)
            {
                if (isAddToLeftTree)
                    mgrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(CWd, GridUnitType.Auto) });
                else
                    mgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(CWd, GridUnitType.Auto) });
            }

            DeviceControlItem item = null;

            // Starting row or column in the tree grid, taken from DeviceData, so each device's
            // items follow those of earlier devices.
            int lefttopPortNumber = 0;
            if (isAddToLeftTree)
                lefttopPortNumber = gDeviceData.getLeft_TreeDevicePorts();
            else
                lefttopPortNumber = gDeviceData.getTop_TreeDevicePorts();
            CellState mcs = null;
            for (int i = 0; i < gridRowOrCoumnSize; i++)
            {
                // Index 0 is the device header, with FirstLevel false, and it alone subscribes to
                // ExpandItems. The port items created below have FirstLevel true, which is what
                // setLeft_TopTreeitemMutiBind filters on.
                if (i == 0)//first level
                {
                    if (isAddToLeftTree)
                    {
                        item = new DeviceControlItem { FirstLevel = false, HeaderName = mDevinfo.deviceName, Tag = mDevinfo, Direction = _Direction.Left };
                        item.ExpandItems += LeftTreeView__ExpandItems;
                    }
                    else
                    {
                        item = new DeviceControlItem { FirstLevel = false, HeaderName = mDevinfo.deviceName, Tag = mDevinfo, Direction = _Direction.Top };
                        item.ExpandItems += TopTreeView__ExpandItems;
                    }


                }
                else
                {
                    if (isAddToLeftTree)
                        item = new DeviceControlItem { FirstLevel = true, HeaderName = mDevinfo.InputArray[i - 1].deviceName, Tag = mDevinfo, Direction = _Direction.Left };
                    else
                        item = new DeviceControlItem { FirstLevel = true, HeaderName = mDevinfo.OutputArray[i - 1].deviceName, Tag = mDevinfo, Direction = _Direction.Top };
                }


                // Left and top items of the same device read the same leftTopDevNumber, because it
                // is only incremented after the top-tree pass.
                item.iTag = gDeviceData.leftTopDevNumber;


                if (isAddToLeftTree)
                {
                    // A left item occupies grid row FRow in column 0. The CellState records that
                    // row and the device's slot count in NRows, and the top branch mirrors this
                    // with columns.
                    mcs = new CellState { NRows = gridRowOrCoumnSize, NCols = 0, FRow = i + lefttopPortNumber, IsSelect = true };
                    item.ToolTip = string.Format("item tag is {0}  rowindex is  {1}  ", item.iTag, (i + lefttopPortNumber));
                    AddNewControlToGrid(item, i + lefttopPortNumber, 0, mgrid);
                    item.FRow = i + lefttopPortNumber;
                }
                else
                {
                    mcs = new CellState { NRows = 0, NCols = gridRowOrCoumnSize, FCol = i + lefttopPortNumber, IsSelect = true };
                    item.ToolTip = string.Format("item tag is  {0} columindex is  {1}  ", item.iTag, (i + lefttopPortNumber));
                    AddNewControlToGrid(item, 0, i + lefttopPortNumber, mgrid);
                    item.FCol = i + lefttopPortNumber;
                }

                seakInfoList.Add(mcs);


                // The header's Open state is bound two-way to its CellState's SingleBool, and the
                // port items' Visibility is bound to that same value below, so opening or closing
                // the header shows or hides its ports.
                if (i == 0)
                {
                    item.SetBinding(DeviceControlItem.OpenProperty, new Binding("SingleBool")
                    {
                        Source = mcs,
                        Mode = BindingMode.TwoWay
                    });
                }


                item.SelectItem += GdItem_MouseSelect;
                mtreeControlList.Add(item);
            }

            // The CellState list goes into DeviceData's port list and the items go into the local
            // list, both in the same order, so index i of one matches index i of the other.
            if (isAddToLeftTree)
            {
                gDeviceData.m_LeftPortList.Add(seakInfoList);
                m_LeftControlList.Add(mtreeControlList);
            }

            else
            {
                gDeviceData.m_TopPortList.Add(seakInfoList);
                gDeviceData.leftTopDevNumber++;  //very important
                m_TopControlList.Add(mtreeControlList);
            }



            MultiBinding mulbinding = new MultiBinding
            {
                Mode = BindingMode.OneWay
            };


            // Starts at 1 to skip the header. Each port item contributes its IsConnected to the
            // multibinding and takes its Visibility from the header's CellState.
            for (int i = 1; i < gridRowOrCoumnSize; i++)
            {
                Binding bind = new Binding("IsConnected")
                {
                    Source = mtreeControlList[i]
                };
                mulbinding.Bindings.Add(bind);

                mtreeControlList[i].SetBinding(VisibilityProperty, new Binding("SingleBool")
                {
                    Source = seakInfoList[0],
                    Converter = Converter.CellVisibilityConverterForSingle
                });

            }

            // The header's IsConnected is the OR of its ports, so it shows connected when any one
            // of its ports is.
            mulbinding.Converter = Converter.BooleanOrConverter;
            mtreeControlList[0].SetBinding(DeviceControlItem.IsConnectedProperty, mulbinding);

        }





        /// <summary>
        /// A tree item click passes the item's FRow and FCol to DeviceData, which handles selection
        /// from them.
        /// </summary>
        private void GdItem_MouseSelect(bool IsSelect, DeviceControlItem Source)
        {
            int rowindex = Source.FRow;//所在的行数
            int colindex = Source.FCol;//所在的列数
            gDeviceData.cellRowColumn_MouseSelect(rowindex, colindex);
        }

        /// <summary>
        /// The top and left handlers differ only in which DeviceData expand method gets the shared
        /// iTag.
        /// </summary>
        private void TopTreeView__ExpandItems(bool IsOpen, DeviceControlItem Source)
        {
            int itag = Source.iTag;

            Debug.WriteLine("you click the index is  {0}", itag);

            gDeviceData.expand_TopTreeDevice(itag, IsOpen);

        }

        private void LeftTreeView__ExpandItems(bool IsOpen, DeviceControlItem Source)
        {
            int itag = Source.iTag;

            Debug.WriteLine("you click the index is  {0}", itag);

            gDeviceData.expand_leftTreeDevice(itag, IsOpen);
        }




        /// <summary>
        /// Adds the cells where the new device's rows meet each existing device's columns. There is
        /// one block per existing device, each devSize rows tall and as wide as that device's
        /// stored size, and each block adds its own CellState list to m_CenterPortList.
        /// </summary>
        public void AddCells_down_toGrid(DanteDeviceInfo dev, int devPortCount, Grid mGrid)//添加子Cell
        {
            Control control = null;
            CellState mcs = null;
            int mtotalRow = 0;
            // The new device takes its interface count plus one header row.
            int devSize = devPortCount + 1;

            //generate 中间列表 including upDown side
            int mainSize = gDeviceData.m_DeviceAbout_MainPort_NumberList.Count;
            for (int i = 0; i < mainSize; i++)
            {
                List<CellState> mListInfo = new List<CellState>();
                //control
                gDeviceData.deviceNumber++;
                // The block width is the existing device's header plus ports, as stored in
                // m_DeviceAbout_MainPort_NumberList. The block's row start comes from
                // getTotal_MainRC_CellNumbers before this device's size is appended.
                int maincolumn = gDeviceData.m_DeviceAbout_MainPort_NumberList[i];
                //最终所在行标
                mtotalRow = gDeviceData.getTotal_MainRC_CellNumbers();
                for (int j = 0; j < devSize; j++)
                {
                    for (int k = 0; k < maincolumn; k++)
                    {
                        int finalrowindex = mtotalRow + j;
                        // The column offset of existing device i comes from
                        // getTotal_LastMainRC_CellNumbers(i).
                        int finalcolumnindex = k + gDeviceData.getTotal_LastMainRC_CellNumbers(i);
                        generateNewRowAndColumn(CWd, mGrid);
                        mcs = new CellState { FRow = finalrowindex, FCol = finalcolumnindex, NRows = devSize, NCols = maincolumn };
                        mListInfo.Add(mcs);
                        // The block's top-left corner is a button cell whose tag is the block
                        // number (deviceNumber minus one), so expanding it acts on this block.
                        // Cells in the block's first row or column are side cells, and all the
                        // others are common cells.
                        if (k == 0 && j == 0)//top header control
                        {
                            control = new DeviceControlButtonCell
                            {
                                ChangedIcon = false,
                                FRow = finalrowindex,
                                FCol = finalcolumnindex,
                            };
                            (control as DeviceControlButtonCell).iTag = gDeviceData.deviceNumber - 1;


                            (control as DeviceControlButtonCell).ExpandCell += click_ExpandCell;
                        }
                        else if ((j == 0 && k > 0 && k < maincolumn) || (k == 0 && j > 0 && j < devSize))//side cell eventtype
                        {
                            control = new DeviceControlDisplayCell
                            {
                                IsCommon = false,
                                Width = CWd,
                                Height = CWd,
                                FRow = finalrowindex,
                                FCol = finalcolumnindex
                            };



                        }
                        else //common cell
                        {
                            control = new DeviceControlDisplayCell
                            {
                                IsCommon = true,
                                Width = CWd,
                                Height = CWd,
                                FRow = finalrowindex,
                                FCol = finalcolumnindex
                            };


                        }
                        // The button cell binds only its icon state. Every other cell binds
                        // Visibility, selection and connection state to its own CellState, so
                        // DeviceData changes those cells by changing the CellState objects in
                        // m_CenterPortList.
                        if (k == 0 && j == 0)
                        {
                            control.SetBinding(DeviceControlButtonCell.ChangedIconProperty, new Binding("SingleBool")
                            {
                                Source = mcs
                            });
                        }
                        else
                        {
                            control.SetBinding(VisibilityProperty, new Binding("SingleBool")
                            {
                                Source = mcs,
                                Converter = Converter.CellVisibilityConverterForSingle
                            });
                            control.SetBinding(DeviceControlDisplayCell.IsSelectedProperty, new Binding("IsSelect")
                            {
                                Source = mcs
                            });
                            control.SetBinding(DeviceControlDisplayCell.IsConnectedProperty, new Binding("IsConnected")
                            {
                                Source = mcs,
                            });
                            (control as DeviceControlDisplayCell).IsMouseSelectEvent += CenterCell_IsMouseSelectEvent;

                            // Only cells off the first row and column, meaning port-to-port
                            // crossings, can toggle a connection.
                            if (j != 0 && k != 0)
                                (control as DeviceControlDisplayCell).IsConnectedEvent += cell_IsConnectedEvent;

                        }
                        AddNewControlToGrid(control, finalrowindex, finalcolumnindex, mGrid);
                    }
                }

                gDeviceData.m_CenterPortList.Add(mListInfo);
            }

        }

        /// <summary>
        /// Converts the clicked cell's grid row and column into port indices, then updates
        /// DataArray so that the port row has at most one set column, toggling the clicked one. It
        /// reports the grid position and new state through OnDataChangeEvent.
        /// </summary>
        private void cell_IsConnectedEvent(bool IsMouseSelect, DeviceControlDisplayCell Source)
        {
            int rowindex = Source.FRow;//所在的行数
            int colindex = Source.FCol;//所在的列数

            int temprowindex = rowindex;
            int tempcolindex = colindex;

            //获取列
            int sizepos = 1;
            // Starts from the total grid size (ports plus one header per device) and scans devices
            // from last to first. sizepos is the first port index of device i; once the index
            // reaches it, subtracting i removes the i headers before it. With interface counts 2
            // and 3 (grid size 7), column 5 gives sizepos 4, and 5 minus 2 is port 3. Column 2
            // first moves maxsize down to 3, then gets sizepos 1, and 2 minus 1 is port 1.
            int maxsize = DataSize + DeviceCount;
            for (int i = DevDic.Count; i > 0; i--)
            {
                sizepos = maxsize - DevDic[i];
                if (tempcolindex >= sizepos)
                {
                    tempcolindex = tempcolindex - i;
                    break;
                }
                else
                {
                    maxsize = maxsize - DevDic[i] - 1;
                }
            }
            //获取行
            sizepos = 1;
            maxsize = DataSize + DeviceCount;
            for (int i = DevDic.Count; i > 0; i--)
            {
                sizepos = maxsize - DevDic[i];
                if (temprowindex >= sizepos)
                {
                    temprowindex = temprowindex - i;
                    break;
                }
                else
                {
                    maxsize = maxsize - DevDic[i] - 1;
                }
            }
            // DataArray is indexed column first, then row.
            byte b = DataArray[tempcolindex][temprowindex];

            // Clears this port row in every column before setting the clicked entry, so a row
            // never holds two connections.
            for (int i = 0; i < DataArray.Length; i++)
            {
                DataArray[i][temprowindex] = 0;
            }

            // Writing 1 when the old value was 0 and 0 otherwise makes a second click on a
            // connected cell disconnect it, leaving the row empty.
            DataArray[tempcolindex][temprowindex] = b == 0 ? (byte)1 : (byte)0;
            b = DataArray[tempcolindex][temprowindex];
            // The event carries grid indices, not port indices, along with the new state and
            // whether the cell is enabled.
            OnDataChangeEvent?.Invoke(rowindex, colindex, b == 1, Source.IsEnabled);

            printDoubleArray(DataArray);
        }

        /// <summary>
        /// Writes the matrix to debug output, one line per outer index with the inner bytes run
        /// together.
        /// </summary>
        public static void printDoubleArray(byte[][] doubleBytes)
        {
            for (int i = 0; i < doubleBytes.Length; i++)
            {
                for (int j = 0; j < doubleBytes[i].Length; j++)
                {
                    Debug.Write(doubleBytes[i][j]);
                }
                Debug.WriteLine("");
            }
        }

        /// <summary>
        /// A center cell selection passes its grid position to DeviceData, the same way tree item
        /// selection does.
        /// </summary>
        private void CenterCell_IsMouseSelectEvent(bool IsMouseSelect, DeviceControlDisplayCell Source)
        {
            int rowindex = Source.FRow;//所在的行数
            int colindex = Source.FCol;//所在的列数
            gDeviceData.cellRowColumn_MouseSelect(rowindex, colindex);


        }

        /// <summary>
        /// Passes the button cell's tag and its new expand state to DeviceData, which uses the tag
        /// to pick the block.
        /// </summary>
        private void click_ExpandCell(bool Expand, DeviceControlButtonCell Source)//外部控制一个扩展点击，控制整个列的收起和展开
        {
            int itag = Source.iTag;
            gDeviceData.expander_cosllapProcess(itag, Expand);
        }



        /// <summary>
        /// Adds the square block where the new device's rows and columns meet, placed at the index
        /// returned by getTotal_MainRC_CellNumbers along both axes. Cells where one port of the
        /// device crosses another port of the same device are disabled.
        /// </summary>
        public void AddCells_edge_toGrid(int devPortCount, Grid mGrid)
        {
            Control control = null;


            int devSize = devPortCount + 1;  //原本是要加一个空列，这里直接用了。。
            int maxRC = gDeviceData.getTotal_MainRC_CellNumbers();  //获取最大的

            Debug.WriteLine("seak row is  {0}", maxRC);
            CellState mcs = null;
            // Each block, including this one, increments deviceNumber, and the block's button uses
            // deviceNumber minus one as its tag.
            gDeviceData.deviceNumber++;
            List<CellState> mListInfo = new List<CellState>();
            for (int k = 0; k < devSize; k++)
            {
                for (int l = 0; l < devSize; l++)
                {

                    generateNewRowAndColumn(CWd, mGrid);
                    int finalrowindex = maxRC + k;
                    int finalcolumnindex = maxRC + l;
                    mcs = new CellState { FRow = maxRC + k, FCol = maxRC + l, NRows = devSize, NCols = devSize };
                    mListInfo.Add(mcs);
                    if (l == 0 && k == 0)//top header control
                    {
                        control = new DeviceControlButtonCell
                        {
                            ChangedIcon = false,
                            Width = CWd,
                            Height = CWd,
                            FRow = finalrowindex,
                            FCol = finalcolumnindex
                        };

                        // Only this block's button gets a fixed size and margin; the buttons of
                        // the up and down blocks keep their default size.
                        control.Margin = new Thickness(1);

                        (control as DeviceControlButtonCell).iTag = gDeviceData.deviceNumber - 1;

                        (control as DeviceControlButtonCell).ExpandCell += click_ExpandCell;
                    }
                    else if ((k == 0 && l > 0 && l < devSize) || (l == 0 && k > 0 && k < devSize))//side cell eventtype
                    {
                        control = new DeviceControlDisplayCell
                        {
                            IsCommon = false,
                            Width = CWd,
                            Height = CWd,
                            FRow = finalrowindex,
                            FCol = finalcolumnindex
                        };



                    }
                    else //common cell
                    {
                        control = new DeviceControlDisplayCell
                        {
                            IsCommon = true,
                            Width = CWd,
                            Height = CWd,
                            FRow = finalrowindex,
                            FCol = finalcolumnindex
                        };


                    }

                    control.ToolTip = string.Format("cell pos main tag is {0}  rowindex {1}  colindex {2}", gDeviceData.deviceNumber - 1, finalrowindex, finalcolumnindex);

                    if (l == 0 && k == 0)
                    {
                        control.SetBinding(DeviceControlButtonCell.ChangedIconProperty, new Binding("SingleBool")
                        {
                            Source = mcs
                        });
                    }
                    else
                    {
                        control.SetBinding(VisibilityProperty, new Binding("SingleBool")
                        {
                            Source = mcs,
                            Converter = Converter.CellVisibilityConverterForSingle
                        });
                        control.SetBinding(DeviceControlDisplayCell.IsSelectedProperty, new Binding("IsSelect")
                        {
                            Source = mcs
                        });
                        control.SetBinding(DeviceControlDisplayCell.IsConnectedProperty, new Binding("IsConnected")
                        {
                            Source = mcs,
                        });

                        (control as DeviceControlDisplayCell).IsMouseSelectEvent += CenterCell_IsMouseSelectEvent;

                        if (k != 0 && l != 0)//本身主控制不添加到这里来
                            (control as DeviceControlDisplayCell).IsConnectedEvent += cell_IsConnectedEvent; ;
                    }
                    // DataSize already includes this device at this point, so it is found in
                    // DataSizeList and IsInSameArea can match the device's own port range.
                    if (IsInSameArea(DataSize, maxRC + l, maxRC + k))
                    {
                        control.IsEnabled = false;
                    }
                    AddNewControlToGrid(control, maxRC + k, maxRC + l, mGrid);
                }
            }

            // The order of m_CenterPortList entries follows the order blocks are built: for each
            // added device, its up blocks, then its down blocks, then its own square block.
            gDeviceData.m_CenterPortList.Add(mListInfo);
            Debug.WriteLine("device number total is {0} ,outputPortList table celllist count {1}", gDeviceData.deviceNumber, gDeviceData.m_CenterPortList.Count);
        }

        /// <summary>
        /// The first device needs only its square block. Later devices first add a column strip
        /// against every existing device, then a row strip, then their own square. The device's
        /// size is appended last so that the Add methods see only earlier devices.
        /// </summary>
        public void addCenterCellToCenterGid(DanteDeviceInfo dev, int devCount, Grid mGrid)
        {
            int ocount = gDeviceData.m_DeviceAbout_MainPort_NumberList.Count;

            Debug.WriteLine("Device Data,ocount is  {0}", ocount);

            if (ocount == 0)
            {

                AddCells_edge_toGrid(devCount, mGrid);
            }
            else
            {
                AddCells_up_toGrid(dev, devCount, mGrid);
                AddCells_down_toGrid(dev, devCount, mGrid);
                AddCells_edge_toGrid(devCount, mGrid);
            }
            // The stored size is the interface count plus one for the header row or column.
            gDeviceData.m_DeviceAbout_MainPort_NumberList.Add(devCount + 1);

            Debug.WriteLine("add  device sub  number is  {0}", gDeviceData.m_CenterPortList.Count);
        }

        /// <summary>
        /// Mirrors AddCells_down_toGrid with the axes swapped: each block is the existing device's
        /// rows against the new device's columns, and the column start is read once before the
        /// loop.
        /// </summary>
        public void AddCells_up_toGrid(DanteDeviceInfo dev, int devPortCount, Grid mGrid)//添加子Cell
        {
            Control control = null;
            CellState mcs = null;
            int mtotalColumn = gDeviceData.getTotal_MainRC_CellNumbers();
            int devSize = devPortCount + 1;



            //generate 中间列表
            int mainSize = gDeviceData.m_DeviceAbout_MainPort_NumberList.Count;
            for (int i = 0; i < mainSize; i++)
            {
                List<CellState> mListInfo = new List<CellState>();
                //control
                gDeviceData.deviceNumber++;
                int maincolumn = gDeviceData.m_DeviceAbout_MainPort_NumberList[i];
                for (int j = 0; j < maincolumn; j++)
                {
                    for (int k = 0; k < devSize; k++)
                    {
                        // The row offset of existing device i comes from
                        // getTotal_LastMainRC_CellNumbers(i), and the column runs across the new
                        // device's slots.
                        int finalrowindex = j + gDeviceData.getTotal_LastMainRC_CellNumbers(i); //最终所在行标
                        int finalcolumnindex = k + mtotalColumn;

                        generateNewRowAndColumn(CWd, mGrid);
                        mcs = new CellState { FRow = finalrowindex, FCol = finalcolumnindex, NRows = maincolumn, NCols = devSize };
                        if (k == 0 && j == 0)//top header control
                        {
                            control = new DeviceControlButtonCell
                            {
                                ChangedIcon = false,
                                FRow = finalrowindex,
                                FCol = finalcolumnindex,
                            };
                            (control as DeviceControlButtonCell).iTag = gDeviceData.deviceNumber - 1;
                            (control as DeviceControlButtonCell).ExpandCell += click_ExpandCell;
                        }
                        else if ((k == 0 && j > 0 && j < maincolumn) || (j == 0 && k > 0 && k < devSize))//side cell eventtype
                        {
                            control = new DeviceControlDisplayCell
                            {
                                IsCommon = false,
                                Width = CWd,
                                Height = CWd,
                                FRow = finalrowindex,
                                FCol = finalcolumnindex
                            };



                        }
                        else //common cell
                        {
                            control = new DeviceControlDisplayCell
                            {
                                IsCommon = true,
                                Width = CWd,
                                Height = CWd,
                                FRow = finalrowindex,
                                FCol = finalcolumnindex
                            };
                        }
                        // The CellState is added after the control is created here. Its position
                        // in mListInfo still follows the loop order of rows, then columns.
                        mListInfo.Add(mcs);
                        if (k == 0 && j == 0)
                        {
                            control.SetBinding(DeviceControlButtonCell.ChangedIconProperty, new Binding("SingleBool")
                            {
                                Source = mcs
                            });
                        }
                        else
                        {
                            control.SetBinding(VisibilityProperty, new Binding("SingleBool")
                            {
                                Source = mcs,
                                Converter = Converter.CellVisibilityConverterForSingle
                            });
                            control.SetBinding(DeviceControlDisplayCell.IsSelectedProperty, new Binding("IsSelect")
                            {
                                Source = mcs
                            });

                            control.SetBinding(DeviceControlDisplayCell.IsConnectedProperty, new Binding("IsConnected")
                            {
                                Source = mcs,
                            });

                            (control as DeviceControlDisplayCell).IsMouseSelectEvent += CenterCell_IsMouseSelectEvent;

                            if (j != 0 && k != 0)
                                (control as DeviceControlDisplayCell).IsConnectedEvent += cell_IsConnectedEvent;
                        }
                        AddNewControlToGrid(control, finalrowindex, finalcolumnindex, mGrid);
                    }
                }

                gDeviceData.m_CenterPortList.Add(mListInfo);
            }

        }


        /// <summary>
        /// Passes each port item, never a header, from both trees to DeviceData so it can set up
        /// that item's multibinding.
        /// </summary>
        public void setLeft_TopTreeitemMutiBind()
        {

            foreach (List<DeviceControlItem> dcItemlist in m_LeftControlList)
            {
                foreach (DeviceControlItem dcItem in dcItemlist)
                {
                    if (dcItem.FirstLevel)
                        gDeviceData.setMutiBinding_forLeftTree(dcItem);
                }

            }

            foreach (List<DeviceControlItem> dcItemlist in m_TopControlList)
            {
                foreach (DeviceControlItem dcItem in dcItemlist)
                {
                    if (dcItem.FirstLevel)
                        gDeviceData.setMutiBinding_forTopTree(dcItem);
                }

            }
        }



        /// <summary>
        /// Raised after a center cell toggles a connection, with grid row and column indices.
        /// </summary>
        public event DanteDataChanged OnDataChangeEvent;
        /// <summary>
        /// controlStatus defaults to true for callers that omit it, and cell_IsConnectedEvent
        /// passes the cell's IsEnabled.
        /// </summary>
        public delegate void DanteDataChanged(int roindex, int colindex, bool status, bool controlStatus = true);

        /// <summary>
        /// Replaces DataArray with the given matrix, clears every cell's clicked state, then marks
        /// each entry equal to 1 through update. The outer index is passed as the column, matching
        /// DataArray[column][row].
        /// </summary>
        public void updateDanteWithData(byte[][] data)
        {
            DataArray = data;
            clearSelected();

            for (int i = 0; i < DataArray.Length; i++)
            {

                // The inner bound is the outer array length, so the data is read as square.
                for (int j = 0; j < DataArray.Length; j++)
                {
                    if (DataArray[i][j].Equals((byte)1))
                    {
                        update(i, j);
                    }
                }
            }

        }

        /// <summary>
        /// 清除所有选中
        /// </summary>
        public void clearSelected()
        {
            // Walks grid indices from 1 through DataArray.Length plus DeviceCount on both axes,
            // passing the inner index first to setClickedFalse.
            for (int i = 1; i < DataArray.Length + 1 + DeviceCount; i++)
            {
                for (int j = 1; j < DataArray.Length + 1 + DeviceCount; j++)
                {
                    gDeviceData.setClickedFalse(j, i);
                }
            }

        }

        /// <summary>
        /// 清除某列的值
        /// </summary>
        /// <param name="col"></param>
        public void clearColumn(int col)
        {
            // Uses the same range as clearSelected, with the column held fixed.
            for (int i = 1; i < DataArray.Length + 1 + DeviceCount; i++)
            {
                gDeviceData.setClickedFalse(col, i);
            }
        }

        /// <summary>
        /// Converts port indices back to grid indices by scanning devices from last to first.
        /// sizepos minus DevDic[i] is device i's first port index, and adding i accounts for the
        /// headers up to and including that device. With interface counts 2 and 3, port 3 becomes 3
        /// plus 2, which is 5, and port 1 becomes 1 plus 1, which is 2, matching
        /// cell_IsConnectedEvent.
        /// </summary>
        public void update(int colindex, int roindex)
        {
            int sizepos = DataSize;
            for (int i = DevDic.Count; i > 0; i--)
            {
                if (roindex >= sizepos - DevDic[i])
                {
                    roindex = roindex + i;
                    break;
                }
                sizepos = sizepos - DevDic[i];
            }

            sizepos = DataSize;
            for (int i = DevDic.Count; i > 0; i--)
            {
                if (colindex >= sizepos - DevDic[i])
                {
                    colindex = colindex + i;
                    break;
                }
                sizepos = sizepos - DevDic[i];
            }

            Debug.WriteLine("選中roindex " + roindex + " ,colindex " + colindex);
            // DeviceData takes the row first, the reverse of this method's parameter order.
            gDeviceData.cellRowColumnClick_Connected(roindex, colindex);
        }
        /// <summary>
        /// Same conversion as the overload above, but passes an explicit connected flag instead of
        /// relying on DeviceData's default handling.
        /// </summary>
        public void update(int colindex, int roindex, bool isConnected)
        {
            int sizepos = DataSize;
            for (int i = DevDic.Count; i > 0; i--)
            {
                if (roindex >= sizepos - DevDic[i])
                {
                    roindex = roindex + i;
                    break;
                }
                sizepos = sizepos - DevDic[i];
            }

            sizepos = DataSize;
            for (int i = DevDic.Count; i > 0; i--)
            {
                if (colindex >= sizepos - DevDic[i])
                {
                    colindex = colindex + i;
                    break;
                }
                sizepos = sizepos - DevDic[i];
            }

            Debug.WriteLine("selec no roindex " + roindex + " ,colindex " + colindex + "为" +isConnected.ToString());
            gDeviceData.cellRowColumnClick_Connected(roindex, colindex, isConnected);
        }

        /// <summary>
        /// Total port count across devices (excluding headers); DataSize plus DeviceCount is the
        /// grid size along either axis.
        /// </summary>
        private int DataSize = 0;
        private int DeviceCount = 0;

        /// <summary>
        /// Maps a 1-based device number to its interface count; the keys run from 1 to DeviceCount
        /// with no gaps.
        /// </summary>
        public Dictionary<int, int> DevDic;

        /// <summary>
        /// Holds 0 followed by the running port total after each device, so it has one more entry
        /// than InterfaceCountList.
        /// </summary>
        public List<int> DataSizeList = new List<int>();
        public List<int> InterfaceCountList = new List<int>();
        /// <summary>
        /// Square port-by-port matrix indexed [column][row], where 1 means connected; it is
        /// reallocated whenever devices are added.
        /// </summary>
        public byte[][] DataArray;

        #region private function

        /// <summary>
        /// Returns true when both indices fall in the port range of the same device, which is the
        /// range after that device's header and up to its last port. It is false for header rows or
        /// columns and for crossings between different devices.
        /// </summary>
        private bool IsInSameArea(int maxcount, int col, int row)
        {
            // Returns false when maxcount is not one of the recorded running totals.
            if (DataSizeList.IndexOf(maxcount) < 0)
                return false;

            int size = DataSizeList.Count - 1;
            for (int i = 0; i < size; i++)
            {
                // DataSizeList[i] plus i is the grid index of device i's header: the earlier ports
                // plus one header per earlier device. With counts 2 and 3, device 1's header is at
                // 2 plus 1, which is 3, and its ports span 4 to 6.
                int sizepos = DataSizeList[i] + i;
                int infoC = InterfaceCountList[i];
                if (sizepos + 1 <= col && col <= infoC + sizepos)
                {
                    if (sizepos + 1 <= row && row <= infoC + sizepos)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }



}
