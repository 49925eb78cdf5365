/*
 * Defines the parts of a routing matrix view: tree items for devices and ports, corner buttons
 * that open or close a block, and matrix cells, plus the converters their templates bind to. None
 * of these controls changes routing itself. Each one raises an event that passes itself as Source,
 * so one handler on the owner can serve every item and read FRow, FCol or iTag to place it in the
 * grid. Hovering raises selection events, and clicks raise expand or connect requests. None of
 * these classes sets IsConnected or IsSelected itself.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace DanteLib
{
    /// <summary>
    /// One line of the left (receive) or top (transmit) tree: a device header that opens and
    /// closes its ports (FirstLevel false), or a port (FirstLevel true).
    /// </summary>
    public class DeviceControlItem : Control
    {
        /// <summary>
        /// Both events pass the raising item as Source, so a single handler attached to many items
        /// can tell them apart.
        /// </summary>
        public delegate void ExpandItemsHandler(bool IsOpen, DeviceControlItem Source);
        public delegate void SelectItemHandler(bool IsSelect, DeviceControlItem Source);
        public event ExpandItemsHandler ExpandItems;
        public event SelectItemHandler SelectItem;

        /// <summary>
        /// Binds two-way by default, so a template binding to Open writes the value back without
        /// stating a Mode.
        /// </summary>
        public static readonly DependencyProperty OpenProperty = DependencyProperty.Register("Open", typeof(bool), typeof(DeviceControlItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty IsConnectedProperty = DependencyProperty.Register("IsConnected", typeof(bool), typeof(DeviceControlItem), new PropertyMetadata(false));
        public static readonly DependencyProperty HeaderNameProperty = DependencyProperty.Register("HeaderName", typeof(string), typeof(DeviceControlItem), new PropertyMetadata(""));
        public static readonly DependencyProperty FirstLevelProperty = DependencyProperty.Register("FirstLevel", typeof(bool), typeof(DeviceControlItem), new PropertyMetadata(false));
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register("Direction", typeof(_Direction), typeof(DeviceControlItem), new PropertyMetadata(_Direction.Left));

        static DeviceControlItem()
        {
            // Points the default style key at this type, so the control takes its template from
            // the theme style keyed by DeviceControlItem; without such a style nothing is drawn
            // and OnApplyTemplate finds no parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DeviceControlItem), new FrameworkPropertyMetadata(typeof(DeviceControlItem)));
        }

        public bool Open
        {
            get { return (bool)GetValue(OpenProperty); }
            set { SetValue(OpenProperty, value); }
        }

        public bool IsConnected
        {
            get { return (bool)GetValue(IsConnectedProperty); }
            set { SetValue(IsConnectedProperty, value); }
        }

        public string HeaderName
        {
            get { return (string)GetValue(HeaderNameProperty); }
            set { SetValue(HeaderNameProperty, value); }
        }

        public bool FirstLevel
        {
            get { return (bool)GetValue(FirstLevelProperty); }
            set { SetValue(FirstLevelProperty, value); }
        }

        public _Direction Direction
        {
            get { return (_Direction)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        public int iTag { get; set; }
        // Left items have a row only, top items a column only.
        public int FRow { get; set; } = -1;
        /// <summary>
        /// -1 marks the unused axis, so a handler can tell a row item from a column item by which
        /// of FRow and FCol is set.
        /// </summary>
        public int FCol { get; set; } = -1;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // PART_Expander is optional: with no such part, or one that is not a ButtonBase, the
            // item never raises ExpandItems.
            ButtonBase expander = GetTemplateChild("PART_Expander") as ButtonBase;
            if (expander != null)
                expander.Click += (s, e) => ExpandItems?.Invoke(Open, this);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Entering always reports true, and no event is raised on mouse leave.
            SelectItem?.Invoke(true, this);
        }
    }

    /// <summary>
    /// Corner button of a matrix block: opens or closes the block. ChangedIcon shows whether
    /// the block is open.
    /// </summary>
    public class DeviceControlButtonCell : ToggleButton
    {
        public delegate void ExpandCellHandler(bool Expand, DeviceControlButtonCell Source);
        public event ExpandCellHandler ExpandCell;

        public static readonly DependencyProperty ChangedIconProperty = DependencyProperty.Register("ChangedIcon", typeof(bool), typeof(DeviceControlButtonCell), new PropertyMetadata(false));

        static DeviceControlButtonCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DeviceControlButtonCell), new FrameworkPropertyMetadata(typeof(DeviceControlButtonCell)));
        }

        public bool ChangedIcon
        {
            get { return (bool)GetValue(ChangedIconProperty); }
            set { SetValue(ChangedIconProperty, value); }
        }

        /// <summary>
        /// Reads false both when unchecked and in the indeterminate null state; setting writes
        /// IsChecked directly, which raises neither Click nor ExpandCell.
        /// </summary>
        public bool IsOpen
        {
            get { return IsChecked == true; }
            set { IsChecked = value; }
        }

        public int iTag { get; set; }
        public int FRow { get; set; }
        public int FCol { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            // ToggleButton's OnClick toggles IsChecked before raising Click, so IsOpen here is
            // already the new state: clicking a closed block reports true.
            ExpandCell?.Invoke(IsOpen, this);
        }
    }

    /// <summary>
    /// One cell of the matrix: hovering selects its row and column, a click asks to toggle the
    /// route (the state shown follows IsConnected).
    /// </summary>
    public class DeviceControlDisplayCell : Control
    {
        public delegate void MouseActionHandler(bool IsMouseSelect, DeviceControlDisplayCell Source);
        public event MouseActionHandler IsMouseSelectEvent;
        public event MouseActionHandler IsConnectedEvent;

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(DeviceControlDisplayCell), new PropertyMetadata(false));
        public static readonly DependencyProperty IsConnectedProperty = DependencyProperty.Register("IsConnected", typeof(bool), typeof(DeviceControlDisplayCell), new PropertyMetadata(false));
        public static readonly DependencyProperty IsCommonProperty = DependencyProperty.Register("IsCommon", typeof(bool), typeof(DeviceControlDisplayCell), new PropertyMetadata(false));

        static DeviceControlDisplayCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DeviceControlDisplayCell), new FrameworkPropertyMetadata(typeof(DeviceControlDisplayCell)));
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsConnected
        {
            get { return (bool)GetValue(IsConnectedProperty); }
            set { SetValue(IsConnectedProperty, value); }
        }

        // True for a port-by-port cell, false for a cell on a device header line.
        public bool IsCommon
        {
            get { return (bool)GetValue(IsCommonProperty); }
            set { SetValue(IsCommonProperty, value); }
        }

        public int FRow { get; set; }
        public int FCol { get; set; }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Hover always reports true; the cell does not set its own IsSelected.
            IsMouseSelectEvent?.Invoke(true, this);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Always passes true, so the cell asks for a toggle and leaves IsConnected unchanged;
            // marking the event handled stops the press from bubbling to parent elements.
            IsConnectedEvent?.Invoke(true, this);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Converters of the grid bindings.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// Both converters are stateless, so one shared instance serves every binding that uses
        /// them.
        /// </summary>
        public static IValueConverter CellVisibilityConverterForSingle { get; } = new BoolVisibility();
        public static IMultiValueConverter BooleanOrConverter { get; } = new BoolOr();

        private class BoolVisibility : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Anything that is not a boolean true, null included, collapses the element.
                return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Hidden and Collapsed both map back to false.
                return value is Visibility && (Visibility)value == Visibility.Visible;
            }
        }

        private class BoolOr : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                // An empty array gives false; unset or non-boolean values, such as
                // DependencyProperty.UnsetValue before a binding resolves, count as false.
                return values.Any(v => v is bool && (bool)v);
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                // This throws, so bindings that use this converter must stay one-way.
                throw new NotSupportedException();
            }
        }
    }
}
