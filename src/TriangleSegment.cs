/*
 * Generates a triangle by computing each sample's cycle position from Cycles, DataSamplesCount and
 * a phase shifted by a quarter turn. The fractional part of that position is doubled and folded at
 * 1 so it rises and then falls. It is then mapped to the range -1 to 1, scaled by the corrected
 * amplitude, shifted by the offset and clipped. The triangle adds no settings of its own.
 */
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    #region TriangleSegment

    public class TriangleSegment : BaseSegment, ISegment
    {
        #region ctors

        public TriangleSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase,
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

        public TriangleSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
        }

        #endregion ctors

        #region protected

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (short)enumWaveType.eTriangleSegment;
        }

        #endregion protected

        #region public interface

        public override void GenerateData(SubArray<float> lData)
        {
            float dataPointValue;

            double dblFrequency;
            double dblPhase = _dblPhase;
            //Evaulate the iDataSamplesCount 
            dblFrequency = _dblCycles / _iDataSamplesCount;

            // A negative phase gains one turn before the quarter-turn shift, e.g. -90 gives (270 +
            // 90) / 360 = 1.0, the same as phase 0.
            if (_dblPhase < 0)
                dblPhase = 360.0 + _dblPhase;

            //Interpolate the phase in Degree to Eqn Inputs
            dblPhase = (dblPhase + 90) / 360.0;

            double dblAmplitude;

            dblAmplitude = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);

            // Trace at phase 0: positions 0.25, 0.5, 0.75 and 1.0 give 0, +1, 0 and -1, so the
            // wave starts at the offset and rises, like the sine.
            for (long i = 0; i < _iDataSamplesCount; i++)
            {
                dataPointValue = (float)(dblFrequency * i + dblPhase);
                // Doubles the fraction of the cycle into [0, 2), e.g. 0.75 becomes 1.5.
                dataPointValue = (dataPointValue - (long)dataPointValue) * 2;

                // Folds the falling half back, e.g. 1.5 becomes 0.5, so the value runs from 0 to 1
                // and back.
                if (dataPointValue > 1)
                    dataPointValue = (float)(2 - dataPointValue);

                // Maps 0..1 to -1..+1 before scaling, e.g. 0.5 gives 0.
                dataPointValue = (float)((dataPointValue * 2 - 1) * dblAmplitude + _dblOffset);
                // NaN is zeroed because the clipping comparisons below are false for NaN.
                dataPointValue = float.IsNaN(dataPointValue) ? 0 : dataPointValue;

                if (dataPointValue > MaxCutOff)
                    dataPointValue = (float)MaxCutOff;
                if (dataPointValue < MinCutOff)
                    dataPointValue = (float)MinCutOff;

                lData[i] = dataPointValue;
            }
        }

        /////////////////////////////////////////////////
        // Property for getting the WaveType of Triangle //
        ////////////////////////////////////////////////
        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eTriangleSegment;
            }
        }

        /////////////////////////////////////////////////////////
        // Property for getting the clone of the Triangle Segment //
        ////////////////////////////////////////////////////////
        public ISegment Clone
        {
            get
            {
                ISegment oSegment = new TriangleSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, MinCutOff, MaxCutOff);

                return oSegment;
            }
        }

        #endregion public interface
    }

    #endregion
}
