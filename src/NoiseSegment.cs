using System;

namespace Keysight.Wfe.WaveformLibrary
{
    using Keysight.Wfe.Common;
    /// <summary>
    /// Generates waveform for Noise segment.
    /// </summary>
    public class NoiseSegment : BaseSegment, ISegment
    {
        #region Private const variables
        /// <summary>
        /// Noise has no phase or cycle count; these fixed values keep the base fields meaningful,
        /// and the Phase and Cycles setters below ignore changes.
        /// </summary>
        private const double PHASE_OF_NOISE_WAVE = 0.0;
        private const double NUMBER_OF_CYCLES_IN_NOISE = 1.0;
        #endregion

        #region Public Methods
        /// <summary>
        /// Constructor
        /// </summary>        
        /// <param name="iDataSamplesCount">Number of data samples</param>
        /// <param name="dblAmplitude">Amplitude in peak to peak</param>
        /// <param name="dblOffset">Dc offset</param>
        /// <param name="dblMinAmplitude">Minimum Amplitude supported by the generator</param>
        /// <param name="dblMaxAmplitude">Maximum Amplitude supported by the generator</param>
        public NoiseSegment(int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblMinAmplitude, double dblMaxAmplitude)
        {
            this._dblPhase = PHASE_OF_NOISE_WAVE;
            this._dblCycles = NUMBER_OF_CYCLES_IN_NOISE;
            this._dblOffset = dblOffset;
            this._iDataSamplesCount = iDataSamplesCount;
            this._dblAmplitude = dblAmplitude;
            this._dblMinAmplitude = dblMinAmplitude;
            this._dblMaxAmplitude = dblMaxAmplitude;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oSegmentStruct">Correct values represented as intermediate structure</param>
        public NoiseSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// This method serializes Noise segment specific information into the intermediate structure.
        /// </summary>
        /// <param name="oSegmentStruct"></param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (Int16)enumWaveType.eNoiseSegment;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// This function generates data for Noise segment.
        /// </summary>
        /// <param name="lData">Array containing waveform data</param>
        public override void GenerateData(SubArray<float> lData)
        {
            float noise;
            // A new time-seeded Random is created on each call, so every generation gives
            // different samples, and two calls made very close together may give the same samples.
            Random rand = new Random();
            double dblAmplitude = this.WaveType.AmpCorrection(_dblAmplitude);
            for (Int64 iLoop = 0; iLoop < _iDataSamplesCount; iLoop++)
            {
                // NextDouble gives a value in 0..1, and the next two steps map it onto -1..1
                // before amplitude and offset are applied.
                noise = (float)rand.NextDouble();
                noise -= .5f;
                noise *= 2;
                noise = (float)(noise * dblAmplitude + _dblOffset);
                noise = float.IsNaN(noise) ? 0 : noise;
                if (noise > base.MaxCutOff)
                    noise = (float)MaxCutOff;
                if (noise < base.MinCutOff)
                    noise = (float)MinCutOff;
                lData[iLoop] = noise;
            }
        }
        #endregion



        #region ISegment Members

        /// <summary>
        /// Specifies phase properties of waveform
        /// </summary>
        public override double Phase
        {
            // The setter is empty, so phase stays at the constant value.
            set { }
            get
            {                
                return _dblPhase;
            }
        }

        /// <summary>
        /// Number of cycles waveform
        /// </summary>
        public override double Cycles
        {
            set { }
            get
            {
                return _dblCycles;
            }
        }

        /// <summary>
        /// Specifies waveform type.
        /// </summary>
        public enumWaveType WaveType
        {
            get { return enumWaveType.eNoiseSegment; }
        }

        /// <summary>
        /// Clone interface
        /// </summary>
        public ISegment Clone
        {
            get
            {
                ISegment oSegment = new NoiseSegment(DataSamplesCount, Amplitude,
                Offset, MinCutOff, MaxCutOff);
                return oSegment;
            }
        }

        #endregion
    }
}
