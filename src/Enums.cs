/*
 * Enumerations that tag which segment attribute changed, which kind of segment a value is, and the
 * tone-phase, transition and sweep modes; wave types are cast to short when stored in
 * SegmentStruct.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// Segment property setters pass these values to RaiseModificationEvent only when a value
    /// actually changes, e.g. eDutyCycle from SquareSegment and eRiseDamp from SurgeSegment.
    /// </summary>
    public enum enumSegmentAttribModified
    {
        /// <summary>
        /// sampling rate changed
        /// </summary>
        eSamplingRate = 0,
        eFrequency,
        ePhase,
        /// <summary>
        /// Ncycles changed
        /// </summary>
        eCycles,
        eOffset,
        eDataPts,
        eAmplitude,
        
        eDampFactor,
        eDutyCycle,
        eRiseTransition,
        eFallTransition,
        ePulseWidth,
        eSlope,
        eSymmetry,
        eStepCount,
        eZeroCrossing,
        eStartFrequency,
        eEndFrequency,
        eTimeDuration,
        eChirpType,
        eToneSpacing,
        eLToneNode,
        eTonePhaseType,
        eCenterFreq,
        eTonePhase,
        eNoOftones,
        eTimeDelay,
        eHalfWidth,
        eTopWidth,
        eBaseWidth,
        eRiseDamp,
        eFallDamp,
        eSurgeFactor,
        ePattern,
        eOrder,
        eBits,
        eUserData,
        eDecayConstant,
        eRiseSampleCount,
        eFallSampleCount,
        eHoldSampleCount,
        eDelaySampleCount,
        eCrestFactor,
    }

   //For different waveform segment types
    public enum enumWaveType
    {
        /// <summary>
        /// Members take implicit values from 0 upward in this order, and SerializeSegmentInfo
        /// stores them as short, so inserting or reordering members changes what stored structs
        /// mean.
        /// </summary>
        eDCSegment,
        eSineSegment,
        eTriangleSegment,
        eRampSegment,
        eSquareSegment,
        ePulseSegment,
        eNoiseSegment,
        eExpRiseSegment,
        eExpFallSegment,
        eLogSegment,
        eDampedSegment,
        eDisSineSegment,
        eSincSegment,
        eSweepSegment,
        eSurgeSegment,
        eHaverSineSegment,
        eGaussianSegment,
        eLorentzSegment,
        eMultiToneSegment,
        eStairStepSegment,
        eHalfSineSegment,
        eTrapezoidalSegment,
        eSerialDataSegment,
        eARBSegment,
        eLineSegment,
        eNone
    }

   //For Multi-Tone 
    public enum enumTonePhaseType
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of zero matches no member.
        /// </summary>
        eFixed = 0x01,
        eRandom = 0x02
    };

   //For Pulse
    public enum enumTransitionType
    {
        eRamp = 0x01,
        eSine = 0x02,
    }
    
    ///For sweep
    public enum enumChirpType
    {
        eLinear = 0x01,
        eExponential = 0x02,
    }
}
