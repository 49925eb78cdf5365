// The gate/expander and compressor panels of the VAS3606 DSP window.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lib.Controls
{
    /// <summary>
    /// Threshold, attack, release and ratio of one dynamics stage (iTag 0 gate/expander, 1
    /// compressor), with Bypass and Default. Edits go to glimtData and are reported through
    /// onNoiseGateControlChangedEvent; a Bypass or Default click also sets its one-shot flags.
    /// Threshold index t is -t dB, ratio index r is 1 + r/2 : 1, times are in ms.
    /// </summary>
    public class CNoiseGateAjustControl : ContentControl
    {
        public delegate void noiseGateControlChanged(object sender);
        public event noiseGateControlChanged onNoiseGateControlChangedEvent;

        public CLimitData glimtData = new CLimitData();
        /// <summary>
        /// One-shot flags: Bypass sets isBypassClick and DYNBypassClick, and Default sets
        /// isDefaultClick and DYNDefaultClick, before the change event. Nothing in this class
        /// clears them, so they stay set on later events.
        /// </summary>
        public bool isBypassClick, isDefaultClick, DYNBypassClick, DYNDefaultClick;

        private int m_tag;
        private readonly TextBlock m_title = new TextBlock { Text = "GATE / EXP" };
        private readonly StackPanel m_editors = new StackPanel();
        /// <summary>
        /// Threshold runs from 0 to 90, matching the -90 dB floor of CLimitGDSlider.
        /// </summary>
        private readonly SpinnerControl m_threshold = new SpinnerControl { Maximum = 90 };
        /// <summary>
        /// Attack and release run from 1 to 9999 ms and are stored as plain ints, while threshold
        /// and ratio are cast to bytes.
        /// </summary>
        private readonly SpinnerControl m_attack = new SpinnerControl { Minimum = 1, Maximum = 9999 };
        private readonly SpinnerControl m_release = new SpinnerControl { Minimum = 1, Maximum = 9999 };
        /// <summary>
        /// Ratio indexes 0 to 38 give 1:1 to 20:1 in half steps.
        /// </summary>
        private readonly SpinnerControl m_ratio = new SpinnerControl { Maximum = 38 };
        private readonly CSwitcher m_bypass = new CSwitcher { Content = "BYPASS", Margin = new Thickness(2) };
        private readonly CSwitcher m_flatBtn = new CSwitcher { Content = "DEFAULT", Margin = new Thickness(2) };

        static CNoiseGateAjustControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CNoiseGateAjustControl), new FrameworkPropertyMetadata(typeof(CNoiseGateAjustControl)));
        }

        public CNoiseGateAjustControl()
        {
            StackPanel root = new StackPanel();
            root.Children.Add(m_title);
            // Each row's delegate writes one glimtData field; addRow wires it to the spinner, so
            // every edit follows the same path.
            addRow("Threshold", m_threshold, v => glimtData.limit_threshold = (byte)v);
            addRow("Attack", m_attack, v => glimtData.limit_attack = v);
            addRow("Release", m_release, v => glimtData.limit_release = v);
            addRow("Ratio", m_ratio, v => glimtData.limit_ratio = (byte)v);
            root.Children.Add(m_editors);
            m_bypass.Click += (s, e) =>
            {
                // Flips between 0 and 1; any nonzero value counts as on.
                glimtData.limit_bypas = (byte)(glimtData.limit_bypas == 0 ? 1 : 0);
                isBypassClick = DYNBypassClick = true;
                changed();
            };
            // m_tag is read at click time, so an iTag set after construction decides which
            // defaults apply.
            m_flatBtn.Click += (s, e) =>
            {
                // Gate: -60 dB, 2:1; compressor: -10 dB, 3:1.
                glimtData.limit_threshold = (byte)(m_tag == 0 ? 60 : 10);
                // Attack is 8 ms for both stages; release is 15 ms for the gate and 11 ms for the
                // compressor.
                glimtData.limit_attack = 8;
                glimtData.limit_release = m_tag == 0 ? 15 : 11;
                glimtData.limit_ratio = (byte)(m_tag == 0 ? 2 : 4);
                isDefaultClick = DYNDefaultClick = true;
                // Default stays marked until a spinner edit clears it in addRow or SetFlatBtn is
                // called.
                m_flatBtn.IsSelected = true;
                changed();
            };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(m_bypass);
            buttons.Children.Add(m_flatBtn);
            root.Children.Add(buttons);
            Content = root;
            refreshControl();
        }

        public int iTag
        {
            get { return m_tag; }
            set
            {
                // Only the title changes here; the Default click reads m_tag later.
                m_tag = value;
                m_title.Text = value == 0 ? "GATE / EXP" : "COMP / LIMIT";
            }
        }

        private void addRow(string name, SpinnerControl spin, Action<int> set)
        {
            spin.onSpinValueClickChangeEvent += (s, v, t, itg, e) =>
            {
                set(v);
                // A spinner edit means the values no longer match the defaults, so the Default
                // look is cleared.
                m_flatBtn.IsSelected = false;
                changed();
            };
            DockPanel row = new DockPanel { Margin = new Thickness(0, 1, 0, 1) };
            TextBlock label = new TextBlock { Text = name, Width = 60 };
            DockPanel.SetDock(label, Dock.Left);
            row.Children.Add(label);
            row.Children.Add(spin);
            m_editors.Children.Add(row);
        }

        private void changed()
        {
            // The refresh comes first, so listeners find the editors already showing the new
            // values; it also re-enables the editors.
            refreshControl();
            if (onNoiseGateControlChangedEvent != null) onNoiseGateControlChangedEvent(this);
        }

        /// <summary>Shows glimtData and enables the editors.</summary>
        public void refreshControl()
        {
            m_threshold.Value = glimtData.limit_threshold;
            m_threshold.valueTxt = thresholdText(glimtData);
            m_attack.Value = glimtData.limit_attack;
            m_attack.valueTxt = glimtData.limit_attack + "ms";
            m_release.Value = glimtData.limit_release;
            m_release.valueTxt = glimtData.limit_release + "ms";
            m_ratio.Value = glimtData.limit_ratio;
            m_ratio.valueTxt = ratioText(glimtData);
            m_bypass.IsSelected = glimtData.limit_bypas != 0;
            // Re-enables the editors, so a Default click after Disable_All, which runs changed,
            // unlocks them again.
            m_editors.IsEnabled = true;
        }

        internal static string thresholdText(CLimitData d)
        {
            // Index 60 shows "-60dB" and index 0 shows "0dB".
            return -d.limit_threshold + "dB";
        }

        internal static string ratioText(CLimitData d)
        {
            // Index 3 gives 1 + 1.5 = 2.5, shown as "2.5:1"; the number is formatted with the
            // current culture.
            return (1 + d.limit_ratio * 0.5) + ":1";
        }

        /// <summary>Locks the editors and Bypass; Default stays usable.</summary>
        public void Disable_All()
        {
            m_editors.IsEnabled = false;
            m_bypass.IsEnabled = false;
        }

        public void Able_bypass()
        {
            // Unlocks Bypass only; the editors stay locked until the next refresh.
            m_bypass.IsEnabled = true;
        }

        /// <summary>Clears the Default switch's selected look.</summary>
        public void SetFlatBtn()
        {
            m_flatBtn.IsSelected = false;
        }
    }

    /// <summary>
    /// Level scale of a dynamics stage: 0 dB at the top, -90 dB at the bottom, marked at the threshold.
    /// </summary>
    public class CLimitGDSlider : Control
    {
        private readonly CLimitData m_data = new CLimitData();

        static CLimitGDSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CLimitGDSlider), new FrameworkPropertyMetadata(typeof(CLimitGDSlider)));
        }

        public void setLimitData_fresh(CLimitData data)
        {
            // Values go into this control's own CLimitData, so it keeps drawing them until the
            // next call.
            m_data.copyLimitData(data);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Background, null, new Rect(RenderSize));
            // The threshold index is both dB below 0 and distance down the scale: threshold 45 on
            // a 180 px control gives y = 45 / 90 * 180 = 90, halfway down. Indexes above 90 stay
            // at the bottom.
            double y = Math.Min(90, (int)m_data.limit_threshold) / 90.0 * ActualHeight;
            // A bypassed stage draws the bar, line and text at 30% opacity; the Pop below removes
            // the opacity.
            dc.PushOpacity(m_data.limit_bypas != 0 ? 0.3 : 1);
            dc.DrawRectangle(Foreground, null, new Rect(0, y, ActualWidth, Math.Max(0, ActualHeight - y)));
            dc.DrawLine(new Pen(Brushes.OrangeRed, 2), new Point(0, y), new Point(ActualWidth, y));
            dc.DrawText(new FormattedText(CNoiseGateAjustControl.thresholdText(m_data) + "\n" + CNoiseGateAjustControl.ratioText(m_data),
                CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, Brushes.White), new Point(2, 2));
            dc.Pop();
        }
    }
}
