/*
 * Generates a trapezoid by first building one cycle in a scratch buffer. The cycle is a delay at
 * the offset, a linear rise, a hold at full amplitude, a linear fall and a tail at the offset,
 * with each part's length a percent of the cycle's samples. The cycle is then rotated by the phase
 * and copied once per cycle into the target, as the surge segment does, and leftover samples
 * repeat the start of the target. The four percentages pass unchanged through the constructors,
 * SerializeSegmentInfo and Clone.
 */
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    #region TrapezoidalSegment

    public class TrapezoidalSegment : BaseSegment, ITrapezoidalSegment, ISegment
    {
        #region private

        /// <summary>
        /// Hold, delay, rise and fall lengths, each a percent of one cycle's samples rather than a
        /// count.
        /// </summary>
        double _dblHoldSamples;
        double _dblDelaySamples;
        double _dblRiseSamples;
        double _dblFallSamples;

        #endregion private

        #region ctors

        public TrapezoidalSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase,
                                                     double dblRisingSamplesCount, double dblFallingSamplesCount, double dblHoldSamplesCount,
                                                     double dblDelaySamplesCount,double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;
            _dblCycles = dblCycles;
            _dblAmplitude = dblAmplitude;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            // Parameters arrive in the order rise, fall, hold, delay, which is the same order
            // Clone passes them.
            _dblRiseSamples = dblRisingSamplesCount;
            _dblHoldSamples = dblHoldSamplesCount;
            _dblFallSamples = dblFallingSamplesCount;
            _dblDelaySamples = dblDelaySamplesCount;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
        }

        public TrapezoidalSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            _dblHoldSamples = oSegmentStruct.HoldSamples;
            _dblDelaySamples = oSegmentStruct.DelaySamples;
            _dblRiseSamples = oSegmentStruct.RiseSamples;
            _dblFallSamples = oSegmentStruct.FallSamples;
        }

        #endregion ctors

        #region protected

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (short)enumWaveType.eTrapezoidalSegment;
            oSegmentStruct.HoldSamples = _dblHoldSamples;
            oSegmentStruct.DelaySamples = _dblDelaySamples;
            oSegmentStruct.RiseSamples = _dblRiseSamples;
            oSegmentStruct.FallSamples = _dblFallSamples;
        }

        #endregion protected

        #region public interface

        public override void GenerateData(SubArray<float> lData)
        {
            float dataPointValue = 0;
            long iPointIndex;

            double dblPhase = _dblPhase;

            double dblAmplitude;
            dblAmplitude = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);

            if (_dblPhase < 0)
                dblPhase = 360.0 + _dblPhase;

            dblPhase /= 360.0;

            //Evaulate the iDataSamplesCount from Cycles 
            long dataSamplesCount = (long)(_iDataSamplesCount / _dblCycles);
            // Samples per cycle is the total divided by Cycles and truncated, e.g. 1000 over 2
            // gives 500. A 90 degree phase then becomes a rotation of 125 samples.
            long iSampleCount = (long)(dblPhase * dataSamplesCount);

            float[] fBufferSamples = new float[dataSamplesCount];

            // If the four parts exceed the whole cycle, all are set to 10 percent. This overwrites
            // the stored fields without a change event, so later reads and Clone see 10.
            if ((_dblDelaySamples + _dblHoldSamples + _dblRiseSamples + _dblFallSamples) > 100)
            {
                _dblDelaySamples = 10;
                _dblHoldSamples = 10;
                _dblRiseSamples = 10;
                _dblFallSamples = 10;
            }

            // Part lengths are truncated, e.g. 500 samples per cycle with delay 10, rise 20, hold
            // 30 and fall 20 gives 50, 100, 150 and 100 samples. That leaves 100 samples for the
            // tail.
            long iDelayMarker = (long)((dataSamplesCount * _dblDelaySamples / 100));
            long iRiseMarker = (long)((dataSamplesCount * _dblRiseSamples / 100));
            long iFallMarker = (long)((dataSamplesCount * _dblFallSamples / 100));
            long iHoldMarker = (long)((dataSamplesCount * _dblHoldSamples / 100));
            // Gives the slope step per sample; a zero-length part gives an infinite step, but its
            // loop does not run.
            double actualRiseIncrementor = 1.0 / iRiseMarker;
            double actualFallDecrementor = 1.0 / iFallMarker;

            //Offset

            for (iPointIndex = 0; iPointIndex < iDelayMarker; iPointIndex++)
            {
                // Delay and tail samples are the plain offset and skip the clipping the other
                // parts apply.
                dataPointValue = (float)_dblOffset;
                fBufferSamples[iPointIndex] = dataPointValue;

            }

            for (iPointIndex = iDelayMarker; iPointIndex < (iRiseMarker + iDelayMarker); iPointIndex++)
            {
                // x climbs from 0 toward 1, e.g. with 100 rise samples the 26th sample gives 0.25.
                dataPointValue = (float)(actualRiseIncrementor * 1 * (iPointIndex - iDelayMarker));
                dataPointValue = (float)(dataPointValue * dblAmplitude + _dblOffset);
                dataPointValue = float.IsNaN(dataPointValue) ? 0 : dataPointValue;

                if (dataPointValue > MaxCutOff)
                    dataPointValue = (float)MaxCutOff;
                if (dataPointValue < MinCutOff)
                    dataPointValue = (float)MinCutOff;

                fBufferSamples[iPointIndex] = dataPointValue;
            }

            // The hold starts right after the rise, at delay plus rise, e.g. index 150 in the
            // example above.
            for (iPointIndex = (iRiseMarker + iDelayMarker); iPointIndex < (iRiseMarker + iDelayMarker + iHoldMarker); iPointIndex++)
            {
                // The hold value is the full corrected amplitude above the offset, clipped but
                // with no NaN check.
                dataPointValue = (float)(dblAmplitude + _dblOffset);

                if (dataPointValue > MaxCutOff)
                    dataPointValue = (float)MaxCutOff;
                if (dataPointValue < MinCutOff)
                    dataPointValue = (float)MinCutOff;

                fBufferSamples[iPointIndex] = dataPointValue;
            }

            for (iPointIndex = (iRiseMarker + iDelayMarker + iHoldMarker); iPointIndex < (iRiseMarker + iDelayMarker + iHoldMarker + iFallMarker); iPointIndex++)
            {
                // Falls from 1 toward 0, e.g. 25 samples into a 100-sample fall gives 0.75. The
                // last sample is 0.01, not 0.
                dataPointValue = (float)(-1 * actualFallDecrementor * 1 * (iPointIndex - (iRiseMarker + iDelayMarker + iHoldMarker)) + 1);
                dataPointValue = (float)(dataPointValue * dblAmplitude + _dblOffset);
                dataPointValue = float.IsNaN(dataPointValue) ? 0 : dataPointValue;

                if (dataPointValue > MaxCutOff)
                    dataPointValue = (float)MaxCutOff;
                if (dataPointValue < MinCutOff)
                    dataPointValue = (float)MinCutOff;

                fBufferSamples[iPointIndex] = dataPointValue;
            }

            // Samples remaining after the fall, including any left over from truncating part
            // lengths, hold the offset.
            for (iPointIndex = (iRiseMarker + iDelayMarker + iHoldMarker + iFallMarker); iPointIndex < dataSamplesCount; iPointIndex++)
            {
                dataPointValue = (float)_dblOffset;
                fBufferSamples[iPointIndex] = dataPointValue;
            }

            //Copy to targeted cycles. Fill remaining data points from the start of the data

            for (long cycleCount = 0; cycleCount < _dblCycles; cycleCount++)
            {
                // Cycles is a double compared with a long counter, so 1.5 cycles gives two passes,
                // 0 and 1.
                for (long i = 0; i < dataSamplesCount; i++)
                {
                    // Performs the rotation: the first iSampleCount buffer samples move to the end
                    // of each cycle and the rest move to its start. For example, a shift of 125
                    // out of 500 puts buffer[125] at index 0.
                    if (i < iSampleCount)
                    {
                        // Skips writes beyond the target's length, trimming an extra partial
                        // cycle.
                        if (i + cycleCount * dataSamplesCount + (dataSamplesCount - iSampleCount) < lData.Length)
                            lData[i + cycleCount * dataSamplesCount + (dataSamplesCount - iSampleCount)] = fBufferSamples[i];
                    }
                    else if (i + cycleCount * dataSamplesCount - iSampleCount < lData.Length)
                        lData[i + cycleCount * dataSamplesCount - iSampleCount] = fBufferSamples[i];
                }
            }

            // Fills the samples left after whole cycles from the start of the target. For example,
            // 1001 samples over 2 cycles gives 500 per cycle and one leftover sample, copied from
            // index 0.
            if (dataSamplesCount * _dblCycles < _iDataSamplesCount)
            {
                for (long i = 0; i < (_iDataSamplesCount - dataSamplesCount * _dblCycles); i++)
                    lData[(long)(dataSamplesCount * _dblCycles) + i] = lData[i];
            }
        }

        /////////////////////////////////////////////////
        // Property for getting the WaveType of Trapezoidal //
        ////////////////////////////////////////////////
        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eTrapezoidalSegment;
            }
        }

        /////////////////////////////////////////////////////////
        // Property for getting the clone of the Trapezoidal Segment //
        ////////////////////////////////////////////////////////
        public ISegment Clone
        {
            get
            {
                // Clone carries values that a previous generation may already have reset to 10.
                ISegment oSegment = new TrapezoidalSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, RiseSamples,
                                                             FallSamples, HoldSamples, DelaySamples, MinCutOff, MaxCutOff);

                return oSegment;
            }
        }

        ///////////////////////////////////////////////////////////
        // Property for getting/setting the RiseSamples of Trapezoidal //
        //////////////////////////////////////////////////////////
        public double RiseSamples
        {
            get
            {
                return _dblRiseSamples;
            }
            set
            {
                // No range check is done here; the sum of all four is checked only at generation.
                // The event fires only on a real change, as in the other setters.
                if (_dblRiseSamples != value)
                {
                    _dblRiseSamples = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eRiseSampleCount);
                }
            }
        }

        ///////////////////////////////////////////////////////////
        // Property for getting/setting the FallSamples of Trapezoidal //
        //////////////////////////////////////////////////////////
        public double FallSamples
        {
            get
            {
                return _dblFallSamples;
            }
            set
            {
                if (_dblFallSamples != value)
                {
                    _dblFallSamples = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eFallSampleCount);
                }
            }
        }

        ///////////////////////////////////////////////////////////
        // Property for getting/setting the DelaySamples of Trapezoidal //
        //////////////////////////////////////////////////////////
        public double DelaySamples
        {
            get
            {
                return _dblDelaySamples;
            }
            set
            {
                if (_dblDelaySamples != value)
                {
                    _dblDelaySamples = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eDelaySampleCount);
                }
            }
        }

        ///////////////////////////////////////////////////////////
        // Property for getting/setting the hold time of Trapezoidal //
        //////////////////////////////////////////////////////////
        public double HoldSamples
        {
            get
            {
                return _dblHoldSamples;
            }
            set
            {
                if (_dblHoldSamples != value)
                {
                    _dblHoldSamples = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eHoldSampleCount);
                }
            }
        }

        #endregion public interface
    }

    #endregion
}
