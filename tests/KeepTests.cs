using Keysight.Wfe.WaveformLibrary;
using Xunit;

namespace WaveformLibrary.Tests
{
    public class KeepTests
    {
        [Fact]
        public void SaveAndRestoreGivesTheSameTypeAndSamples()
        {
            foreach (ISegment oSegment in Segments.EveryGeneratedType())
            {
                ISegment oRestored = BaseSegment.CreateSegment(oSegment.ToSegmentStruct());

                Assert.Equal(oSegment.GetType(), oRestored.GetType());
                if (oSegment is IMultiToneSegment oMultiTone)
                {
                    // The tone list is not part of the saved settings: the caller hands it back.
                    ((IMultiToneSegment)oRestored).Tnode = oMultiTone.Tnode;
                }
                if (oSegment.WaveType == enumWaveType.eNoiseSegment)
                {
                    Assert.Equal((oSegment.DataSamplesCount, oSegment.Amplitude, oSegment.Offset, oSegment.MinCutOff, oSegment.MaxCutOff),
                        (oRestored.DataSamplesCount, oRestored.Amplitude, oRestored.Offset, oRestored.MinCutOff, oRestored.MaxCutOff));
                    continue;
                }
                Assert.Equal(oSegment.GenerateData(), oRestored.GenerateData());
            }
        }

        [Fact]
        public void SaveAndRestoreOfACanvasBoundArbKeepsItsRange()
        {
            var oCanvas = new WaveformCanvas(100, -5, 5);
            oCanvas.AddDataPoints(new SineSegment(1, 40, 4, 0, 0, -5, 5));
            var oSegment = new ARBSegment(10, 19, -5, 5);

            ISegment oRestored = BaseSegment.CreateSegment(oSegment.ToSegmentStruct());
            oRestored.Canvas = oCanvas;

            Assert.IsType<ARBSegment>(oRestored);
            Assert.Equal(oCanvas.GetDataRangeArray(10, 19), oRestored.GenerateData());
        }
        [Fact]
        public void NegRampComesBackAsARampThatFallsTheSameWay()
        {
            var oSegment = new NegRampSegment(1, 10, 4, 1, 0, -5, 5);

            ISegment oRestored = BaseSegment.CreateSegment(oSegment.ToSegmentStruct());

            Assert.IsType<RampSegment>(oRestored);
            float[] lData = oSegment.GenerateData();
            float[] lRestored = oRestored.GenerateData();
            for (int i = 0; i < lData.Length; i++)
                Assert.Equal(lData[i], lRestored[i], 5);
        }
    }
}
