using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// Represents a segment in the waveform which is built up of a sequence of such segments
    /// </summary>
    public class DCSegment : BaseSegment, ISegment
    {

        /// <summary>
        /// Phase and cycles are fixed for a DC segment; the Phase and Cycles setters ignore
        /// assignments, so these values always stand.
        /// </summary>
        private const double PHASE_OF_DC_WAVE = 0.0;
        private const double NUMBER_OF_CYCLES_IN_DC = 1;

        /// <summary>
        ///Constructor for the DCSegment to Initialize the DC Segment Class with given offset and sample count
        /// </summary>
        /// <param name="iDataSamplesCount">The Count of Sample in the given segment</param>
        /// <param name="dblOffset">The Offset of the DC signal</param>
        public DCSegment(int iDataSamplesCount, double dblOffset)
        {
            _dblPhase = PHASE_OF_DC_WAVE;
            _dblCycles = NUMBER_OF_CYCLES_IN_DC;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DCSegment"/> class.
        /// </summary>
        /// <param name="oSegmentStruct">The o segment struct.</param>
        public DCSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            //do nothing
        }

        /// <summary>
        /// Serializes the segment info.
        /// </summary>
        /// <param name="oSegmentStruct">The segment info.</param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            // Only the waveform type is written; offset, sample count and the other shared fields
            // are left to the base serializer.
            oSegmentStruct.WaveformType = (int)enumWaveType.eDCSegment;
        }

        /// <summary>
        /// Generate the Waveform Data of the given Segment
        /// </summary>
        /// <param name="lData">The SubArray into which data has to be added</param>
        public override void GenerateData(SubArray<float> lData)
        {
            // Every sample is the offset, so the output is flat; with a zero sample count nothing
            // is written.
            for (long i = 0; i < _iDataSamplesCount; i++)
            {
                lData[(int)i] = (float)_dblOffset;
            }
        }

        /// <summary>
        /// Represents Phase of the wave - returns the phase as constant
        /// </summary>
        public override double Phase
        {
            get
            {
                return _dblPhase;
            }
            set
            {
                // Not applicable
            }

        }

        /// <summary>
        /// Represents number of cycles of the wave - returns the cycles as 1
        /// </summary>
        public override double Cycles
        {
            get
            {
                return _dblCycles;
            }
            set
            {

            }
        }

        /// <summary>
        /// Represents Amplitude of the wave - returns the amplitude as 1
        /// </summary>
        public override double Amplitude
        {
            // Amplitude always reads as 1 and cannot be changed, so a clone or saved record
            // carries that value.
            get
            {
                return 1;
            }
            set
            {
                //Not Applicable
            }

        }

        /// <summary>
        /// Represents Minimum Cutoff of the waveform
        /// </summary>
        public override double MinCutOff
        {
            // Both cutoffs equal the offset, so clipping a DC sample always leaves it unchanged.
            get
            {
                return Offset;
            }
            set
            {
                //Not Applicable
            }
        }

        /// <summary>
        /// Represents Maximum Cutoff of the waveform
        /// </summary>
        public override double MaxCutOff
        {
            get
            {
                return Offset;
            }
            set
            {
                //Not Applicable
            }
        }

        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eDCSegment;
            }
        }

        public ISegment Clone
        {
            get
            {
                // Only sample count and offset are passed, because phase, cycles, amplitude and
                // cutoffs are fixed for this type.
                ISegment oSegment = new DCSegment(DataSamplesCount, Offset);
                return oSegment;
            }
        }
    }
}
