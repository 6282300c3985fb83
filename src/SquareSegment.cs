/*
 * Generates a square segment by computing each sample's cycle position from Cycles,
 * DataSamplesCount and the phase, as the sine segment does. That position is compared with the
 * duty-cycle fraction to pick +1 or -1, which is scaled by the corrected amplitude, shifted by the
 * offset and clipped. The duty cycle is held as a fraction: the value constructor divides a
 * percent by 100. The DutyCycle property, SerializeSegmentInfo and the SegmentStruct constructor
 * pass the fraction through unchanged, so Clone multiplies it back to a percent for the
 * constructor.
 */
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    #region SquareSegment

    ////////////////////////////////////////////////////////////////////////////
    // Name   : SquareSegment                                                  //
    // Remarks: Derived from "BaseSegment" class to create a Square Segment.  //
    ////////////////////////////////////////////////////////////////////////////

    public class SquareSegment : BaseSegment, ISquareSegment, ISegment
    {
        #region private

        ///////////////////////////////////////////////////////////
        // Class will hold the dutycycle of the square waveform //
        ///////////////////////////////////////////////////////////
        private double _dblDutyCycle;

        #endregion private

        #region ctors

        ///////////////////////////////////////////
        // Parameterized ctor of Square Segment //
        //////////////////////////////////////////
        public SquareSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblDutyCycle, double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;
            _dblCycles = dblCycles;
            _dblAmplitude = dblAmplitude;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            // Takes a percent and stores a fraction, e.g. 25 becomes 0.25.
            _dblDutyCycle = dblDutyCycle / 100;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
        }

        ////////////////////////////////////////////////////////
        // Parameterized ctor of Square Segment from SegmentStruct //
        ////////////////////////////////////////////////////////
        public SquareSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            // Read as a fraction without dividing, matching what SerializeSegmentInfo writes.
            _dblDutyCycle = oSegmentStruct.DutyCycle;
        }

        #endregion ctors

        #region protected

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (short)enumWaveType.eSquareSegment;
            oSegmentStruct.DutyCycle = _dblDutyCycle;
        }

        #endregion protected

        #region public interface

        public override void GenerateData(SubArray<float> lData)
        {
            float dataPointValue;

            double dblFrequency;
            // Gives cycles per sample, e.g. 3 cycles over 300 samples gives 0.01.
            dblFrequency = _dblCycles / _iDataSamplesCount;

            double dblPhase = _dblPhase;

            // A negative phase gains one turn, e.g. -180 becomes 180, which the division below
            // turns into 0.5.
            if (_dblPhase < 0)
                dblPhase = 360.0 + _dblPhase;

            dblPhase /= 360.0;
            double dblAmplitude;

            dblAmplitude = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);

            for (long i = 0; i < _iDataSamplesCount; i++)
            {
                dataPointValue = (float)(dblFrequency * i + dblPhase);
                // Truncation toward zero leaves the fraction in [0, 1) for non-negative positions.
                // A position that is still negative keeps a negative fraction, which counts as the
                // high level below.
                dataPointValue -= (long)dataPointValue;

                // With duty 0.25, positions below 0.25 give +1 and the rest give -1; duty 0 gives
                // all -1 and duty 1 or more gives all +1.
                dataPointValue = dataPointValue < _dblDutyCycle ? 1 : -1;
                dataPointValue = (float)(dataPointValue * dblAmplitude + _dblOffset);

                if (dataPointValue > MaxCutOff)
                    dataPointValue = (float)MaxCutOff;
                if (dataPointValue < MinCutOff)
                    dataPointValue = (float)MinCutOff;

                lData[i] = dataPointValue;
            }
        }

        /////////////////////////////////////////////////
        // Property for getting the WaveType of Square //
        ////////////////////////////////////////////////
        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eSquareSegment;
            }
        }

        /////////////////////////////////////////////////////////
        // Property for getting the clone of the Square Segment //
        ////////////////////////////////////////////////////////
        public ISegment Clone
        {
            get
            {
                // DutyCycle is a fraction and the constructor divides by 100, so it is scaled back
                // to a percent here.
                ISegment oSegment = new SquareSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, (DutyCycle * 100), MinCutOff, MaxCutOff);

                return oSegment;
            }
        }

        ///////////////////////////////////////////////////////////
        // Property for getting/setting the DutyCycle of Square //
        //////////////////////////////////////////////////////////
        public double DutyCycle
        {
            get
            {
                return _dblDutyCycle;
            }
            set
            {
                // Expects a fraction, unlike the constructor, and is not range-checked; the event
                // fires only on a real change.
                if (_dblDutyCycle != value)
                {
                    _dblDutyCycle = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eDutyCycle);
                }
            }
        }

        #endregion public interface
    }

    #endregion
}
