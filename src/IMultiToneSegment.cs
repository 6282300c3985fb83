/*
 * Extends ISegment for multi-tone segments with center frequency, tone count, spacing, phase and
 * phase mode, a per-tone node list, and a read-only sampling rate.
 */
using System.Collections.Generic;

namespace Keysight.Wfe.WaveformLibrary
{
    public interface IMultiToneSegment : ISegment
    {
        double CenterFrequency { get; set; }

        int NoofTones { get; set; }

        double ToneSpacing { get; set; }

        double TonePhase { get; set; }

        enumTonePhaseType TonePhaseType { get; set; }

        IList<IToneNode> Tnode { get; set; }

        double SamplingRate { get; }
    }
}
