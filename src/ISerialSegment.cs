namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// Interface for Serial Data segment
    /// </summary>
    public interface ISerialSegment : ISegment
    {
        
        /// <summary>
        /// gets or sets the UserData pattern.
        /// </summary>
        string UserData
        {
            get;
            set;
        }
    }
}
