/*
 * A lamp control whose Status value selects its look, with a connection text beside it. Both are
 * dependency properties, so they can be bound and styled, and the control's template comes from
 * the style keyed by its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace UIControlLib
{
    /// <summary>
    /// Status lamp of a device (Status 0: off) with its connection text.
    /// </summary>
    public class StatusControl : Control
    {
        /// <summary>
        /// These are the Status values for lit and fault. Any other value, including the default 0,
        /// is treated as off.
        /// </summary>
        public const int Light_on = 1;
        public const int Light_fault = 2;

        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(int), typeof(StatusControl), new PropertyMetadata(0));
        public static readonly DependencyProperty ConStautsProperty = DependencyProperty.Register("ConStauts", typeof(string), typeof(StatusControl), new PropertyMetadata(""));

        static StatusControl()
        {
            // Without this override, WPF would apply the Control base style, and the control would
            // render no template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusControl), new FrameworkPropertyMetadata(typeof(StatusControl)));
        }

        public int Status
        {
            get { return (int)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        public string ConStauts
        {
            get { return (string)GetValue(ConStautsProperty); }
            set { SetValue(ConStautsProperty, value); }
        }
    }
}
