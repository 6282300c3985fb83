/*
 * Common contract for every waveform segment, covering shared shape parameters and cut-off limits,
 * a fixed wave type, and a change event. It also has members that generate, reduce, serialize and
 * write the segment's samples. StartIndex, EndIndex and Canvas relate the segment to an
 * IWaveformCanvas buffer.
 */
using System.IO;
using System.Xml;
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    public interface ISegment
    {
        #region public interface

        int DataSamplesCount
        {
            get;set;
        }

        double Phase
        {
            get;set;
        }

        double Cycles
        {
            get;set;
        }

        double Offset
        {
            get;set;
        }

        double Amplitude
        {
            get;set;
        }

        double MinCutOff
        {
            get;set;
        }

        double MaxCutOff
        {
            get;set;
        }

        enumWaveType WaveType
        {
            get;
        }

        /// <summary>
        /// Shown setters report changes through RaiseModificationEvent with an
        /// enumSegmentAttribModified value, and only when the new value differs from the old one.
        /// </summary>
        event SegmentModified OnModification;

        //Clone
        ISegment Clone
        {
            get;
        }

        int StartIndex
        {
            get;
            set;
        }

        int EndIndex
        {
            get;
            set;
        }

        IWaveformCanvas Canvas
        {
            get;
            set;
        }

        /// <summary>
        /// Validates the min max limits for segment.
        /// </summary>
        void ValidateMinMaxLimits();

        void SetData(float[] data);
        float[] GenerateData();
        /// <summary>
        /// Shown implementations write into this view by index and clip each value to MinCutOff and
        /// MaxCutOff. The sine, square, staircase and triangle segments write DataSamplesCount
        /// entries without a bounds check.
        /// </summary>
        void GenerateData(SubArray<float> data);
        float[] GenerateDataDecimatedData(int Count);
        void ReleaseSegmentMemory();
        SegmentStruct ToSegmentStruct();

        SegmentDataStream GetSegmentDataStream();

        void WriteData(XmlTextWriter oWriter);
        void WriteBINData(BinaryWriter oWriter);

        float[] GetReduceData(decimal ReductionFactor);
        #endregion public interface
    }
}
