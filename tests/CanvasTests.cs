/*
 * Exercises WaveformCanvas as a fixed-capacity store of float samples: decimation for display,
 * minimum and maximum, clamping and scaling through bound segments, point and segment editing, and
 * refusal of writes past capacity. Each test builds its own canvas, so none depends on another's
 * state.
 */
using System;
using System.Linq;
using Keysight.Wfe.Common;
using Keysight.Wfe.WaveformLibrary;
using Xunit;

namespace WaveformLibrary.Tests
{
    public class CanvasTests
    {
        [Fact]
        public void DecimationGivesTwoPointsABucketEarlierExtremeFirstAndTheTail()
        {
            // 5003 points in buckets of 5: even buckets rise 0..4, odd buckets fall 4..0, and a
            // tail of 3 rises 0..2.
            var oCanvas = new WaveformCanvas(6000, -5, 5);
            // Bucket i / 5 is even or odd, and inside it i % 5 counts up while 4 - i % 5 counts
            // down.
            for (int i = 0; i < 5003; i++)
                oCanvas.AddDataPoint((i / 5) % 2 == 0 ? i % 5 : 4 - i % 5);

            var oRequest = new DecimatedDataRequest { beginIdx = 0, endIdx = 5003 };
            Assert.True(oCanvas.GetDecimatedData(ref oRequest));

            Assert.Equal(5, oRequest.Bucketsize);
            // 1000 full buckets of 5 give 2000 points, a minimum and a maximum each, and the
            // 3-point tail adds 2 more for 2002.
            Assert.Equal(2002, oRequest.nSamplesReturned);
            // Each bucket's pair comes in the order its extremes occur: a rising bucket gives 0
            // then 4, and a falling one gives 4 then 0.
            Assert.Equal(new float[] { 0, 4, 4, 0, 0, 4 }, oRequest.Data.Take(6));
            Assert.Equal(new float[] { 0, 2 }, oRequest.Data.Skip(2000));
            Assert.Equal(5003m / 2002m, oRequest.DecimationFactor);
            Assert.Equal(5003, oRequest.nTotalSampleAvailable);
        }

