/*
 * Builds segments for the tests from fixed settings: a tone list for the multi-tone type and one
 * segment of each generated type. Other tests look these segments up by wave type and change their
 * properties, so the values chosen here shape what those tests can expect.
 */
using System.Collections.Generic;
using Keysight.Wfe.WaveformLibrary;

namespace WaveformLibrary.Tests
{
    /// <summary>
    /// Segments as a caller builds them: 2 cycles of 200 samples, amplitude 4, offset 0.5,
    /// phase 30 and cut-offs of ±5 where the type takes them.
    /// </summary>
    internal static class Segments
    {
        /// <summary>
        /// Turns each (frequency, phase, on) tuple into a ToneNode in argument order; no arguments
        /// yields an empty list.
        /// </summary>
        public static IList<IToneNode> Tones(params (double dblFrequency, double dblPhase, bool bOn)[] lSettings)
        {
            List<IToneNode> lTones = new List<IToneNode>();
            foreach (var oSetting in lSettings)
            {
                IToneNode oTone = new ToneNode();
                // The count is read before each Add, so tones are numbered from 0 by position; the
                // two tones below get 0 and 1.
                oTone.ToneNumber = lTones.Count;
                oTone.CenterFreq = oSetting.dblFrequency;
                oTone.Phase = oSetting.dblPhase;
                oTone.ToneOnOff = oSetting.bOn;
                lTones.Add(oTone);
            }
            return lTones;
        }

        /// <summary>
        /// One segment of every type that generates its own samples.
        /// </summary>
        public static List<ISegment> EveryGeneratedType()
        {
            // SettingsTests keys this list by WaveType, so each type may appear only once or
            // ToDictionary throws. Its setter table also expects one event for each new value, so
            // no value set here may equal the value that table writes, or the change raises
            // nothing and that test fails.
            return new List<ISegment>
            {
                new DCSegment(200, 0.5),
                new SineSegment(2, 200, 4, 0.5, 30, -5, 5),
                new TriangleSegment(2, 200, 4, 0.5, 30, -5, 5),
                new RampSegment(2, 200, 4, 0.5, 30, 25, -5, 5),
                new SquareSegment(2, 200, 4, 0.5, 30, 25, -5, 5),
                new PulseSegment(2, 200, 4, 0.5, 30, 40, 8, 8, enumTransitionType.eRamp, enumTransitionType.eSine, -5, 5, 1e6),
                new NoiseSegment(200, 4, 0.5, -5, 5),
                new ExpRiseSegment(2, 200, 4, 0.5, 30, -5, -5, 5),
                new ExpFallSegment(2, 200, 4, 0.5, 30, -5, -5, 5),
                new LogSegment(2, 200, 4, 0.5, 30, -5, 5),
                new DampedSegment(2, 200, 4, 0.5, 30, 6, 5, -5, 5),
                new DisSineSegment(2, 200, 4, 0.5, 30, 50, -5, 5),
                new SincSegment(2, 200, 4, 0.5, 30, 3, -5, 5),
                new SweepSegment(1, 200, 4, 0.5, 30, 1000, 20000, enumChirpType.eLinear, -5, 5, 1e6),
                new SurgeSegment(2, 200, 4, 0.5, 30, -5, -5, 25, -5, 5),
                new HaverSineSegment(2, 200, 4, 0.5, 30, -5, 5),
                new GaussianSegment(2, 200, 4, 0.5, 30, 20, -5, 5),
                new LorentzSegment(2, 200, 4, 0.5, 30, 10, -5, 5),
                new MultiToneSegment(1, 200, 4, 0.5, 30, 10000, 2, 5000, 0, enumTonePhaseType.eFixed,
                    Tones((10000, 0, true), (15000, 45, true)), -5, 5, 1e6),
                new StairStepSegment(2, 200, 4, 0.5, 30, 4, -5, 5),
                new HalfSineSegment(2, 200, 4, 0.5, 30, -5, 5),
                new TrapezoidalSegment(2, 200, 4, 0.5, 30, 20, 20, 20, 10, -5, 5),
                new SerialDataSegment(200, 4, 0.5, "1011", -5, 5),
                new LineSegment(200, 4, 0.5, -5, 5),
            };
        }
    }
}
