using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// Shared data buffer into which segments write their samples.
    /// </summary>
    public interface IWaveformCanvas
    {
        #region public members

        int CanvasSize
        {
            get;
        }

        int TotalDataPoints
        {
            get;
            set;
        }

        //Get() functions.--------------------
        //Get the data at a particular offset of it
        //arguments: index of the data which is needed
        //returns: the value of the data at the index given in it
        float GetDataPointAt(int nPointIndex);

        SubArray<float> GetCanvasBuffer
        {
            get;
        }

        SubArray<float> GetDataPoints
        {
            get;
        }

        /// <summary>
        /// Returns a slice of the buffer for the given index range.
        /// </summary>
        SubArray<float> GetDataRange(int iStartIndex, int iEndIndex);

        float[] GetDataRangeArray(int nStart, int nLast);

        //Add() functions.----------------------
        void AddDataPoint(float dDataPoint);
        /// <summary>
        /// Segment-based add and insert let the canvas place a segment's data.
        /// </summary>
        void AddDataPoints(ISegment oSegment);

        //Insert function.--------------------------
        void InsertDataPoint(int index, float dDataPoint);
        void InsertDataPoint(ISegment oSegment);

        //Delete function.---------------------------
        void RemoveDataPoint(int StartIndex, int nLastIndex);

        //Update function.------------------------------
        void UpdateDataPoint(int nIndex, byte[] dDataPoint, int ByteCount);

        //ScalarData function.------------------------------
        void ScaleData(float maxVoltage);

        //GetMinMaxValue function. Get's the Min and max of the given range-------
        void GetMinMaxValue(ref float Min, ref float Max);

        //decimated data calculation
        bool GetDecimatedData(ref DecimatedDataRequest oDecimatedDataRequest);

        //Min & Max Correct data calculation
        void GetMinMaxCorrected(int nStartIndex, int nLastIndex, double dMinLimit, double dMaxLimit);

        double GetAmplitudeRange(int nStartIndex, int nLastIndex);

        void Clean();

        /// <summary>
        /// Disposes the underlying buffer
        /// </summary>
        void DisposeCanvas();

        /// <summary>
        /// Recreates the underlying buffer
        /// </summary>
        void ReCreateCanvas();
       
        #endregion
    }
}
