/*
 * Generates a damped oscillation: within each cycle a sine is multiplied by a decaying
 * exponential. The result is scaled by the corrected amplitude, shifted by Offset and clamped to
 * the cut-off limits. DecayConstant and ZeroCrossing are saved to and restored from SegmentStruct
 * alongside the common fields. Changes through their setters raise OnModification.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    using System;
    using Keysight.Wfe.Common;

    /// <summary>
    /// DampOscSegment.cs
    /// DampOscSegment class defines the DampOsc Segment
    /// </summary>
    public class DampedSegment : BaseSegment, IDampOscillationSegment, ISegment
    {
        private double _dblZeroCrossing = 0;
        private double _dblDecayConstant = 0;

        /// <summary>
        /// Stores every value as given, without clamping and without raising events.
        /// </summary>
        public DampedSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblZeroCrossing, double dblDecayConstant, double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;;
            _dblCycles = dblCycles;
            _dblAmplitude = dblAmplitude;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            _dblZeroCrossing = dblZeroCrossing;
            _dblDecayConstant = dblDecayConstant;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
        }

        public DampedSegment(SegmentStruct oSegmentStruct) 
            : base(oSegmentStruct)
        {
            _dblDecayConstant = oSegmentStruct.DecayConstant;
            _dblZeroCrossing = oSegmentStruct.ZeroCrossing;
        }

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (short)enumWaveType.eDampedSegment;
            oSegmentStruct.DecayConstant = DecayConstant;
            oSegmentStruct.ZeroCrossing = ZeroCrossing;
        }

        public override void GenerateData(SubArray<float> lData)
        {
            float fVal = 0;
            double dDiv = 0;
            double dblPhase = _dblPhase;
            // dDiv is the fraction of a cycle per sample. Phase in degrees becomes a fraction of a
            // cycle, with a negative phase first shifted up by 360; -90 degrees becomes 270 and
            // then 0.75.
            dDiv = _dblCycles / _iDataSamplesCount;
            if (_dblPhase < 0) dblPhase = 360 + _dblPhase;
            dblPhase /= 360;
            float temp;
            double amp = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);

            for (long i = 0; i < _iDataSamplesCount; i++)
            {
                temp = (float)(dDiv * i + dblPhase);
                // Keeps only the fractional part, so the envelope restarts at every cycle. With
                // Cycles 2 over 100 samples, sample 60 gives 1.2, which is position 0.2 in the
                // second cycle.
                temp = temp - (long)temp;
                // The envelope is e to the power of minus DecayConstant times t, so at the end of
                // a cycle a constant of 5 leaves about 0.7 percent of the amplitude. The sine makes
                // ZeroCrossing half periods, so crosses the offset ZeroCrossing times, within each
                // cycle.
                fVal = (float)(Math.Exp(-_dblDecayConstant * temp) * Math.Sin(_dblZeroCrossing * Math.PI * temp));
                fVal = (float)(fVal * amp + _dblOffset);
                // NaN is replaced by 0 after the offset is added, and the value is then clamped,
                // upper limit first.
                fVal = float.IsNaN(fVal) ? 0 : fVal;
                if (fVal > MaxCutOff) fVal = (float)MaxCutOff;
                if (fVal < MinCutOff) fVal = (float)MinCutOff;
                lData[(int)i] = fVal;
            }
        }

        public enumWaveType WaveType
        {
            get { return enumWaveType.eDampedSegment; }
        }

        #region ISegment Members

        /// <summary>
        /// Clone Segment
        /// </summary>
        public ISegment Clone
        {
            get
            {
                // Builds a fresh segment from the current values; event handlers and Canvas are
                // not carried over.
                ISegment segment = new DampedSegment(this.Cycles, this.DataSamplesCount, this.Amplitude, this.Offset, this.Phase, ZeroCrossing, DecayConstant, MinCutOff, MaxCutOff);
                return segment;
            }
        }
        #endregion

        #region IDampOscillationSegment Members

        /// <summary>
        /// Property to set/get the value for decay constant
        /// </summary>
        public double DecayConstant
        {
            get { return _dblDecayConstant; }
            set { if (_dblDecayConstant != value) { _dblDecayConstant = value; RaiseModificationEvent(this, enumSegmentAttribModified.eDecayConstant); } }
        }

        /// <summary>
        /// Property to set/get the value for Zero crossing
        /// </summary>
        public double ZeroCrossing
        {
            get { return _dblZeroCrossing; }
            set { if (_dblZeroCrossing != value) { _dblZeroCrossing = value; RaiseModificationEvent(this, enumSegmentAttribModified.eZeroCrossing); } }
        }

        #endregion
    }
}
