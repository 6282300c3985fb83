/*
 * Generates a straight ramp from the low to the high level that EnumExtension.GetHighLow derives
 * from Amplitude and Offset, clamped to the cut-off limits. Phase and Cycles are fixed at 0 and 1,
 * and the only field saved beyond the common ones is the type code.
 */
using System.Diagnostics;
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    public class LineSegment : BaseSegment, ISegment
    {
        private const double PHASE_OF_LINE_WAVE = 0;
        private const double NUMBER_OF_CYCLES_IN_LINE = 1;

        
        public LineSegment(int iDataSamplesCount, double dblAmplitude, double dblOffset, double minCutOffAmplitude, double maxCutOffAmplitude)
        {
            this._dblAmplitude = dblAmplitude;
            this._dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            _dblMinAmplitude = (float)minCutOffAmplitude;
            _dblMaxAmplitude = (float)maxCutOffAmplitude;
        }

        public LineSegment(SegmentStruct oSegmentStruct) 
            : base(oSegmentStruct)
        {
        }

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (short)enumWaveType.eLineSegment;
        }

        public override void GenerateData(SubArray<float> lData)
        {
            double dblHigh, dblLow;
            EnumExtension.GetHighLow(WaveType, out dblHigh, out dblLow, Amplitude, Offset);
            // Dividing by count minus one makes the first sample the low level and the last the
            // high level; low -1 and high 1 over 5 samples give -1, -0.5, 0, 0.5 and 1. With a
            // single sample the step is infinite or NaN, so sample 0 is NaN, which
            // GetMinMaxCorrected turns into 0.
            double dDiff = (dblHigh - dblLow) / (_iDataSamplesCount - 1);
            double dData = dblLow;
            for (long i = 0; i < _iDataSamplesCount; i++)
            {
                lData[i] = GetMinMaxCorrected((float)(dDiff * i + dData));
            }
        }

        public override double Phase
        {
            get { return PHASE_OF_LINE_WAVE; }
            // Setting Phase or Cycles fails the assertion in debug builds and otherwise does
            // nothing, so the value never changes.
            set { Debug.Assert(false, "Invalid Operation"); }
        }

        public override double Cycles
        {
            get { return NUMBER_OF_CYCLES_IN_LINE; }
            set { Debug.Assert(false, "Invalid Operation"); }
        }

        public enumWaveType WaveType
        {
            get { return enumWaveType.eLineSegment; }
        }
        #region ISegment Members

        /// <summary>
        /// Clone Segment
        /// </summary>
        public ISegment Clone
        {
            get
            {
                ISegment segment = new LineSegment(DataSamplesCount, Amplitude, Offset,MinCutOff, MaxCutOff);
                return segment;
            }
        }
        #endregion
    }
}
