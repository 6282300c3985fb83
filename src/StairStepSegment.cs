/*
 * Generates a rising staircase by comparing each sample's unwrapped cycle position, from Cycles,
 * DataSamplesCount and the phase, with a moving threshold. Each time the position passes the
 * threshold, the level climbs one step of amplitude divided by StepCount, wrapping back to the
 * first step after StepCount steps. The threshold advances by 1/StepCount per step and is never
 * reset, so it tracks the position across cycles. StepCount travels through SerializeSegmentInfo
 * and the SegmentStruct constructor.
 */
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    #region StairStepSegment

    ////////////////////////////////////////////////////////////////////////////////////
    // Name   : StairStepSegment                                                     //
    // Remarks: Derived from "BaseSegment" class to create a Stair Step Segment.     //
    ///////////////////////////////////////////////////////////////////////////////////

    public class StairStepSegment : BaseSegment, IStairStepSegment, ISegment
    {
        #region private

        ///////////////////////////////////////////////////////////
        // Class will hold the StepCount of the StairStep waveform //
        ///////////////////////////////////////////////////////////
        private int _iStepCount;

        #endregion private

        #region ctors

        ////////////////////////////////////////////
        // Parameterized ctor of Stair Step Segment //
        ////////////////////////////////////////////
        public StairStepSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, int iStepCount, double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;
            _dblCycles = dblCycles;
            _dblAmplitude = dblAmplitude;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            _iStepCount = iStepCount;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
        }

        /////////////////////////////////////////////////////////
        // Parameterized ctor of Stair Step Segment From SegmentStruct //
        /////////////////////////////////////////////////////////
        public StairStepSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            _iStepCount = oSegmentStruct.StepCount;
        }

        #endregion ctors

        #region protected

        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (short)enumWaveType.eStairStepSegment;
            oSegmentStruct.StepCount = _iStepCount;
        }

        #endregion protected

        #region public interface

        public override void GenerateData(SubArray<float> lData)
        {
            long iStepperValue;
            // One-based index of the current step; it runs from 1 to StepCount and then wraps back
            // to 1.
            long iCount = 1;
            float dataPointValue = 0;

            double dblFrequency;
            double dblPhase = _dblPhase;
            double dblScaledValue, dblScaledOffset;
            double dblScaledValueIncrementor = 1;
            double nextSegmentOff;

            double dblAmplitude;
            dblAmplitude = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);

            // Gives the height of one step, e.g. amplitude 1 over 4 steps gives 0.25. With
            // StepCount 0 this is infinite or NaN, so samples end at a cut-off limit or at 0 after
            // the NaN check below.
            dblScaledValue = dblAmplitude / _iStepCount;
            dblFrequency = _dblCycles / _iDataSamplesCount;

            if (_dblPhase < 0)
                dblPhase = 360.0 + _dblPhase;

            dblPhase /= 360.0;

            // For a StepCount of zero or less, the threshold advances by a whole cycle instead.
            if (_iStepCount > 0)
                dblScaledValueIncrementor = 1.0 / _iStepCount;

            // The first level is one step above the offset, not the offset itself.
            dblScaledOffset = dblScaledValue;
            nextSegmentOff = dblScaledValueIncrementor;

            for (iStepperValue = 0; iStepperValue < _iDataSamplesCount; iStepperValue++)
            {
                // Unlike the sine, this position is not wrapped, because the threshold it is
                // compared with keeps growing across cycles.
                dataPointValue = (float)(dblFrequency * iStepperValue + dblPhase);

                // The comparison is strict, and the level moves at most one step per sample. Trace
                // with 4 steps and 1 cycle over 8 samples at amplitude 1: the levels are 0.25,
                // 0.25, 0.25, 0.5, 0.5, 0.75, 0.75, 1.0. A large phase makes the level climb one
                // step per sample until it catches up.
                if (dataPointValue > nextSegmentOff)
                {
                    // After the top step the level returns to the first step, not to zero.
                    if (iCount == _iStepCount)
                        iCount = 1;
                    else
                        iCount++;

                    dblScaledOffset = dblScaledValue * iCount;
                    nextSegmentOff = dblScaledValueIncrementor + nextSegmentOff;
                }

                // The output depends only on the current step level and the offset, not on the
                // position inside the step.
                dataPointValue = (float)(dblScaledOffset + _dblOffset);
                // Catches the NaN from a zero amplitude over zero steps before clipping.
                dataPointValue = float.IsNaN(dataPointValue) ? 0 : dataPointValue;

                if (dataPointValue > MaxCutOff)
                    dataPointValue = (float)MaxCutOff;
                if (dataPointValue < MinCutOff)
                    dataPointValue = (float)MinCutOff;

                lData[iStepperValue] = dataPointValue;
            }
        }

        ///////////////////////////////////////////////////////////
        // Property for getting the WaveType of StairStep //
        ///////////////////////////////////////////////////////////
        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eStairStepSegment;
            }
        }

        //////////////////////////////////////////////////////////////
        // Property for getting the clone of the StairStep Segment //
        //////////////////////////////////////////////////////////////
        public ISegment Clone
        {
            get
            {
                ISegment oSegment = new StairStepSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, StepCount, MinCutOff, MaxCutOff);

                return oSegment;
            }
        }

        ////////////////////////////////////////////////////////////////////
        // Property for getting/setting the StepCount of StairStep //
        /////////////////////////////////////////////////////////////////
        public int StepCount
        {
            get
            {
                return _iStepCount;
            }
            set
            {
                // Not range-checked here; the event fires only when the count actually changes.
                if (_iStepCount != value)
                {
                    _iStepCount = value;
                    RaiseModificationEvent(this, enumSegmentAttribModified.eStepCount);
                }
            }
        }

        #endregion
    }

    #endregion
}
