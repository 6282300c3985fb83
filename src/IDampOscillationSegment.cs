/*
 * Extends ISegment with a settable decay constant and zero crossing.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface IDampOscillationSegment : ISegment
    {
        double DecayConstant { get; set; }
        double ZeroCrossing { get; set; }
    }
}
