// The EQ band table of the DSP windows.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lib.Controls
{
    /// <summary>
    /// One column per band (bypass, filter type, frequency, gain, Q), then Flat and whole-EQ Bypass.
    /// Every edit is written to m_eqEdit / mEntireByPass and reported through onEQControlChangedEvent:
    /// the band index 0-9, 10 for Flat, 11 for the whole-EQ bypass. Bands 0 and 1 are the
    /// crossover high- and low-pass.
    /// </summary>
    public class CEQControl : ContentControl
    {
        /// <summary>
        /// eqindex is a band index, FLAT or ENTIRE_BYPASS, so one handler can tell a band edit from
        /// the two buttons.
        /// </summary>
        public delegate void eqControlChanged(object sender, int eqindex);
        public event eqControlChanged onEQControlChangedEvent;

        public const int FLAT = 10, ENTIRE_BYPASS = 11;
        /// <summary>
        /// Names follow the enum's declaration order, and the selected position is stored as
        /// eq_Filterindex, so the enum order fixes what each stored index means.
        /// </summary>
        private static readonly string[] xoverNames = Enum.GetNames(typeof(FFTConstaint.XoverType));
        private static readonly string[] peqNames = { "PEQ", "HPF 12dB", "LPF 12dB" };

        /// <summary>
        /// Always ten entries, even when fewer bands are shown; this field is public and
        /// replaceable, and refreshControl shows whatever array it holds.
        /// </summary>
        public CEQEdit[] m_eqEdit = new CHEdit(10).m_eqEdit;
        public byte mEntireByPass;

        protected readonly StackPanel[] m_columns;
        private readonly CSwitcher[] m_bypass;
        private readonly StackPanel[] m_editors;
        private readonly ComboBox[] m_type;
        private readonly TextBox[] m_freq;
        private readonly SpinnerControl[] m_gain, m_q;
        protected readonly CSwitcher m_flatBtn = new CSwitcher { Content = "FLAT", Margin = new Thickness(2) };
        private readonly CSwitcher m_entireBtn = new CSwitcher { Content = "BYPASS", Margin = new Thickness(2) };
        /// <summary>
        /// Set while refreshEQParameterControls writes to the editors, so the type ComboBox's
        /// SelectionChanged does not write back and raise a change.
        /// </summary>
        private bool m_refreshing;

        static CEQControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CEQControl), new FrameworkPropertyMetadata(typeof(CEQControl)));
        }

        public CEQControl() : this(10)
        {
        }

        /// <summary>Shows the first bandCount bands.</summary>
        protected CEQControl(int bandCount)
        {
            m_columns = new StackPanel[bandCount];
            m_bypass = new CSwitcher[bandCount];
            m_editors = new StackPanel[bandCount];
            m_type = new ComboBox[bandCount];
            m_freq = new TextBox[bandCount];
            m_gain = new SpinnerControl[bandCount];
            m_q = new SpinnerControl[bandCount];
            StackPanel root = new StackPanel { Orientation = Orientation.Horizontal };
            for (int i = 0; i < bandCount; i++)
            {
                // Copies the loop variable so each lambda keeps its own band number.
                int band = i;
                m_bypass[i] = new CSwitcher { Content = "BYP", Margin = new Thickness(0, 2, 0, 2) };
                m_bypass[i].Click += (s, e) =>
                {
                    // Flips between 0 and 1; any nonzero value counts as on and becomes 0.
                    m_eqEdit[band].eq_byPass = (byte)(m_eqEdit[band].eq_byPass == 0 ? 1 : 0);
                    changed(band);
                };
                m_type[i] = new ComboBox { ItemsSource = band < 2 ? xoverNames : peqNames };
                m_type[i].SelectionChanged += (s, e) =>
                {
                    // SelectedIndex is -1 when a refresh finds an out-of-range filter index; that
                    // case is ignored rather than stored.
                    if (m_refreshing || m_type[band].SelectedIndex < 0) return;
                    m_eqEdit[band].eq_Filterindex = (byte)m_type[band].SelectedIndex;
                    changed(band);
                };
                m_freq[i] = new TextBox();
                // Return and losing focus both commit; after a Return, the later focus loss finds
                // the same index and only refreshes.
                m_freq[i].KeyDown += (s, e) => { if (e.Key == Key.Return) freqEntered(band); };
                m_freq[i].LostFocus += (s, e) => freqEntered(band);
                // Spinners run over table indexes, not values: from 0 to the last EqGain or
                // QFactorTable entry. The shown text is set separately in
                // refreshEQParameterControls.
                m_gain[i] = new SpinnerControl { Maximum = FFTConstaint.EqGain.Length - 1, fragType = EQFragType.Gain };
                m_q[i] = new SpinnerControl { Maximum = FFTConstaint.QFactorTable.Length - 1, fragType = EQFragType.QFactor };
                m_gain[i].onSpinValueClickChangeEvent += (s, v, t, itg, e) => { m_eqEdit[band].eq_gainindex = (byte)v; changed(band); };
                m_q[i].onSpinValueClickChangeEvent += (s, v, t, itg, e) => { m_eqEdit[band].eq_qfactorindex = (byte)v; changed(band); };
                m_editors[i] = new StackPanel();
                m_editors[i].Children.Add(m_type[i]);
                m_editors[i].Children.Add(m_freq[i]);
                m_editors[i].Children.Add(m_gain[i]);
                m_editors[i].Children.Add(m_q[i]);
                m_columns[i] = new StackPanel { Width = 80, Margin = new Thickness(2) };
                // Band 0 is HPF and band 1 is LPF; from band 2 onward the count starts at EQ1, so
                // band 2 is EQ1 and band 9 is EQ8.
                m_columns[i].Children.Add(new TextBlock { Text = band == 0 ? "HPF" : band == 1 ? "LPF" : "EQ" + (band - 1) });
                m_columns[i].Children.Add(m_bypass[i]);
                m_columns[i].Children.Add(m_editors[i]);
                root.Children.Add(m_columns[i]);
            }
            // Flat only marks the button and reports FLAT; it leaves m_eqEdit unchanged.
            m_flatBtn.Click += (s, e) => { m_flatBtn.IsSelected = true; raise(FLAT); };
            m_entireBtn.Click += (s, e) =>
            {
                mEntireByPass = (byte)(mEntireByPass == 0 ? 1 : 0);
                updateWholeBypassStatus();
                raise(ENTIRE_BYPASS);
            };
            StackPanel buttons = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            buttons.Children.Add(m_flatBtn);
            buttons.Children.Add(m_entireBtn);
            root.Children.Add(buttons);
            Content = root;
            // Shows the initial m_eqEdit values as soon as the control is built.
            refreshControl();
        }

        private void freqEntered(int band)
        {
            double hz;
            // Parsed with the current culture; text that does not parse is replaced by the stored
            // frequency.
            if (!double.TryParse(m_freq[band].Text.Trim(), out hz)) { refreshEQParameterControls(band); return; }
            // The typed value snaps to the nearest FreqTable entry, limited by CUlitity.limitFreq,
            // so 1010 Hz becomes whichever table frequency lies closest.
            int index = CUlitity.limitFreq(FFTConstaint.nearestIndex(FFTConstaint.FreqTable, hz));
            // An unchanged index raises nothing but still rewrites the text, so 1010 is shown as
            // the table value.
            if (index == m_eqEdit[band].eq_freqindex) { refreshEQParameterControls(band); return; }
            m_eqEdit[band].eq_freqindex = index;
            changed(band);
        }

        private void changed(int band)
        {
            // Any band edit clears the Flat look before the change is reported.
            m_flatBtn.IsSelected = false;
            refreshEQParameterControls(band);
            raise(band);
        }

        private void raise(int eqindex)
        {
            if (onEQControlChangedEvent != null) onEQControlChangedEvent(this, eqindex);
        }

        /// <summary>Shows band eqindex from m_eqEdit and enables its editors.</summary>
        public void refreshEQParameterControls(int eqindex)
        {
            // Bands beyond the shown columns are ignored, so on the seven-band table, indexes 7 to
            // 9 do nothing.
            if (eqindex < 0 || eqindex >= m_columns.Length) return;
            CEQEdit eq = m_eqEdit[eqindex];
            m_refreshing = true;
            m_bypass[eqindex].IsSelected = eq.eq_byPass != 0;
            // A stored filter index past the end of the list clears the selection instead of
            // throwing.
            m_type[eqindex].SelectedIndex = eq.eq_Filterindex < m_type[eqindex].Items.Count ? eq.eq_Filterindex : -1;
            m_freq[eqindex].Text = FFTConstaint.FreqTable[CUlitity.limitFreq(eq.eq_freqindex)].ToString();
            m_gain[eqindex].Value = eq.eq_gainindex;
            // Math.Min keeps an out-of-range index from throwing, so such an index shows the last
            // table entry.
            m_gain[eqindex].valueTxt = FFTConstaint.EqGain[Math.Min(eq.eq_gainindex, FFTConstaint.EqGain.Length - 1)] + "dB";
            m_q[eqindex].Value = eq.eq_qfactorindex;
            m_q[eqindex].valueTxt = "Q " + FFTConstaint.QFactorTable[Math.Min(eq.eq_qfactorindex, FFTConstaint.QFactorTable.Length - 1)];
            // Gain and Q belong to the PEQ type only.
            bool peq = eqindex >= 2 && eq.eq_Filterindex == EQFilterType.PEQ;
            // Bands 0 and 1 never enable gain and Q, whatever their filter index.
            m_gain[eqindex].IsEnabled = peq;
            m_q[eqindex].IsEnabled = peq;
            // Re-enables the editors, so a refresh after Disable_All unlocks this band's editors
            // again.
            m_editors[eqindex].IsEnabled = true;
            m_refreshing = false;
        }

        public void refreshControl()
        {
            for (int i = 0; i < m_columns.Length; i++) refreshEQParameterControls(i);
            updateWholeBypassStatus();
        }

        public void updateWholeBypassStatus()
        {
            // Updates the look only; onEQControlChangedEvent is not raised.
            m_entireBtn.IsSelected = mEntireByPass != 0;
        }

        /// <summary>Locks the bands and the bypass switches; Flat stays usable.</summary>
        public void Disable_All()
        {
            for (int i = 0; i < m_columns.Length; i++)
            {
                m_editors[i].IsEnabled = false;
                m_bypass[i].IsEnabled = false;
            }
            // Flat is untouched; its own click does not refresh, so it leaves these locks in
            // place.
            m_entireBtn.IsEnabled = false;
        }

        public void able_bypass()
        {
            // Unlocks the switches only; the band editors stay locked until the next refresh.
            foreach (CSwitcher b in m_bypass) b.IsEnabled = true;
            m_entireBtn.IsEnabled = true;
        }
    }

    /// <summary>
    /// The table of the VAS3606 DSP window: seven bands (crossover and five PEQ).
    /// </summary>
    public class CEQControlII : CEQControl
    {
        public CEQControlII() : base(7)
        {
        }

        /// <summary>Shows only the crossover bands (the channel that only filters).</summary>
        public void setOnlyFFT(bool only)
        {
            // Hides columns 2 onward; their m_eqEdit values stay as they were and are still
            // refreshed.
            for (int i = 2; i < m_columns.Length; i++)
                m_columns[i].Visibility = only ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>Clears the Flat switch's selected look.</summary>
        public void SetflatBtn()
        {
            // Changes the look only; nothing is raised.
            m_flatBtn.IsSelected = false;
        }
    }
}
