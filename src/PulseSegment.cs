/*
 * Generates a pulse waveform with optional ramp or sine rise and fall edges, and round-trips its
 * settings through SegmentStruct like the other segments. GenerateData converts the width and edge
 * lengths into fractions of one cycle. With no edges it computes each sample directly. Otherwise
 * it fills a one-cycle coefficient table in four runs (rise, high, fall, low), then writes that
 * table once per cycle, rotated by the phase, and fills any truncation remainder from the start of
 * the data. Each level is scaled by the corrected amplitude, shifted by the offset and clamped
 * before storage.
 */
using System;
namespace Keysight.Wfe.WaveformLibrary
{
    using Keysight.Wfe.Common;
    /// <summary>
    /// Generates Pulse Waveform
    /// </summary>
    public class PulseSegment : BaseSegment, IPulseSegment
    {
        #region Private attributes

        /// <summary>
        /// Pulse width; GenerateData scales it by Cycles / DataSamplesCount into a fraction of a
        /// cycle. For example, a width of 50 with 100 samples over 1 cycle gives 0.5.
        /// </summary>
        private double _dblPulseWidth;
        /// <summary>
        /// Edge lengths are scaled like the width and also divided by 0.8. For example, 8 rise
        /// samples with 100 samples over 1 cycle gives 8 / 0.8 / 100 = 0.1, which becomes 10 table
        /// entries.
        /// </summary>
        private double _dblRiseSamples;
        private double _dblFallSamples;
        /// <summary>
        /// Only eRamp and eSine produce edge values in GenerateData.
        /// </summary>
        private enumTransitionType _eRiseTransitionType;
        private enumTransitionType _eFallTransitionType;
        private double _dblFs;
        #endregion

        #region Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dblCycles">Number of cycles in the segment</param>
        /// <param name="iDataSamplesCount">Number of data samples</param>
        /// <param name="dblAmplitude">Amplitude in peak to peak</param>
        /// <param name="dblOffset">Dc offset</param>
        /// <param name="dblPhase">Initial phase</param>
        /// <param name="dblPulseWidth">Pulse duration</param>
        /// <param name="dblRiseSamples">Number of rise samples</param>
        /// <param name="dblFallSamples">Number of fall samples</param>
        /// <param name="eRiseTransitionType">Rise transition type</param>
        /// <param name="eFallTransitionType">Fall transition type</param>
        /// <param name="dblMinAmplitude">Minimum Amplitude supported by the generator</param>
        /// <param name="dblMaxAmplitude">Maximum Amplitude supported by the generator</param>
        /// <param name="dblFs"> Samplling rate</param>
        public PulseSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblPulseWidth,
           double dblRiseSamples, double dblFallSamples, enumTransitionType eRiseTransitionType, enumTransitionType eFallTransitionType,
           double dblMinAmplitude, double dblMaxAmplitude, double dblFs)
        {
            this._dblPhase = dblPhase;
            this._dblCycles = dblCycles;
            this._dblAmplitude = dblAmplitude;
            this._dblOffset = dblOffset;
            this._iDataSamplesCount = iDataSamplesCount;
            this._dblPulseWidth = dblPulseWidth;
            this._dblRiseSamples = dblRiseSamples;
            this._dblFallSamples = dblFallSamples;
            this._eRiseTransitionType = eRiseTransitionType;
            this._eFallTransitionType = eFallTransitionType;
            this._dblMinAmplitude = dblMinAmplitude;
            this._dblMaxAmplitude = dblMaxAmplitude;
            this._dblFs = dblFs;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oSegmentStruct">Correct values represented as intermediate structure</param>
        public PulseSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            // The struct stores the transition types as numbers that are cast back to the enum;
            // SerializeSegmentInfo writes them back as Int16.
            this._dblPulseWidth = oSegmentStruct.PulseWidth;
            this._dblRiseSamples = oSegmentStruct.RiseSamples;
            this._dblFallSamples = oSegmentStruct.FallSamples;
            this._eFallTransitionType = (enumTransitionType)oSegmentStruct.FallTransitionType;
            this._eRiseTransitionType = (enumTransitionType)oSegmentStruct.RiseTransitionType;
            this._dblFs = oSegmentStruct.SamplingRate;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// This method serializes Pulse specific information into the intermediate structure.
        /// </summary>
        /// <param name="oSegmentStruct"></param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (Int16)enumWaveType.ePulseSegment;
            oSegmentStruct.PulseWidth = _dblPulseWidth;
            oSegmentStruct.RiseSamples = _dblRiseSamples;
            oSegmentStruct.FallSamples = _dblFallSamples;
            oSegmentStruct.FallTransitionType = (Int16)_eFallTransitionType;
            oSegmentStruct.RiseTransitionType = (Int16)_eRiseTransitionType;
            oSegmentStruct.SamplingRate = _dblFs;
        }
        #endregion

