/*
 * Generates a frequency sweep from StartFrequency to EndFrequency over DataSamplesCount samples
 * taken at SamplingRate. The sweep is linear, or exponential for any other chirp type. The value
 * constructor fixes Cycles at 1 whatever is passed, and Phase adds a starting offset in degrees.
 * Each sample is the sine of the accumulated phase, scaled by the corrected amplitude, shifted by
 * Offset and clamped to the cut-off limits. Start and end frequency, chirp type and sampling rate
 * are saved to and restored from SegmentStruct.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    using System;
    using Keysight.Wfe.Common;

    /// <summary>
    /// SweepSegment.cs
    /// SweepSegment class defines the Sweep Segment
    /// </summary>
    public class SweepSegment : BaseSegment, ISweepSegment, ISegment
    {
        private const double PHASE_OF_SWEEP_WAVE = 0;
        private const double NUMBER_OF_CYCLES_IN_SWEEP = 1;

        private double _dblStartFreq = 0;
        private double _dblEndFreq = 0;
        private enumChirpType _enumChirpType;
        private double _dblFs;

        public SweepSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblStartFreq, double dblEndFreq, enumChirpType eChirpType, double dblMinAmplitude, double dblMaxAmplitude, double dblFs)
        {
            this._dblPhase = dblPhase;
            this._dblCycles = NUMBER_OF_CYCLES_IN_SWEEP;
            this._dblAmplitude = dblAmplitude;
            this._dblOffset = dblOffset;
            this._iDataSamplesCount = iDataSamplesCount;
            this._dblStartFreq = dblStartFreq;
            this._dblEndFreq = dblEndFreq;
            this._enumChirpType = eChirpType;
            this._dblMinAmplitude = dblMinAmplitude;
            this._dblMaxAmplitude = dblMaxAmplitude;
            this._dblFs = dblFs;
        }

        public SweepSegment(SegmentStruct oSegmentStruct) 
            : base(oSegmentStruct)
        {
            _dblStartFreq = oSegmentStruct.StartFrequency;
            _dblEndFreq = oSegmentStruct.EndFrequency;
            _enumChirpType = (enumChirpType)oSegmentStruct.SweepType;
            _dblFs = oSegmentStruct.SamplingRate;
        }

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (short)enumWaveType.eSweepSegment;
            oSegmentStruct.StartFrequency = StartFrequency;
            oSegmentStruct.EndFrequency = EndFrequency;
            oSegmentStruct.SweepType = (short)SweepType;
            oSegmentStruct.SamplingRate = SamplingRate;
        }

        public override void GenerateData(SubArray<float> lData)
        {
            float fVal = 0;
            double amp = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);
            double fs = _dblFs;
            double start_freq = _dblStartFreq;
            double end_freq = _dblEndFreq;
            // dur is the sweep length in seconds and k the sweep rate in hertz per second; 1000
            // samples at 1000 Hz sweeping 10 to 110 Hz give 1 s and 100 Hz/s.
            double dur = _iDataSamplesCount / _dblFs;
            double phase = _dblPhase;
            if (_dblPhase < 0)
                phase = 360 + _dblPhase;

            double t = 0;
            double k = (end_freq - start_freq) / dur;
            // With order 1 the linear phase in cycles is k/2·t² + start·t, whose rate of change
            // start + k·t reaches EndFrequency at t = dur. In the example above, t = 0.5 s gives
            // 12.5 + 5 = 17.5 cycles.
            int order = 1;

            if (_enumChirpType == enumChirpType.eLinear)
            {
                for (long i = 0; i < _iDataSamplesCount; i++)
                {
                    t = (i / fs);
                    fVal = (float)Math.Sin(2 * Math.PI * (k / (1 + order) * Math.Pow(t, (1 + order)) + start_freq * t + phase / 360));
                    fVal = (float)(fVal * amp + _dblOffset);
                    if (fVal > MaxCutOff) fVal = (float)MaxCutOff;
                    if (fVal < MinCutOff) fVal = (float)MinCutOff;
                    lData[i] = fVal;
                }
            }
            else
            {
                for (long i = 0; i < _iDataSamplesCount; i++)
                {
                    t = (i / fs);

                    // The exponential phase in cycles is dur/ln(r)·start·(r^(t/dur) − 1) with r =
                    // End/Start. Its rate of change, start·r^(t/dur), grows geometrically from
                    // StartFrequency to EndFrequency. Equal frequencies make ln(r) zero and the
                    // term NaN, which the guard below maps to 0, so those samples sit at Offset
                    // before clamping.
                    double f = (dur / Math.Log(end_freq / start_freq) * (start_freq * (Math.Pow(end_freq / start_freq, t / dur)) - start_freq));

                    fVal = (float)Math.Sin(2 * Math.PI * (f + phase / 360));
                    fVal = float.IsNaN(fVal) ? 0 : fVal;
                    fVal = (float)(fVal * amp + _dblOffset);
                    if (fVal > MaxCutOff) fVal = (float)MaxCutOff;
                    if (fVal < MinCutOff) fVal = (float)MinCutOff;
                    lData[i] = fVal;
                }
            }
        }

        public enumWaveType WaveType
        {
            get { return enumWaveType.eSweepSegment; }
        }

        #region ISegment Members

        /// <summary>
        /// Clone Segment
        /// </summary>
        public ISegment Clone
        {
            get
            {
                // The Cycles value passed here is ignored by the constructor, which sets 1 again.
                ISegment segment = new SweepSegment(this.Cycles, this.DataSamplesCount, this.Amplitude, this.Offset, this.Phase, StartFrequency, EndFrequency, SweepType, MinCutOff, MaxCutOff, SamplingRate);
                return segment;
            }
        }
        #endregion

        #region ISweepSegment Members

        /// <summary>
        /// Property to set/get the value for start Frequency
        /// </summary>
        public double StartFrequency
        {
            get { return _dblStartFreq; }
            set { if (_dblStartFreq != value) { _dblStartFreq = value; RaiseModificationEvent(this, enumSegmentAttribModified.eStartFrequency); } }
        }

        /// <summary>
        /// Property to set/get the value for end Frequency
        /// </summary>
        public double EndFrequency
        {
            get { return _dblEndFreq; }
            set { if (_dblEndFreq != value) { _dblEndFreq = value; RaiseModificationEvent(this, enumSegmentAttribModified.eEndFrequency);  } }
        }

        /// <summary>
        /// Property to Set/Get the value for the Sweep Type
        /// </summary>
        public enumChirpType SweepType
        {
            get { return _enumChirpType; }
            set { if (_enumChirpType != value) { _enumChirpType = value; RaiseModificationEvent(this, enumSegmentAttribModified.eChirpType); } }
        }

        /// <summary>
        /// Property to set/get the value for the sampling rate
        /// </summary>
        public double SamplingRate
        {
            get { return _dblFs; }
            set { if (_dblFs != value) { _dblFs = value; RaiseModificationEvent(this, enumSegmentAttribModified.eSamplingRate); } }
        }

        #endregion
    }
}
