/*
 * Extends ISegment with rise, fall, hold and delay amounts, which TrapezoidalSegment treats as
 * cycle percentages.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface ITrapezoidalSegment : ISegment
    {
        double RiseSamples { get; set; }
        double FallSamples { get; set; }
        double HoldSamples { get; set; }
        double DelaySamples { get; set; }
    }
}
