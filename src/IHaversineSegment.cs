namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// Haversine segment; it adds no settings of its own.
    /// </summary>
    public interface IHaversineSegment : ISegment
    {
    }
}
