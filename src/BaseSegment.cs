/*
 * Provides the state and behaviour shared by waveform segments: shape parameters, cut-off limits,
 * an optional sample array and an optional canvas index range. Subclasses fill samples by
 * overriding GenerateData(SubArray<float>), which the array overload here allocates and calls.
 * ToSegmentStruct copies the common fields and then calls SerializeSegmentInfo, where a subclass
 * adds its type code and extra fields. CreateSegment turns a SegmentStruct back into the matching
 * subclass by that type code, so the two form a round trip. Setters that change a shape value
 * raise OnModification naming the attribute.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.ObjectModel;

    using Keysight.Wfe.Common;
    using Keysight.Wfe.DspLib;
    using System.Xml;

    /// <summary>
    /// Signature of the OnModification event; the second argument names which attribute changed.
    /// </summary>
    public delegate void SegmentModified(object sender, enumSegmentAttribModified oValue);

    /// <summary>
    /// BaseSegment.cs :
    /// BaseSegment Abstract class for Segment.
    /// Classes derived of BaseSegment include DCSegment, SineSegment, and TriangleSegment.
    /// </summary>
    public abstract class BaseSegment
    {
        /// <summary>
        /// Member variables
        /// </summary>
        protected float[] _dDataPoints;
        /// <summary>
        /// A value of -1 means no canvas range; the data methods use the range only when both
        /// indices are non-negative.
        /// </summary>
        protected int _nStartIndex;
        protected int _nEndIndex;
        /// <summary>
        /// Number of samples GenerateData() allocates and that the generators loop over.
        /// </summary>
        protected int _iDataSamplesCount;
        protected double _dblPhase;
        protected double _dblCycles;
        protected double _dblOffset;
        protected double _dblAmplitude;//These Amplitudes are with reference to generator amplitude
        /// <summary>
        /// _dblMinAmplitude and _dblMaxAmplitude are the clamp limits exposed as MinCutOff and
        /// MaxCutOff.
        /// </summary>
        protected double _dblMinAmplitude;
        protected double _dblMaxAmplitude;
        protected IWaveformCanvas _Canvas;

        /// <summary>
        /// Raised only through RaiseModificationEvent; changes to the indices, Canvas, the cut-off
        /// limits or SetData do not raise it.
        /// </summary>
        public event SegmentModified OnModification;

        public BaseSegment()
        {
            _nStartIndex = -1;
            _nEndIndex = -1;
        }

        /// <summary>
        /// Copies only the common fields. Subclasses read their own struct fields after this runs,
        /// and Canvas and the sample array stay unset.
        /// </summary>
        public BaseSegment(SegmentStruct oSegmentStruct)
        {
            _nStartIndex = oSegmentStruct.StartIndex;
            _nEndIndex = oSegmentStruct.EndIndex;
            _iDataSamplesCount = oSegmentStruct.DataSamplesCount;
            _dblPhase = oSegmentStruct.Phase;
            _dblCycles = oSegmentStruct.Cycles;
            _dblOffset = oSegmentStruct.Offset;
            _dblAmplitude = oSegmentStruct.Amplitude;
            _dblMinAmplitude = oSegmentStruct.MinAmplitude;
            _dblMaxAmplitude = oSegmentStruct.MaxAmplitude;
        }

        public int StartIndex
        {
            get { return _nStartIndex; }
            set { _nStartIndex = value; }
        }

        public int EndIndex
        {
            get { return _nEndIndex; }
            set { _nEndIndex = value; }
        }

        public virtual double Phase
        {
            get { return _dblPhase; }
            // The setters compare before assigning, so setting the same value raises no event.
            set { if (_dblPhase != value) { _dblPhase = value; RaiseModificationEvent(this, enumSegmentAttribModified.ePhase); } }
        }
        public virtual double Cycles
        {
            get { return _dblCycles; }
            set { if (_dblCycles != value) { _dblCycles = value; RaiseModificationEvent(this, enumSegmentAttribModified.eCycles); } }
        }
        public virtual double Offset
        {
            get { return _dblOffset; }
            set { if (_dblOffset != value) { _dblOffset = value; RaiseModificationEvent(this, enumSegmentAttribModified.eOffset); } }
        }

        public IWaveformCanvas Canvas
        {
            get { return _Canvas; }
            set { _Canvas = value; }
        }

        public virtual double MinCutOff
        {
            get { return _dblMinAmplitude; }
            set { _dblMinAmplitude = value; }
        }
        public virtual double MaxCutOff
        {
            get { return _dblMaxAmplitude; }
            set { _dblMaxAmplitude = value; }
        }

        /// <summary>
        /// When a canvas is set it takes priority, and the stored array is not touched even if
        /// present. Without a canvas, each stored sample is clamped into MinCutOff and MaxCutOff.
        /// Unlike GetMinMaxCorrected, a NaN sample is left as it is, since both comparisons with
        /// NaN are false.
        /// </summary>
        public void ValidateMinMaxLimits()
        {
            if (_Canvas != null)
            {
                _Canvas.GetMinMaxCorrected(_nStartIndex, _nEndIndex, MinCutOff, MaxCutOff);
            }
            else if (_dDataPoints != null)
            {
                for (int i = 0; i < _dDataPoints.Count(); i++)
                {
                    float fVal = _dDataPoints[i];

                    if (fVal < MinCutOff)
                    {
                        fVal = (float)MinCutOff;
                    }
                    else if (fVal > MaxCutOff)
                    {
                        fVal = (float)MaxCutOff;
                    }

                    _dDataPoints[i] = fVal;
                }
            }
        }

        public virtual int DataSamplesCount
        {
            get { return _iDataSamplesCount; }
            set { if (_iDataSamplesCount != value) { _iDataSamplesCount = value; RaiseModificationEvent(this, enumSegmentAttribModified.eDataPts); } }
        }

        /// <summary>
        /// Reads the peak-to-peak span from the canvas range. The field is set directly, so no
        /// modification event is raised; segments without a canvas or samples keep their Amplitude.
        /// </summary>
        public void UpdateAmplitude()
        {
            if (this._Canvas != null && DataSamplesCount > 0)
            {
                this._dblAmplitude = this._Canvas.GetAmplitudeRange(_nStartIndex, _nEndIndex);
            }
        }

        public virtual double Amplitude
        {
            get { return _dblAmplitude; }
            set { if (_dblAmplitude != value) { _dblAmplitude = value; RaiseModificationEvent(this, enumSegmentAttribModified.eAmplitude); } }
        }

        internal void RaiseModificationEvent(object oOwner, enumSegmentAttribModified oValue)
        {
            if (OnModification != null)
                OnModification(oOwner, oValue);
        }

        /// <summary>
        /// Stores the array by reference, without clamping, copying or changing DataSamplesCount.
        /// </summary>
        public virtual void SetData(float[] data)
        {
            this._dDataPoints = data;
        }

        /// <summary>
        /// Swaps the sample count for Count only during the GenerateData() call, then restores it.
        /// Generators such as the damped and Lorentz ones divide Cycles by the count, so 100 points
        /// asked of a 1000-sample segment cover the same cycles.
        /// </summary>
        public float[] GenerateDataDecimatedData(int Count)
        {
            int ipoints = this._iDataSamplesCount;
            this._iDataSamplesCount = Count;
            float[] lData = this.GenerateData();
            this._iDataSamplesCount = ipoints;
            return lData;
        }

        /// <summary>
        /// The default writes nothing and leaves the buffer as given; subclasses override it to
        /// fill the samples.
        /// </summary>
        public virtual void GenerateData(SubArray<float> lData)
        {
        }

        /// <summary>
        /// Allocates _iDataSamplesCount floats and lets the SubArray overload fill them. A zero
        /// count gives an empty array, and a negative one makes the allocation throw.
        /// </summary>
        public virtual float[] GenerateData()
        {
            float[] lData = new float[_iDataSamplesCount];
            SubArray<float> data = new SubArray<float>(lData, 0, lData.Length);
            GenerateData(data);
            return lData;
        }

       /// <summary>
       /// Drops the stored samples; afterwards the data methods fall back to the canvas range or
       /// the generator.
       /// </summary>
       public virtual void ReleaseSegmentMemory()
        {
            _dDataPoints = null;
        }

        /// <summary>
        /// The struct carries parameters only; no sample data is copied into it.
        /// </summary>
        public SegmentStruct ToSegmentStruct()
        {
           SegmentStruct oSegmentStruct = new SegmentStruct();
           oSegmentStruct.StartIndex = _nStartIndex;
           oSegmentStruct.EndIndex = _nEndIndex;
           oSegmentStruct.DataSamplesCount = _iDataSamplesCount;
           oSegmentStruct.Phase = _dblPhase;
           oSegmentStruct.Cycles = _dblCycles;
           oSegmentStruct.Offset = _dblOffset;
           oSegmentStruct.Amplitude = _dblAmplitude;
           oSegmentStruct.MinAmplitude = _dblMinAmplitude;
           oSegmentStruct.MaxAmplitude = _dblMaxAmplitude;

           SerializeSegmentInfo(ref oSegmentStruct);
           return oSegmentStruct;
        }

        protected abstract void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct);

        public virtual SegmentDataStream GetSegmentDataStream()
        {
            return null;
        }

        public virtual void WriteData(System.Xml.XmlTextWriter oWriter)
        {
        }

        /// <summary>
        /// Writes each sample as a little-endian four-byte float. Stored samples come first, then
        /// the inclusive canvas range, and otherwise freshly generated data.
        /// </summary>
        public virtual void WriteBINData(BinaryWriter oWriter)
        {

            if (_dDataPoints != null)
            {
                for (int i = 0; i < _dDataPoints.Length; i++)
                {
                    oWriter.Write(_dDataPoints[i]);
                }

            }
            else if (StartIndex >= 0 && EndIndex >= 0 && _Canvas != null)
            {
                for (int i = StartIndex; i <= EndIndex; i++)
                {
                    oWriter.Write(_Canvas.GetDataPointAt(i));
                }

            }
            else
            {

                float[] data = GenerateData();
                for (int i = 0; i < data.Length; i++)
                    oWriter.Write(data[i]);

            }
        }


        /// <summary>
        /// Wraps the generated samples read-only, without copying, and passes them with the factor
        /// to DecimatedData.ReduceDataByReductionFactor.
        /// </summary>
        public virtual float[] GetReduceData(decimal ReductionFactor)
        {
            float[] d = GenerateData();
            ReadOnlyCollection<float> lData = new ReadOnlyCollection<float>(d);

            float[] arrayData = DecimatedData.ReduceDataByReductionFactor(lData, ReductionFactor);
            return arrayData;
        }

        //Perform clipping of float val between min-max values
        //defined by the Instrument min-max.
        protected float GetMinMaxCorrected(float fval)
        {
            // NaN becomes 0 before clamping, so with limits 1 to 5 a NaN sample ends at 1. With
            // limits -1 to 1, 1.5 becomes 1 and -2 becomes -1.
            fval = float.IsNaN(fval) ? 0 : fval;

            if (fval < _dblMinAmplitude)
            {
                fval = (float)_dblMinAmplitude;
            }
            else if (fval > _dblMaxAmplitude)
            {
                fval = (float)_dblMaxAmplitude;
            }

            return fval;
        }

        /// <summary>
        /// Dispatches on the WaveformType code that SerializeSegmentInfo writes, picking the
        /// subclass whose struct constructor restores its own fields. A code not listed returns
        /// null.
        /// </summary>
        public static ISegment CreateSegment(SegmentStruct oSegmentStruct)
        {
            ISegment oSegment = null;

            switch ((enumWaveType)oSegmentStruct.WaveformType)
            {
                case enumWaveType.eDCSegment:
                    oSegment = new DCSegment(oSegmentStruct);
                    break;
                case enumWaveType.eSineSegment:
                    oSegment = new SineSegment(oSegmentStruct);
                    break;
                case enumWaveType.eTriangleSegment:
                    oSegment = new TriangleSegment(oSegmentStruct);
                    break;
                case enumWaveType.eRampSegment:
                    oSegment = new RampSegment(oSegmentStruct);
                    break;
                case enumWaveType.eSquareSegment:
                    oSegment = new SquareSegment(oSegmentStruct);
                    break;
                case enumWaveType.ePulseSegment:
                    oSegment = new PulseSegment(oSegmentStruct);
                    break;
                case enumWaveType.eNoiseSegment:
                    oSegment = new NoiseSegment(oSegmentStruct);
                    break;
                case enumWaveType.eExpRiseSegment:
                    oSegment = new ExpRiseSegment(oSegmentStruct);
                    break;
                case enumWaveType.eExpFallSegment:
                    oSegment = new ExpFallSegment(oSegmentStruct);
                    break;
                case enumWaveType.eLogSegment:
                    oSegment = new LogSegment(oSegmentStruct);
                    break;
                case enumWaveType.eDampedSegment:
                    oSegment = new DampedSegment(oSegmentStruct);
                    break;
                case enumWaveType.eDisSineSegment:
                    oSegment = new DisSineSegment(oSegmentStruct);
                    break;
                case enumWaveType.eSincSegment:
                    oSegment = new SincSegment(oSegmentStruct);
                    break;
                case enumWaveType.eSweepSegment:
                    oSegment = new SweepSegment(oSegmentStruct);
                    break;
                case enumWaveType.eSurgeSegment:
                    oSegment = new SurgeSegment(oSegmentStruct);
                    break;
                case enumWaveType.eHaverSineSegment:
                    oSegment = new HaverSineSegment(oSegmentStruct);
                    break;
                case enumWaveType.eGaussianSegment:
                    oSegment = new GaussianSegment(oSegmentStruct);
                    break;
                case enumWaveType.eLorentzSegment:
                    oSegment = new LorentzSegment(oSegmentStruct);
                    break;
                case enumWaveType.eMultiToneSegment:
                    oSegment = new MultiToneSegment(oSegmentStruct);
                    break;
                case enumWaveType.eStairStepSegment:
                    oSegment = new StairStepSegment(oSegmentStruct);
                    break;
                case enumWaveType.eHalfSineSegment:
                    oSegment = new HalfSineSegment(oSegmentStruct);
                    break;
                case enumWaveType.eTrapezoidalSegment:
                    oSegment = new TrapezoidalSegment(oSegmentStruct);
                    break;
                case enumWaveType.eSerialDataSegment:
                    oSegment = new SerialDataSegment(oSegmentStruct);
                    break;
                case enumWaveType.eARBSegment:
                    oSegment = new ARBSegment(oSegmentStruct);
                    break;
                case enumWaveType.eLineSegment:
                    oSegment = new LineSegment(oSegmentStruct);
                    break;
            }
            return oSegment;

        }
    }
}
