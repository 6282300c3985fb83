/*
 * Extends ISegment with rise damping, fall damping and a surge-point percent.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface ISurgeSegment : ISegment
    {
        double RiseDamp { get; set; }
        double FallDamp { get; set; }
        double SurgeFactor { get; set; } 
    }
}
