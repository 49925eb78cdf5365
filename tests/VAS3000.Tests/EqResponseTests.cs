using Lib.Controls;
using Lib.Controls.FFTControl;
using Xunit;

namespace VAS3000.Tests
{
    public class EqResponseTests
    {
        // A band as CVASData.paramOfEQ builds it from the device indexes.
        private static EQParam band(int typeFilter, int freqIndex, int gainIndex, byte byPass = 0)
        {
            return new EQParam { TypeFilter = typeFilter, Freq = FFTConstaint.FreqTable[freqIndex],
                Gain = FFTConstaint.EqGain[gainIndex], QValue = FFTConstaint.QFactorTable[35], ByPass = byPass };
        }

        [Fact]
        public void PeakingBandIsItsGainAtItsFrequencyAndFlatFarAway()
        {
            var gen = new XChannelFFTDataGenerator(10);
            gen.setEQParam(band(EQFilterType.PEQ + 1, 999, 48), 2, null);   // 1 kHz, +6 dB
            Assert.Equal(6.0, gen.responseAt(1000), 2);
            Assert.InRange(gen.responseAt(20), -0.1, 0.1);
            Assert.InRange(gen.responseAt(20000), -0.1, 0.1);
        }

        [Fact]
        public void BypassedBandIsFlat()
        {
            var gen = new XChannelFFTDataGenerator(10);
            gen.setEQParam(band(EQFilterType.PEQ + 1, 999, 48, 1), 2, null);
            Assert.All(gen.getCurve(), db => Assert.Equal(0.0, db, 6));
        }

        [Fact]
        public void HighPassFallsBelowItsCorner()
        {
            var gen = new XChannelFFTDataGenerator(10);
            gen.setEQParam(band(FFTConstaint.getFilterWithType(FFTConstaint.XoverType.BW_24), 99, 36), 0, null);
            Assert.Equal(-3.0, gen.responseAt(100), 1);
            Assert.InRange(gen.responseAt(50), -25, -23);          // 24 dB an octave
            Assert.InRange(gen.responseAt(1000), -0.1, 0);
            var twelve = new XChannelFFTDataGenerator(10);
            twelve.setEQParam(band(EQFilterType.HPF_12 + 1, 999, 36), 2, null);
            Assert.True(twelve.responseAt(250) < -20 && twelve.responseAt(10000) > -0.1);
        }

        [Fact]
        public void ZonePortFlagsPackIntoTheLowSixBitsAndBack()
        {
            byte value = CUlitity.convertByte6ToLow6(new byte[] { 1, 0, 1, 1, 0, 1 });
            Assert.Equal(0x2D, value);
            Assert.Equal(new byte[] { 1, 0, 1, 1, 0, 1, 0, 0 }, CUlitity.catsByteHLToByteAry8(value));
            Assert.Equal(0x3F, CUlitity.convertByte6ToLow6(CUlitity.catsByteHLToByteAry8(0x3F)));
        }
    }
}
