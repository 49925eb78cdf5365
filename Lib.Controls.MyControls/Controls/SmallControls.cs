// The small controls of Lib.Controls; their looks are in Themes/Generic.xaml.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Lib.Controls
{
    /// <summary>
    /// A push button with a selected state the caller sets (mute, 48 V, channel select).
    /// </summary>
    public class CSwitcher : ButtonBase
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(CSwitcher), new PropertyMetadata(false));

        static CSwitcher()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CSwitcher), new FrameworkPropertyMetadata(typeof(CSwitcher)));
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public int iTag { get; set; }
    }

    /// <summary>
    /// Sets a name as a control's content, cut to the length the device keeps.
    /// </summary>
    public static class LimitedStrProperty
    {
        public const int MaxLength = 16;

        public static void SetStringContent(DependencyObject d, string value)
        {
            ContentControl ctrl = d as ContentControl;
            if (ctrl != null)
                ctrl.Content = value != null && value.Length > MaxLength ? value.Substring(0, MaxLength) : value;
        }
    }

    /// <summary>
    /// Up/down value box: Value steps by one between Minimum and Maximum; the caller sets the text.
    /// </summary>
    public class SpinnerControl : Control
    {
        public delegate void spinValueClickChange(object sender, int value, EQFragType etype, int itg, EventArgs e);
        public event spinValueClickChange onSpinValueClickChangeEvent;

        public static readonly DependencyProperty valueTxtProperty =
            DependencyProperty.Register("valueTxt", typeof(string), typeof(SpinnerControl), new PropertyMetadata(""));

        public EQFragType fragType = EQFragType.Gain;

        static SpinnerControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpinnerControl), new FrameworkPropertyMetadata(typeof(SpinnerControl)));
        }

        public string valueTxt
        {
            get { return (string)GetValue(valueTxtProperty); }
            set { SetValue(valueTxtProperty, value); }
        }

        public int Value { get; set; }
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 120;
        public int iTag { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ButtonBase up = GetTemplateChild("PART_Up") as ButtonBase;
            ButtonBase down = GetTemplateChild("PART_Down") as ButtonBase;
            if (up != null) up.Click += (s, e) => step(1, e);
            if (down != null) down.Click += (s, e) => step(-1, e);
        }

        private void step(int delta, EventArgs e)
        {
            int v = Math.Max(Minimum, Math.Min(Maximum, Value + delta));
            if (v == Value) return;
            Value = v;
            if (onSpinValueClickChangeEvent != null) onSpinValueClickChangeEvent(this, v, fragType, iTag, e);
        }
    }

    /// <summary>
    /// Level meter.
    /// </summary>
    public class CMeter : ProgressBar
    {
        public CMeter()
        {
            Orientation = Orientation.Vertical;
            Width = 12;
            MinHeight = 60;
        }

        public int posvalue
        {
            get { return (int)Value; }
            set { Value = value; }
        }
    }

    /// <summary>
    /// Status lamp.
    /// </summary>
    public class CLed : Control
    {
        static CLed()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CLed), new FrameworkPropertyMetadata(typeof(CLed)));
        }
    }

    /// <summary>
    /// Volume slider with the channel index in iTag.
    /// </summary>
    public class CSlider : Slider
    {
        public int iTag { get; set; }
    }

    /// <summary>
    /// ComboBox whose selection the program can set without raising SelectionChanged.
    /// </summary>
    public class TComboBox : ComboBox
    {
        private bool m_silent;

        public void setSelectindex(int index)
        {
            m_silent = true;
            SelectedIndex = index;
            m_silent = false;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // A handled event still updates the box but reaches no SelectionChanged handler.
            if (m_silent) e.Handled = true;
            base.OnSelectionChanged(e);
        }
    }

    /// <summary>
    /// Busy spinner; it turns while IsIndeterminate is true.
    /// </summary>
    public class SprocketControl : Control
    {
        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(SprocketControl), new PropertyMetadata(true));

        static SprocketControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SprocketControl), new FrameworkPropertyMetadata(typeof(SprocketControl)));
        }

        public bool IsIndeterminate
        {
            get { return (bool)GetValue(IsIndeterminateProperty); }
            set { SetValue(IsIndeterminateProperty, value); }
        }
    }
}
