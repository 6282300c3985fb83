/*
 * Turns a string of decimal digits into a two-level serial waveform spread evenly over the
 * segment's samples: a digit above 0 gives +1, and 0 gives -1, before amplitude, offset and
 * clamping. Phase and Cycles are fixed at 0 and 1 and ignore assignments. The pattern round-trips
 * through SegmentStruct.UserData, and the UserData setter raises a modification event on change.
 */
using System;

namespace Keysight.Wfe.WaveformLibrary
{
    using Keysight.Wfe.Common;
    /// <summary>
    /// SerialDataSegment Implementation with its Constructor and Methods
    /// </summary>
    public class SerialDataSegment : BaseSegment, ISerialSegment
    {
        /// <summary>
        /// Pattern with one decimal digit per bit.
        /// </summary>
        private String _strUserData;

        /// <summary>
        /// SerialDataSegment Constructor
        /// </summary>
        /// <param name="iDataSamplesCount"></param>
        /// <param name="strUserData"></param>
        /// <param name="dblAmplitude"></param>
        /// <param name="dblOffset"></param>  ///
        /// <param name="dblMinAmplitude">Minimum Amplitude supported by the generator</param>
        /// <param name="dblMaxAmplitude">Maximum Amplitude supported by the generator</param>
        public SerialDataSegment(int iDataSamplesCount, double dblAmplitude, double dblOffset, String strUserData, double dblMinAmplitude, double dblMaxAmplitude)
        {
            this._dblAmplitude = dblAmplitude;
            this._dblOffset = dblOffset;
            this._iDataSamplesCount = iDataSamplesCount;
            this._strUserData = strUserData;
            this._dblMinAmplitude = dblMinAmplitude;
            this._dblMaxAmplitude = dblMaxAmplitude;
        }

        /// <summary>
        /// SerialDataSegment Constructor
        /// </summary>
        /// <param name="oSegmentStruct"></param>
        public SerialDataSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            this._strUserData = oSegmentStruct.UserData;
        }

        /// <summary>
        /// This method serializes serial specific information into the intermediate structure.
        /// </summary>
        /// <param name="oSegmentStruct"></param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (Int16)enumWaveType.eSerialDataSegment;
            oSegmentStruct.UserData = _strUserData;
        }

        #region ISegment Members
        /// <summary>
        /// GenerateData function for SerialDataSegment
        /// </summary>
        /// <param name="lData"></param>
        public override void GenerateData(SubArray<float> lData)
        {
            Int64 iLoop;
            float samples;
            double dblCharRatio;
            // Each character is parsed on its own. A non-digit makes Convert.ToInt16 throw
            // FormatException, and a null pattern fails at .Length.
            int[] userData = new int[_strUserData.Length];
            for (int i = 0; i < _strUserData.ToString().Length; i++)
            {
                userData[i] = (Convert.ToInt16(_strUserData.Substring(i, 1)));
            }
            // Digits per sample; for example, "101" over 6 samples gives 0.5, so each digit is
            // held for two samples.
            dblCharRatio = userData.Length / (double)_iDataSamplesCount;
            int j = 1;
            // An empty pattern makes this index throw IndexOutOfRangeException.
            int iValue = userData[0];
            double dblAmplitude = this.WaveType.AmpCorrection(_dblAmplitude);
            for (iLoop = 0; iLoop < _iDataSamplesCount; iLoop++)
            {
                samples = (float)(dblCharRatio * iLoop);
                // Switches to the next digit once the running position reaches its index. Tracing
                // "101" over 6 samples: samples 0-1 use 1, 2-3 use 0 and 4-5 use 1. Because j
                // advances at most once per sample, a pattern longer than the sample count shows
                // only its first DataSamplesCount digits.
                if (samples >= j && j < userData.Length)
                {
                    iValue = userData[j];
                    j++;
                }
                // Digits 1 through 9 all map to the same high level.
                samples = iValue > 0 ? 1 : -1;
                samples = (float)(samples * dblAmplitude + _dblOffset);
                samples = float.IsNaN(samples) ? 0 : samples;
                if (samples > base.MaxCutOff)
                    samples = (float)MaxCutOff;
                if (samples < base.MinCutOff)
                    samples = (float)MinCutOff;
                lData[iLoop] = samples;
            }
        }

        /// <summary>
        /// Specifies waveform phase.
        /// </summary>
        public override double Phase
        {
            // Assignments are ignored; this segment always reports phase 0 and 1 cycle.
            set { }
            get
            {
                return 0;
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
                return 1;
            }
        }

        /// <summary>
        /// Specifies waveform type.
        /// </summary>
        public enumWaveType WaveType
        {
            get { return enumWaveType.eSerialDataSegment; }
        }

        /// <summary>
        /// Clone of Serial data segment.
        /// </summary>
        public ISegment Clone
        {
            get
            {
                ISegment oSegment = new SerialDataSegment(DataSamplesCount, Amplitude, Offset,
                 UserData, MinCutOff, MaxCutOff);
                return oSegment;
            }
        }
        #endregion

        #region ISerialSegment Members

        /// <summary>
        /// User pattern
        /// </summary>
        public String UserData
        {
            get
            {
                return _strUserData;
            }
            set
            {
                // Strings compare by value, so the event fires only when the content differs.
                if (_strUserData != value)
                {
                    _strUserData = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eUserData);
                }
            }
        }


        #endregion
    }
}
