/*
 * Checks the level rules of each wave type, property change notifications and ARB scaling. The
 * enumWaveType extension methods convert between high/low and amplitude/offset and find the
 * largest offset or amplitude within a limit, treating symmetric, other and DC types differently.
 * The notification test sets properties by reflection on the segments from
 * Segments.EveryGeneratedType and expects exactly one OnModification event for each real change.
 */
using System.Collections.Generic;
using System.Linq;
using Keysight.Wfe.WaveformLibrary;
using Xunit;

namespace WaveformLibrary.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void LevelConversionsOverSymmetricOtherAndDcTypes()
        {
            // Sine stands for types that swing around the offset, pulse for types that rise from
            // the offset by the amplitude, and DC for a flat level.
            var eSymmetric = enumWaveType.eSineSegment;
            var eOther = enumWaveType.ePulseSegment;
            var eDC = enumWaveType.eDCSegment;
            double dblA, dblB;

            // From high 3 and low −1, symmetric gives amplitude 3 − (−1) = 4 with offset at the
            // midpoint 1; other keeps amplitude 4 but takes the low −1 as offset; DC has no
            // amplitude and takes −1.
            eSymmetric.GetAmplitudeOffset(3, -1, out dblA, out dblB);
            Assert.Equal((4.0, 1.0), (dblA, dblB));
            eOther.GetAmplitudeOffset(3, -1, out dblA, out dblB);
            Assert.Equal((4.0, -1.0), (dblA, dblB));
            eDC.GetAmplitudeOffset(3, -1, out dblA, out dblB);
            Assert.Equal((0.0, -1.0), (dblA, dblB));

            // The inverse from amplitude 4 and offset 1: symmetric spans 1 ± 2, other and ARB span
            // 1 to 1 + 4. The segment method gives the same from its own settings, and DC level 2
            // is both high and low.
            eSymmetric.GetHighLow(out dblA, out dblB, 4, 1);
            Assert.Equal((3.0, -1.0), (dblA, dblB));
            eOther.GetHighLow(out dblA, out dblB, 4, 1);
            Assert.Equal((5.0, 1.0), (dblA, dblB));
            enumWaveType.eARBSegment.GetHighLow(out dblA, out dblB, 4, 1);
            Assert.Equal((5.0, 1.0), (dblA, dblB));
            new DCSegment(5, 2).GetHighLow(out dblA, out dblB);
            Assert.Equal((2.0, 2.0), (dblA, dblB));
            new SineSegment(1, 10, 4, 1, 0, -5, 5).GetHighLow(out dblA, out dblB);
            Assert.Equal((3.0, -1.0), (dblA, dblB));

            // Offset room within ±5 for amplitude 4: symmetric needs 2 on each side, so 5 − 2 = 3
            // and −5 + 2 = −3; other needs 4 above the offset, so max 1 and min −5; DC reaches
            // either limit.
            eSymmetric.GetMaxPossibleOffset(4, out dblA, 5);
            eOther.GetMaxPossibleOffset(4, out dblB, 5);
            Assert.Equal((3.0, 1.0), (dblA, dblB));
            eDC.GetMaxPossibleOffset(4, out dblA, 5);
            eSymmetric.GetMinPossibleOffset(4, out dblB, -5);
            Assert.Equal((5.0, -3.0), (dblA, dblB));
            eOther.GetMinPossibleOffset(4, out dblA, -5);
            eDC.GetMinPossibleOffset(4, out dblB, -5);
            Assert.Equal((-5.0, -5.0), (dblA, dblB));

            // For offset −1 and limit 5, symmetric gives 8, twice the 4 between −1 and −5, the
            // nearer side of a swing around the offset; other gives 6, the room from −1 up to 5;
            // DC gives 0.
            eSymmetric.GetMaxPossibleAmplitude(out dblA, -1, 5);
            eOther.GetMaxPossibleAmplitude(out dblB, -1, 5);
            Assert.Equal((8.0, 6.0), (dblA, dblB));
            eDC.GetMaxPossibleAmplitude(out dblA, -1, 5);
            Assert.Equal(0.0, dblA);
        }

        [Fact]
        public void EverySetterRaisesItsAttributeOnlyOnAChange()
        {
            // ToDictionary throws if two segments share a WaveType.
            Dictionary<enumWaveType, ISegment> lSegments = Segments.EveryGeneratedType().ToDictionary(x => x.WaveType);
            // Each row gives a type, a property, a new value that differs from the current one,
            // and the attribute the change must report. Rows for one type run in order on the same
            // segment. Each value's runtime type must match the property's, since reflection's
            // SetValue rejects an int for a double. Some attributes are shared: transition type
            // and samples report the same transition, and Gaussian FullWidth reports eHalfWidth.
            var lSetters = new (enumWaveType eType, string strProperty, object oValue, enumSegmentAttribModified eAttribute)[]
            {
                (enumWaveType.eSineSegment, "Phase", 45.0, enumSegmentAttribModified.ePhase),
                (enumWaveType.eSineSegment, "Cycles", 3.0, enumSegmentAttribModified.eCycles),
                (enumWaveType.eSineSegment, "Offset", 1.0, enumSegmentAttribModified.eOffset),
                (enumWaveType.eSineSegment, "Amplitude", 2.0, enumSegmentAttribModified.eAmplitude),
                (enumWaveType.eSineSegment, "DataSamplesCount", 100, enumSegmentAttribModified.eDataPts),
                (enumWaveType.ePulseSegment, "DataSamplesCount", 100, enumSegmentAttribModified.eDataPts),
                (enumWaveType.ePulseSegment, "PulseWidth", 30.0, enumSegmentAttribModified.ePulseWidth),
                (enumWaveType.ePulseSegment, "RiseSamples", 4.0, enumSegmentAttribModified.eRiseTransition),
                (enumWaveType.ePulseSegment, "FallSamples", 4.0, enumSegmentAttribModified.eFallTransition),
                (enumWaveType.ePulseSegment, "RiseTransitionType", enumTransitionType.eSine, enumSegmentAttribModified.eRiseTransition),
                (enumWaveType.ePulseSegment, "FallTransitionType", enumTransitionType.eRamp, enumSegmentAttribModified.eFallTransition),
                (enumWaveType.ePulseSegment, "SamplingRate", 2e6, enumSegmentAttribModified.eSamplingRate),
                (enumWaveType.eRampSegment, "Symmetry", 0.5, enumSegmentAttribModified.eSymmetry),
                (enumWaveType.eSquareSegment, "DutyCycle", 0.5, enumSegmentAttribModified.eDutyCycle),
                (enumWaveType.eExpRiseSegment, "DampFactor", -2.0, enumSegmentAttribModified.eDampFactor),
                (enumWaveType.eExpFallSegment, "DampFactor", -2.0, enumSegmentAttribModified.eDampFactor),
                (enumWaveType.eDampedSegment, "DecayConstant", 3.0, enumSegmentAttribModified.eDecayConstant),
                (enumWaveType.eDampedSegment, "ZeroCrossing", 4.0, enumSegmentAttribModified.eZeroCrossing),
                (enumWaveType.eDisSineSegment, "CrestFactor", 60.0, enumSegmentAttribModified.eCrestFactor),
                (enumWaveType.eSincSegment, "ZeroCrossing", 4.0, enumSegmentAttribModified.eZeroCrossing),
                (enumWaveType.eSweepSegment, "StartFrequency", 500.0, enumSegmentAttribModified.eStartFrequency),
                (enumWaveType.eSweepSegment, "EndFrequency", 9000.0, enumSegmentAttribModified.eEndFrequency),
                (enumWaveType.eSweepSegment, "SweepType", enumChirpType.eExponential, enumSegmentAttribModified.eChirpType),
                (enumWaveType.eSweepSegment, "SamplingRate", 2e6, enumSegmentAttribModified.eSamplingRate),
                (enumWaveType.eSurgeSegment, "RiseDamp", -3.0, enumSegmentAttribModified.eRiseDamp),
                (enumWaveType.eSurgeSegment, "FallDamp", -3.0, enumSegmentAttribModified.eFallDamp),
                (enumWaveType.eSurgeSegment, "SurgeFactor", 30.0, enumSegmentAttribModified.eSurgeFactor),
                (enumWaveType.eGaussianSegment, "FullWidth", 30.0, enumSegmentAttribModified.eHalfWidth),
                (enumWaveType.eLorentzSegment, "HalfWidth", 0.2, enumSegmentAttribModified.eHalfWidth),
                (enumWaveType.eMultiToneSegment, "ToneSpacing", 2000.0, enumSegmentAttribModified.eToneSpacing),
                (enumWaveType.eMultiToneSegment, "Tnode", new List<IToneNode>(), enumSegmentAttribModified.eLToneNode),
                (enumWaveType.eMultiToneSegment, "CenterFrequency", 1000.0, enumSegmentAttribModified.eCenterFreq),
                (enumWaveType.eMultiToneSegment, "NoofTones", 3, enumSegmentAttribModified.eNoOftones),
                (enumWaveType.eMultiToneSegment, "TonePhase", 10.0, enumSegmentAttribModified.eTonePhase),
                (enumWaveType.eMultiToneSegment, "TonePhaseType", enumTonePhaseType.eRandom, enumSegmentAttribModified.eTonePhaseType),
                (enumWaveType.eStairStepSegment, "StepCount", 5, enumSegmentAttribModified.eStepCount),
                (enumWaveType.eTrapezoidalSegment, "RiseSamples", 15.0, enumSegmentAttribModified.eRiseSampleCount),
                (enumWaveType.eTrapezoidalSegment, "FallSamples", 15.0, enumSegmentAttribModified.eFallSampleCount),
                (enumWaveType.eTrapezoidalSegment, "HoldSamples", 15.0, enumSegmentAttribModified.eHoldSampleCount),
                (enumWaveType.eTrapezoidalSegment, "DelaySamples", 15.0, enumSegmentAttribModified.eDelaySampleCount),
                (enumWaveType.eSerialDataSegment, "UserData", "0110", enumSegmentAttribModified.eUserData),
            };

            foreach (var oSetter in lSetters)
            {
                ISegment oSegment = lSegments[oSetter.eType];
                // GetProperty returns null for a name the type lacks, which makes the next line
                // throw.
                var oProperty = oSegment.GetType().GetProperty(oSetter.strProperty);
                var lRaised = new List<(object, enumSegmentAttribModified)>();
                // Handlers from earlier rows stay attached, but each row checks only its own fresh
                // list.
                oSegment.OnModification += (oSender, eAttribute) => lRaised.Add((oSender, eAttribute));

                // Writing back the current value is no change and must raise nothing.
                oProperty.SetValue(oSegment, oProperty.GetValue(oSegment));
                Assert.Empty(lRaised);
                oProperty.SetValue(oSegment, oSetter.oValue);
                // Exactly one event, with the segment as sender and the expected attribute.
                Assert.Equal(new[] { ((object)oSegment, oSetter.eAttribute) }, lRaised);
            }
        }
        [Fact]
        public void ArbScaleBringsTheLargerOvershootToTheLimitKeepingTheShape()
        {
            // Peak −12 overshoots the limit 10 by a factor of 1.2, more than 8 does, so each
            // sample is divided by 1.2, giving −10, 6.667 and 3.333.
            var oSegment = new ARBSegment(new float[] { 8, -12, 4 });

            oSegment.ScaleData(10);

            float[] lData = oSegment.GenerateData();
            Assert.Equal(-10, lData[1], 5);
            Assert.Equal(8 / 1.2, lData[0], 5);
            Assert.Equal(4 / 1.2, lData[2], 5);
        }
    }
}
