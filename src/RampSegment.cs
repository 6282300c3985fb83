/*
 * Generates a ramp waveform with adjustable symmetry: each cycle rises linearly from -1 to +1 over
 * the symmetry fraction and falls back to -1 over the rest. One cycle's worth of samples is
 * computed, scaled, offset and clamped per period, then written rotated by the phase, and any
 * truncation remainder is copied from the start. Settings round-trip through SegmentStruct, with
 * symmetry kept as a fraction.
 */
using System;

namespace Keysight.Wfe.WaveformLibrary
{
    using Keysight.Wfe.Common;
    /// <summary>
    /// Ramp Waveform Data Generation
    /// </summary>
    public class RampSegment : BaseSegment, IRampSegment
    {

        #region Private attributes
        /// <summary>
        /// Symmetry as a fraction from 0 to 1. The explicit constructor divides its percent
        /// argument by 100, while the struct constructor, SerializeSegmentInfo and the Symmetry
        /// property all use the fraction directly.
        /// </summary>
        private double _dblSymmetry;
        #endregion

        #region Public methods
        /// <summary>
        /// RampSegment Constructor
        /// </summary>
        /// <param name="dblCycles">Number of cycle in the waveform</param>
        /// <param name="iDataSamplesCount">Waveform data points</param>
        /// <param name="dblAmplitude">Waveform peak to peak amplitude</param>
        /// <param name="dblOffset">Waveform offset</param>
        /// <param name="dblPhase">Waveform phase</param>
        /// <param name="dblSymmetry">Percentage symmetry</param>
        /// <param name="dblMinAmplitude">Minimum Amplitude supported by the generator</param>
        /// <param name="dblMaxAmplitude">Maximum Amplitude supported by the generator</param>
        public RampSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase,
            double dblSymmetry, double dblMinAmplitude, double dblMaxAmplitude)
        {
            this._dblPhase = dblPhase;
            this._dblCycles = dblCycles;
            this._dblAmplitude = dblAmplitude;
            this._dblOffset = dblOffset;
            this._iDataSamplesCount = iDataSamplesCount;
            this._dblSymmetry = dblSymmetry / 100;
            this._dblMinAmplitude = dblMinAmplitude;
            this._dblMaxAmplitude = dblMaxAmplitude;
        }

        /// <summary>
        /// RampSegment Constructor
        /// </summary>
        /// <param name="oSegmentStruct">Correct values represented as intermediate structure</param>  
        public RampSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            this._dblSymmetry = oSegmentStruct.Symmetry;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// This property specifies Percentage Symmetry
        /// </summary>
        public double Symmetry
        {
            get { return _dblSymmetry; }
            set
            {
                if (_dblSymmetry != value)
                {
                    _dblSymmetry = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eSymmetry);
                }                
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// This method serializes ramp specific information into the intermediate structure.
        /// </summary>
        /// <param name="oSegmentStruct"></param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (Int16)enumWaveType.eRampSegment;
            oSegmentStruct.Symmetry = _dblSymmetry;
        }
        #endregion
        #region ISegment Members
        /// <summary>
        /// Ramp Waveform Data Generation function
        /// </summary>
        /// <param name="lData"></param>
        public override void GenerateData(SubArray<float> lData)
        {
            float samples;
            double dblXIncr = _dblCycles / _iDataSamplesCount;
            double dblPhase = _dblPhase;
            if (_dblPhase < 0)
                dblPhase = 360 + _dblPhase;
            dblPhase /= 360.0;
            // Truncated like the pulse segment: 1000 samples over 3 cycles gives 333 per cycle,
            // and the tail copy below fills sample 999.
            long NumberOfSamplesPerCycle = (long)(_iDataSamplesCount / _dblCycles);
            long PhaseSamples = (long)(dblPhase * NumberOfSamplesPerCycle);
            double dblAmplitude = this.WaveType.AmpCorrection(_dblAmplitude);
            for (Int64 i = 0; i < _dblCycles; i++)
            {
                for (Int64 iLoop = 0; iLoop < NumberOfSamplesPerCycle; iLoop++)
                {
                    // Rising part runs from -1 at iLoop 0 toward +1 at NumberOfSamplesPerCycle *
                    // symmetry. The falling line passes +1 at that point and -1 at the cycle end.
                    // Example with symmetry 0.5 and 100 samples per cycle: 0 gives -1, 50 gives 1,
                    // 99 gives -0.96. Symmetry 0 never enters the rising branch and 1 never the
                    // falling one, so neither division by zero runs.
                    if (iLoop < NumberOfSamplesPerCycle * _dblSymmetry)
                    {
                        samples = (float)(dblXIncr / _dblSymmetry * 2 * iLoop - 1);
                    }
                    else
                    {
                        samples = (float)(((-2) * dblXIncr * 1.0 / (1 - _dblSymmetry)) * iLoop + ((1 + _dblSymmetry) / (1 - _dblSymmetry)) * 1.0);
                    }
                    samples = (float)(samples * dblAmplitude + _dblOffset);
                    samples = float.IsNaN(samples) ? 0 : samples;
                    if (samples > base.MaxCutOff)
                        samples = (float)MaxCutOff;
                    if (samples < base.MinCutOff)
                        samples = (float)MinCutOff;
                    // Rotates left by PhaseSamples: entries before the phase point go to the end
                    // of each period, and each write is checked against lData.Length.
                    if (iLoop < PhaseSamples)
                    {
                        if (iLoop + i * NumberOfSamplesPerCycle + (NumberOfSamplesPerCycle - PhaseSamples) < lData.Length)
                            lData[iLoop + i * NumberOfSamplesPerCycle + (NumberOfSamplesPerCycle - PhaseSamples)] = samples;
                    }
                    else if (iLoop + i * NumberOfSamplesPerCycle - PhaseSamples < lData.Length)
                        lData[iLoop + i * NumberOfSamplesPerCycle - PhaseSamples] = samples;
                }
            }
            // Fills samples left after the last whole period by copying from the start of the
            // data.
            if ((NumberOfSamplesPerCycle * _dblCycles < _iDataSamplesCount))
            {
                for (Int64 iLoop = 0; iLoop < (_iDataSamplesCount - NumberOfSamplesPerCycle * _dblCycles); iLoop++)
                {
                    lData[(Int64)(NumberOfSamplesPerCycle * _dblCycles) + iLoop] = lData[iLoop];
                }
            }
        }

        /// <summary>
        /// Specifies waveform type.
        /// </summary>
        public enumWaveType WaveType
        {
            get { return enumWaveType.eRampSegment; }
        }

        /// <summary>
        /// Clone interface
        /// </summary>
        public ISegment Clone
        {
            get
            {
                // Symmetry is stored as a fraction, so it is multiplied by 100 to undo the
                // constructor's division.
                ISegment oSegment = new RampSegment(Cycles, DataSamplesCount, Amplitude,
                Offset, Phase, Symmetry * 100, MinCutOff, MaxCutOff);
                return oSegment;
            }
        }

        #endregion
    }
}
