/*
 * Checks the samples each segment type generates against values worked out by hand from its
 * settings: levels, peaks, crossings, steps and phase shifts, plus clipping to the cut-offs and
 * repetition over a partial last cycle. As the expected numbers show, the periodic types take
 * cycles, sample count, amplitude as the full swing, offset and phase in degrees, then their own
 * settings and the cut-offs.
 */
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
                // At 8000 samples a second, 1 kHz advances π/4 a sample and 2 kHz π/2; the 90°
                // phase turns the first sine into a cosine, and the 3 kHz tone adds nothing.
                double dblExpected = 0.5 + Math.Cos(Math.PI * i / 4) + Math.Sin(Math.PI * i / 2);
                Assert.Equal(dblExpected, lData[i], 4);
            }
        }
        [Fact]
        public void NegRampFallsFromOffsetPlusHalfAmplitudeWithinItsCutOffs()
        {
            float[] lData = new NegRampSegment(1, 10, 4, 1, 0, -5, 5).GenerateData();

            Assert.Equal(3, lData[0], 5);
            // Each step is amplitude over samples, 4 / 10, so the 10 samples fall from 3 to -0.6.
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
                // The fall runs 45 ± 5, so the last sample above the low level is 49.
                Assert.Equal(50, Array.FindLastIndex(lData, x => x > 1) + 1);
            }
            // The ramp edge climbs 4 / 10 = 0.4 a sample, and the falling edge begins at 40,
            // giving 5 - 0.4 at 41.
            Assert.Equal(1.4, lRamp[1], 5);
            Assert.Equal(4.6, lRamp[41], 5);
            // The sine edges follow a raised cosine over the 10 samples, with 2 being half the
            // amplitude.
            Assert.Equal(1 + 2 * (1 - Math.Cos(Math.PI / 10)), lSine[1], 5);
            Assert.Equal(1 + 2 * (1 + Math.Cos(Math.PI / 10)), lSine[41], 5);
        }

        [Fact]
        public void PulseWithoutEdgesIsHighForPulseWidthAndPhaseRotatesIt()
        {
            float[] lData = new PulseSegment(1, 100, 4, 1, 0, 40, 0, 0, enumTransitionType.eRamp, enumTransitionType.eRamp, -5, 5, 1e6).GenerateData();
            float[] lEdged = new PulseSegment(1, 100, 4, 1, 0, 40, 8, 8, enumTransitionType.eRamp, enumTransitionType.eRamp, -5, 5, 1e6).GenerateData();
            float[] lShifted = new PulseSegment(1, 100, 4, 1, 90, 40, 8, 8, enumTransitionType.eRamp, enumTransitionType.eRamp, -5, 5, 1e6).GenerateData();

            // With no edges the pulse is a clean 40-sample high at offset plus amplitude, 5, then
            // low at the offset, 1.
            Assert.All(lData.Take(40), x => Assert.Equal(5, x));
            Assert.All(lData.Skip(40), x => Assert.Equal(1, x));
            // 90° is a quarter of 100 samples, 25, and the shifted pulse starts that far into the
            // unshifted cycle.
            for (int i = 0; i < 100; i++)
                Assert.Equal(lEdged[(i + 25) % 100], lShifted[i]);
        }

        [Fact]
        public void LogRisesThroughEachCycleAndKeepsItsLevelAtTheWholeCycle()
        {
            float[] lData = new LogSegment(2, 200, 4, 0, 0, -5, 5).GenerateData();

            Assert.Equal(0, lData[0]);
            // Half the amplitude at sample 9 matches log 10 being half of log 100.
            Assert.Equal(2, lData[9], 5);
            // The last sample of the cycle repeats the one before it, and the second cycle starts
            // again from 0.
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
                // The 50-sample cycle repeats exactly, and 90° moves it by 12 samples, a quarter
                // of 50 taken as a whole number.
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

            // 8 samples in 4 steps hold each level for 2 samples, climbing by 4 / 4 = 1.
            Assert.Equal(new float[] { 1, 2, 3, 4 }, lData.Distinct());
            Assert.Equal(90, oShifted.Phase);
            // 90° of 8 samples is 2, so the shifted stair starts at the third sample, while Phase
            // still reads back 90.
            Assert.Equal(lData.Skip(2), lShifted.Take(6));
        }

        [Fact]
        public void EveryGeneratedTypeClipsToItsCutOffs()
        {
            foreach (ISegment oSegment in Segments.EveryGeneratedType().Append(new NegRampSegment(2, 200, 4, 0.5, 30, -5, 5)))
            {
                oSegment.MinCutOff = -1;
                oSegment.MaxCutOff = 1;
                // Cut-offs set after construction still limit the generated samples.
                Assert.All(oSegment.GenerateData(), x => Assert.InRange(x, -1, 1));
            }
            // The log rises toward 12 but is capped at the maximum cut-off 5.
            Assert.Equal(5, new LogSegment(1, 100, 12, 0, 0, -5, 5).GenerateData().Max());
        }

        [Fact]
        public void APartialLastCycleRepeatsTheStartOfACycle()
        {
            // 2.5 cycles of 400 samples, phase 30, all built from a one-cycle table.
            foreach (ISegment oSegment in Segments.EveryGeneratedType().Where(x => x is RampSegment || x is PulseSegment || x is SurgeSegment || x is TrapezoidalSegment))
            {
                oSegment.Cycles = 2.5;
                oSegment.DataSamplesCount = 1000;
                float[] lData = oSegment.GenerateData();
                // 1000 samples over 2.5 cycles is 400 a cycle, so every sample from 400 on must
                // equal the one a cycle earlier, including the half-cycle tail.
                Assert.Equal(lData.Take(600), lData.Skip(400));
            }
        }

        [Fact]
        public void DCWritesItsOffsetIntoTheCanvas()
        {
            var oCanvas = new WaveformCanvas(10, -5, 5);
            oCanvas.AddDataPoint(-1);
            oCanvas.AddDataPoints(new DCSegment(5, 1.5));

            // The DC points are appended after the existing -1, at indexes 1..5.
            Assert.Equal(6, oCanvas.TotalDataPoints);
            Assert.All(oCanvas.GetDataRangeArray(1, 5), x => Assert.Equal(1.5f, x));
        }

        [Fact]
        public void SinePeaksAQuarterCycleInAndPhaseShiftsIt()
        {
            float[] lData = new SineSegment(2, 200, 4, 0.5, 0, -5, 5).GenerateData();
            float[] lShifted = new SineSegment(2, 200, 4, 0.5, 90, -5, 5).GenerateData();

            Assert.Equal(0.5, lData[0], 5);
            // 100 samples a cycle put the peak, 0.5 + 2, at 25 and the trough of the second cycle
            // at 175.
            Assert.Equal(2.5, lData[25], 5);
            Assert.Equal(-1.5, lData[175], 5);
            Assert.Equal(2.5, lShifted[0], 5);
            // -270° is the same angle as 90°.
            Assert.Equal(lShifted, new SineSegment(2, 200, 4, 0.5, -270, -5, 5).GenerateData());
        }

        [Fact]
        public void TriangleRisesLinearlyFromOffsetToItsPeakAndFalls()
        {
            float[] lData = new TriangleSegment(1, 100, 4, 0.5, 0, -5, 5).GenerateData();

            Assert.Equal(0.5, lData[0], 5);
            // The rise from 0.5 to 2.5 over 25 samples is 0.08 a sample, giving 1.3 at 10.
            Assert.Equal(1.3, lData[10], 5);
            Assert.Equal(2.5, lData[25], 5);
            Assert.Equal(-1.5, lData[75], 5);
        }

        [Fact]
        public void RampRisesForItsSymmetryAndFallsForTheRest()
        {
            float[] lData = new RampSegment(1, 100, 4, 0.5, 0, 25, -5, 5).GenerateData();

            Assert.Equal(-1.5, lData[0], 5);
            Assert.Equal(25, Array.IndexOf(lData, lData.Max()));
            Assert.Equal(2.5, lData[25], 5);
            // Symmetry 25 rises over 25 samples and falls over 75; sample 62 is 37 into the fall,
            // so 2.5 - 4 · 37 / 75 ≈ 0.53.
            Assert.Equal(0.5, lData[62], 1);
        }

        [Fact]
        public void SquareIsHighForItsDutyCycle()
        {
            float[] lData = new SquareSegment(1, 100, 4, 0.5, 0, 30, -5, 5).GenerateData();

            Assert.All(lData.Take(30), x => Assert.Equal(2.5f, x));
            // Duty 30 keeps 30 of the 100 samples at 2.5 and the other 70 at -1.5.
            Assert.All(lData.Skip(30), x => Assert.Equal(-1.5f, x));
        }

        [Fact]
        public void NoiseStaysWithinHalfItsAmplitudeAndItsCutOffs()
        {
            float[] lData = new NoiseSegment(1000, 4, 0.5, -1, 5).GenerateData();

            // Offset 0.5 ± 2 spans -1.5..2.5, and the minimum cut-off -1 lifts the lower part, so
            // -1 itself occurs.
            Assert.All(lData, x => Assert.InRange(x, -1, 2.5));
            Assert.Contains(-1, lData);
            Assert.True(lData.Max() > 2);
        }

        [Fact]
        public void ExpRiseClimbsFromItsOffsetByOneMinusTheExponential()
        {
            float[] lData = new ExpRiseSegment(1, 100, 4, 0.5, 0, -5, -5, 5).GenerateData();

            Assert.Equal(0.5, lData[0], 5);
            // A factor of -5 over a 100-sample cycle gives exp(-1) at sample 20, a fifth of the
            // way.
            Assert.Equal(0.5 + 4 * (1 - Math.Exp(-1)), lData[20], 5);
            Assert.True(lData.Zip(lData.Skip(1), (a, b) => b > a).All(x => x));
        }

        [Fact]
        public void ExpFallDropsFromOffsetPlusAmplitudeByTheExponential()
        {
            float[] lData = new ExpFallSegment(1, 100, 4, 0.5, 0, -5, -5, 5).GenerateData();

            Assert.Equal(4.5, lData[0], 5);
            // The fall mirrors the rise, starting from offset plus amplitude.
            Assert.Equal(0.5 + 4 * Math.Exp(-1), lData[20], 5);
            Assert.True(lData.Zip(lData.Skip(1), (a, b) => b < a).All(x => x));
        }

        [Fact]
        public void DampedCrossesItsOffsetOnTimeWithDecayingPeaks()
        {
            // Zero crossing 2 is half a period twice a cycle: the offset at 0 and 50, a lobe up at
            // 25 and a smaller one down at 75.
            float[] lData = new DampedSegment(1, 100, 4, 0.5, 0, 2, 5, -5, 5).GenerateData();

            foreach (int i in new[] { 0, 50 })
                Assert.Equal(0.5, lData[i], 4);
            // Sample 10 is a tenth of the cycle: a decay of 5 · 0.1 gives exp(-0.5), and the sine
            // has one period a cycle with a peak of half the amplitude, 2.
            Assert.Equal(0.5 + 2 * Math.Exp(-0.5) * Math.Sin(2 * Math.PI * 0.1), lData[10], 5);
            Assert.True(lData[25] - 0.5 > 0.5 - lData[75]);
            Assert.True(0.5 - lData[75] > 0);
        }

        [Fact]
        public void SincPeaksMidCycleWithZerosAtItsZeroCrossings()
        {
            float[] lData = new SincSegment(1, 120, 4, 0.5, 0, 3, -5, 5).GenerateData();

            Assert.Equal(2.5, lData[60], 5);
            // Three zero crossings in the 60 samples on each side of the peak put a zero every 20
            // samples.
            foreach (int i in new[] { 20, 40, 80, 100 })
                Assert.Equal(0.5, lData[i], 5);
        }

        [Fact]
        public void SweepRisesInFrequencyLinearlyAndExponentially()
        {
            // 1 kHz to 11 kHz over 1 ms: 6 cycles when linear, 10 / ln 11 = 4.17 when exponential.
            float[] lLinear = new SweepSegment(1, 1000, 4, 0.5, 0, 1000, 11000, enumChirpType.eLinear, -5, 5, 1e6).GenerateData();
            float[] lExponential = new SweepSegment(1, 1000, 4, 0.5, 0, 1000, 11000, enumChirpType.eExponential, -5, 5, 1e6).GenerateData();

            // Counts the changes of side around the offset 0.5 between neighbouring samples in the
            // range.
            int Crossings(float[] lData, int iFrom, int iTo) =>
                Enumerable.Range(iFrom + 1, iTo - iFrom - 1).Count(i => (lData[i - 1] < 0.5) != (lData[i] < 0.5));

            Assert.Equal(0.5, lLinear[0], 5);
            // Linear: the first half averages 3.5 kHz for 1.75 cycles, crossing at 0.5, 1 and 1.5
            // cycles; the rest crosses at 2 through 5.5.
            Assert.Equal((3, 8), (Crossings(lLinear, 0, 500), Crossings(lLinear, 500, 1000)));
            // Exponential: the first half holds (√11 - 1) / ln 11 ≈ 0.97 cycles, so one crossing;
            // the rest crosses at 1, 1.5 and so on through 4.
            Assert.Equal((1, 7), (Crossings(lExponential, 0, 500), Crossings(lExponential, 500, 1000)));
        }

        [Fact]
        public void SurgeRisesToItsSurgeFactorThenDecays()
        {
            float[] lData = new SurgeSegment(1, 100, 4, 0.5, 0, -5, -5, 25, -5, 5).GenerateData();

            Assert.Equal(0.5, lData[0], 5);
            Assert.Equal(25, Array.IndexOf(lData, lData.Max()));
            Assert.Equal(4.5, lData[25], 5);
            // Past the peak at 25, the decay runs over the remaining 75 samples, and sample 75 is
            // 50 into it.
            Assert.Equal(0.5 + 4 * Math.Exp(-5 * 50 / 75.0), lData[75], 5);
        }

        [Fact]
        public void HaverSineRisesFromItsOffsetToOffsetPlusAmplitudeMidCycle()
        {
            float[] lData = new HaverSineSegment(1, 100, 4, 0.5, 0, -5, 5).GenerateData();

            Assert.Equal(0.5, lData[0], 5);
            // The formula 0.5 + 4 · (1 - cos) / 2 gives 2.5 a quarter of the way in and 4.5 at
            // mid-cycle.
            Assert.Equal(2.5, lData[25], 5);
            Assert.Equal(4.5, lData[50], 5);
        }

        [Fact]
        public void GaussianPeaksMidCycleAndHalvesAtItsFullWidth()
        {
            float[] lData = new GaussianSegment(1, 100, 4, 0.5, 0, 20, -5, 5).GenerateData();

            Assert.Equal(4.5, lData[50], 5);
            Assert.Equal(2.5, lData[40], 3);
            // Width 20 is the full width at half height, so 2.5 lies 10 samples each side of the
            // peak.
            Assert.Equal(2.5, lData[60], 3);
        }

        [Fact]
        public void LorentzPeaksMidCycleAndHalvesAtHalfItsWidth()
        {
            float[] lData = new LorentzSegment(1, 100, 4, 0.5, 0, 20, -5, 5).GenerateData();

            Assert.Equal(4.5, lData[50], 5);
            Assert.Equal(2.5, lData[40], 5);
            // The same width 20 also gives half height at ±10, checked here to 5 decimals rather
            // than 3.
            Assert.Equal(2.5, lData[60], 5);
        }

        [Fact]
        public void HalfSineArchesFromItsOffsetOncePerCycle()
        {
            float[] lData = new HalfSineSegment(2, 200, 4, 0.5, 0, -5, 5).GenerateData();

            Assert.Equal(0.5, lData[0], 5);
            Assert.Equal(4.5, lData[50], 5);
            Assert.Equal(0.5 + 4 * Math.Sin(Math.PI / 4), lData[25], 5);
            // The second 100-sample cycle repeats the first arch, so sample 175 matches sample 25.
            Assert.Equal(lData[25], lData[175], 5);
        }

        [Fact]
        public void TrapezoidDelaysRisesHoldsAndFallsByItsPercents()
        {
            float[] lData = new TrapezoidalSegment(1, 100, 4, 0.5, 0, 20, 20, 20, 10, -5, 5).GenerateData();

            // Delay 10 holds the offset for samples 0..9, the rise crosses half at 20, the high
            // holds 30..49, and the fall crosses half at 60 before the offset returns from 70. In
            // the last check, 60 + 20 + 20 + 10 = 110, so the delay counts toward the 100.
            Assert.All(lData.Take(10).Concat(lData.Skip(70)), x => Assert.Equal(0.5f, x));
            Assert.Equal(2.5, lData[20], 5);
            Assert.All(lData.Skip(30).Take(20), x => Assert.Equal(4.5f, x));
            Assert.Equal(2.5, lData[60], 5);
            // Percents over 100 in all fall back to 10 each.
            Assert.Equal(new TrapezoidalSegment(1, 100, 4, 0.5, 0, 10, 10, 10, 10, -5, 5).GenerateData(),
                new TrapezoidalSegment(1, 100, 4, 0.5, 0, 60, 20, 20, 10, -5, 5).GenerateData());
        }

        [Fact]
        public void SerialDataHoldsEachBitForItsShareOfTheSamples()
        {
            float[] lData = new SerialDataSegment(100, 4, 0.5, "1011", -5, 5).GenerateData();

            // 4 bits over 100 samples give 25 samples each, with 1 mapping to 0.5 + 2 and 0 to 0.5
            // - 2.
            float[] lLevels = { 2.5f, -1.5f, 2.5f, 2.5f };
            for (int i = 0; i < 100; i++)
                Assert.Equal(lLevels[i / 25], lData[i]);
        }

        [Fact]
        public void ArbGeneratesFromAnArrayACanvasRangeOrAMerge()
        {
            var oFree = new ARBSegment(new float[] { -2, 1, 3 });
            Assert.Equal(new float[] { -2, 1, 3 }, oFree.GenerateData());
            Assert.Equal(5, oFree.Amplitude);
            // Amplitude is the array span 3 - (-2), and with cut-offs -1 and 2 both ends are
            // clamped.
            Assert.Equal(new float[] { -1, 1, 2 }, new ARBSegment(new float[] { -2, 1, 3 }, -1, 2).GenerateData());

            var oCanvas = new WaveformCanvas(40, -5, 5);
            oCanvas.AddDataPoints(new SineSegment(1, 40, 4, 0, 0, -5, 5));
            var oFirst = new ARBSegment(10, 19, -5, 5) { Canvas = oCanvas };
            // The inclusive range 10..19 counts 10 samples.
            Assert.Equal(10, oFirst.DataSamplesCount);
            Assert.Equal(oCanvas.GetDataRangeArray(10, 19), oFirst.GenerateData());

            var oMerge = new ARBSegment(oFirst, new ARBSegment(20, 29, -3, 3)) { Canvas = oCanvas };
            Assert.Equal((10, 29, 20), (oMerge.StartIndex, oMerge.EndIndex, oMerge.DataSamplesCount));
            // The merge spans both ranges and keeps ±5 rather than the second segment's ±3.
            Assert.Equal((-5.0, 5.0), (oMerge.MinCutOff, oMerge.MaxCutOff));
            Assert.Equal(oCanvas.GetDataRangeArray(10, 29), oMerge.GenerateData());
        }

        [Fact]
        public void LineRunsFromTheLowLevelToTheHighLevel()
        {
            // The 5 samples run from 0.5 to 4.5 in steps of 4 / (5 - 1) = 1.
            Assert.Equal(new float[] { 0.5f, 1.5f, 2.5f, 3.5f, 4.5f }, new LineSegment(5, 4, 0.5, -5, 5).GenerateData());
        }
    }
}
