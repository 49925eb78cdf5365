// DSP tables and helpers shared by the device layer and the EQ controls (no WPF here).
using System;
using System.Linq;

namespace Lib.Controls
{
    /// <summary>
    /// One EQ band in physical units, as the curve generator takes it.
    /// TypeFilter: 0 none, 1 + EQFilterType for bands 2-9, getFilterWithType(XoverType) for bands 0-1.
    /// </summary>
    public class EQParam
    {
        public double Freq;
        public double Gain;
        public double QValue;
        public int TypeFilter;
        public byte ByPass;
    }

    /// <summary>
    /// Filter types of the bands 2-9 (eq_Filterindex). The 12 dB passes take no Q.
    /// </summary>
    public static class EQFilterType
    {
        public const byte PEQ = 0;
        public const byte HPF_12 = 1;
        public const byte LPF_12 = 2;
    }

    /// <summary>
    /// The part of a band a SpinnerControl edits.
    /// </summary>
    public enum EQFragType
    {
        Gain,
        Freq,
        QFactor
    }

    public static class FFTConstaint
    {
        /// <summary>
        /// Crossover types of the bands 0 (high-pass) and 1 (low-pass): Butterworth, Bessel and
        /// Linkwitz-Riley by slope in dB/octave.
        /// </summary>
        public enum XoverType
        {
            OFF, BW_6, BS_6, BW_12, BS_12, LR_12, BW_18, BS_18, BW_24, BS_24, LR_24,
            BW_30, BS_30, BW_36, BS_36, LR_36, BW_42, BS_42, BW_48, BS_48, LR_48
        }

        public const int FAMILY_BW = 1, FAMILY_BS = 2, FAMILY_LR = 3;

        /// <summary>Frequency index i is i + 1 Hz, as the device sends it (index 19 is 20 Hz).</summary>
        public static double[] FreqTable = table(20000, i => i + 1);

        /// <summary>Gain index 36 is 0 dB, in 0.5 dB steps: -18 dB to +18 dB.</summary>
        public static double[] EqGain = table(73, i => (i - 36) * 0.5);

        /// <summary>Q by Q index, 0.1 steps from 0.1 (the same values as VAS3000's StrValueTables.QVFactorTable).</summary>
        public static double[] QFactorTable = table(256, i => (i + 1) / 10.0);

        /// <summary>
        /// The curve generator's filter code of a crossover type: order * 10 + family (0 for OFF).
        /// </summary>
        public static int getFilterWithType(XoverType t)
        {
            if (t == XoverType.OFF) return 0;
            string name = t.ToString();
            int order = int.Parse(name.Substring(3)) / 6;
            int family = name.StartsWith("BW") ? FAMILY_BW : name.StartsWith("BS") ? FAMILY_BS : FAMILY_LR;
            return order * 10 + family;
        }

        /// <summary>Index of the table entry nearest to value (the table is ascending).</summary>
        public static int nearestIndex(double[] ary, double value)
        {
            int i = Array.BinarySearch(ary, value);
            if (i >= 0) return i;
            i = ~i;
            if (i >= ary.Length) return ary.Length - 1;
            if (i > 0 && value - ary[i - 1] < ary[i] - value) return i - 1;
            return i;
        }

        private static double[] table(int n, Func<int, double> f)
        {
            double[] ary = new double[n];
            for (int i = 0; i < n; i++) ary[i] = f(i);
            return ary;
        }
    }

    public static class CUlitity
    {
        /// <summary>Keeps a frequency index inside 20 Hz .. 20 kHz.</summary>
        public static int limitFreq(int freqIndex)
        {
            return Math.Max(19, Math.Min(19999, freqIndex));
        }

        /// <summary>Packs six on/off flags into bits 0-5 (flag i is bit i).</summary>
        public static byte convertByte6ToLow6(byte[] data)
        {
            byte value = 0;
            for (int i = 0; i < 6; i++)
            {
                if (data[i] != 0) value |= (byte)(1 << i);
            }
            return value;
        }

        /// <summary>Unpacks a byte into eight 0/1 flags, bit 0 first.</summary>
        public static byte[] catsByteHLToByteAry8(byte value)
        {
            byte[] ary = new byte[8];
            for (int i = 0; i < 8; i++) ary[i] = (byte)((value >> i) & 1);
            return ary;
        }
    }

    public static class CFinal
    {
        /// <summary>Flat band frequencies (indexes): 20 Hz and 20 kHz passes, then 63 Hz .. 8 kHz.</summary>
        public static int[] inital_freq_ary = { 19, 19999, 62, 124, 249, 499, 999, 1999, 3999, 7999 };

        /// <summary>Compressor make-up gain labels, 0.5 dB per step, one for every byte value.</summary>
        public static string[] strCompGainTable =
            Array.ConvertAll(Enumerable.Range(0, 256).ToArray(), i => string.Format("{0}dB", i * 0.5));
    }
}
