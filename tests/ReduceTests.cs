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
            var oSegment = new SineSegment(2, 10000, 4, 0.5, 0, -5, 5);
            float[] lData = oSegment.GenerateData();

            float[] lReduced = oSegment.GetReduceData(10);

            Assert.Equal(1000, lReduced.Length);
            Assert.Equal(lData.Max(), lReduced.Max());
            Assert.Equal(lData.Min(), lReduced.Min());
            Assert.Equal(lData, oSegment.GetReduceData(1));
        }

        [Fact]
        public void DecimatedGenerationGivesTheSameShapeInFewerSamples()
        {
            var oSegment = new SineSegment(1, 1000, 4, 0.5, 0, -5, 5);

            float[] lData = oSegment.GenerateDataDecimatedData(100);

            Assert.Equal(100, lData.Length);
            Assert.Equal(2.5, lData[25], 5);
            Assert.Equal(-1.5, lData[75], 5);
            Assert.Equal(1000, oSegment.DataSamplesCount);
        }
    }
}
