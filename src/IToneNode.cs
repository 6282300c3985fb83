/*
 * Describes one tone of a multi-tone segment: its number, frequency and phase, and whether it is
 * switched on.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface IToneNode
    {
        int ToneNumber
        {
            get;
            set;
        }

        double CenterFreq
        {
            get;
            set;
        }

        double Phase
        {
            get;
            set;
        }

        bool ToneOnOff
        {
            get;
            set;
        }
    }
}
