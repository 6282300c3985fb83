/*
 * Keeps a fixed-capacity float buffer into which waveform segments are appended, inserted or
 * removed, with _nActualSample marking how many leading entries are valid. Non-ARB segments
 * generate straight into a SubArray window over the buffer, while ARB segments return an array
 * that is copied in. Inserts and removals shift the tail with Array.Copy. Decimation turns an
 * index range into about a thousand min/max pairs for drawing, and other methods clamp, scale or
 * measure samples. Most mutating methods take lock(this).
 */
using System;
using System.Linq;
using Keysight.Wfe.Diagnostic;
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    public class WaveformCanvas : IWaveformCanvas
    {
        /// <summary>
        /// _nMaxSample is the capacity used to rebuild the buffer; _nActualSample counts the valid
        /// samples at its start and is also the append position.
        /// </summary>
        private int _nMaxSample;
        private int _nActualSample;
        private float _MaxAmplitude;
        private float _MinAmplitude;

        private float[] _data = null;

        public WaveformCanvas(int nMaxSampleCount, Single min, Single max)
        {
            _nActualSample = 0;
            _nMaxSample = nMaxSampleCount;
            // Forces a collection before allocating, so memory held by discarded buffers can be
            // reclaimed before a possibly large array is requested.
            System.GC.Collect();
            _data = new float[nMaxSampleCount];
            _MaxAmplitude = max;
            _MinAmplitude = min;
        }

        /// <summary>To reinitialize the data points</summary>
        public void Clean()
        {
            // Only the count is reset; the old values stay in the buffer until later adds
            // overwrite them.
            _nActualSample = 0;
        }

        /// <summary>to destroy the canvas</summary>
        public void DisposeCanvas()
        {
            Clean();
            // Any later buffer access throws until ReCreateCanvas allocates a new zeroed array of
            // the original capacity. Clean has already set the count to zero.
            _data = null;
        }

        public void ReCreateCanvas()
        {
            _data = new Single[_nMaxSample];
        }

        /// <summary>
        /// Scans only the valid samples. With none, Min stays at Single.MaxValue and Max at
        /// Single.MinValue, so Min ends above Max.
        /// </summary>
        public void GetMinMaxValue(ref float Min, ref float Max)
        {
            Min = Single.MaxValue;
            Max = Single.MinValue;
            for (int i = 0; i < _nActualSample; i++)
            {
                if (_data[i] > Max)
                    Max = _data[i];
                if (_data[i] < Min)
                    Min = _data[i];
            }
        }
       
        /// <summary>
        /// This is the capacity of the buffer, not the number of valid samples.
        /// </summary>
        public int CanvasSize
        {
            get
            {
                lock (this)
                {
                    return _data.Count();
                }
            }
        }

        public int TotalDataPoints
        {
            get
            {
                lock (this)
                {
                    return _nActualSample;
                }
            }
            // Sets the count directly; callers must keep it between 0 and CanvasSize.
            set
            {
                lock (this)
                {
                    _nActualSample = value;
                }
            }
        }

        /// <summary>Retrive till last inserted data</summary>
        public SubArray<float> GetDataPoints
        {
            get
            {
                return new SubArray<float>(_data, 0, _nActualSample);

            }
        }

        public SubArray<float> GetCanvasBuffer
        {
            get
            {
                return new SubArray<float>(_data, 0, _data.Length);
            }
        }

        /// <summary>Retrieve a data point from existing viewable data points</summary>
        public float GetDataPointAt(int nPointIndex)
        {
            lock (this)
            {
                if (nPointIndex >= _data.Count())
                    throw new Exception("Index out of range");
                return _data[nPointIndex];
            }
        }

        public SubArray<float> GetDataRange(int nStart, int nLast)
        {
            // nLast is inclusive, so nStart 10 and nLast 19 give ten samples.
            var count = nLast - nStart + 1;
            return new SubArray<float>(_data, nStart, count);
        }

        /// <summary>get Data points in range</summary>
        public float[] GetDataRangeArray(int nStart, int nLast)
        {
            // Uses the same inclusive range as GetDataRange but copies it into a new array;
            // Array.Copy throws if the range runs past the buffer.
            var count = nLast - nStart + 1;
            float[] oarr = new float[count];
            Array.Copy(_data, nStart, oarr, 0, count);

            return oarr;
        }

        /// <summary>Gets all the available points and optimize it to request pixel size</summary>
        public bool GetDecimatedData(ref DecimatedDataRequest oDecimatedDataRequest)
        {
            // Every output field is reset first. Here endIdx is exclusive, unlike in GetDataRange.
            float[] data = _data;
            oDecimatedDataRequest.Data = null;
            oDecimatedDataRequest.DecimationFactor = 1;
            oDecimatedDataRequest.Bucketsize = 1;
            oDecimatedDataRequest.nSamplesReturned = -1;
            oDecimatedDataRequest.nTotalSampleAvailable = -1;

            var beginIndex = oDecimatedDataRequest.beginIdx;
            var endIndex = oDecimatedDataRequest.endIdx;

            int nMaxPoints=0;
            int lastbucketsize;

            var nPtCount = endIndex - beginIndex;

            // Bucketing aims at about 1000 buckets of two points each. For example, 25000 points
            // give buckets of 25, 2000 output values and a DecimationFactor of 12.5. Fewer than
            // 2000 points give a bucket size of 1 and a plain copy.
            int Bucketsize = GetOptimalBucketSize(nPtCount, out lastbucketsize);

            if (Bucketsize > 1)
                nMaxPoints = (nPtCount / Bucketsize) * 2;
            else
                nMaxPoints = nPtCount;

            // The remainder bucket is shorter than the others and adds one more min/max pair after
            // the full buckets.
            if (lastbucketsize > 0)
                nMaxPoints = nMaxPoints + 2;

            float[] outData = new float[nMaxPoints];
            var outDIndex = 0;
            int index = 0;
            // The loop stops lastbucketsize short of the end, so index is left on the first
            // remainder sample for the tail call. The full buckets number nPtCount / Bucketsize,
            // which matches the size reserved for outData.
            for (index = beginIndex; index < endIndex - lastbucketsize; index += Bucketsize)
            {
                if (Bucketsize > 1)
                {
                    bool minCameFirst;
                    float max;
                    float min;

                    // The earlier extreme of the bucket is written first.
                    GetMinMaxFromBucket(ref data, index, Bucketsize, out min, out max, out minCameFirst);

                    if (minCameFirst == true)
                    {
                        outData[outDIndex++] = min;
                        outData[outDIndex++] = max;
                    }
                    else
                    {
                        outData[outDIndex++] = max;
                        outData[outDIndex++] = min;
                    }

                    continue;
                }

                // With one-sample buckets each point is copied as is.
                outData[outDIndex++] = data[index];
            }

            if (lastbucketsize > 0)
            {
                bool minCameFirst;
                float max;
                float min;

                GetMinMaxFromBucket(ref data, index, lastbucketsize, out min, out max, out minCameFirst);

                if (minCameFirst == true)
                {
                    outData[outDIndex++] = min;
                    outData[outDIndex++] = max;
                }
                else
                {
                    outData[outDIndex++] = max;
                    outData[outDIndex++] = min;
                }
            }

            oDecimatedDataRequest.nSamplesReturned = outData.Length;
            oDecimatedDataRequest.Bucketsize = Bucketsize;
            oDecimatedDataRequest.Data = outData;
            if (outData.Length > 0)
                oDecimatedDataRequest.DecimationFactor =  (decimal)nPtCount / outData.Length;
            oDecimatedDataRequest.nTotalSampleAvailable = _nActualSample;
            return true;
        }

        /// <summary>
        /// ptcount / 1000 gives the base size, with a floor of one. While the remainder is more
        /// than half a bucket, the size shrinks by a ninth, up to 100 times. For example, 10099
        /// points start at size 10 with a tail of 9, then drop to size 9 with a tail of 1.
        /// </summary>
        private static Int32 GetOptimalBucketSize(Int32 ptcount, out Int32 lastbucketsize)
        {
            int maxPts = 1000;
            int Bucketsize = ptcount / maxPts;
            if (Bucketsize == 0)
                Bucketsize = 1;
            lastbucketsize = 0;
            if (Bucketsize > 1)
            {
                lastbucketsize = ptcount % Bucketsize;

                var optimizationCounter = 0;
                while (lastbucketsize > 0 && lastbucketsize > Bucketsize * 0.5 && optimizationCounter++ < 100)
                {
                    Bucketsize = Bucketsize - (Bucketsize / 9);
                    lastbucketsize = ptcount % Bucketsize;
                }
                DebugTrace.WriteLine("//////////////////////optimizationCounter " + optimizationCounter);
            }
            DebugTrace.WriteLine("###############Bucketsize" + Bucketsize);
            return Bucketsize;
        }

        /// <summary>
        /// Strict comparisons keep the first occurrence of each extreme. minCameFirst is true only
        /// when the minimum's index is lower. A flat bucket has both extremes at its first sample,
        /// so it reports false and the caller writes two equal values. A one-sample bucket returns
        /// that sample as both.
        /// </summary>
        private void GetMinMaxFromBucket(ref float[] Data, int indexfrom, int Bucketsize, out float omin, out float omax, out bool minCameFirst)
        {
            if (Bucketsize > 1)
            {
                float max = Single.MinValue;
                float min = Single.MaxValue;
                var minidx = 0;
                var maxidx = 0;

                for (var index = indexfrom; index < indexfrom + Bucketsize; ++index)
                {
                    if (Data[index] < min)
                    {
                        min = Data[index];
                        minidx = index;
                    }

                    if (Data[index] > max)
                    {
                        max = Data[index];
                        maxidx = index;
                    }

                }

                if (minidx < maxidx)
                    minCameFirst = true;
                else
                    minCameFirst = false;

                omin = min;
                omax = max;
                return;
            }

            omin = Data[indexfrom];
            omax = Data[indexfrom];
            minCameFirst = true;
        
        }

        public void AddDataPoint(Single dDataPoint)
        {
            lock (this)
            {
                // Throws when the buffer is full; otherwise the sample goes at the append
                // position.
                if (_nActualSample + 1 > CanvasSize)
                    throw new Exception("Could not add more points, Canvas size reached");
                _data[_nActualSample] = dDataPoint;
                _nActualSample++;
            }
        }


        /// <summary>
        /// Decodes nByteReaded bytes as consecutive 4-byte floats written from nIndex upward, so 8
        /// bytes fill nIndex and nIndex + 1. The sample count is left unchanged.
        /// </summary>
        public void UpdateDataPoint(Int32 nIndex, byte[] oByteData, Int32 nByteReaded)
        {
            lock (this)
            {
                Single nPoint;
                const int nSize = sizeof(Single);
                for (int i = 0; i < nByteReaded; i += nSize)
                {
                    nPoint = BitConverter.ToSingle(oByteData, i);
                    _data[nIndex] = nPoint;
                    nIndex++;
                }
            }
        }

        public void AddDataPoints(ISegment oSegment)
        {
            lock (this)
            {
                // Non-ARB segments know their sample count in advance, so capacity is checked
                // before they generate into a window at the append position. ARB segments return
                // their own array, which is copied in, and a null array adds nothing.
                if (oSegment.WaveType != enumWaveType.eARBSegment)
                {
                    Int32 samplesCountReceived = oSegment.DataSamplesCount;
                    if (_nActualSample + samplesCountReceived > CanvasSize)
                        throw new Exception("Could not add more points, Canvas size reached");

                    SubArray<float> pArray = new SubArray<float>(_data, _nActualSample, samplesCountReceived);

                    oSegment.GenerateData(pArray);
                    _nActualSample += samplesCountReceived;
                }
                else
                {
                    float[] sData = oSegment.GenerateData();
                    if (sData != null)
                    {
                        Int32 samplesCountReceived = sData.Count();
                        if (_nActualSample + samplesCountReceived > CanvasSize)
                            throw new Exception("Could not add more points, Canvas size reached");
                        Array.Copy(sData, 0, _data, _nActualSample, samplesCountReceived);
                        _nActualSample += samplesCountReceived;
                    }
                }
            }
        }
        
        public void InsertDataPoint(Int32 index, Single dDataPoint)
        {
            lock (this)
            {
                if (_nActualSample + 1 > CanvasSize)
                    throw new Exception("Could not add more points, Canvas size reached");
                // Array.Copy handles the overlapping move that shifts the tail right by one slot.
                // With 5 samples and index 2, entries 2..4 move to 3..5 before the new value is
                // stored at 2.
                int length = _nActualSample - index;
                Array.Copy(_data, index, _data, index + 1, length);
                _data[index] = dDataPoint;
                _nActualSample++;
            }

        }

        public void InsertDataPoint(ISegment oSegment)
        {
            if (oSegment != null)
            {
                lock (this)
                {
                    //moving array data coz can't insert directly
                    if (oSegment.WaveType != enumWaveType.eARBSegment)
                    {
                        Int32 samplesCountReceived = oSegment.DataSamplesCount;
                        if (_nActualSample + samplesCountReceived > CanvasSize)
                            throw new Exception("Could not add more points, Canvas size reached");
                        // The tail from StartIndex is shifted right by the segment's length to
                        // open a gap, which the segment then fills through the window.
                        int length = _nActualSample - oSegment.StartIndex;
                        Array.Copy(_data, oSegment.StartIndex, _data, oSegment.StartIndex + samplesCountReceived, length);

                        SubArray<float> pArray = new SubArray<float>(_data, oSegment.StartIndex, samplesCountReceived);
                        oSegment.GenerateData(pArray);
                        _nActualSample += samplesCountReceived;
                    }
                    else
                    {
                        float[] sData = oSegment.GenerateData();
                        if (sData != null)
                        {
                            Int32 samplesCountReceived = sData.Length;
                            if (_nActualSample + samplesCountReceived > CanvasSize)
                                throw new Exception("Could not add more points, Canvas size reached");
                            int length = _nActualSample - oSegment.StartIndex;
                            Array.Copy(_data, oSegment.StartIndex, _data, oSegment.StartIndex + samplesCountReceived, length);

                            Array.Copy(sData, 0, _data, oSegment.StartIndex, samplesCountReceived);
                            _nActualSample += samplesCountReceived;
                        }
                    }
                }
            }
        }

        /// <summary>Remove a segment range</summary>
        public void RemoveDataPoint(Int32 StartIndex, Int32 nLastIndex)
        {
            lock (this)
            {
                // Both ends are inclusive. With 10 samples, removing 2..4 deletes three entries,
                // moves entries 5..9 to 2..6 and leaves a count of 7.
                Int32 nCountToDelete = nLastIndex + 1 - StartIndex;
                int length = _nActualSample - (nLastIndex + 1);
                Array.Copy(_data, nLastIndex + 1, _data, StartIndex, length);
                _nActualSample -= nCountToDelete;

                if (_nActualSample < 0)
                    _nActualSample = 0;
            }
        }
        
        /// <summary>scale values if they exceed the max voltage</summary>
        public void ScaleData(Single maxVoltage)
        {
            // GetMinMaxValue fills dInverseMin and dPostMax with the lowest and highest valid
            // samples.
            Single dPostMax = 0;
            Single dInverseMin = 0;
            GetMinMaxValue(ref dInverseMin, ref dPostMax);
            Single dRatioPositive = 0;
            Single dRatioNegative = 0;
            if(dPostMax > 0 && dPostMax > maxVoltage)
                dRatioPositive = dPostMax / maxVoltage;

            if(dInverseMin < 0 && dInverseMin < -maxVoltage)
                 dRatioNegative = Math.Abs(dInverseMin / maxVoltage);

            // The larger overshoot ratio wins, so both extremes end inside ±maxVoltage and the
            // shape is kept. Example: max 10, min -4 and maxVoltage 5 give a ratio of 2, turning
            // 10 into 5 and -4 into -2. A ratio of 0 means no sample exceeds the limit.
            Single f_ratio = Math.Max(dRatioPositive, dRatioNegative);
            if (f_ratio == 0)
                return;

            int datalength = _data.Length;

            for (int i = 0; i < datalength; i++)
            {
                _data[i] = _data[i] / f_ratio;
            }
        }
        
        /// <summary>Make sue the Min and Max for the boundaries</summary>
        public void GetMinMaxCorrected(Int32 nStartIndex, Int32 nLastIndex, Double dMinLimit, Double dMaxLimit)
        {
            // -1 for either index means there is no range. Otherwise each valid sample from
            // nStartIndex through nLastIndex is clamped into [dMinLimit, dMaxLimit].
            if ((nStartIndex == -1) || (nLastIndex == -1))
                return;
            lock (this)
            {
                for (Int32 i = nStartIndex; ((i <= nLastIndex) && (i < _nActualSample)); i++)
                {
                    Single sData = _data[i];
                    if (sData < dMinLimit)
                    {
                        sData = (Single)dMinLimit;
                    }
                    else if (sData > dMaxLimit)
                    {
                        sData = (Single)dMaxLimit;
                    }
                    _data[i] = sData;
                }
            }
        }

        /// <summary>
        /// The first sample is read before any bounds check, and the range includes nLastIndex.
        /// </summary>
        public double GetAmplitudeRange(Int32 nStartIndex, Int32 nLastIndex)
        {
            lock (this)
            {
                double dMax = _data[nStartIndex];
                double dMin = _data[nStartIndex];

                // Computes the peak-to-peak span: samples 1, -2 and 3 give 5.
                for (Int32 i = nStartIndex + 1; ((i <= nLastIndex) && (i < _nActualSample)); i++)
                {
                    Single data = _data[i];
                    if (data< dMin)
                    {
                        dMin = data;
                    }
                    else if (data > dMax)
                    {
                        dMax = data;
                    }
                }

                return Math.Abs(dMax - dMin);
            }
        }
    }
}
