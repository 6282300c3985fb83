/*
 * Extends ISegment for sweep segments with start and end frequencies, a linear or exponential
 * chirp type, and a sampling rate.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface ISweepSegment : ISegment
    {
        double StartFrequency { get; set; }

        double EndFrequency { get; set; }

        enumChirpType SweepType
        {
            get;
            set;
        }

        double SamplingRate
        {
            get;
            set;
        }
    }
}
