/*
 * Flat value record holding every parameter any segment type may need, so a segment can be written
 * out and rebuilt. Each type's SerializeSegmentInfo fills its own group of fields, and its
 * SegmentStruct constructor reads the same group back. Enum-typed settings are stored as short,
 * and SquareSegment stores DutyCycle as a fraction rather than a percent.
 */
using System.Collections.Generic;

namespace Keysight.Wfe.WaveformLibrary
{
    public struct SegmentStruct
    {
        ///////////////////////////////////////////////////////
        // Common Members to All Wavefroms //
        ///////////////////////////////////////////////////////
        public int StartIndex;
        public int EndIndex;
        /// <summary>
        /// This is the sample count of the whole segment; the surge and trapezoid generators divide
        /// it by Cycles to get the samples in one cycle.
        /// </summary>
        public int DataSamplesCount;
        public double Phase;
        public double Cycles;
        public double Offset;
        public double Amplitude;
        public double MinAmplitude;
        public double MaxAmplitude;
        /// <summary>
        /// Holds the (short)enumWaveType written by SerializeSegmentInfo, e.g. eSineSegment is 1
        /// because it is the second member.
        /// </summary>
        public short WaveformType;
     
        /////////////////////////////////////////////////////////
        // Sweep Member //
        /////////////////////////////////////////////////////////
        public double StartFrequency;
        public double EndFrequency;
        public short SweepType;
        public double SamplingRate;

        ////////////////////////////////////////////////////////
        // DampedOscillation Member //
        ///////////////////////////////////////////////////////
        public double DecayConstant;
        public double ZeroCrossing;
        
        ///////////////////////////////////////////////////////
        // DisSine Member//
        /////////////////////////////////////////////////////
        public double CrestFactor;
        
        ////////////////////////////////////////////////////////
        // Exponential Member //
        ///////////////////////////////////////////////////////
        public double DampFactor;
        
        ////////////////////////////////////////////////////////
        // Gaussian Member //
        ///////////////////////////////////////////////////////
        public double FullWidth;
        public double HalfWidth;
        
        /////////////////////////////////////////////////////////
        // Multi-Tone //
        /////////////////////////////////////////////////////////
        public double ToneSpacing;
        public double CenterFrequency;
        public int NoofTones;
        public double TonePhase;
        public short TonePhaseType;
        /// <summary>
        /// This is a reference field, so copying the struct shares one tone list rather than
        /// duplicating it.
        /// </summary>
        public IList<IToneNode> Tnode;

        ///////////////////////////////////////////////////////////
        // Pulse Member //
        //////////////////////////////////////////////////////////
        public double PulseWidth;
        /// <summary>
        /// Shared with TrapezoidalSegment, which stores its rise and fall percentages in
        /// RiseSamples and FallSamples.
        /// </summary>
        public double RiseSamples;
        public double FallSamples;
        public short RiseTransitionType;
        public short FallTransitionType;

        ///////////////////////////////////////////////////////////
        // Ramp Member //
        //////////////////////////////////////////////////////////
        public double Symmetry;

        ///////////////////////////////////////////////////////////
        // Square Segment Member //
        //////////////////////////////////////////////////////////
        public double DutyCycle;                                                           

        ///////////////////////////////////////////////////////////
        // StairStep Segment Member //
        //////////////////////////////////////////////////////////
        public int StepCount;
        
        ///////////////////////////////////////////////////////////
        // Surge Segment Member //
        //////////////////////////////////////////////////////////
        public double RiseDamp;
        public double FallDamp;
        /// <summary>
        /// Holds the surge settings as SurgeSegment keeps them; SurgeFactor is the surge point as a
        /// percent of one cycle.
        /// </summary>
        public double SurgeFactor;

        ///////////////////////////////////////////////////////////
        // Trapezoidal Member //
        //////////////////////////////////////////////////////////
        public double DelaySamples;
        /// <summary>
        /// Trapezoidal hold and delay, like rise and fall, are percentages of one cycle's samples,
        /// not sample counts. If the four values sum to more than 100, they are replaced at
        /// generation.
        /// </summary>
        public double HoldSamples;

        /// <summary>
        /// Pattern text carried for serial data segments, matching ISerialSegment.UserData.
        /// </summary>
        public string UserData;

    };
}
