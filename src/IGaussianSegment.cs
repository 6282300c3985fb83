/*
 * Extends ISegment with a settable full width for Gaussian segments.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface IGaussianSegment : ISegment
    {
        double FullWidth { get; set; }
    }
}
