/*
 * Holds one tone's number, centre frequency, phase and on/off state.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// The members are explicit interface implementations, reachable only through IToneNode.
    /// Converting this struct to the interface boxes a copy, so setters change the box rather than
    /// the original.
    /// </summary>
    public struct ToneNode : IToneNode
    {
        int _toneNumber;
        double _centerFreq;
        double _phase;
        bool _toneOnOff;

        int IToneNode.ToneNumber
        {
            get
            {
                return _toneNumber;
            }
            set
            {
                _toneNumber = value;
            }
        }

        double IToneNode.CenterFreq 
        {
            get
            {
                return _centerFreq;
            }
            set
            {
                _centerFreq = value;
            }
        }

        double IToneNode.Phase
        {
            get
            {
                return _phase;
            }
            set
            {
                _phase = value;
            }
        }

        bool IToneNode.ToneOnOff
        {
            get
            {
                return _toneOnOff;
            }
            set
            {
                _toneOnOff = value;
            }
        }
    }
}
