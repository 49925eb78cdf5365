// The EQ curve view: draws what XChannelFFTDataGenerator computes and reports band drags.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Lib.Controls.FFTControl;

namespace Lib.Controls
{
    /// <summary>
    /// Draws the response curve (20 Hz - 20 kHz, log) and a handle per active band. Dragging a
    /// handle reports frequency and gain indexes with qindex -100; the mouse wheel on the selected
    /// handle reports a Q index with freqindex -101. pkindex is the handle's number.
    /// </summary>
    public class FFTDrawer : Control, IFFTCurveView
    {
        /// <summary>
        /// freqindex and gaindex are indexes into FFTConstaint.FreqTable and EqGain; NO_FREQ or
        /// NO_Q in a slot marks the part that did not change.
        /// </summary>
        public delegate void fftDrawMouseMove(int freqindex, int gaindex, int qindex, int pkindex, MouseEventArgs e);
        public delegate void fftDrawMouseDown(Point px, MouseButtonEventArgs e);
        public delegate void fftDrawMouseUp(Point px, MouseButtonEventArgs e);
        public event fftDrawMouseMove onFFTMouseMoveEvent;
        public event fftDrawMouseDown onFFTMouseDownEvent;
        public event fftDrawMouseUp onFFTMouseUpEvent;

        public const int NO_FREQ = -101, NO_Q = -100;
        public const double MAX_DB = 24, MIN_DB = -24;

        public int CEQNumber = 10;
        public bool isSupportMutiLine = false;
        /// <summary>
        /// Added to every curve point and handle height, and taken off pointer heights, so the
        /// whole curve shifts by the master gain while band gains stay relative.
        /// </summary>
        public double masterGainI = 0;

        private double[] m_curve;
        /// <summary>
        /// Starts empty so that rendering and hit testing work before the first setCurve.
        /// </summary>
        private EQParam[] m_peaks = new EQParam[0];
        private int m_selected = -1;
        private bool m_dragging;

