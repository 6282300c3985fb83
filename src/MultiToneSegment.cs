/*
 * Represents a multi-tone waveform segment whose settings come either from explicit constructor
 * arguments or from a SegmentStruct. SerializeSegmentInfo writes the same fields back into a
 * SegmentStruct, so the struct constructor and the serializer round-trip them. GenerateData packs
 * the enabled tones' frequencies, one shared corrected amplitude per tone and their phases,
 * followed by the sample count and sampling rate, into a float vector for the multi-tone DSP
 * operation. It then adds the DC offset and copies the result into lData, clamped to the cut-off
 * range. Property setters raise a modification event only when the value changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace Keysight.Wfe.WaveformLibrary
{
    using Keysight.Wfe.Common;
    using Keysight.Wfe.DspLib;

    /// <summary>
    /// Generates waveform for multi-tone segment.
    /// </summary>
    public class MultiToneSegment : BaseSegment, IMultiToneSegment
    {
        #region Private attributes

        /// <summary>
        /// Center frequency, tone count, spacing, tone phase and phase type pass through the
        /// constructors, SerializeSegmentInfo and Clone. The generated samples are computed from
        /// _lTnode, the amplitude, offset, sample count and _dblFs.
        /// </summary>
        private double _dblCenterFreq;
        private Int32 _iNoOfTones;
        private double _dblToneSpacing;
        private double _dblTonePhase;
        /// <summary>
        /// Sampling rate, appended as the last element of the DSP parameter vector. It has no
        /// setter, so only construction sets it.
        /// </summary>
        private double _dblFs;
        private enumTonePhaseType _enumTonePhaseType;
        /// <summary>
        /// Per-tone settings. The constructors copy the incoming list, so later edits to the
        /// caller's list do not reach this segment, but the Tnode setter stores the given reference
        /// as is. The field stays null when a constructor receives null.
        /// </summary>
        private IList<IToneNode> _lTnode;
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
        /// <param name="dblCenterFreq">Center frequency</param>
        /// <param name="iNoOfTones">Number of tones</param>
        /// <param name="dblToneSpacing">Tone separation</param>
        /// <param name="dblTonePhase">Tone phase</param>
        /// <param name="enumTonePhaseType">Tone phase type</param>
        /// <param name="lTNode">Tone properties</param>
        /// <param name="dblMinAmplitude">Minimum Amplitude supported by the generator</param>
        /// <param name="dblMaxAmplitude">Maximum Amplitude supported by the generator</param>
        /// <param name="dblFs">Sampling rate</param>
        public MultiToneSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblCenterFreq,
            Int32 iNoOfTones, double dblToneSpacing, double dblTonePhase, enumTonePhaseType enumTonePhaseType, IList<IToneNode> lTNode,
            double dblMinAmplitude, double dblMaxAmplitude, double dblFs)
        {
            // Assigns the inherited fields directly rather than chaining to a base constructor;
            // the min and max amplitude are stored here too.
            this._dblPhase = dblPhase;
            this._dblCycles = dblCycles;
            this._dblAmplitude = dblAmplitude;
            this._dblOffset = dblOffset;
            this._iDataSamplesCount = iDataSamplesCount;
            if (lTNode != null)
                this._lTnode = new List<IToneNode>(lTNode);
            this._dblCenterFreq = dblCenterFreq;
            this._iNoOfTones = iNoOfTones;
            this._dblToneSpacing = dblToneSpacing;
            this._dblTonePhase = dblTonePhase;
            this._enumTonePhaseType = enumTonePhaseType;
            this._dblMinAmplitude = dblMinAmplitude;
            this._dblMaxAmplitude = dblMaxAmplitude;
            this._dblFs = dblFs;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oSegmentStruct">Correct values represented as intermediate structure</param>
        public MultiToneSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            _dblCenterFreq = oSegmentStruct.CenterFrequency;
            _iNoOfTones = oSegmentStruct.NoofTones;
            _dblToneSpacing = oSegmentStruct.ToneSpacing;
            _dblTonePhase = oSegmentStruct.TonePhase;
            // The struct carries the phase type as a number that is cast back to the enum;
            // SerializeSegmentInfo writes it as Int16, so the value round-trips.
            _enumTonePhaseType = (enumTonePhaseType)oSegmentStruct.TonePhaseType;
            _dblFs = oSegmentStruct.SamplingRate;
            if (oSegmentStruct.Tnode != null)
                _lTnode = new List<IToneNode>(oSegmentStruct.Tnode);
        }

        #endregion
        #region Protected Methods
        /// <summary>
        /// This method serializes multi-tone specific information into the intermediate structure.
        /// </summary>
        /// <param name="oSegmentStruct"></param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            // The tone list is copied, so the struct and this segment never share one list object.
            oSegmentStruct.WaveformType = (Int16)enumWaveType.eMultiToneSegment;
            oSegmentStruct.CenterFrequency = _dblCenterFreq;
            oSegmentStruct.NoofTones = _iNoOfTones;
            oSegmentStruct.ToneSpacing = _dblToneSpacing;
            oSegmentStruct.TonePhase = _dblTonePhase;
            oSegmentStruct.TonePhaseType = (Int16)_enumTonePhaseType;
            oSegmentStruct.SamplingRate = _dblFs;
            if (_lTnode != null)
                oSegmentStruct.Tnode = new List<IToneNode>(_lTnode);
        }
        #endregion
        #region Public Properties

        #region ISegment Members

        /// <summary>
        /// Specifies waveform type.
        /// </summary>
        public enumWaveType WaveType
        {
            get { return enumWaveType.eMultiToneSegment; }
        }

        /// <summary>
        /// Clone interface
        /// </summary>
        public ISegment Clone
        {
            get
            {
                // Creates a new list holding the same IToneNode entries, so adding or removing
                // tones on the clone leaves the original's list unchanged. MinCutOff and MaxCutOff
                // are passed as the clone's min and max amplitude.
                IList<IToneNode> lTnode = null;
                if (this.Tnode != null)
                    lTnode = new List<IToneNode>(this.Tnode);
                return new MultiToneSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, CenterFrequency,
                NoofTones, ToneSpacing, TonePhase, TonePhaseType, lTnode, MinCutOff, MaxCutOff, this.SamplingRate);
            }
        }

        #endregion

        #region IMultiToneSegment Members

        /// <summary>
        /// Tone separation
        /// </summary>
        public double ToneSpacing
        {
            get
            {
                return _dblToneSpacing;
            }
            set
            {
                // Each setter in this region raises its modification event only on a real change;
                // assigning the current value is silent.
                if (_dblToneSpacing != value)
                {
                    _dblToneSpacing = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eToneSpacing);
                }
            }
        }

        /// <summary>
        /// Sampling rate
        /// </summary> 
        public double SamplingRate
        {
            get { return _dblFs; }
        }

        /// <summary>
        /// Tone properties
        /// </summary>
        public IList<IToneNode> Tnode
        {
            get
            {
                return _lTnode;
            }
            set
            {
                // Compares references, so assigning a different list with identical entries still
                // raises eLToneNode, while editing the current list in place raises nothing.
                if (_lTnode != value)
                {
                    _lTnode = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eLToneNode);
                }
            }
        }
        /// <summary>
        /// Center frequency
        /// </summary>
        public double CenterFrequency
        {
            get { return _dblCenterFreq; }
            set 
            {
                if (_dblCenterFreq != value)
                {
                    _dblCenterFreq = value;
                    RaiseModificationEvent(this,enumSegmentAttribModified.eCenterFreq);
                }
            }
        }

        /// <summary>
        /// Number of tones
        /// </summary>
        public int NoofTones
        {
            get { return _iNoOfTones; }
            set 
            {
                if (_iNoOfTones != value)
                {
                    _iNoOfTones = value;
                    RaiseModificationEvent(this,enumSegmentAttribModified.eNoOftones);
                } 
            }
        }

        /// <summary>
        /// Tone phase
        /// </summary>
        public double TonePhase
        {
            get { return _dblTonePhase; }
            set 
            {
                if (_dblTonePhase != value)
                {
                    _dblTonePhase = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eTonePhase);
                }
            }
        }

        /// <summary>
        /// Tone phase type
        /// </summary>
        public enumTonePhaseType TonePhaseType
        {
            get { return _enumTonePhaseType; }
            set 
            {
                if (_enumTonePhaseType != value)
                {
                    _enumTonePhaseType = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eTonePhaseType);
                }
            }
        }

        #endregion

        #region ISegment Members

        /// <summary>
        /// Generate data for Multi-tone segment.
        /// </summary>
        /// <param name="lData">Array containing waveform data</param>
        public override void GenerateData(SubArray<float> lData)
        {
            ArrayList lInput = new ArrayList();
            Int32 iCount = 0;
            double dblAmplitude = this.WaveType.AmpCorrection(_dblAmplitude);
            // Builds the DSP parameter vector in three blocks, each in list order: frequencies of
            // tones whose ToneOnOff is set, then one copy of the corrected amplitude per such
            // tone, then their phases. Example: tones A (on), B (off) and C (on) give [fA, fC,
            // amp, amp, phA, phC].
            for (int iLoop = 0; iLoop < _lTnode.Count; iLoop++)
            {
                if (_lTnode[iLoop].ToneOnOff)
                {
                    lInput.Add(_lTnode[iLoop].CenterFreq);
                    iCount++;
                }
            }
            for (int iLoop = 0; iLoop < iCount; iLoop++)
            {
                lInput.Add(dblAmplitude);
            }
            for (int iLoop = 0; iLoop < _lTnode.Count; iLoop++)
            {
                if (_lTnode[iLoop].ToneOnOff)
                    lInput.Add(_lTnode[iLoop].Phase);
            }
            float[] fInput = new float[lInput.Count + 2];
            for (int iLoop = 0; iLoop < lInput.Count; iLoop++)
            {
                fInput[iLoop] = (float)Convert.ToDouble(lInput[iLoop]);
            }
            fInput[lInput.Count] = this._iDataSamplesCount;
            fInput[lInput.Count + 1] = (float)_dblFs;
            IDspOperation multiToneOp = DspOperationFactory.GetDspOperation(EnumDspOperation.eMultiTone);
            // The DSP operation works on an array copy of lData; its result is written back by the
            // loop below.
            var arrayInput = lData.ToArray();
            float[] dataWithMultiTone = multiToneOp.ApplyOp(arrayInput, fInput);
            if (_dblOffset != 0)
            {
                for (int iLoop = 0; iLoop < dataWithMultiTone.Length; iLoop++)
                {
                    dataWithMultiTone[iLoop] += (float)_dblOffset;
                }
            }
            // Copies only as many samples as both arrays hold and clamps each to the
            // MinCutOff..MaxCutOff range. If the DSP result is shorter, the remaining lData
            // entries keep their previous values.
            for (int iLoop = 0; iLoop < dataWithMultiTone.Length && iLoop < lData.Length; iLoop++)
            {
                lData[iLoop] = dataWithMultiTone[iLoop];
                if (lData[iLoop] > base.MaxCutOff)
                    lData[iLoop] = (float)MaxCutOff;
                if (lData[iLoop] < base.MinCutOff)
                    lData[iLoop] = (float)MinCutOff;
            }
        }
        #endregion
        public double TimeDuration
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }
        #endregion
    }
}
