/*
 * Extends ISegment with a settable damping factor for exponential segments.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface IExponentialSegment : ISegment
    {
        double DampFactor { get; set; }
    }
}