        static FFTDrawer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FFTDrawer), new FrameworkPropertyMetadata(typeof(FFTDrawer)));
        }

        /// <summary>Called by the generator: the curve at its CurveFreqs, the handles by number, the selected one (-1 keeps it).</summary>
        public void setCurve(double[] curve, EQParam[] peaks, int selected)
        {
            m_curve = curve;
            m_peaks = peaks;
            // Only stores the data; the view changes after Redraw. m_curve must not be longer than
            // CurveFreqs, since point i is drawn at CurveFreqs[i].
            if (selected >= 0) m_selected = selected;
        }

        public void Redraw()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Three decades span the width: 20 Hz maps to 0, 200 Hz to one third, 2 kHz to two thirds
        /// and 20 kHz to the right edge.
        /// </summary>
        private double xOf(double f) { return Math.Log10(f / 20) / 3 * ActualWidth; }
        /// <summary>
        /// Inverse of xOf, with x clamped to the control, so pointer positions outside it give 20
        /// Hz or 20 kHz.
        /// </summary>
        private double freqOf(double x) { return 20 * Math.Pow(1000, Math.Max(0, Math.Min(ActualWidth, x)) / ActualWidth); }
        /// <summary>
        /// dB is clamped to ±24: +24 is the top, 0 the middle and -24 the bottom, so values outside
        /// the range are pinned to the edges.
        /// </summary>
        private double yOf(double db) { return (MAX_DB - Math.Max(MIN_DB, Math.Min(MAX_DB, db))) / (MAX_DB - MIN_DB) * ActualHeight; }
        /// <summary>
        /// Not clamped: a pointer above the control gives more than 24 dB, and nearestIndex then
        /// picks the closest table gain.
        /// </summary>
        private double dbOf(double y) { return MAX_DB - y / ActualHeight * (MAX_DB - MIN_DB); }

        /// <summary>Handles of gain bands sit at their gain, the passes on the 0 dB line.</summary>
        private Point handleOf(EQParam p)
        {
            // Only a TypeFilter equal to EQFilterType.PEQ + 1 places the handle at its gain; every
            // other type is drawn at 0 dB plus the master gain.
            double g = p.TypeFilter == EQFilterType.PEQ + 1 ? p.Gain : 0;
            return new Point(xOf(p.Freq), yOf(g + masterGainI));
        }

        protected override void OnRender(DrawingContext dc)
        {
            Rect all = new Rect(RenderSize);
            dc.DrawRectangle(Background, null, all);
            // With no size the mapping would divide by zero, so only the background is drawn. This
            // return comes before PushClip, so the push and the Pop stay paired.
            if (ActualWidth <= 0 || ActualHeight <= 0) return;
            Pen grid = new Pen(Brushes.DimGray, 0.5);
            foreach (double f in new double[] { 50, 100, 200, 500, 1000, 2000, 5000, 10000 })
                dc.DrawLine(grid, new Point(xOf(f), 0), new Point(xOf(f), ActualHeight));
            // Lines run from -18 to +18 dB in 6 dB steps, and the 0 dB line is drawn stronger.
            for (double db = MIN_DB + 6; db < MAX_DB; db += 6)
                dc.DrawLine(db == 0 ? new Pen(Brushes.Gray, 1) : grid, new Point(0, yOf(db)), new Point(ActualWidth, yOf(db)));
            dc.PushClip(new RectangleGeometry(all));
            if (m_curve != null)
            {
                StreamGeometry geo = new StreamGeometry();
                using (StreamGeometryContext ctx = geo.Open())
                {
                    for (int i = 0; i < m_curve.Length; i++)
                    {
                        Point pt = new Point(xOf(XChannelFFTDataGenerator.CurveFreqs[i]), yOf(m_curve[i] + masterGainI));
                        // The first point starts an open, unfilled figure, and the rest join it.
                        if (i == 0) ctx.BeginFigure(pt, false, false); else ctx.LineTo(pt, true, false);
                    }
                }
                dc.DrawGeometry(null, new Pen(Foreground, 2), geo);
            }
            for (int pk = 0; pk < m_peaks.Length; pk++)
            {
                if (m_peaks[pk] == null) continue;
                Point c = handleOf(m_peaks[pk]);
                // The selected handle is filled; labels count from 1.
                dc.DrawEllipse(pk == m_selected ? Foreground : null, new Pen(Foreground, 1.5), c, 6, 6);
                dc.DrawText(new FormattedText((pk + 1).ToString(), System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, Brushes.White), new Point(c.X + 7, c.Y - 14));
            }
            dc.Pop();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Point px = e.GetPosition(this);
            // Every press clears the selection first, so clicking empty space deselects and stops
            // wheel changes.
            m_selected = -1;
            // Only handles within 12 px of the press count, and the nearest wins; ties keep the
            // lower number.
            double best = 12;
            for (int pk = 0; pk < m_peaks.Length; pk++)
            {
                if (m_peaks[pk] == null) continue;
                double d = (handleOf(m_peaks[pk]) - px).Length;
                if (d < best) { best = d; m_selected = pk; }
            }
            // Captured, so the release is reported even outside the control.
            CaptureMouse();
            // A drag starts only when a handle was hit; the press event fires either way.
            m_dragging = m_selected >= 0;
            InvalidateVisual();
            if (onFFTMouseDownEvent != null) onFFTMouseDownEvent(px, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Moves are reported only while dragging; the handle stays where the last setCurve put
            // it until new peaks arrive.
            if (!m_dragging || onFFTMouseMoveEvent == null) return;
            Point px = e.GetPosition(this);
            int freqindex = CUlitity.limitFreq(FFTConstaint.nearestIndex(FFTConstaint.FreqTable, freqOf(px.X)));
            // Master gain is removed, so the reported index is the band's own gain under the
            // pointer.
            int gaindex = FFTConstaint.nearestIndex(FFTConstaint.EqGain, dbOf(px.Y) - masterGainI);
            onFFTMouseMoveEvent(freqindex, gaindex, NO_Q, m_selected, e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            m_dragging = false;
            ReleaseMouseCapture();
            if (onFFTMouseUpEvent != null) onFFTMouseUpEvent(e.GetPosition(this), e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // Works on the last selected handle without a drag.
            if (m_selected < 0 || m_selected >= m_peaks.Length || m_peaks[m_selected] == null) return;
            EQParam p = m_peaks[m_selected];
            double[] qs = FFTConstaint.QFactorTable;
            // One table step per wheel event, whatever the Delta size: up moves to the next index
            // and down to the previous, clamped to the table.
            int qindex = Math.Max(0, Math.Min(qs.Length - 1, FFTConstaint.nearestIndex(qs, p.QValue) + Math.Sign(e.Delta)));
            // Written straight into the EQParam held in m_peaks, the same object that was passed
            // to setCurve.
            p.QValue = qs[qindex];
            e.Handled = true;
            if (onFFTMouseMoveEvent != null)
                onFFTMouseMoveEvent(NO_FREQ, FFTConstaint.nearestIndex(FFTConstaint.EqGain, p.Gain), qindex, m_selected, e);
        }
    }
}
