using System;
using System.Linq;
using Keysight.Wfe.WaveformLibrary;
using Xunit;

namespace WaveformLibrary.Tests
{
    public class GenerateTests
    {
        [Fact]
        public void MultiToneSumsEnabledTonesWithTheirFrequencyAmplitudeAndPhase()
        {
            // 1 kHz at 90° and 2 kHz at 0° are on, 3 kHz is off; amplitude 2 gives 1 a tone.
            var oSegment = new MultiToneSegment(1, 16, 2, 0.5, 0, 2000, 3, 1000, 0, enumTonePhaseType.eFixed,
                Segments.Tones((1000, 90, true), (2000, 0, true), (3000, 0, false)), -5, 5, 8000);
            float[] lData = oSegment.GenerateData();

            Assert.Equal(16, lData.Length);
            for (int i = 0; i < lData.Length; i++)
            {
                double dblExpected = 0.5 + Math.Cos(Math.PI * i / 4) + Math.Sin(Math.PI * i / 2);
                Assert.Equal(dblExpected, lData[i], 4);
            }
        }
    }
}
