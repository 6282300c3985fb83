using System;

namespace Keysight.Wfe.WaveformLibrary
{
    using Keysight.Wfe.Common;
    /// <summary>
    /// SincSegment Implementation with its Constructor and Methods
    /// </summary>
    public class SincSegment : BaseSegment, ISincSegment
    {
        private double _dblZeroCrossing;

        /// <summary>
        /// SincSegment Constructor
        /// </summary>
        /// <param name="dblCycles">Number of cycle in the waveform</param>
        /// <param name="iDataSamplesCount">Waveform data points</param>
        /// <param name="dblAmplitude">Waveform peak to peak amplitude</param>
        /// <param name="dblOffset">Waveform offset</param>
        /// <param name="dblPhase">Waveform phase</param>
        /// <param name="dblZeroCrossing">Sinc function to have zero at positive value</param>
        /// <param name="dblMinAmplitude">Minimum Amplitude supported by the generator</param>
        /// <param name="dblMaxAmplitude">Maximum Amplitude supported by the generator</param>
        public SincSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblZeroCrossing,
             double dblMinAmplitude, double dblMaxAmplitude)
        {
            this._dblPhase = dblPhase;
            this._dblCycles = dblCycles;
            this._dblAmplitude = dblAmplitude;
            this._dblOffset = dblOffset;
            this._iDataSamplesCount = iDataSamplesCount;
            this._dblZeroCrossing = dblZeroCrossing;
            this._dblMinAmplitude = dblMinAmplitude;
            this._dblMaxAmplitude = dblMaxAmplitude;
        }

        /// <summary>
        /// SincSegment Constructor
        /// </summary>
        /// <param name="oSegmentStruct">Correct values represented as intermediate structure</param>
        public SincSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            this._dblZeroCrossing = oSegmentStruct.ZeroCrossing;
        }

        /// <summary>
        /// This method serializes Sinc specific information into the intermediate structure.
        /// </summary>
        /// <param name="oSegmentStruct"></param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (Int16)enumWaveType.eSincSegment;
            oSegmentStruct.ZeroCrossing = _dblZeroCrossing;
        }
        #region Public Methods
        /// <summary>
        /// SubArray Data Generation
        /// </summary>
        /// <param name="lData"></param>
        public override void GenerateData(SubArray<float> lData)
        {
            float samples;
            double sinc_x, absx;
            // Below this magnitude the argument is treated as zero, and sinc(0) = 1 is used
            // instead of dividing 0 by 0.
            double ZERO = 1e-12;
            double dblXIncr = _dblCycles / _iDataSamplesCount;
            double dblPhase = _dblPhase;
            if (_dblPhase < 0)
                dblPhase = 360 + _dblPhase;
            dblPhase /= 360.0;
            double dblAmplitude = this.WaveType.AmpCorrection(_dblAmplitude);
            for (Int64 iLoop = 0; iLoop < _iDataSamplesCount; iLoop++)
            {
                sinc_x = dblXIncr * iLoop + dblPhase;
                sinc_x = sinc_x - (Int64)sinc_x;
                // Each cycle's fraction is mapped onto -1..1 and scaled by the zero crossing
                // value. The peak is mid-cycle, and sinc has its zeros where the scaled value is a
                // nonzero integer. For example, ZeroCrossing 3 gives 2 zeros on each side.
                sinc_x = sinc_x * 2 - 1;
                sinc_x = sinc_x * _dblZeroCrossing;
                absx = (sinc_x > 0.0) ? sinc_x : (-sinc_x);
                if (absx > ZERO)
                {
                    samples = (float)(Math.Sin(sinc_x * Math.PI) / (sinc_x * Math.PI));
                }
                else
                {
                    samples = 1;
                }
                // Amplitude and offset are applied to the sinc value, whose peak value is 1.
                samples *= (float)dblAmplitude;
                samples = samples + (float)_dblOffset;
                samples = float.IsNaN(samples) ? 0 : samples;
                if (samples > base.MaxCutOff)
                    samples = (float)MaxCutOff;
                if (samples < base.MinCutOff)
                    samples = (float)MinCutOff;
                lData[iLoop] = samples;
            }
        }

        /// <summary>
        /// Specifies waveform type.
        /// </summary>
        public enumWaveType WaveType
        {
            get { return enumWaveType.eSincSegment; }
        }

        /// <summary>
        /// Clone interface
        /// </summary>
        public ISegment Clone
        {
            get
            {
                ISegment oSegment = new SincSegment(Cycles, DataSamplesCount, Amplitude,
                Offset, Phase, ZeroCrossing, MinCutOff, MaxCutOff);
                return oSegment;
            }
        }

        #endregion

        #region ISincSegment Members

        /// <summary>
        /// Zero  crossing
        /// </summary>
        public double ZeroCrossing
        {
            get { return _dblZeroCrossing; }
            set 
            {
                if (_dblZeroCrossing != value)
                {
                    _dblZeroCrossing = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eZeroCrossing);
                }
            }
        }

        #endregion
    }
}
