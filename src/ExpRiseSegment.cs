using System;
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// Represents a segment in the waveform which is built up of a sequence of such segments
    /// </summary>
    public class ExpRiseSegment : BaseSegment, IExponentialSegment
    {

        private double _dblDampFactor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpRiseSegment"/> class.
        /// </summary>
        /// <param name="dblCycles">The cycles.</param>
        /// <param name="iDataSamplesCount">The i data samples count.</param>
        /// <param name="dblAmplitude">The amplitude.</param>
        /// <param name="dblOffset">The offset.</param>
        /// <param name="dblPhase">The phase.</param>
        /// <param name="dblDampFactor">The damp factor.</param>
        /// <param name="dblMinAmplitude"></param>
        /// <param name="dblMaxAmplitude"></param>
        public ExpRiseSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblDampFactor, double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;
            _dblCycles = dblCycles;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            _dblDampFactor = dblDampFactor;
            _dblAmplitude = dblAmplitude;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpRiseSegment"/> class.
        /// </summary>
        /// <param name="oSegmentStruct">The o segment struct.</param>
        public ExpRiseSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            _dblDampFactor = oSegmentStruct.DampFactor;
        }

        /// <summary>
        /// Serializes the segment info.
        /// </summary>
        /// <param name="oSegmentStruct">The segment info.</param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (int)enumWaveType.eExpRiseSegment;
            oSegmentStruct.DampFactor = DampFactor;
        }

        /// <summary>
        /// Generates the data.
        /// </summary>
        /// <param name="lData">The l data.</param>
        public override void GenerateData(SubArray<float> lData)
        {
            float amp;
            // Cycles per sample; the fractional part of multi * i + phase gives the position in
            // the cycle, 0 to just under 1.
            double multi = _dblCycles / _iDataSamplesCount;

            double phase = _dblPhase;
            // Negative phase wraps into 0..360 before scaling; -90 becomes 0.75.
            if (_dblPhase >= 0)
                phase /= 360.0;
            else
            {
                phase = 360.0 + _dblPhase;
                phase /= 360;
            }

            // Amplitude is adjusted per waveform type before scaling each sample.
            double factor = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);

            for (long i = 0; i < _iDataSamplesCount; i++)
            {
                amp = (float)(multi * i + phase);
                amp -= (long)amp;
                // One minus the exponential; with a negative damp factor this rises from 0 toward
                // 1 - exp(damp factor) across each cycle.
                amp = (float)(1 - Math.Exp(_dblDampFactor * amp));

                amp = (float)(amp * factor + _dblOffset);
                // NaN becomes 0 before clipping against the cutoffs.
                if (float.IsNaN(amp))
                    amp = 0;
                if (amp > MaxCutOff)
                    amp = (float)MaxCutOff;
                if (amp < MinCutOff)
                    amp = (float)MinCutOff;
                lData[i] = amp;
            }
        }

        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eExpRiseSegment;
            }
        }

        public ISegment Clone
        {
            get
            {
                ISegment oSegment = new ExpRiseSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, DampFactor, MinCutOff, MaxCutOff);
                return oSegment;
            }
        }

        public double DampFactor
        {
            get
            {
                return _dblDampFactor;
            }
            set
            {
                // The event is raised only when the value really changes.
                if (_dblDampFactor != value)
                {
                    _dblDampFactor = value;

                    RaiseModificationEvent(this, enumSegmentAttribModified.eDampFactor);
                }
            }
        }
    }
}
