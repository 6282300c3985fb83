/*
 * Generates a Lorentzian peak repeated every cycle, centred at the middle of each cycle, with its
 * top at the corrected amplitude plus Offset. The result is clamped to the cut-off limits.
 * HalfWidth is held as a fraction of a cycle. The value constructor takes it as a percentage,
 * while the struct constructor, the setter and serialization use the stored fraction directly.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    using System;
    using Keysight.Wfe.Common;

    /// <summary>
    /// LorentzSegment.cs
    /// LorentzSegment class defines the Lorentz Segment
    /// </summary>
    public class LorentzSegment : BaseSegment, ILorentzSegment, ISegment
    {
        private double _dblHalfWidth = 0;

        public LorentzSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblHalfWidth, double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;;
            _dblCycles = dblCycles;
            _dblAmplitude = dblAmplitude;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            // Converts the percentage to a fraction of a cycle, so 20 becomes 0.2; Clone
            // multiplies by 100 again so the copy keeps the same width.
            _dblHalfWidth = dblHalfWidth / 100;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
        }

        public LorentzSegment(SegmentStruct oSegmentStruct) 
            : base(oSegmentStruct)
        {
            _dblHalfWidth = oSegmentStruct.HalfWidth;
        }

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (short)enumWaveType.eLorentzSegment;
            oSegmentStruct.HalfWidth = HalfWidth;
        }

        public override void GenerateData(SubArray<float> lData)
        {
            float fVal;
            double dDiv=0;
            double dblPhase= _dblPhase;
            dDiv = _dblCycles / _iDataSamplesCount;
            if (_dblPhase < 0) dblPhase = 360 + _dblPhase;
            dblPhase /= 360;
            // Half the stored width is the distance from the centre at which the curve falls to
            // one half, so the stored value is the full width at half height; with 0.2 the curve
            // is 0.5 at positions 0.4 and 0.6.
            double Half_Width = _dblHalfWidth / 2;
            double amp = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);
            for (long i = 0; i < _iDataSamplesCount; i++)
            {
                fVal = (float)(dDiv * i + dblPhase);
                // The fractional part is the position inside the current cycle, from 0 up to just
                // below 1, with the peak at 0.5.
                fVal -= (long)fVal;
                fVal = (float)(1 / (1 + Math.Pow((fVal - 0.5) / (Half_Width), 2)));
                fVal = (float)(fVal * amp + _dblOffset);
                fVal = float.IsNaN(fVal) ? 0 : fVal;
                if (fVal > MaxCutOff) fVal = (float)MaxCutOff;
                if (fVal < MinCutOff) fVal = (float)MinCutOff;
                lData[i] = fVal;
            }
        }

        public enumWaveType WaveType
        {
            get { return enumWaveType.eLorentzSegment; }
        }

        #region ISegment Members

        /// <summary>
        /// Clone Segment
        /// </summary>
        public ISegment Clone
        {
            get
            {
                ISegment segment = new LorentzSegment(this.Cycles, this.DataSamplesCount, this.Amplitude, this.Offset, this.Phase, HalfWidth * 100,this.MinCutOff, this.MaxCutOff);
                return segment;
            }
        }
        #endregion

        #region ILorentzSegment Members

        /// <summary>
        /// Property to set/get the value for Half Width
        /// </summary>
        public double HalfWidth
        {
            get { return _dblHalfWidth; }
            set { if (_dblHalfWidth != value) { _dblHalfWidth = value; RaiseModificationEvent(this, enumSegmentAttribModified.eHalfWidth); } }
        }

        #endregion
    }
}
