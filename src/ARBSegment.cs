/*
 * Holds an arbitrary waveform segment. Its samples come either from its own float array or from an
 * inclusive index range on an IWaveformCanvas. GenerateData, GetSegmentDataStream and WriteData
 * all try the stored array first, then a non-negative index range with a Canvas set, and otherwise
 * yield nothing. The array constructors clamp the samples into the cut-off limits once. The
 * index-range constructors hold no samples, so Canvas must be assigned before data can be read.
 * Phase, Cycles and Offset are fixed at 0, 1 and 0.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    using System;
    using System.Linq;
    using System.Xml;
    using Keysight.Wfe.Common;

    /// <summary>
    /// ARBSegment.cs:
    /// </summary>
    public class ARBSegment : BaseSegment, ISegment
    {
        /// <summary>
        /// Merges two segments into one that covers both index ranges, using the lower StartIndex
        /// and the higher EndIndex; ranges 10–19 and 5–14 give 5–19. The sample count is the sum of
        /// both counts, not the width of the merged range. The cut-off limits come from arb1 only.
        /// </summary>
        public ARBSegment(ARBSegment arb1, ARBSegment arb2)
        {
            StartIndex = arb1.StartIndex;
            EndIndex = arb1.EndIndex;
            bool bValid = arb2.StartIndex >= StartIndex;
            if (!bValid)
                StartIndex = arb2.StartIndex;
            bValid = arb2.EndIndex <= EndIndex;
            if (!bValid)
                EndIndex = arb2.EndIndex;

            _dblMinAmplitude = (float)arb1.MinCutOff;
            _dblMaxAmplitude = (float)arb1.MaxCutOff;
            _iDataSamplesCount = arb1.DataSamplesCount + arb2.DataSamplesCount;
            // No samples are kept, so data is read from the Canvas through the index range once
            // Canvas is set.
            _dDataPoints = null;
        }
        /// <summary>
        /// Uses the array's own minimum and maximum as the cut-off limits, so for an array without
        /// NaN the clamping loop leaves every value unchanged. An empty array makes Min throw.
        /// </summary>
        public ARBSegment(float[] dDataPoints)
        {
            StartIndex = -1;
            EndIndex = -1;
            _iDataSamplesCount = dDataPoints.Length;
            _dblMinAmplitude = dDataPoints.Min();
            _dblMaxAmplitude = dDataPoints.Max();

            for (int i = 0; i < dDataPoints.Length; i++)
            {
                // The caller's array is clamped in place and then kept by reference below, so the
                // caller and this segment share the same samples.
                dDataPoints[i] = GetMinMaxCorrected(dDataPoints[i]);
            }

            _dDataPoints = dDataPoints;
            // Amplitude is the peak-to-peak span of the clamped data; samples -1, 0.5 and 2 give
            // 3.
            _dblAmplitude = Math.Abs(dDataPoints.Max() - dDataPoints.Min());
        }

        /// <summary>
        /// Clamps each sample into the given limits in place; with limits -1 and 1, samples 2, -3
        /// and 0.5 become 1, -1 and 0.5, giving an Amplitude of 2.
        /// </summary>
        public ARBSegment(float[] dDataPoints, double minCutOffAmplitude, double maxCutOffAmplitude)
        {
            StartIndex = -1;
            EndIndex = -1;
            _iDataSamplesCount = dDataPoints.Length;
            _dblMinAmplitude = (float)minCutOffAmplitude;
            _dblMaxAmplitude = (float)maxCutOffAmplitude;

            for (int i = 0; i < dDataPoints.Length; i++)
            {
                dDataPoints[i] = GetMinMaxCorrected(dDataPoints[i]);
            }

            _dDataPoints = dDataPoints;
            _dblAmplitude = Math.Abs(dDataPoints.Max() - dDataPoints.Min());
        }

        /// <summary>
        /// Binds the segment to the inclusive canvas range, so indices 10 to 19 give 10 samples. No
        /// samples are held, and Amplitude stays 0 until UpdateAmplitude reads it from the canvas.
        /// </summary>
        public ARBSegment(int nStartIndex, int nEndIndex, double minCutOffAmplitude, double maxCutOffAmplitude)
        {
            StartIndex = nStartIndex;
            EndIndex = nEndIndex;
            _dblMinAmplitude = (float)minCutOffAmplitude;
            _dblMaxAmplitude = (float)maxCutOffAmplitude;
            _iDataSamplesCount = EndIndex - StartIndex + 1;
        }

        public ARBSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
        }

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            // Only the type code is added here. The stored samples are not part of the struct, so
            // a segment rebuilt by CreateSegment keeps just the indices, count and limits.
            oSegmentStruct.WaveformType = (short)enumWaveType.eARBSegment;
        }

        /// <summary>
        /// The setter discards the value and raises no modification event, so Phase always reads 0;
        /// Cycles and Offset below behave the same way with 1 and 0.
        /// </summary>
        public override double Phase
        {
            get { return 0; }
            set { }
        }

        public override double Cycles
        {
            get { return 1; }
            set { }
        }

        public override double Offset
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Copies the result of GenerateData() into the caller's sub-array. Because GenerateData()
        /// is also overridden here, the base pattern where it calls this overload is replaced, and
        /// the two never call each other in a loop.
        /// </summary>
        public override void GenerateData(SubArray<float> lData)
        {
            float[] array = GenerateData();
            if (lData.Length < array.Length)
                throw (new Exception("Not enough memory reserved for SubArray"));//Dummy check to let ensure the available space in vector is atleast equal to array loaded
            for (int i = 0; i < array.Length; i++)
            {
                lData[i] = array[i];
            }
        }

        /// <summary>
        /// Stored samples win over the canvas range. The stored array itself is returned, not a
        /// copy. The sample count is not consulted, so GenerateDataDecimatedData returns the full
        /// data for this type.
        /// </summary>
        public override float[] GenerateData()
        {
            if (_dDataPoints != null)
                return _dDataPoints;
            else if (StartIndex >= 0 && EndIndex >= 0 && _Canvas != null)
            {
                return _Canvas.GetDataRangeArray(StartIndex, EndIndex);
            }
            else
                return null;
        }

        public enumWaveType WaveType
        {
            get { return enumWaveType.eARBSegment; }
        }

        #region ISegment Members

        /// <summary>
        /// Clone Segment
        /// </summary>
        public ISegment Clone
        {
            // A segment built from an array clones with a copy of its samples; a canvas-bound one
            // with its index range and limits.
            get
            {
                // The array is copied because the array constructor clamps and keeps the array it
                // receives. The index-range clone gets no Canvas and yields no data until one is
                // assigned.
                if (_dDataPoints != null)
                    return new ARBSegment((float[])_dDataPoints.Clone(), _dblMinAmplitude, _dblMaxAmplitude);
                ARBSegment oSegment = new ARBSegment(StartIndex, EndIndex, _dblMinAmplitude, _dblMaxAmplitude);
                return oSegment;
            }
        }

        /// <summary>
        /// Uses the same precedence as GenerateData: stored samples, then the canvas range,
        /// otherwise null.
        /// </summary>
        public override SegmentDataStream GetSegmentDataStream() 
        {
            if (_dDataPoints != null)
            {
                return new SegmentDataStream(_dDataPoints);
            }
            else if (StartIndex >= 0 && EndIndex >= 0 && _Canvas != null)
            {
                return new SegmentDataStream(_Canvas.GetDataRange(StartIndex, EndIndex));
            }
            return null;
        }

        /// <summary>
        /// Writes each sample as the four bytes from BitConverter, in the machine's byte order,
        /// through WriteBase64; when neither source is available nothing is written.
        /// </summary>
        public override void WriteData(System.Xml.XmlTextWriter oWriter)
        {
            if (_dDataPoints != null)
            {
                for (int i = 0; i < _dDataPoints.Length; i++)
                {
                    byte[] value = BitConverter.GetBytes(_dDataPoints[i]);
                    oWriter.WriteBase64(value, 0, value.Length);
                }
            }
            else if (StartIndex >= 0 && EndIndex >= 0 && _Canvas != null)
            {
                for (int i = StartIndex; i <= EndIndex; i++)
                {
                    byte[] value = BitConverter.GetBytes(_Canvas.GetDataPointAt(i));
                    oWriter.WriteBase64(value, 0, value.Length);
                }
            }
        }

        /// <summary>
        /// Divides every sample by one factor so the largest excursion beyond ±maxVoltage lands on
        /// the limit; samples 4 and -2 with maxVoltage 2 give factor 2 and become 2 and -1. Data
        /// already within ±maxVoltage, canvas-bound segments and empty arrays are left unchanged,
        /// and Amplitude and the cut-off limits are not updated.
        /// </summary>
        public void ScaleData(float maxVoltage)
        {
            if (_dDataPoints == null) return;
            if (_dDataPoints.Count() == 0) return;
            float minValue = _dDataPoints.Min();
            float maxValue = _dDataPoints.Max();
            float scalepos = 0, scaleneg = 0, factor;
            if (maxValue > 0 && maxValue > maxVoltage)
                scalepos = maxValue / maxVoltage;
            if (minValue < 0 && minValue < -maxVoltage)
                scaleneg = Math.Abs(minValue / maxVoltage);
            factor = Math.Max(scalepos, scaleneg);
            if (factor == 0) return;
            int length = _dDataPoints.Length;
            for (int i = 0; i < length; i++)
            {
                _dDataPoints[i] = _dDataPoints[i] / factor;
            }
        }
        #endregion
    }
}
