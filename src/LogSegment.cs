using System;
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// Represents a segment in the waveform which is built up of a sequence of such segments
    /// </summary>
    public class LogSegment : BaseSegment, ISegment
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="LogSegment"/> class.
        /// </summary>
        /// <param name="dblCycles">The cycles.</param>
        /// <param name="iDataSamplesCount">The i data samples count.</param>
        /// <param name="dblAmplitude">The amplitude.</param>
        /// <param name="dblOffset">The offset.</param>
        /// <param name="dblPhase">The phase.</param>
        /// <param name="dblMinAmplitude"></param>
        /// <param name="dblMaxAmplitude"></param>
        public LogSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblMinAmplitude, double dblMaxAmplitude)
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
        /// Initializes a new instance of the <see cref="LogSegment"/> class.
        /// </summary>
        /// <param name="oSegmentStruct">The o segment struct.</param>
        public LogSegment(SegmentStruct oSegmentStruct)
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
            oSegmentStruct.WaveformType = (int)enumWaveType.eLogSegment;
        }

        /// <summary>
        /// Generates the data.
        /// </summary>
        /// <param name="lData">The l data.</param>
        public override void GenerateData(SubArray<float> lData)
        {
            long smple;
            float amp;
            double multi;

            double phase = _dblPhase;
            multi = _dblCycles / _iDataSamplesCount;

            if (_dblPhase >= 0)
                phase /= 360.0;
            else
            {
                phase = 360.0 + _dblPhase;
                phase /= 360;
            }

            double factor = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);

            for (smple = 0; smple < _iDataSamplesCount; smple++)
            {
                // Uses smple + 1 so the first position is above zero; a wrap to exactly 0 still
                // gives log of 0, handled below.
                amp = (float)(multi * (smple + 1) + phase);
                amp -= (long)amp;
                // Position in 0..1 maps to a negative log; 0.01 gives -2.
                amp = (float)Math.Log10(amp);
                // Adds and divides by log of samples per cycle so the first sample maps to 0 and
                // the cycle end to 1; with 100 samples per cycle, 0.01 gives (-2 + 2) / 2 = 0.
                amp = (float)((amp + Math.Log10(_iDataSamplesCount / _dblCycles)) / Math.Log10(_iDataSamplesCount / _dblCycles));
                // Values below 0, from phase wrapping, are held at 0; an infinite log, at a whole
                // cycle, is handled below.
                if (amp < 0 && !float.IsInfinity(amp))
                    amp = 0;

                amp = (float)(amp * factor + _dblOffset);
                if (float.IsNaN(amp))
                    amp = 0;
                // An infinite sample takes the previous sample's value, or 0 for the first sample.
                if (float.IsInfinity(amp))
                {
                    if (smple == 0)
                        amp = 0;
                    else
                        amp = lData[smple - 1];
                }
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
                return enumWaveType.eLogSegment;
            }
        }

        public ISegment Clone
        {
            get
            {
                ISegment oSegment = new LogSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, MinCutOff, MaxCutOff);
                return oSegment;
            }
        }
    }
}
