/*
 * Generates a sine segment by computing each sample's cycle position from Cycles, DataSamplesCount
 * and the phase, then keeping only its fractional part. That fraction is turned into a sine,
 * scaled by the corrected amplitude, shifted by the offset and clipped to the cut-off limits. Sine
 * adds no settings of its own, so serialization records only its wave type.
 */
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    #region SineSegment

    public class SineSegment : BaseSegment, ISegment
    {
        #region ctors

        public SineSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase,
                        double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;
            _dblCycles = dblCycles;
            _dblAmplitude = dblAmplitude;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
        }

        public SineSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
        }

        #endregion ctors

        #region protected

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (short)enumWaveType.eSineSegment;
        }

        #endregion protected

        #region public interface

        public override void GenerateData(SubArray<float> lData)
        {
            float dataPointValue;

            // 2π, a full turn in radians, so Sin below covers one period as the cycle fraction
            // goes from 0 to 1.
            double w = 2 * System.Math.PI;

            double dblFrequency;
            double dblPhase = _dblPhase;
            // Gives cycles per sample, e.g. 2 cycles over 100 samples gives 0.02; with zero
            // samples the loop below never runs.
            dblFrequency = _dblCycles / _iDataSamplesCount;

            // A negative phase gains one full turn, e.g. -90 becomes 270, which the division below
            // turns into 0.75.
            if (_dblPhase < 0)
                dblPhase = 360.0 + _dblPhase;

            dblPhase /= 360.0;
            double dblAmplitude;

            dblAmplitude = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);

            long i;

            for (i = 0; i < _iDataSamplesCount; i++)
            {
                dataPointValue = (float)(dblFrequency * i + dblPhase);
                // Keeps only the position inside the current cycle, e.g. 1.3 becomes 0.3.
                dataPointValue -= (long)dataPointValue;
                dataPointValue = (float)(System.Math.Sin(dataPointValue * w) * dblAmplitude + _dblOffset);
                // NaN is replaced first because comparisons with NaN are false, so the clipping
                // below would let it through.
                dataPointValue = float.IsNaN(dataPointValue) ? 0 : dataPointValue;

                // Max is applied before Min, so if MinCutOff exceeds MaxCutOff every value ends at
                // MinCutOff.
                if (dataPointValue > MaxCutOff)
                    dataPointValue = (float)MaxCutOff;
                if (dataPointValue < MinCutOff)
                    dataPointValue = (float)MinCutOff;

                lData[(int)i] = dataPointValue;
            }
        }

        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eSineSegment;
            }
        }

        public ISegment Clone
        {
            get
            {
                // The new instance gets only these values; its indices, canvas and event handlers
                // are whatever a fresh segment has.
                ISegment oSegment = new SineSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, MinCutOff, MaxCutOff);

                return oSegment;
            }
        }

        #endregion public interface
    }

    #endregion
}
