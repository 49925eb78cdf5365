// DSP model of one channel: EQ bands, gate/expander and compressor data (no WPF here).
using System;
using System.Diagnostics;

namespace Lib.Controls
{
    /// <summary>
    /// One EQ band as the device holds it: filter type, frequency, gain and Q as table indexes, and bypass.
    /// </summary>
    [Serializable]
    public class CEQEdit
    {
        public byte eq_Filterindex;
        public int eq_freqindex;
        public byte eq_gainindex;
        public byte eq_qfactorindex;
        public byte eq_byPass;

        public void copyEQ(CEQEdit src)
        {
            eq_Filterindex = src.eq_Filterindex;
            eq_freqindex = src.eq_freqindex;
            eq_gainindex = src.eq_gainindex;
            eq_qfactorindex = src.eq_qfactorindex;
            eq_byPass = src.eq_byPass;
        }
    }

    /// <summary>
    /// One dynamics stage (gate/expander or compressor/limiter).
    /// </summary>
    [Serializable]
    public class CLimitData
    {
        public byte limit_threshold;
        public int limit_attack;
        public int limit_release;
        public byte limit_ratio;
        public byte limit_gain;
        public byte limit_bypas;

        public void copyLimitData(CLimitData src)
        {
            limit_threshold = src.limit_threshold;
            limit_attack = src.limit_attack;
            limit_release = src.limit_release;
            limit_ratio = src.limit_ratio;
            limit_gain = src.limit_gain;
            limit_bypas = src.limit_bypas;
        }

        public void showLimitInformation(int chIndex)
        {
            Debug.WriteLine("ch {0} limit: threshold {1} attack {2} release {3} ratio {4} gain {5} bypass {6}",
                chIndex, limit_threshold, limit_attack, limit_release, limit_ratio, limit_gain, limit_bypas);
        }
    }

    /// <summary>
    /// The DSP parameters of one channel.
    /// </summary>
    [Serializable]
    public class CHEdit
    {
        public CEQEdit[] m_eqEdit;
        public CLimitData gateExpData = new CLimitData();
        public CLimitData dynLimitData = new CLimitData();
        public byte eqAll_bypas;
        public byte invert;

        public CHEdit(int eqCount)
        {
            m_eqEdit = new CEQEdit[eqCount];
            for (int i = 0; i < eqCount; i++)
                m_eqEdit[i] = new CEQEdit();
        }
    }
}
