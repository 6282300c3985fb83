/*
 * Shared integer limit constants available to the whole waveform library.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public static class Constants
    {
        public const int LONG_MAX = 2147483647;
        public const int RAND_MAX = 32767;
    }
}
