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
        [Fact]
        public void NegRampFallsFromOffsetPlusHalfAmplitudeWithinItsCutOffs()
        {
            float[] lData = new NegRampSegment(1, 10, 4, 1, 0, -5, 5).GenerateData();

            Assert.Equal(3, lData[0], 5);
            for (int i = 1; i < lData.Length; i++)
                Assert.Equal(-0.4, lData[i] - lData[i - 1], 5);
        }

        [Fact]
        public void PulseHoldsPulseWidthBetweenItsEdgesOfRiseSamplesOverPointEight()
        {
            // 100 samples a cycle, width 40, edges of 8 / 0.8 = 10 samples from 1 to 5.
            float[] lRamp = new PulseSegment(1, 100, 4, 1, 0, 40, 8, 8, enumTransitionType.eRamp, enumTransitionType.eRamp, -5, 5, 1e6).GenerateData();
            float[] lSine = new PulseSegment(1, 100, 4, 1, 0, 40, 8, 8, enumTransitionType.eSine, enumTransitionType.eSine, -5, 5, 1e6).GenerateData();

            foreach (float[] lData in new[] { lRamp, lSine })
            {
                Assert.Equal(1, lData[0]);
                Assert.Equal(10, Array.IndexOf(lData, 5f));
                // Half way up at 5 and half way down at 45: the width is measured between them.
                Assert.Equal(3, lData[5], 5);
                Assert.Equal(3, lData[45], 5);
                Assert.Equal(50, Array.FindLastIndex(lData, x => x > 1) + 1);
            }
            Assert.Equal(1.4, lRamp[1], 5);
            Assert.Equal(4.6, lRamp[41], 5);
            Assert.Equal(1 + 2 * (1 - Math.Cos(Math.PI / 10)), lSine[1], 5);
            Assert.Equal(1 + 2 * (1 + Math.Cos(Math.PI / 10)), lSine[41], 5);
        }

        [Fact]
        public void PulseWithoutEdgesIsHighForPulseWidthAndPhaseRotatesIt()
        {
            float[] lData = new PulseSegment(1, 100, 4, 1, 0, 40, 0, 0, enumTransitionType.eRamp, enumTransitionType.eRamp, -5, 5, 1e6).GenerateData();
            float[] lEdged = new PulseSegment(1, 100, 4, 1, 0, 40, 8, 8, enumTransitionType.eRamp, enumTransitionType.eRamp, -5, 5, 1e6).GenerateData();
            float[] lShifted = new PulseSegment(1, 100, 4, 1, 90, 40, 8, 8, enumTransitionType.eRamp, enumTransitionType.eRamp, -5, 5, 1e6).GenerateData();

            Assert.All(lData.Take(40), x => Assert.Equal(5, x));
            Assert.All(lData.Skip(40), x => Assert.Equal(1, x));
            for (int i = 0; i < 100; i++)
                Assert.Equal(lEdged[(i + 25) % 100], lShifted[i]);
        }

        [Fact]
        public void LogRisesThroughEachCycleAndKeepsItsLevelAtTheWholeCycle()
        {
            float[] lData = new LogSegment(2, 200, 4, 0, 0, -5, 5).GenerateData();

            Assert.Equal(0, lData[0]);
            Assert.Equal(2, lData[9], 5);
            Assert.Equal(lData[98], lData[99]);
            Assert.True(lData[99] > 3.9);
            Assert.Equal(0, lData[100]);
        }

        [Fact]
        public void DisSineShapesEveryCycleAlikeAndCrestFactor100IsFlat()
        {
            float[] lData = new DisSineSegment(2, 100, 4, 0, 0, 50, -5, 5).GenerateData();
            float[] lShifted = new DisSineSegment(2, 100, 4, 0, 90, 50, -5, 5).GenerateData();

            // Each cycle: an offset gap, a positive lobe, gaps, a negative lobe.
            Assert.All(lData.Take(6), x => Assert.Equal(0, x));
            Assert.Equal(2, lData.Max(), 5);
            Assert.Equal(-2, lData.Min(), 5);
            for (int i = 0; i < 50; i++)
            {
                Assert.Equal(lData[i], lData[i + 50]);
                Assert.Equal(lData[(i + 12) % 50], lShifted[i]);
            }
            Assert.All(new DisSineSegment(2, 100, 4, 1.5, 0, 100, -5, 5).GenerateData(), x => Assert.Equal(1.5f, x));
        }

        [Fact]
        public void StairStepClimbsAmplitudeOverStepCountAndKeepsItsPhase()
        {
            float[] lData = new StairStepSegment(1, 8, 4, 0, 0, 4, -5, 5).GenerateData();
            var oShifted = new StairStepSegment(1, 8, 4, 0, 90, 4, -5, 5);
            float[] lShifted = oShifted.GenerateData();

            Assert.Equal(new float[] { 1, 2, 3, 4 }, lData.Distinct());
            Assert.Equal(90, oShifted.Phase);
            Assert.Equal(lData.Skip(2), lShifted.Take(6));
        }

        [Fact]
        public void EveryGeneratedTypeClipsToItsCutOffs()
        {
            foreach (ISegment oSegment in Segments.EveryGeneratedType().Append(new NegRampSegment(2, 200, 4, 0.5, 30, -5, 5)))
            {
                oSegment.MinCutOff = -1;
                oSegment.MaxCutOff = 1;
                Assert.All(oSegment.GenerateData(), x => Assert.InRange(x, -1, 1));
            }
            Assert.Equal(5, new LogSegment(1, 100, 12, 0, 0, -5, 5).GenerateData().Max());
        }
    }
}
