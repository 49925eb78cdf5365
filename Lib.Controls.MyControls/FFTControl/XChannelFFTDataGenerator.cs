// The EQ response curve of one channel, computed from its bands (no WPF needed to compute it).
using System;

namespace Lib.Controls.FFTControl
{
    /// <summary>What the generator hands a curve to (FFTDrawer); no WPF type, so the curve computes without WPF.</summary>
    public interface IFFTCurveView
    {
        void setCurve(double[] curve, EQParam[] peaks, int selected);
    }

    /// <summary>
    /// Holds the EQParam of each band and computes the summed magnitude response in dB at
    /// log-spaced frequencies: analog RBJ prototypes for the PEQ and 12 dB passes, Butterworth,
    /// Bessel and Linkwitz-Riley for the crossover bands 0 (high-pass) and 1 (low-pass).
    /// </summary>
    public class XChannelFFTDataGenerator
    {
        /// <summary>Frequencies of the curve points: 20 Hz to 20 kHz, log-spaced.</summary>
        public static readonly double[] CurveFreqs = new double[241];
        private static readonly double[] besselNorm = new double[9];
        private readonly EQParam[] m_eqParams;

        static XChannelFFTDataGenerator()
        {
            for (int i = 0; i < CurveFreqs.Length; i++)
                CurveFreqs[i] = 20 * Math.Pow(1000, i / (double)(CurveFreqs.Length - 1));
        }

        public XChannelFFTDataGenerator(int n)
        {
            m_eqParams = new EQParam[n];
        }

        public void setEQParam(EQParam p, int index, IFFTCurveView fft)
        {
            m_eqParams[index] = p;
        }

        public void setFFTAdapter(IFFTCurveView fft)
        {
            setFFTAdapter_withEqindex(fft, -1);
        }

        /// <summary>Hands the curve and the band handles to the drawer; band eindex is shown selected.</summary>
        public void setFFTAdapter_withEqindex(IFFTCurveView fft, int eindex)
        {
            int n = m_eqParams.Length;
            EQParam[] peaks = new EQParam[n];
            for (int i = 0; i < n; i++)
            {
                if (m_eqParams[i] != null && m_eqParams[i].ByPass == 0) peaks[peakOfBand(i)] = m_eqParams[i];
            }
            fft.setCurve(getCurve(), peaks, eindex >= 0 && eindex < n ? peakOfBand(eindex) : -1);
        }

        /// <summary>The drawer numbers the bands 2..n-1 first, then the crossover bands 0 and 1.</summary>
        private int peakOfBand(int band)
        {
            return (band + m_eqParams.Length - 2) % m_eqParams.Length;
        }

        public double[] getCurve()
        {
            return Array.ConvertAll(CurveFreqs, responseAt);
        }

        /// <summary>The response of all bands at f, in dB.</summary>
        public double responseAt(double f)
        {
            double db = 0;
            for (int i = 0; i < m_eqParams.Length; i++) db += bandResponse(m_eqParams[i], i, f);
            return db;
        }

        public static double bandResponse(EQParam p, int band, double f)
        {
            if (p == null || p.ByPass != 0 || p.Freq <= 0) return 0;
            double w = f / p.Freq;
            int t = p.TypeFilter;
            if (t >= 10)
                return crossover(t / 10, t % 10, band == 0 ? 1 / w : w);
            if (t == EQFilterType.PEQ + 1)
            {
                double a = Math.Pow(10, p.Gain / 40), q = p.QValue > 0 ? p.QValue : 1;
                return biquad(1, a / q, 1, 1, 1 / (a * q), 1, w);
            }
            if (t == EQFilterType.HPF_12 + 1)
                return biquad(1, 0, 0, 1, Math.Sqrt(2), 1, w);
            if (t == EQFilterType.LPF_12 + 1)
                return biquad(0, 0, 1, 1, Math.Sqrt(2), 1, w);
            return 0;
        }

        /// <summary>|H(jw)| in dB of H(s) = (a2 s^2 + a1 s + a0) / (b2 s^2 + b1 s + b0).</summary>
        private static double biquad(double a2, double a1, double a0, double b2, double b1, double b0, double w)
        {
            double nr = a0 - a2 * w * w, ni = a1 * w, dr = b0 - b2 * w * w, di = b1 * w;
            return 10 * Math.Log10((nr * nr + ni * ni) / (dr * dr + di * di));
        }

        /// <summary>Low-pass prototype of the given order at normalized frequency w (1/w for a high-pass).</summary>
        private static double crossover(int order, int family, double w)
        {
            if (family == FFTConstaint.FAMILY_LR)
                return -20 * Math.Log10(1 + Math.Pow(w, order));
            if (family == FFTConstaint.FAMILY_BS)
                return bessel(order, w * besselCorner(order));
            return -10 * Math.Log10(1 + Math.Pow(w, 2 * order));
        }

        /// <summary>Bessel low-pass |theta(0) / theta(jw)| in dB, theta the reverse Bessel polynomial.</summary>
        private static double bessel(int n, double w)
        {
            double re = 0, im = 0, wk = 1;
            for (int k = 0; k <= n; k++, wk *= w)
            {
                double ak = fact(2 * n - k) / (Math.Pow(2, n - k) * fact(k) * fact(n - k));
                double term = ak * wk * ((k / 2) % 2 == 0 ? 1 : -1);
                if (k % 2 == 0) re += term; else im += term;
            }
            return 20 * Math.Log10(fact(2 * n) / (Math.Pow(2, n) * fact(n)) / Math.Sqrt(re * re + im * im));
        }

        /// <summary>The frequency where the delay-normalized Bessel low-pass is 3 dB down.</summary>
        private static double besselCorner(int n)
        {
            if (besselNorm[n] == 0)
            {
                double lo = 0.1, hi = 10;
                for (int i = 0; i < 60; i++)
                {
                    double mid = Math.Sqrt(lo * hi);
                    if (bessel(n, mid) > -10 * Math.Log10(2)) lo = mid; else hi = mid;
                }
                besselNorm[n] = lo;
            }
            return besselNorm[n];
        }

        private static double fact(int k)
        {
            double r = 1;
            for (int i = 2; i <= k; i++) r *= i;
            return r;
        }
    }
}
