/*
 * Generates a repeating Gaussian pulse. Each sample's position within its cycle, shifted by the
 * phase, is fed to a normal curve centred mid-cycle, whose full width at half maximum is a
 * percentage of the cycle. The curve values are scaled so the largest becomes the corrected
 * amplitude, then offset and clipped to the cut-offs. The width is kept in its own field, carried
 * through SegmentStruct, and raises a modification event when changed.
 */
using System;
using Keysight.Wfe.Common;

namespace Keysight.Wfe.WaveformLibrary
{
    /// <summary>
    /// Represents a segment in the waveform which is built up of a sequence of such segments
    /// </summary>
    public class GaussianSegment : BaseSegment, IGaussianSegment
    {

        /// <summary>
        /// Full width at half maximum, as a percentage of one cycle's samples; 20 with 250 samples
        /// per cycle gives a width of 50 samples.
        /// </summary>
        private double _dblFullWidth;

        /// <summary>
        /// Initializes a new instance of the <see cref="GaussianSegment"/> class.
        /// </summary>
        /// <param name="dblCycles">The cycles.</param>
        /// <param name="iDataSamplesCount">The i data samples count.</param>
        /// <param name="dblAmplitude">The amplitude.</param>
        /// <param name="dblOffset">The offset.</param>
        /// <param name="dblPhase">The phase.</param>
        /// <param name="dblFullWidth">The FullWidth.</param>
        /// <param name="dblMinAmplitude"></param>
        /// <param name="dblMaxAmplitude"></param>
        public GaussianSegment(double dblCycles, int iDataSamplesCount, double dblAmplitude, double dblOffset, double dblPhase, double dblFullWidth, double dblMinAmplitude, double dblMaxAmplitude)
        {
            _dblPhase = dblPhase;
            _dblCycles = dblCycles;
            _dblAmplitude = dblAmplitude;
            _dblOffset = dblOffset;
            _iDataSamplesCount = iDataSamplesCount;
            _dblFullWidth = dblFullWidth;
            _dblMinAmplitude = dblMinAmplitude;
            _dblMaxAmplitude = dblMaxAmplitude;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GaussianSegment"/> class.
        /// </summary>
        /// <param name="oSegmentStruct">The o segment struct.</param>
        public GaussianSegment(SegmentStruct oSegmentStruct)
            : base(oSegmentStruct)
        {
            _dblFullWidth = oSegmentStruct.FullWidth;
        }

        /// <summary>
        /// Serializes the segment info.
        /// </summary>
        /// <param name="oSegmentStruct">The segment info.</param>
        protected override void SerializeSegmentInfo(ref SegmentStruct oSegmentStruct)
        {
            oSegmentStruct.WaveformType = (int)enumWaveType.eGaussianSegment;
            oSegmentStruct.FullWidth = _dblFullWidth;
        }

        /// <summary>
        /// Generates the data.
        /// </summary>
        /// <param name="lData">The l data.</param>
        public override void GenerateData(SubArray<float> lData)
        {
            float[] Gauss = new float[_iDataSamplesCount];
            float MaxVal = float.MinValue;
            float MinVal = float.MaxValue;
            float amp;
            double multi = _dblCycles / _iDataSamplesCount;
            double phase = _dblPhase;
            double w;
            double AmpFactor;

            if (_dblPhase >= 0)
                phase /= 360.0;
            else
            {
                phase = 360.0 + _dblPhase;
                phase /= 360;
            }
            w = 2 * Math.PI;
            AmpFactor = EnumExtension.AmpCorrection(WaveType, _dblAmplitude);
            for (long i = 0; i < _iDataSamplesCount; i++)
            {
                // Fraction of the current cycle in [0, 1) once the whole part is dropped; it is
                // then turned into radians for Gaussian.
                amp = (float)(multi * i + phase);
                amp -= (long)amp;
                amp = (float)Gaussian(amp * w);
                if (float.IsNaN(amp))
                    amp = 0;
                if (amp > MaxVal)
                    MaxVal = amp;
                else if (amp < MinVal)
                    MinVal = amp;
                Gauss[i] = amp;
            }
            for (long i = 0; i < _iDataSamplesCount; i++)
            {
                // Dividing by the largest raw value puts the peak exactly AmpFactor above the
                // offset, so the density factor inside Gaussian cancels out. A NaN, such as from a
                // zero peak, is written as 0.
                Gauss[i] = (float)(Gauss[i] / MaxVal * AmpFactor + _dblOffset);
                if (float.IsNaN(Gauss[i]))
                    Gauss[i] = 0;


                if (Gauss[i] > MaxCutOff)
                    Gauss[i] = (float)MaxCutOff;
                if (Gauss[i] < MinCutOff)
                    Gauss[i] = (float)MinCutOff;
                lData[i] = Gauss[i];
            }
        }

        private float Gaussian(double val)
        {
            float fGauss;
            double fwhm;
            // Whole samples per cycle, and the centre by integer division: 250 gives 125, and 251
            // also gives 125.
            int iSmplsPerCycle = (int)(_iDataSamplesCount / _dblCycles);
            double dblMeanPosition = iSmplsPerCycle / 2;
            fwhm = _dblFullWidth * iSmplsPerCycle / 100;
            // Rewraps the angle into one turn through a float, matching the caller's own wrap.
            double invalue = GetinLimit(val);
            // 2.3548 is the ratio of full width at half maximum to standard deviation for a normal
            // curve, so a width of 50 samples gives a sigma of about 21.2.
            double sigma = fwhm / 2.3548;
            double fillfact = 1.0 / (sigma * Math.Pow(2 * Math.PI, .5));
            double gain = 2 * Math.Pow(sigma, 2);
            double x;
            // Converts radians back to a sample index within the cycle and squares its distance
            // from the centre, giving exp(-d² / 2σ²) scaled by the normal density factor.
            x = Math.Pow((invalue * iSmplsPerCycle / 2 / Math.PI) - dblMeanPosition, 2);
            fGauss = (float)(fillfact * Math.Exp(-1 * x / gain));

            return fGauss;
        }
        private double GetinLimit(double val)
        {
            double x, d;
            float y;
            x = val / (2 * Math.PI);
            d = x - ((long)x);
            y = (float)d;
            return y * 2 * Math.PI;
        }
        public enumWaveType WaveType
        {
            get
            {
                return enumWaveType.eGaussianSegment;
            }
        }

        public ISegment Clone
        {
            get
            {
                ISegment oSegment = new GaussianSegment(Cycles, DataSamplesCount, Amplitude, Offset, Phase, FullWidth, MinCutOff, MaxCutOff);
                return oSegment;
            }
        }

        public double FullWidth
        {
            get
            {
                return _dblFullWidth;
            }
            set
            {
                if (_dblFullWidth != value)
                {
                    _dblFullWidth = value;

                    // A change raises the eHalfWidth attribute event.
                    RaiseModificationEvent(this, enumSegmentAttribModified.eHalfWidth);
                }
            }
        }
    }
}
