/*
 * Converts a segment level between a high/low pair and an amplitude/offset pair, and computes
 * offset and amplitude limits against a voltage rail. Each method first sorts the wave type. DC
 * has no amplitude. Symmetric types such as sine are centred on the offset, with the amplitude as
 * the peak-to-peak span. The other types sit on the offset, with the amplitude added above it.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public static class EnumExtension
    {
        private const double SINC_LOW = 0.21713315;

        /// <summary>
        /// Turns a peak-to-peak amplitude into the swing above the centre for symmetric types, so
        /// 4.0 becomes 2.0; other types pass through unchanged.
        /// </summary>
        internal static double AmpCorrection(this enumWaveType eType, double amplitude) //Added to support symetric higher and lower amplitude
        {
            double dAmplitude = 0.0;

            if (eType.IsSymmetric() == true)
            {
                if (amplitude != 0)
                    dAmplitude = amplitude / 2.0;
                else
                    dAmplitude = 0.0;
            }
            else
                dAmplitude = amplitude;

            return dAmplitude;
        }

        /// <summary>
        /// Wave types missing from both case lists, eARBSegment among them, reach the default
        /// branch. It asserts in debug builds and returns false, so those types are handled as
        /// baseline types.
        /// </summary>
        private static bool IsSymmetric(this enumWaveType eType)
        {
            bool SymmetryWFType = false;
            switch (eType)
            {
                case enumWaveType.eDCSegment:
                case enumWaveType.eSineSegment:
                case enumWaveType.eTriangleSegment:
                case enumWaveType.eRampSegment:
                case enumWaveType.eSquareSegment:
                case enumWaveType.eNoiseSegment:
                case enumWaveType.eDampedSegment:
                case enumWaveType.eDisSineSegment:
                case enumWaveType.eSincSegment:
                case enumWaveType.eSweepSegment:
                case enumWaveType.eMultiToneSegment:
                case enumWaveType.eSerialDataSegment:
                    SymmetryWFType = true;
                    break;

                case enumWaveType.ePulseSegment:
                case enumWaveType.eExpRiseSegment:
                case enumWaveType.eExpFallSegment:
                case enumWaveType.eLogSegment:
                case enumWaveType.eSurgeSegment:
                case enumWaveType.eHaverSineSegment:
                case enumWaveType.eGaussianSegment:
                case enumWaveType.eLorentzSegment:
                case enumWaveType.eStairStepSegment:
                case enumWaveType.eHalfSineSegment:
                case enumWaveType.eTrapezoidalSegment:
                case enumWaveType.eLineSegment:
                    SymmetryWFType = false;
                    break;

                default:
                    System.Diagnostics.Debug.Assert(false, "Please add handler for this WFType");
                    break;
            }

            return SymmetryWFType;
        }

        /// <summary>
        /// Symmetric types take the span as amplitude and the midpoint as offset: High 3 and Low -1
        /// give amplitude 4 and offset 1. Other types use the low level as the offset, and DC keeps
        /// only the low level.
        /// </summary>
        public static void GetAmplitudeOffset(this enumWaveType eType, double High, double Low, out double Amplitude, out double Offset)
        {
            if (eType == enumWaveType.eDCSegment)
            {
                Amplitude = 0.0;
                Offset = Low;
            }
            else if (eType.IsSymmetric() == true)
            {
                Amplitude = High - Low;
                Offset = (High + Low) / 2.0;
            }
            else
            {
                Amplitude = (High - Low);
                Offset = Low;
            }
        }

        /// <summary>
        /// Inverse of GetAmplitudeOffset: amplitude 4 and offset 1 on a symmetric type give back
        /// High 3 and Low -1. eARBSegment is tested before IsSymmetric, so it takes the baseline
        /// formula without reaching the assert.
        /// </summary>
        public static void GetHighLow(this enumWaveType eType, out double High, out double Low, double Amplitude, double Offset)
        {
            if (eType == enumWaveType.eDCSegment)
            {
                High = Offset;
                Low = Offset;
            }
            else if (eType == enumWaveType.eARBSegment)
            {
                High = Amplitude + Offset;
                Low = Offset;
            }
            else if (eType.IsSymmetric() == true)
            {
                High = (Amplitude + 2.0 * Offset) / (2);
                Low = (2.0 * Offset - Amplitude) / (2);
            }
            else
            {
                High = Amplitude + Offset;
                Low = Offset;
            }
        }

        public static void GetHighLow(this ISegment oseg, out double High, out double Low)
        {
            GetHighLow(oseg.WaveType, out High, out Low, oseg.Amplitude, oseg.Offset);
        }

        /// <summary>
        /// Gives the highest offset whose high level lands exactly on MaxVoltage. With MaxVoltage 5
        /// and amplitude 4, a symmetric type gets 3 and a baseline type gets 1.
        /// </summary>
        public static void GetMaxPossibleOffset(this enumWaveType eType, double Amplitude, out double Offset, double MaxVoltage)
        {
            if (eType == enumWaveType.eDCSegment)
            {
                Offset = MaxVoltage;
            }
            else if (eType.IsSymmetric() == true)
            {
                Offset = MaxVoltage - Amplitude / 2.0;
            }
            else
            {
                Offset = MaxVoltage - Amplitude;
            }
        }

        /// <summary>
        /// Gives the lowest offset whose low level still equals MinVoltage. Baseline types have
        /// their low level at the offset, so for them the result is MinVoltage itself.
        /// </summary>
        public static void GetMinPossibleOffset(this enumWaveType eType, double Amplitude, out double Offset, double MinVoltage)
        {
            if (eType == enumWaveType.eDCSegment)
            {
                Offset = MinVoltage;
            }
            else if (eType.IsSymmetric() == true)
            {
                Offset = MinVoltage + Amplitude / 2.0;
            }
            else
            {
                Offset = MinVoltage;
            }
        }

        public static void GetMaxPossibleAmplitude(this enumWaveType eType, out double Amplitude, double Offset, double MaxVoltage)
        {
            if (eType == enumWaveType.eDCSegment)
            {
                Amplitude = 0.0;
            }
            else if (eType.IsSymmetric() == true)
            {
                // Using the offset's magnitude keeps both High and Low within ±MaxVoltage. For
                // example, MaxVoltage 5 and offset -1 give 8, which spans -5 to 3.
                Amplitude = 2.0 * (MaxVoltage - System.Math.Abs(Offset));
            }
            else
            {
                Amplitude = (MaxVoltage - Offset);
            }
        }
    }
}
