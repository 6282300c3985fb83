/*
 * Generates a surge pulse by first building one cycle in a scratch buffer. The cycle is a rising 1
 * - e^(RiseDamp·x) part up to the surge point, which sits at SurgeFactor percent of the cycle,
 * followed by an e^(FallDamp·x) decay; each sample is scaled by the corrected amplitude, shifted
 * by the offset and clipped. The cycle is then rotated by the phase and copied once per cycle into
 * the target. Samples left after the whole cycles are filled from the start of the target.
 */
using System;
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    #region SurgeSegment

    public class SurgeSegment : BaseSegment, ISurgeSegment, ISegment
    {
        #region private

        /// <summary>
        /// Exponent factor of the rising part; with a negative value the rise climbs from 0 toward
        /// 1 - e^RiseDamp.
        /// </summary>
        double _dblRiseDampFactor;
        /// <summary>
        /// Exponent factor of the decay; a negative value makes it fall from 1 toward e^FallDamp.
        /// </summary>
        double _dblFallDampFactor;
        /// <summary>
        /// Position of the surge peak as a percent of one cycle's samples.
        /// </summary>
        double _dblSurgeFactor;

        #endregion private

        #region ctors

        public SurgeSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblRiseDampFactor,
                                              double dblFallDampFactor, double dblSurgeFactor, double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;
            _dblCycles = dblCycles;
            _dblAmplitude = dblAmplitude;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            _dblRiseDampFactor = dblRiseDampFactor;
            _dblFallDampFactor = dblFallDampFactor;
            _dblSurgeFactor = dblSurgeFactor;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
        }

        public SurgeSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            _dblRiseDampFactor = oSegmentStruct.RiseDamp;
            _dblFallDampFactor = oSegmentStruct.FallDamp;
            _dblSurgeFactor = oSegmentStruct.SurgeFactor;
        }

        #endregion ctors

        #region protected

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (short)enumWaveType.eSurgeSegment;
            oSegmentStruct.RiseDamp = _dblRiseDampFactor;
            oSegmentStruct.FallDamp = _dblFallDampFactor;
            oSegmentStruct.SurgeFactor = _dblSurgeFactor;
        }

        #endregion protected

        #region public interface

        public override void GenerateData(SubArray<float> lData)
        {
            float dataPointValue;
            double dblPhase = _dblPhase;

            if (_dblPhase < 0)
                dblPhase = 360.0 + _dblPhase;

            dblPhase /= 360.0;

            //Evaulate the iDataSamplesCount from Cycles 
            long dataSamplesCount = (long)(_iDataSamplesCount / _dblCycles);
            // Samples per cycle is the total divided by Cycles and truncated, e.g. 1000 over 3
            // gives 333. The phase becomes a rotation in samples, e.g. 90 degrees gives 0.25 × 333
            // = 83.
            long iSampleCount = (long)(dblPhase * dataSamplesCount);

            // Holds one cycle, which is then copied into each cycle of the target.
            float[] fBufferSamples = new float[dataSamplesCount];

            double dblAmplitude;
            dblAmplitude = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);

            // Gives the peak index, e.g. SurgeFactor 20 with 333 samples per cycle gives 66.
            long iSurgeMarker = (long)((dataSamplesCount * _dblSurgeFactor / 100));
            // These steps take x from 0 toward 1 across each part; a zero-length part gives an
            // infinite step, but its loop does not run.
            double actualSurgeIncrementor = 1.0 / iSurgeMarker;
            double actualSurgeDecrementor = 1.0 / (dataSamplesCount - iSurgeMarker);

            // upto the surge location
            for (long i = 0; i < iSurgeMarker; i++)
            {
                dataPointValue = (float)(actualSurgeIncrementor * i);
                // x stays below 1 here, so removing the whole part changes nothing.
                dataPointValue -= (long)dataPointValue;
                // At x = 0 this is 0, so the cycle starts at the offset.
                dataPointValue = (float)(1 - (Math.Exp(_dblRiseDampFactor * dataPointValue)));

                dataPointValue = (float)(dataPointValue * dblAmplitude + _dblOffset);
                // NaN becomes 0 before clipping, since comparisons with NaN are false.
                dataPointValue = float.IsNaN(dataPointValue) ? 0 : dataPointValue;

                if (dataPointValue > MaxCutOff)
                    dataPointValue = (float)MaxCutOff;
                if (dataPointValue < MinCutOff)
                    dataPointValue = (float)MinCutOff;

                fBufferSamples[i] = dataPointValue;
            }

            // Draw the decay waveform
            for (long i = iSurgeMarker; i < dataSamplesCount; i++)
            {
                dataPointValue = (float)(actualSurgeDecrementor * (i - iSurgeMarker));
                dataPointValue -= (long)dataPointValue;
                // At the surge point x is 0, so this part starts at 1, the full corrected
                // amplitude above the offset.
                dataPointValue = (float)Math.Exp(_dblFallDampFactor * dataPointValue);
                dataPointValue = (float)(dataPointValue * dblAmplitude + _dblOffset);
                dataPointValue = float.IsNaN(dataPointValue) ? 0 : dataPointValue;

                if (dataPointValue > MaxCutOff)
                    dataPointValue = (float)MaxCutOff;
                if (dataPointValue < MinCutOff)
                    dataPointValue = (float)MinCutOff;

                fBufferSamples[i] = dataPointValue;
            }

            //Copy to targeted cycles. Fill remaining data points from the start of the data

            for (long cycleCount = 0; cycleCount < _dblCycles; cycleCount++)
            {
                // The long counter is compared with the double Cycles, so 2.5 cycles gives three
                // passes: 0, 1 and 2.
                for (long i = 0; i < dataSamplesCount; i++)
                {
                    // Rotates each cycle left by the phase shift. With 100 samples per cycle and a
                    // shift of 25, buffer[25] lands at the cycle's index 0 and buffer[0] lands at
                    // index 75.
                    if (i < iSampleCount)
                    {
                        // Writes past the target's length are skipped, which trims the last
                        // partial or extra cycle.
                        if (i + cycleCount * dataSamplesCount + (dataSamplesCount - iSampleCount) < lData.Length)
                            lData[i + cycleCount * dataSamplesCount + (dataSamplesCount - iSampleCount)] = fBufferSamples[i];
                    }
                    else if (i + cycleCount * dataSamplesCount - iSampleCount < lData.Length)
                        lData[i + cycleCount * dataSamplesCount - iSampleCount] = fBufferSamples[i];
                }
            }

            // Fills the samples left after whole cycles by repeating the start of the target. For
            // example, 333 × 3 = 999 of 1000 leaves one sample, which is copied from index 0.
            if (dataSamplesCount * _dblCycles < _iDataSamplesCount)
            {
                for (long i = 0; i < (_iDataSamplesCount - dataSamplesCount * _dblCycles); i++)
                    lData[(long)(dataSamplesCount * _dblCycles) + i] = lData[i];
            }
        }

        /////////////////////////////////////////////////
        // Property for getting the WaveType of Surge //
        ////////////////////////////////////////////////
        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eSurgeSegment;
            }
        }

        /////////////////////////////////////////////////////////
        // Property for getting the clone of the Surge Segment //
        ////////////////////////////////////////////////////////
        public ISegment Clone
        {
            get
            {
                // Passes the current values straight back to the constructor, which stores them
                // unchanged.
                ISegment oSegment = new SurgeSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, RiseDamp,
                                           FallDamp, SurgeFactor, MinCutOff, MaxCutOff);

                return oSegment;
            }
        }

        ///////////////////////////////////////////////////////////
        // Property for getting/setting the riseDampFactor of surge //
        //////////////////////////////////////////////////////////
        public double RiseDamp
        {
            get
            {
                return _dblRiseDampFactor;
            }
            set
            {
                // Not range-checked; the event fires only on a real change, and FallDamp and
                // SurgeFactor behave the same way.
                if (_dblRiseDampFactor != value)
                {
                    _dblRiseDampFactor = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eRiseDamp);
                }
            }
        }

        ///////////////////////////////////////////////////////////
        // Property for getting/setting the fallDampFactor of surge //
        //////////////////////////////////////////////////////////
        public double FallDamp
        {
            get
            {
                return _dblFallDampFactor;
            }
            set
            {
                if (_dblFallDampFactor != value)
                {
                    _dblFallDampFactor = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eFallDamp);
                }
            }
        }

        /////////////////////////////////////////////////////////
        // Property for getting/setting the surgeFactor of surge //
        /////////////////////////////////////////////////////////
        public double SurgeFactor
        {
            get
            {
                return _dblSurgeFactor;
            }
            set
            {
                if (_dblSurgeFactor != value)
                {
                    _dblSurgeFactor = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eSurgeFactor);
                }
            }
        }

        #endregion public interface
    }

    #endregion
}
