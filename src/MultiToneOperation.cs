using System;

namespace Keysight.Wfe.DspLib
{
    /// <summary>
    /// Sum of sine tones. The parameters are the K tone frequencies in Hz, K amplitudes, K phases
    /// in degrees, then the sample count N and the sampling rate fs; sample i is the sum over the
    /// tones of a·sin(2π·f·i/fs + φ·π/180).
    /// </summary>
    public class MultiToneOperation : IDspOperation
    {
        /// <summary>
        /// Returns N new samples; the input data is not read.
        /// </summary>
        public float[] ApplyOp(float[] data, float[] parameters)
        {
            int iTones = (parameters.Length - 2) / 3;
            long iSamples = (long)parameters[parameters.Length - 2];
            double dblFs = parameters[parameters.Length - 1];
            float[] lData = new float[iSamples];

            for (long i = 0; i < iSamples; i++)
            {
                double dblSum = 0;
                for (int k = 0; k < iTones; k++)
                {
                    double dblFrequency = parameters[k];
                    double dblAmplitude = parameters[iTones + k];
                    double dblPhase = parameters[2 * iTones + k];
                    dblSum += dblAmplitude * Math.Sin(2 * Math.PI * dblFrequency * i / dblFs + dblPhase * Math.PI / 180);
                }
                lData[i] = (float)dblSum;
            }
            return lData;
        }
    }
}
