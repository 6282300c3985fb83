using System;

namespace Keysight.Wfe.WaveformLibrary
{
    using Keysight.Wfe.Common;
    /// <summary>
    /// This class will generate negative ramp waveform
    /// </summary>
    public class NegRampSegment : BaseSegment, ISegment
    {
        #region Public methods
        /// <summary>
        /// NegRampSegment Constructor
        /// </summary>
        /// <param name="dblCycles">Number of cycle in the waveform</param>
        /// <param name="iDataSamplesCount">Waveform data points</param>
        /// <param name="dblAmplitude">Waveform peak to peak amplitude</param>
        /// <param name="dblOffset">Waveform offset</param>
        /// <param name="dblPhase">Waveform phase</param>
        /// <param name="dblMinAmplitude">Minimum Amplitude supported by the generator</param>
        /// <param name="dblMaxAmplitude">Maximum Amplitude supported by the generator</param>
        public NegRampSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblMinAmplitude, double dblMaxAmplitude)
        {
            // The falling ramp stores only the shared base settings and adds no fields of its own.
            this._dblPhase = dblPhase;
            this._dblCycles = dblCycles;
            this._dblAmplitude = dblAmplitude;
            this._dblOffset = dblOffset;
            this._iDataSamplesCount = iDataSamplesCount;
            this._dblMinAmplitude = dblMinAmplitude;
            this._dblMaxAmplitude = dblMaxAmplitude;
        }
        /// <summary>
        /// NegRampSegment Constructor
        /// </summary>
        /// <param name="oSegmentStruct">Correct values represented as intermediate structure</param>
        public NegRampSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {

        }
        #endregion
        #region Protected methods
        /// <summary>
        /// This method serializes NegRampSegment specific information into the intermediate structure.
        /// </summary>
        /// <param name="oSegmentStruct"></param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            // This writes the same key as the rising ramp and no symmetry, so a saved falling ramp
            // carries the ramp key.
            oSegmentStruct.WaveformType = (Int16)enumWaveType.eRampSegment;
        }

        #region ISegment Members
        /// <summary>
        /// GenerateData
        /// </summary>
        /// <param name="lData"></param>
        public override void GenerateData(SubArray<float> lData)
        {
            double samples;
            double dblPhase = _dblPhase;
            // This is the position, in cycles, that each sample advances. For example, 2 cycles
            // over 1000 samples gives 0.002.
            double dblXIncr = _dblCycles / _iDataSamplesCount;
            // A negative phase in degrees is wrapped into 0..360 and then turned into a fraction
            // of a cycle, so -90 becomes 270 and then 0.75.
            if (_dblPhase < 0)
                dblPhase = 360 + _dblPhase;
            dblPhase /= 360.0;
            double dblAmplitude = this.WaveType.AmpCorrection(_dblAmplitude);
            for (Int64 iLoop = 0; iLoop < _iDataSamplesCount; iLoop++)
            {
                samples = dblXIncr * iLoop + dblPhase;
                // Only the fractional part is kept, so the ramp restarts at every whole cycle.
                samples = samples - (Int64)samples;
                // This maps the 0..1 ramp onto 1..-1 before amplitude and offset are applied.
                samples = (1 - samples * 2) * dblAmplitude + _dblOffset;
                samples = double.IsNaN(samples) ? 0 : samples;
                if (samples > base.MaxCutOff)
                    samples = (float)MaxCutOff;
                if (samples < base.MinCutOff)
                    samples = (float)MinCutOff;
                lData[iLoop] = (float)samples;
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
                ISegment oSegment = new NegRampSegment(Cycles, DataSamplesCount, Amplitude,
                Offset, Phase, MinCutOff, MaxCutOff);
                return oSegment;
            }
        }

        #endregion
        #endregion
    }
}
