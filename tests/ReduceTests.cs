/*
 * Checks three ways of shrinking sample data while keeping its extremes: reduce by a factor,
 * generation at fewer samples, and min/max compression by budget or ratio.
 */
using System.Linq;
using Keysight.Wfe.WaveformLibrary;
using Xunit;

namespace WaveformLibrary.Tests
{
    public class ReduceTests
    {
        [Fact]
        public void SegmentReducesByFactorKeepingItsPeaks()
        {
            // Two cycles over 10000 samples, so a factor of 10 leaves 1000, and the highest and
            // lowest values must both survive.
            var oSegment = new SineSegment(2, 10000, 4, 0.5, 0, -5, 5);
            float[] lData = oSegment.GenerateData();

            float[] lReduced = oSegment.GetReduceData(10);

            Assert.Equal(1000, lReduced.Length);
            Assert.Equal(lData.Max(), lReduced.Max());
            Assert.Equal(lData.Min(), lReduced.Min());
            // A factor of 1 returns the data unchanged.
            Assert.Equal(lData, oSegment.GetReduceData(1));
        }

        [Fact]
        public void DecimatedGenerationGivesTheSameShapeInFewerSamples()
        {
            var oSegment = new SineSegment(1, 1000, 4, 0.5, 0, -5, 5);

            float[] lData = oSegment.GenerateDataDecimatedData(100);

            Assert.Equal(100, lData.Length);
            // Index 25 of 100 is a quarter cycle, so offset 0.5 plus half the amplitude 4 gives
            // 2.5; at index 75 the trough is 0.5 − 2 = −1.5.
            Assert.Equal(2.5, lData[25], 5);
            Assert.Equal(-1.5, lData[75], 5);
            // Decimated generation leaves the segment's own sample count at 1000.
            Assert.Equal(1000, oSegment.DataSamplesCount);
        }
        [Fact]
        public void CompressorKeepsMinMaxPairsWithinItsBudgetOrRatio()
        {
            float[] lData = new SineSegment(1, 10000, 4, 0.5, 0, -5, 5).GenerateData();
            var oCompressor = new DataCompressor();

            var lByBudget = oCompressor.Compress(lData, 0, 10000, 1000);
            // The decimal 0.02 acts as a ratio: 10000 × 0.02 = 200 values, one min/max pair for
            // each bucket of 100.
            var lByRatio = oCompressor.Compress(lData, 0, 10000, 0.02m);

            Assert.Equal(1000, lByBudget.Count);
            Assert.Equal(200, lByRatio.Count);
            // The first bucket of 100 rises: its minimum comes first.
            Assert.Equal(new[] { lData[0], lData[99] }, lByRatio.Take(2));
            Assert.Equal((lData.Min(), lData.Max()), (lByBudget.Min(), lByBudget.Max()));
            Assert.Equal((lData.Min(), lData.Max()), (lByRatio.Min(), lByRatio.Max()));
            // The third argument is an end index: 100 to 200 is 100 samples, under the budget of
            // 500, so they come back as they are.
            Assert.Equal(lData.Skip(100).Take(100), oCompressor.Compress(lData, 100, 200, 500));
            Assert.Empty(oCompressor.Compress(lData, 100, 100, 500));
        }
    }
}
