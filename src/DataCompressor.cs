/*
 * Reduces a float trace to about a requested number of points by cutting an index range into
 * buckets and keeping each bucket's minimum and maximum in the order they occur. The int overload
 * copies the range untouched when it already fits; otherwise it turns maxPoint into a ratio for
 * the decimal overload. The decimal overload sizes buckets with GetOptimalBucketSize and passes
 * the sizes to ReduceTracePointRange, which gathers two points per bucket from
 * GetReduceDataFromBucket so that peaks and dips survive.
 */
using System.Collections.Generic;
using System.Linq;

namespace Keysight.Wfe.WaveformLibrary
{
    public class DataCompressor
    {
        public DataCompressor()
        {

        }

        /// <summary>
        /// nLast is exclusive, so the range holds nLast - nStart points, and copying stops early at
        /// data.Count. Example: nStart 0, nLast 5000 and maxPoint 1000 pass a ratio of 0.2 to the
        /// decimal overload.
        /// </summary>
        public IList<float> Compress(IList<float> data, int nStart, int nLast, int maxPoint)
        {
            var totalpoints = nLast - nStart;

            if (totalpoints == 0)
                return new List<float>();

            IList<float> compressedData;

            if(totalpoints <= maxPoint)
            {
                compressedData = new List<float>();
                
                for (int i = nStart; i < data.Count && i < nLast; i++)
                {
                    compressedData.Add(data[i]);
                }
                return compressedData;
            }

            decimal compressRatio =  (decimal)maxPoint / totalpoints;
            compressedData = Compress(data, nStart, nLast, compressRatio);
            
            return compressedData;
        }

        public IList<float> Compress(IList<float> data, int nStart, int nLast, decimal compressRatio)
        {
            var totalpoints = nLast - nStart;

            if (nStart > 0)
                totalpoints = totalpoints + 1;
            if (totalpoints == 0)
                return new List<float>();

            if(compressRatio == 1)
            {
                var compressedData = new List<float>();

                for (int i = nStart; i < data.Count && i < nLast; i++)
                {
                    compressedData.Add(data[i]);
                }
                return compressedData;
            }
            int nBucketCount = 0;
            int lastbucketsize = 0;
            var Bucketsize =  GetOptimalBucketSize(totalpoints, compressRatio, out nBucketCount, out lastbucketsize);
            return ReduceTracePointRange(data,nStart, nLast, nBucketCount, Bucketsize, lastbucketsize);
        }

        /// <summary>
        /// Each bucket yields two points, so the bucket count is half the targeted total, with a
        /// floor of one, and lastbucketsize is the remainder. Example: 1005 points at ratio 0.1
        /// target 100 points, which gives 50 buckets of 20 with 5 points left over.
        /// </summary>
        public int GetOptimalBucketSize(int nTotalPoint, decimal compressRatio, out int nBucketCount, out int lastbucketsize)
        {
            int TargetedPoints = (int)(nTotalPoint * compressRatio);
            nBucketCount = TargetedPoints / 2;
            if (nBucketCount == 0)
                nBucketCount = 1;

            int maxPts = nTotalPoint / nBucketCount;
            int Bucketsize = maxPts;
            if (Bucketsize == 0)
                Bucketsize = 1;
            lastbucketsize = nTotalPoint - (Bucketsize * nBucketCount);
            return Bucketsize;
        }

        protected List<float> ReduceTracePointRange(IList<float> data, int nStart, int nLast, int BucketCount, int nBucketSize, int lastBucketSize)
        {
            List<float> returnVal = new List<float>();

            int lastbucketsize = lastBucketSize;
            int Bucketsize = nBucketSize;
            // The step uses the size chosen in the body for this bucket. The first lastBucketSize
            // buckets take one extra point each, so in the 1005-point example five buckets of 21
            // and forty-five of 20 cover every point.
            for (int bucketIndex = nStart; bucketIndex < data.Count && bucketIndex < nLast; bucketIndex += Bucketsize)
            {
                if (lastbucketsize > 0)
                {
                    Bucketsize = nBucketSize + 1;
                    --lastbucketsize;
                }
                else
                {
                    Bucketsize = nBucketSize;
                }

                List<float> outputVal = GetReduceDataFromBucket(data, bucketIndex, bucketIndex + Bucketsize);

                returnVal.AddRange(outputVal);
            }
            return returnVal;
        }

        private List<float> GetReduceDataFromBucket(IList<float> PointBucket, int nStartIndex, int nLastIndex)
        {
            var returnData = new List<float>();

            if (PointBucket.Count() == 0)
                return returnData;
            
            float min = PointBucket[nStartIndex];
            float max = PointBucket[nStartIndex];
            var minindex = nStartIndex;
            var maxindex = nStartIndex;
            // A new minimum skips the maximum test. Because of >=, ties on the maximum move
            // maxindex to the later sample.
            for (int index = nStartIndex; index < PointBucket.Count() && index < nLastIndex; ++index)
            {
                if (PointBucket[index] < min)
                {
                    min = PointBucket[index];
                    minindex = index;
                    continue;
                }

                if (PointBucket[index] >= max)
                {
                    max = PointBucket[index];
                    maxindex = index;
                    continue;
                }
            }
            
            //Reducing the bucket size to two points only
            if (minindex < maxindex)
            {
                returnData.Add(min);
                returnData.Add(max);
            }
            else if (minindex > maxindex)
            {
                returnData.Add(max);
                returnData.Add(min);
            }
            else if (minindex == maxindex)
            {
                // The indexes match only when a single sample of the bucket lies inside the data.
                // That value is then written twice when the requested span is two or more, so the
                // bucket still yields two points.
                if (nLastIndex - nStartIndex >= 2)
                {
                    returnData.Add(max);
                    returnData.Add(max);
                }
                else
                {
                    returnData.Add(max);
                }
            }

            return returnData;
            
        }


    }
}
