/*
 * Builds a crest-factor sine segment. One cycle is laid out as a positive half-sine lobe and a
 * negative half-sine lobe, separated by runs held at the offset, and that cycle is then tiled
 * across the segment with the phase applied as a rotation. The crest factor lives in its own
 * field, travels through SegmentStruct alongside the base fields, and raises a modification event
 * when changed. A crest factor of exactly 100 yields a flat line at the offset.
 */
using System;
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// Represents a DiscreteSine segment in the waveform which is built up of a sequence of such segments
    /// </summary>
    public class DisSineSegment : BaseSegment, IDisSineSegment
    {
        /// <summary>
        /// Exactly 100 makes GenerateData emit only the offset. Any other value sets CrestRatio =
        /// 1.414 + value * 0.00585, so 0 gives 1.414 and 50 gives about 1.707.
        /// </summary>
        private double _dblCrestFactor;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisSineSegment"/> class.
        /// </summary>
        /// <param name="dblCycles">The cycles.</param>
        /// <param name="iDataSamplesCount">The i data samples count.</param>
        /// <param name="dblAmplitude">The amplitude.</param>
        /// <param name="dblOffset">The offset.</param>
        /// <param name="dblPhase">The phase.</param>
        /// <param name="dblCrestFactor">The CrestFactor.</param>
        /// <param name="dblMinAmplitude"></param>
        /// <param name="dblMaxAmplitude"></param>
        public DisSineSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblCrestFactor, double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;
            _dblCycles = dblCycles;
            _dblAmplitude = dblAmplitude;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
            _dblCrestFactor = dblCrestFactor;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisSineSegment"/> class.
        /// </summary>
        /// <param name="oSegmentStruct">The o segment struct.</param>
        public DisSineSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            // Restores the value that SerializeSegmentInfo writes, so a round trip through
            // SegmentStruct keeps the crest factor.
            _dblCrestFactor = oSegmentStruct.CrestFactor;
        }

        /// <summary>
        /// Serializes the segment info.
        /// </summary>
        /// <param name="oSegmentStruct">The segment info.</param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (int)enumWaveType.eDisSineSegment;
            oSegmentStruct.CrestFactor = CrestFactor;
        }

        /// <summary>
        /// Generates the data.
        /// </summary>
        /// <param name="lData">The l data.</param>
        public override void GenerateData(SubArray<float> lData)
        {
            float[] SquaredSamples = new float[_iDataSamplesCount];
            float amp, SumOfSquares = 0.0f;
            double CrestRatio;
            // 2π, one full turn in radians.
            double w = 2 * Math.PI;
            double m;
            double phase = _dblPhase;
            m = _dblCycles / _iDataSamplesCount;


            // Phase in degrees becomes a fraction of a cycle, and a negative phase wraps forward,
            // so -90 gives 270 / 360 = 0.75.
            if (_dblPhase >= 0)
                phase /= 360.0;
            else
            {
                phase = 360.0 + _dblPhase;
                phase /= 360;
            }


            // Samples per cycle, truncated. 1000 samples over 4 cycles gives 250; over 3 cycles it
            // gives 333, leaving one sample for the tail copy at the end.
            long TotalSamplesInOneCycle = (long)(_iDataSamplesCount / (_dblCycles));


            // Phase as a sample count within one cycle. With 250 samples per cycle, 90 degrees
            // gives 62, which is how far each tiled cycle is rotated left.
            long StartLocationFromLeft = (long)(phase * TotalSamplesInOneCycle);

            float[] CycleSamples = new float[TotalSamplesInOneCycle];
            double dblAmplitude = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);


            if (_dblCrestFactor == 100)
            {
                for (long i = 0; i < _iDataSamplesCount; i++)
                {
                    lData[i] = (float)_dblOffset;
                }
                return;
            }
            else
            {
                CrestRatio = ((1.414 + (_dblCrestFactor * 0.00585)));

                // First pass: a plain sine with no offset or phase, clipped to the cut-offs, used
                // only to measure power. The output loops below overwrite these lData values
                // wherever they reach.
                for (long i = 0; i < _iDataSamplesCount; i++)
                {
                    amp = (float)(m * i);
                    amp -= (long)amp;
                    amp = (float)(Math.Sin(amp * w) * dblAmplitude);
                    if (float.IsNaN(amp))
                        amp = 0;

                    if (amp > MaxCutOff)
                        amp = (float)MaxCutOff;
                    if (amp < MinCutOff)
                        amp = (float)MinCutOff;
                    lData[i] = amp;
                    SquaredSamples[i] = (float)(Math.Pow(lData[i], 2));
                    SumOfSquares += SquaredSamples[i];
                }

                // Power relative to the squared amplitude. Over whole cycles each sine-squared
                // averages one half, so 1000 unclipped samples give about 500.
                float PowerRatio = (float)(SumOfSquares / (Math.Pow(dblAmplitude, 2)));

                // Samples per cycle to hold at the offset so the crest ratio is reached. At crest
                // factor 50, CrestRatio squared is about 2.912, so (500 * 2.912 - 1000) / 4 gives
                // 114 in each 250-sample cycle. At crest factor 0 the result is about -0.3 / 4,
                // which is clamped to 0.
                long ActualOverShoot = (long)(((PowerRatio * Math.Pow(CrestRatio, 2)) - _iDataSamplesCount) / (_dblCycles));
                if (ActualOverShoot < 0)
                    ActualOverShoot = 0;
                // Samples shared by the two lobes. With 250 and 114, each lobe gets about 68
                // samples and SineIncrement is 1/136, so each lobe spans half a turn.
                long LobeSamples = TotalSamplesInOneCycle - ActualOverShoot;
                double SineIncrement = 1.0 / (LobeSamples);


                // The cycle is filled in six runs: a quarter of the overshoot at the offset, the
                // positive lobe, offset up to mid-cycle, another quarter at the offset, the
                // negative lobe, and a closing quarter. With 250 and 114 this gives 0-27 offset,
                // 28-95 positive, 96-152 offset, 153-221 negative, 222-249 offset.
                for (long i = 0; i < ActualOverShoot / 4; i++)
                {
                    amp = (float)_dblOffset;
                    if (i < CycleSamples.Length)
                        CycleSamples[i] = amp;
                }

                // Positive lobe spans half of the remaining samples, advancing one full turn per
                // LobeSamples samples, so it covers half a sine.
                for (long i = ActualOverShoot / 4; i < LobeSamples / 2 + ActualOverShoot / 4; i++)
                {
                    amp =
                    (float)(SineIncrement * (i - ActualOverShoot / 4)
                            );
                    amp -= (long)amp;
                    amp =
                        (float)(Math.Sin(amp * w) * dblAmplitude + _dblOffset);
                    if (float.IsNaN(amp))
                        amp = (float)_dblOffset;
                    if (amp > MaxCutOff)
                        amp = (float)MaxCutOff;
                    if (amp < MinCutOff)
                        amp = (float)MinCutOff;
                    if (i < CycleSamples.Length)
                        CycleSamples[i] = amp;
                }

                for (long i = LobeSamples / 2 + ActualOverShoot / 4; i < TotalSamplesInOneCycle / 2; i++)
                {
                    amp = (float)_dblOffset;
                    if (i < CycleSamples.Length)
                        CycleSamples[i] = amp;

                }
                for (long i = TotalSamplesInOneCycle / 2; i < TotalSamplesInOneCycle / 2 + ActualOverShoot / 4; i++)
                {
                    amp = (float)_dblOffset;
                    if (i < CycleSamples.Length)
                        CycleSamples[i] = amp;
                }


                for (long i = TotalSamplesInOneCycle / 2 + ActualOverShoot / 4; i < TotalSamplesInOneCycle - ActualOverShoot / 4; i++)//Full Sine in End
                {
                    amp =
                        (float)(SineIncrement * (i - (TotalSamplesInOneCycle / 2 + ActualOverShoot / 4)
                                ));

                    amp -= (long)amp;
                    amp =
                    (float)(-Math.Sin(amp * w) * dblAmplitude + _dblOffset);
                    // The lobe index can reach half a turn, where -sin stops being negative;
                    // holding at the offset keeps the lobe from rising above it.
                    if (amp > _dblOffset)
                        amp = (float)_dblOffset;
                    if (float.IsNaN(amp))
                        amp = (float)_dblOffset;
                    if (amp > MaxCutOff)
                        amp = (float)MaxCutOff;
                    if (amp < MinCutOff)
                        amp = (float)MinCutOff;

                    if (i < CycleSamples.Length)
                        CycleSamples[i] = amp;
                }

                for (long i = TotalSamplesInOneCycle - ActualOverShoot / 4; i < TotalSamplesInOneCycle; i++)
                {
                    amp = (float)_dblOffset;
                    if (i < CycleSamples.Length)
                        CycleSamples[i] = amp;

                }


                // Tiles the cycle once per started cycle, rotated left by StartLocationFromLeft.
                // With 250 and 62, CycleSamples[62] lands at lData[0] and CycleSamples[0] at
                // lData[188]. Writes past lData.Length are skipped.
                for (long j = 0; j < _dblCycles; j++)//Final Output 
                {
                    for (long i = 0; i < TotalSamplesInOneCycle; i++)
                    {
                        if (i < StartLocationFromLeft)
                        {
                            if (((i + j * TotalSamplesInOneCycle + (TotalSamplesInOneCycle - StartLocationFromLeft)) < lData.Length) && (i < CycleSamples.Length))
                                lData[i + j * TotalSamplesInOneCycle + (TotalSamplesInOneCycle - StartLocationFromLeft)] = CycleSamples[i];
                        }
                        else
                        {
                            if (((i + j * TotalSamplesInOneCycle - StartLocationFromLeft) < lData.Length) && (i < CycleSamples.Length))
                                lData[i + j * TotalSamplesInOneCycle - StartLocationFromLeft] = CycleSamples[i];
                        }
                    }
                }

                // Truncating samples per cycle can leave a tail, which is filled by copying from
                // the start of the segment: 1000 samples over 3 cycles sets lData[999] from
                // lData[0].
                if ((TotalSamplesInOneCycle * _dblCycles) < _iDataSamplesCount)
                {

                    for (long i = 0; i < _iDataSamplesCount - (TotalSamplesInOneCycle * _dblCycles); i++)
                    {
                        if (((long)(TotalSamplesInOneCycle * _dblCycles) + i) < lData.Length && i < lData.Length)
                            lData[(long)(TotalSamplesInOneCycle * _dblCycles) + i] = lData[i];
                    }
                }
            }
        }



        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eDisSineSegment;
            }
        }

        public ISegment Clone
        {
            get
            {
                ISegment oSegment = new DisSineSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, CrestFactor, MinCutOff, MaxCutOff);
                return oSegment;
            }
        }

        public double CrestFactor
        {
            get
            {
                return _dblCrestFactor;
            }
            set
            {
                // Only a real change is stored and raises the eCrestFactor event.
                if (_dblCrestFactor != value)
                {
                    _dblCrestFactor = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eCrestFactor);
                }
            }
        }
    }
}
