/*
 * Extends the WPF Slider into a whole-step fader that tells apart changes made with keys, changes
 * made with the mouse, and changes made by code. Two flags steer OnValueChanged. m_set is raised
 * around ValueNum's setter so that code-driven changes stay silent. m_key is set by a key press
 * and cleared by a key release or a mouse press, and it chooses which of the two events fires.
 * Scale labels are split from MarkStr into the template's PART_Marks whenever either the template
 * or MarkStr changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DanteLib.UiUtils.Dante.Controls
{
    /// <summary>
    /// Vertical fader in whole steps (ValueNum, 0..Maximum, 120 by default: 0.5 dB steps from
    /// -60 dB) with scale labels from MarkStr ("unit,top,...,bottom"). A drag or click raises
    /// OnKaCs_SliderValueChanged, a key OnKaCs_SliderKeyValueChanged; values set by code raise
    /// neither.
    /// </summary>
    public class Cs_Slider : Slider
    {
        public delegate void Cs_SliderValueChanged(object sender, int value);
        public delegate void Cs_SliderKeyValueChanged(object sender, int value);
        public event Cs_SliderValueChanged OnKaCs_SliderValueChanged;
        public event Cs_SliderKeyValueChanged OnKaCs_SliderKeyValueChanged;

        public static readonly DependencyProperty MarkStrProperty = DependencyProperty.Register("MarkStr", typeof(string), typeof(Cs_Slider), new PropertyMetadata("", (d, e) => ((Cs_Slider)d).showMarks()));

        private ItemsControl m_marks;
        private bool m_set;
        private bool m_key;

        static Cs_Slider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Cs_Slider), new FrameworkPropertyMetadata(typeof(Cs_Slider)));
            // Only the default Maximum changes; a Maximum set on an instance still wins.
            MaximumProperty.OverrideMetadata(typeof(Cs_Slider), new FrameworkPropertyMetadata(120.0));
        }

        public string MarkStr
        {
            get { return (string)GetValue(MarkStrProperty); }
            set { SetValue(MarkStrProperty, value); }
        }

        public int ITag { get; set; }

        public int ValueNum
        {
            // Math.Round rounds halves to even, so 60.5 reads as 60 and 61.5 as 62.
            get { return (int)Math.Round(Value); }
            set
            {
                m_set = true;
                // The base Slider coerces Value into Minimum..Maximum and runs OnValueChanged
                // synchronously while m_set is still true, so no event escapes.
                Value = value;
                m_set = false;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_marks = GetTemplateChild("PART_Marks") as ItemsControl;
            // MarkStr may have been set before the template existed, when showMarks had no target,
            // so the labels are filled again here.
            showMarks();
        }

        private void showMarks()
        {
            if (m_marks != null)
                m_marks.ItemsSource = (MarkStr ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Set in the preview phase, before the base Slider handles the key and changes Value.
            m_key = true;
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            m_key = false;
            base.OnPreviewKeyUp(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Clears the key flag, so a drag or click after keyboard use is reported as a mouse
            // change even if no key-up reached this slider.
            m_key = false;
            base.OnPreviewMouseDown(e);
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            if (m_set)
                return;
            if (m_key)
                OnKaCs_SliderKeyValueChanged?.Invoke(this, ValueNum);
            else
                OnKaCs_SliderValueChanged?.Invoke(this, ValueNum);
        }
    }
}
