/*
 * Extends ISegment with a settable number of steps for staircase segments.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface IStairStepSegment : ISegment
    {
        int StepCount { get; set; }
    }
}
