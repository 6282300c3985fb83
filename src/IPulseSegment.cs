/*
 * Extends ISegment for pulse segments with width, rise and fall amounts, their transition shapes,
 * and a settable sampling rate.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface IPulseSegment : ISegment
    {
        double PulseWidth { get; set; }

        double RiseSamples { get; set; }

        double FallSamples { get; set; }

        enumTransitionType RiseTransitionType { get; set; }

        enumTransitionType FallTransitionType { get; set; }

        double SamplingRate { get; set; }
    }
}
