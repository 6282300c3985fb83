using System.Collections.ObjectModel;
using System.Linq;
using Keysight.Wfe.WaveformLibrary;

namespace Keysight.Wfe.DspLib
{
    /// <summary>
    /// Reduces sample data for display.
    /// </summary>
    public static class DecimatedData
    {
        /// <summary>
        /// ReductionFactor is input points per output point: 10 turns 10000 samples into about
        /// 1000 min/max points, and 1 returns the samples unchanged.
        /// </summary>
        public static float[] ReduceDataByReductionFactor(ReadOnlyCollection<float> lData, decimal ReductionFactor)
        {
            return new DataCompressor().Compress(lData, 0, lData.Count, 1 / ReductionFactor).ToArray();
        }
    }
}
