/*
 * Extends ISegment with a settable zero-crossing value for sinc segments.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface ISincSegment : ISegment
    {
        double ZeroCrossing { get; set; }
    }
}
