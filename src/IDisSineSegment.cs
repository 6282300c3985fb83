/*
 * Extends ISegment with a settable CrestFactor for DisSine segments.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface IDisSineSegment : ISegment
    {
        double CrestFactor { get; set; }
    }
}