        [Fact]
        public void DecimationOfFewPointsReturnsThemUnchanged()
        {
            var oCanvas = new WaveformCanvas(100, -5, 5);
            oCanvas.AddDataPoints(new SineSegment(1, 100, 4, 0, 0, -5, 5));

            var oRequest = new DecimatedDataRequest { beginIdx = 10, endIdx = 60 };
            oCanvas.GetDecimatedData(ref oRequest);

            // 50 points, 10 through 59, come back one for one, because the request end is
            // exclusive and GetDataRangeArray's end is inclusive.
            Assert.Equal(1, oRequest.Bucketsize);
            Assert.Equal(oCanvas.GetDataRangeArray(10, 59), oRequest.Data);
            Assert.Equal(100, oRequest.nTotalSampleAvailable);

            // An empty range gives an empty result.
            oRequest = new DecimatedDataRequest { beginIdx = 10, endIdx = 10 };
            Assert.True(oCanvas.GetDecimatedData(ref oRequest));
            Assert.Empty(oRequest.Data);
        }
        [Fact]
        public void CanvasAndSegmentMeasureAndLimitOverTheWholeInclusiveRange()
        {
            // Samples 0..4 at 2, 5..9 at -2, 10..14 at 3.
            var oCanvas = new WaveformCanvas(20, -5, 5);
            // Binding the segment to canvas indexes 0..9 lets ValidateMinMaxLimits below clamp
            // those canvas samples in place, while the DC samples 10..14 lie outside and stay at
            // 3.
            var oSquare = new SquareSegment(1, 10, 4, 0, 0, 50, -5, 5) { StartIndex = 0, EndIndex = 9, Canvas = oCanvas };
            oCanvas.AddDataPoints(oSquare);
            oCanvas.AddDataPoints(new DCSegment(5, 3));
            float fMin = 0, fMax = 0;
            oCanvas.GetMinMaxValue(ref fMin, ref fMax);
            Assert.Equal((-2f, 3f), (fMin, fMax));

            oSquare.MinCutOff = -1;
            oSquare.MaxCutOff = 1;
            oSquare.ValidateMinMaxLimits();
            Assert.Equal(new float[] { 1, -1, 3 }, new[] { 0, 9, 10 }.Select(oCanvas.GetDataPointAt));

            var oJoin = new ARBSegment(9, 10, -5, 5) { Canvas = oCanvas };
            oJoin.UpdateAmplitude();
            // After clamping, sample 9 is -1 and sample 10 is 3, so the span 3 - (-1) is 4.
            Assert.Equal(4, oJoin.Amplitude);

            // The larger overshoot, 3 over a limit of 1.5, halves every sample.
            oCanvas.ScaleData(1.5f);
            oCanvas.GetMinMaxValue(ref fMin, ref fMax);
            // The factor 0.5 takes -1 to -0.5 and 3 to 1.5.
            Assert.Equal((-0.5f, 1.5f), (fMin, fMax));

            // Without a canvas, the samples given with SetData are clamped in place.
            float[] lData = { -3, 0, 3 };
            var oSine = new SineSegment(1, 3, 4, 0, 0, -1, 1);
            oSine.SetData(lData);
            oSine.ValidateMinMaxLimits();
            Assert.Equal(new float[] { -1, 0, 1 }, lData);
        }
        [Fact]
        public void BuildAWaveformPointBySegmentAndRange()
        {
            var oCanvas = new WaveformCanvas(30, -5, 5);
            oCanvas.AddDataPoint(9);
            oCanvas.AddDataPoints(new DCSegment(3, 1));
            oCanvas.InsertDataPoint(1, 7);
            oCanvas.InsertDataPoint(new DCSegment(2, 5) { StartIndex = 2 });
            oCanvas.InsertDataPoint(new ARBSegment(new float[] { 8, 8 }) { StartIndex = 0 });
            // Trace: [9], then [9,1,1,1]; 7 at index 1 gives [9,7,1,1,1]; two 5s at 2 give
            // [9,7,5,5,1,1,1]; two 8s at 0 give the expected array.
            Assert.Equal(new float[] { 8, 8, 9, 7, 5, 5, 1, 1, 1 }, oCanvas.GetDataRangeArray(0, oCanvas.TotalDataPoints - 1));

            oCanvas.RemoveDataPoint(2, 3);
            SubArray<float> oView = oCanvas.GetDataRange(2, 3);
            // The view writes through to the canvas, so this change shows in the final array.
            oView[1] = 6;
            // The byte array holds two 4-byte floats, hence the count 8.
            oCanvas.UpdateDataPoint(5, new float[] { 2, 3 }.SelectMany(BitConverter.GetBytes).ToArray(), 8);
            Assert.Equal(2, oView.Length);
            Assert.Equal(new float[] { 8, 8, 5, 6, 1, 2, 3 }, oCanvas.GetDataRangeArray(0, oCanvas.TotalDataPoints - 1));

            oCanvas.Clean();
            Assert.Equal(0, oCanvas.TotalDataPoints);
            oCanvas.DisposeCanvas();
            oCanvas.ReCreateCanvas();
            Assert.Equal(30, oCanvas.CanvasSize);
            // Index 0 is readable though the canvas holds no points, and the recreated storage
            // reads 0 there.
            Assert.Equal(0, oCanvas.GetDataPointAt(0));
        }

        [Fact]
        public void CanvasRefusesPointsPastItsCapacity()
        {
            var oCanvas = new WaveformCanvas(3, -5, 5);
            oCanvas.AddDataPoints(new DCSegment(3, 1));

            // With all 3 places filled, each add or insert throws exactly Exception, and the
            // closing check shows none of them changed the data.
            Assert.Throws<Exception>(() => oCanvas.AddDataPoint(1));
            Assert.Throws<Exception>(() => oCanvas.AddDataPoints(new DCSegment(1, 1)));
            Assert.Throws<Exception>(() => oCanvas.AddDataPoints(new ARBSegment(new float[] { 1 })));
            Assert.Throws<Exception>(() => oCanvas.InsertDataPoint(0, 1));
            Assert.Throws<Exception>(() => oCanvas.InsertDataPoint(new DCSegment(1, 1) { StartIndex = 0 }));
            Assert.Throws<Exception>(() => oCanvas.InsertDataPoint(new ARBSegment(new float[] { 1 }) { StartIndex = 0 }));
            Assert.Throws<Exception>(() => oCanvas.GetDataPointAt(3));
            Assert.Equal(new float[] { 1, 1, 1 }, oCanvas.GetDataRangeArray(0, 2));
        }
    }
}
