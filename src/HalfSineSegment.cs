using System;
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// Represents a segment in the waveform which is built up of a sequence of such segments
    /// </summary>
    public class HalfSineSegment : BaseSegment, ISegment
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="HalfSineSegment"/> class.
        /// </summary>
        /// <param name="dblCycles">The cycles.</param>
        /// <param name="iDataSamplesCount">The i data samples count.</param>
        /// <param name="dblAmplitude">The amplitude.</param>
        /// <param name="dblOffset">The offset.</param>
        /// <param name="dblPhase">The phase.</param>
        /// <param name="dblMinAmplitude"></param>
        /// <param name="dblMaxAmplitude"></param>
        public HalfSineSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;
            _dblCycles = dblCycles;
            _dblAmplitude = dblAmplitude;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HalfSineSegment"/> class.
        /// </summary>
        /// <param name="oSegmentStruct">The o segment struct.</param>
        public HalfSineSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            //do nothing
        }

        /// <summary>
        /// Serializes the segment info.
        /// </summary>
        /// <param name="oSegmentStruct">The segment info.</param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (int)enumWaveType.eHalfSineSegment;
        }

        /// <summary>
        /// Generates the data.
        /// </summary>
        /// <param name="lData">The l data.</param>
        public override void GenerateData(SubArray<float> lData)
        {
            long smple;
            float amp;
            double w = 2 * Math.PI;
            double m;
            double phase = _dblPhase;
            // Cycles per sample; the fractional part of m * smple + phase is the position in the
            // cycle.
            m = _dblCycles / _iDataSamplesCount;

            // Negative phase wraps into 0..360 before scaling; -90 becomes 0.75.
            if (_dblPhase >= 0)
                phase /= 360.0;
            else
            {
                phase = 360.0 + _dblPhase;
                phase /= 360;
            }
            double amplitude = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);

            for (smple = 0; smple < _iDataSamplesCount; smple++)
            {
                amp = (float)(m * smple + phase);
                amp -= (long)amp;
                // Half the angle makes each cycle one half sine, from 0 up to 1 and back; the
                // absolute value keeps it non-negative.
                amp = (float)Math.Abs(Math.Sin(amp * w / 2));
                // Samples span offset to offset plus the corrected amplitude before clipping.
                amp = (float)(amp * amplitude + _dblOffset);
                // NaN becomes 0 before clipping against the cutoffs.
                if (float.IsNaN(amp))
                    amp = 0;
                if (amp > MaxCutOff)
                    amp = (float)MaxCutOff;
                if (amp < MinCutOff)
                    amp = (float)MinCutOff;
                lData[smple] = amp;
            }
        }

        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eHalfSineSegment;
            }
        }

        public ISegment Clone
        {
            get
            {
                ISegment oSegment = new HalfSineSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, MinCutOff, MaxCutOff);
                return oSegment;
            }
        }
    }
}