        #region ISegment Members
        /// <summary>
        /// This function generates waveform data for given pulse parameters.
        /// </summary>
        /// <param name="lData">Array containing waveform data</param>

        public override void GenerateData(SubArray<float> lData)
        {
            float samples;
            // Fraction of a cycle advanced per sample; for example, 1000 samples over 2 cycles
            // gives 0.002.
            double dblXIncr = _dblCycles / _iDataSamplesCount;
            double dblPhase = _dblPhase;
            // Phase in degrees becomes a fraction of a cycle: -90 becomes 270 and then 0.75.
            if (_dblPhase < 0)
                dblPhase = 360 + _dblPhase;
            dblPhase /= 360.0;
            double dblPulseWidth = _dblPulseWidth * _dblCycles;
            double dblRiseSamples = _dblRiseSamples * _dblCycles / 0.8;
            double dblFallSamples = _dblFallSamples * _dblCycles / 0.8;
            dblPulseWidth /= _iDataSamplesCount;
            dblRiseSamples /= _iDataSamplesCount;
            dblFallSamples /= _iDataSamplesCount;
            // Samples per cycle are truncated, so 1000 samples over 3 cycles gives 333; the tail
            // copy at the end fills the leftover sample. PhaseSamples for phase 0.25 with 100
            // samples per cycle is 25.
            long NumberOfSamplesPerCycle = (long)(_iDataSamplesCount / _dblCycles);
            long PhaseSamples = (long)(dblPhase * NumberOfSamplesPerCycle);
            float[] pulseCoeff = new float[NumberOfSamplesPerCycle];
            // Edge lengths in whole samples, for example 100 * 0.1 = 10. Each slope is 0.5 divided
            // by its edge length and is used only when that edge is non-zero.
            long RiseSamples = (long)(NumberOfSamplesPerCycle * dblRiseSamples);
            long FallSamples = (long)(NumberOfSamplesPerCycle * dblFallSamples);
            double RiseSlope = 0.5 / RiseSamples;
            double FallSlope = 0.5 / FallSamples;
            double dblAmplitude = this.WaveType.AmpCorrection(_dblAmplitude);

            // With no edges, each sample is level 1 while its position within the cycle is below
            // the width fraction, and 0 otherwise. It is then scaled, offset, mapped from NaN to 0
            // and clamped.
            if (RiseSamples == 0 && FallSamples == 0)
            {
                for (Int64 iLoop = 0; iLoop < _iDataSamplesCount; iLoop++)
                {
                    samples = (float)(dblXIncr * iLoop + dblPhase);
                    samples = samples - (Int64)samples;
                    samples = samples < dblPulseWidth ? 1 : 0;
                    samples = (float)(samples * dblAmplitude + _dblOffset);
                    samples = float.IsNaN(samples) ? 0 : samples;
                    if (samples > base.MaxCutOff)
                        samples = (float)MaxCutOff;
                    if (samples < base.MinCutOff)
                        samples = (float)MinCutOff;
                    lData[iLoop] = samples;
                }
            }
            else
            {
                // (RiseSamples + FallSamples) / 2 uses integer division. Example: 100 * 0.5 - 10 =
                // 40 high samples, and 100 - (40 + 10 + 10) = 40 low samples. The table is then
                // rise 0..9, high 10..49, fall 50..59 and low 60..99.
                long HighSamples = (long)(NumberOfSamplesPerCycle * dblPulseWidth - (RiseSamples + FallSamples) / 2);
                long LowSamples = NumberOfSamplesPerCycle - (HighSamples + FallSamples + RiseSamples);
                // When the width and edges do not fit in one cycle, one of the counts is negative
                // and the method writes nothing to lData.
                if ((LowSamples >= 0) && (HighSamples >= 0))
                {
                    #region Preparation of pulse sample coefficient array for one cycle
                    // A ramp or sine rise fills the rise samples; a sine edge follows half a cosine
                    // over the same samples. Any other value leaves those table entries at 0.
                    if ((RiseSamples != 0))
                    {
                        if (_eRiseTransitionType == enumTransitionType.eRamp || _eRiseTransitionType == enumTransitionType.eSine)
                        {
                            for (Int64 iLoop = 0; iLoop < RiseSamples; iLoop++)
                            {
                                // A sine edge rises as (1 - cos) / 2 from 0 toward 1. A ramp rises
                                // as i / RiseSamples, giving 0, 0.1, ..., 0.9 over 10 samples.
                                // Neither reaches 1 within the edge.
                                if (_eRiseTransitionType == enumTransitionType.eSine)
                                    samples = (float)((1 - Math.Cos(Math.PI * iLoop / RiseSamples)) / 2);
                                else
                                    samples = (float)(RiseSlope * 2.0 * iLoop);
                                samples = (float)(samples * dblAmplitude + _dblOffset);
                                samples = float.IsNaN(samples) ? 0 : samples;
                                if (samples > base.MaxCutOff)
                                    samples = (float)MaxCutOff;
                                if (samples < base.MinCutOff)
                                    samples = (float)MinCutOff;
                                pulseCoeff[iLoop] = samples;
                            }
                        }
                    }

                    for (Int64 iLoop = RiseSamples; iLoop < HighSamples + RiseSamples; iLoop++)
                    {
                        // Position measured from the start of the high run. Because HighSamples
                        // lies below the width in samples, this stays under dblPulseWidth and each
                        // entry becomes level 1; for example, 39 * 0.01 = 0.39 < 0.5.
                        samples = (float)(dblXIncr * (iLoop - RiseSamples));
                        samples = samples - (Int64)samples;
                        if (samples < dblPulseWidth)
                            samples = 1.0f;
                        samples = (float)(samples * dblAmplitude + _dblOffset);
                        if (samples > base.MaxCutOff)
                            samples = (float)MaxCutOff;
                        if (samples < base.MinCutOff)
                            samples = (float)MinCutOff;
                        pulseCoeff[iLoop] = samples;
                    }


                    if ((FallSamples != 0))
                    {
                        if (_eFallTransitionType == enumTransitionType.eRamp || _eFallTransitionType == enumTransitionType.eSine)
                        {
                            // Covers the FallSamples entries between the high run and the low run.
                            // A sine edge falls as (1 + cos) / 2 from 1 toward 0, and a ramp as 1
                            // - k / FallSamples.
                            for (Int64 iLoop = HighSamples + RiseSamples; iLoop < NumberOfSamplesPerCycle - LowSamples; iLoop++)
                            {
                                if (_eFallTransitionType == enumTransitionType.eSine)
                                    samples = (float)((1 + Math.Cos(Math.PI * (iLoop - (HighSamples + RiseSamples)) / FallSamples)) / 2);
                                else
                                    samples = (float)((-2.0 * FallSlope * 1.0) * (iLoop - (HighSamples + RiseSamples)) + 1.0);
                                samples = (float)(samples * dblAmplitude + _dblOffset);
                                samples = float.IsNaN(samples) ? 0 : samples;
                                if (samples > base.MaxCutOff)
                                    samples = (float)MaxCutOff;
                                if (samples < base.MinCutOff)
                                    samples = (float)MinCutOff;
                                pulseCoeff[iLoop] = samples;
                            }
                        }
                    }

                    // The trailing low part is always level 0 before the offset is applied.
                    for (Int64 iLoop = NumberOfSamplesPerCycle - LowSamples; iLoop < NumberOfSamplesPerCycle; iLoop++)
                    {
                        samples = 0;
                        samples = (float)(samples * dblAmplitude + _dblOffset);
                        if (samples > base.MaxCutOff)
                            samples = (float)MaxCutOff;
                        if (samples < base.MinCutOff)
                            samples = (float)MinCutOff;
                        pulseCoeff[iLoop] = samples;
                    }

                    #endregion
                    #region Generate arbitrary_waveform with proper phase and pulse sample values
                    // The one-cycle table is written once per cycle, rotated left by the phase in
                    // samples. Entries before the phase point go to the end of each period; a
                    // partial last cycle stops at the end of the data.
                    for (Int64 iPeriodCount = 0; iPeriodCount < _dblCycles; iPeriodCount++)
                    {
                        // Example with 100 samples per cycle and PhaseSamples 25: table entries
                        // 25..99 land at offsets 0..74 of each period, and entries 0..24 land at
                        // 75..99. Each write is checked against lData.Length.
                        for (Int64 iLoop = 0; iLoop < NumberOfSamplesPerCycle; iLoop++)
                        {
                            if (iLoop < PhaseSamples)
                            {
                                if (iLoop + iPeriodCount * NumberOfSamplesPerCycle + (NumberOfSamplesPerCycle - PhaseSamples) < lData.Length)
                                    lData[iLoop + iPeriodCount * NumberOfSamplesPerCycle + (NumberOfSamplesPerCycle - PhaseSamples)] = pulseCoeff[iLoop];
                            }
                            else if (iLoop + iPeriodCount * NumberOfSamplesPerCycle - PhaseSamples < lData.Length)
                                lData[iLoop + iPeriodCount * NumberOfSamplesPerCycle - PhaseSamples] = pulseCoeff[iLoop];
                        }
                    }
                    // When truncation leaves samples after the last whole period, they are copied
                    // from the start of the data. For example, 1000 samples over 3 cycles fill
                    // 0..998, then lData[999] = lData[0].
                    if ((NumberOfSamplesPerCycle * _dblCycles < _iDataSamplesCount))
                    {
                        for (Int64 iLoop = 0; iLoop < (_iDataSamplesCount - NumberOfSamplesPerCycle * _dblCycles); iLoop++)
                        {
                            lData[(Int64)(NumberOfSamplesPerCycle * _dblCycles) + iLoop] = lData[iLoop];
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Number of data samples in the segment
        /// </summary>
        public override Int32 DataSamplesCount
        {
            get { return _iDataSamplesCount; }
            set
            {
                // Raises eDataPts only on change; the new count takes effect on the next
                // GenerateData call.
                if (_iDataSamplesCount != value)
                {
                    _iDataSamplesCount = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eDataPts);
                }
            }
        }

        /// <summary>
        /// Specifies waveform type.
        /// </summary>
        public enumWaveType WaveType
        {
            get { return enumWaveType.ePulseSegment; }
        }

        /// <summary>
        /// Clone interface
        /// </summary>
        public ISegment Clone
        {
            get
            {
                // MinCutOff and MaxCutOff are passed as the clone's min and max amplitude.
                ISegment oSegment = new PulseSegment(Cycles, DataSamplesCount, Amplitude,
                    Offset, Phase, PulseWidth, RiseSamples, FallSamples, RiseTransitionType
                    , FallTransitionType, MinCutOff, MaxCutOff, SamplingRate);
                return oSegment;
            }
        }

        #endregion

        #region IPulseSegment Members

        /// <summary>
        /// Pulse duration
        /// </summary>
        public double PulseWidth
        {
            get { return _dblPulseWidth; }
            set 
            {
                if (value != _dblPulseWidth)
                {
                    _dblPulseWidth = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.ePulseWidth);
                }
            }
        }

        /// <summary>
        /// Number of rise samples
        /// </summary>
        public double RiseSamples
        {
            get { return _dblRiseSamples; }
            set
            {
                // RiseSamples and RiseTransitionType both raise eRiseTransition, and both fall
                // settings raise eFallTransition. The event alone does not tell whether a count or
                // a shape changed.
                if (value != _dblRiseSamples)
                {
                    _dblRiseSamples = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eRiseTransition);
                }

            }
        }

        /// <summary>
        /// Number of fall samples
        /// </summary>
        public double FallSamples
        {
            get { return _dblFallSamples; }
            set 
            {
                if (value != _dblFallSamples)
                {
                    _dblFallSamples = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eFallTransition);
                }
            }
        }

        /// <summary>
        /// Rise transition
        /// </summary>
        public enumTransitionType RiseTransitionType
        {
            get { return _eRiseTransitionType; }
            set 
            {
                if (_eRiseTransitionType != value)
                {
                    _eRiseTransitionType = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eRiseTransition);
                }
            }
        }

        /// <summary>
        /// Fall transition
        /// </summary>
        public enumTransitionType FallTransitionType
        {
            get { return _eFallTransitionType; }
            set 
            {
                if (_eFallTransitionType != value)
                {
                    _eFallTransitionType = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eFallTransition);
                }
            }
        }

        /// <summary>
        /// Sampling rate
        /// </summary>
        public double SamplingRate
        {
            get { return _dblFs; }
            set
            {
                // Unlike the pulse shape settings, this value is only stored and serialized;
                // GenerateData does not read it.
                if (value != _dblFs)
                {
                    _dblFs = value;
                    RaiseModificationEvent(this,enumSegmentAttribModified.eSamplingRate);
                }
            }
        }

        #endregion
    }
}
