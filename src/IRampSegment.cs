/*
 * Extends ISegment with a settable symmetry value for ramp segments.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface IRampSegment : ISegment
    {
        double Symmetry { get; set; }
    }
}
