/*
 * Extends ISegment with a settable half width for Lorentz segments.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface ILorentzSegment : ISegment
    {
        double HalfWidth { get; set; }
    }
}
