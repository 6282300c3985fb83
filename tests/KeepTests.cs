/*
 * Checks that segments survive being saved and restored: a settings struct through ToSegmentStruct
 * and BaseSegment.CreateSegment, Clone, parked sample streams in temporary files, and binary and
 * XML export. Restored and cloned segments are compared by type, settings and generated samples,
 * and canvas-bound ARB segments against the canvas range they point at.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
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
                // The struct carries the type code, and CreateSegment builds the matching class
                // from it.
                ISegment oRestored = BaseSegment.CreateSegment(oSegment.ToSegmentStruct());

                Assert.Equal(oSegment.GetType(), oRestored.GetType());
                // Noise is compared by its settings alone, and its samples are left out of the
                // comparison.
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
            // The segment is saved without a canvas, so only its range 10..19 travels in the
            // struct.
            var oSegment = new ARBSegment(10, 19, -5, 5);

            ISegment oRestored = BaseSegment.CreateSegment(oSegment.ToSegmentStruct());
            // Attaching the canvas after the restore is enough to read the range back.
            oRestored.Canvas = oCanvas;

            Assert.IsType<ARBSegment>(oRestored);
            Assert.Equal(oCanvas.GetDataRangeArray(10, 19), oRestored.GenerateData());
        }
        [Fact]
        public void NegRampComesBackAsARampThatFallsTheSameWay()
        {
            var oSegment = new NegRampSegment(1, 10, 4, 1, 0, -5, 5);

            ISegment oRestored = BaseSegment.CreateSegment(oSegment.ToSegmentStruct());

            // The falling ramp comes back as a RampSegment whose samples match to 5 decimals, not
            // bit for bit.
            Assert.IsType<RampSegment>(oRestored);
            float[] lData = oSegment.GenerateData();
            float[] lRestored = oRestored.GenerateData();
            for (int i = 0; i < lData.Length; i++)
                Assert.Equal(lData[i], lRestored[i], 5);
        }
        [Fact]
        public void CloneGivesTheSameTypeAndSamples()
        {
            var oCanvas = new WaveformCanvas(100, -5, 5);
            oCanvas.AddDataPoints(new SineSegment(1, 40, 4, 0, 0, -5, 5));
            var oBound = new ARBSegment(10, 19, -5, 5) { Canvas = oCanvas };
            var lSegments = Segments.EveryGeneratedType();
            lSegments.Add(new NegRampSegment(2, 200, 4, 0.5, 30, -5, 5));
            lSegments.Add(new ARBSegment(new float[] { 1, 2, 3 }));

            foreach (ISegment oSegment in lSegments)
            {
                ISegment oClone = oSegment.Clone;

                Assert.Equal(oSegment.GetType(), oClone.GetType());
                Assert.Equal((oSegment.DataSamplesCount, oSegment.Amplitude, oSegment.Offset, oSegment.MinCutOff, oSegment.MaxCutOff),
                    (oClone.DataSamplesCount, oClone.Amplitude, oClone.Offset, oClone.MinCutOff, oClone.MaxCutOff));
                // Noise clones are checked by their settings only.
                if (oSegment.WaveType != enumWaveType.eNoiseSegment)
                    Assert.Equal(oSegment.GenerateData(), oClone.GenerateData());
            }

            ISegment oBoundClone = oBound.Clone;
            // The clone of a bound ARB keeps its canvas range.
            Assert.Equal((10, 19), (oBoundClone.StartIndex, oBoundClone.EndIndex));
        }

        [Fact]
        public void ParkedSamplesReadBackAtOnceAndDisposeDeletesTheFile()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(strFolder);
            // The temporary folder is set before the library object is created.
            WaveformLibraryInstance.TempFilePath = strFolder;
            new WaveformLibraryInstance();
            float[] lData = { 1, 2.5f, -3, 4 };

            // The segment gets a copy, so lData stays as the expected values.
            SegmentDataStream oStream = new ARBSegment((float[])lData.Clone()).GetSegmentDataStream();
            Assert.Equal(lData, oStream.ReloadArbData());
            var oMemory = new MemoryStream();
            oStream.loadArbData2MemoryStream(oMemory);
            double[] lDoubles = new double[4];
            // The memory stream holds the 4 values as 8-byte doubles, 32 bytes in all.
            Buffer.BlockCopy(oMemory.ToArray(), 0, lDoubles, 0, 32);
            Assert.Equal(lData.Select(x => (double)x), lDoubles);
            // The string form puts the separator after every value, the last one included.
            Assert.Equal(string.Concat(lData.Select(x => x + ";")), oStream.loadArbData2String(";"));
            // While the stream is open, its samples sit in one file in the folder.
            Assert.Single(Directory.GetFiles(strFolder));
            oStream.Dispose();
            Assert.Empty(Directory.GetFiles(strFolder));

            // Reads and disposes made before the writer thread ran.
            var oCanvas = new WaveformCanvas(10, -5, 5);
            oCanvas.AddDataPoints(new SineSegment(1, 10, 4, 0, 0, -5, 5));
            var oBound = new ARBSegment(2, 5, -5, 5) { Canvas = oCanvas };
            for (int i = 0; i < 200; i++)
            {
                oStream = oBound.GetSegmentDataStream();
                Assert.Equal(oCanvas.GetDataRangeArray(2, 5), oStream.ReloadArbData());
                oStream.Dispose();
                // A stream disposed without any read must also leave no file behind.
                oBound.GetSegmentDataStream().Dispose();
            }
            // After 200 rounds of both patterns, the folder is empty.
            Assert.Empty(Directory.GetFiles(strFolder));
            Directory.Delete(strFolder);
        }
        [Fact]
        public void UnknownTypeRestoresAsNull()
        {
            var oStruct = new SineSegment(1, 10, 4, 0, 0, -5, 5).ToSegmentStruct();
            oStruct.WaveformType = (short)enumWaveType.eNone;

            // A type code of eNone gives null rather than a segment.
            Assert.Null(BaseSegment.CreateSegment(oStruct));
        }

        [Fact]
        public void ExportWritesCachedCanvasOrGeneratedSamples()
        {
            // Reads the binary export back as 4-byte floats.
            float[] ReadBack(ISegment oSegment)
            {
                var oMemory = new MemoryStream();
                oSegment.WriteBINData(new BinaryWriter(oMemory));
                float[] lData = new float[oMemory.Length / 4];
                Buffer.BlockCopy(oMemory.ToArray(), 0, lData, 0, (int)oMemory.Length);
                return lData;
            }
            var oCanvas = new WaveformCanvas(40, -5, 5);
            oCanvas.AddDataPoints(new SineSegment(1, 40, 4, 0, 0, -5, 5));
            var oCached = new SineSegment(1, 40, 4, 0, 0, -5, 5) { StartIndex = 0, EndIndex = 9, Canvas = oCanvas };
            // Samples set with SetData take the place of the bound canvas range in the export.
            oCached.SetData(new float[] { 4, 5 });

            Assert.Equal(new float[] { 4, 5 }, ReadBack(oCached));
            // Without set samples, a bound segment exports its canvas range 10..19.
            Assert.Equal(oCanvas.GetDataRangeArray(10, 19), ReadBack(new SineSegment(1, 40, 4, 0, 0, -5, 5) { StartIndex = 10, EndIndex = 19, Canvas = oCanvas }));
            // An unbound segment exports its generated samples.
            Assert.Equal(new DCSegment(3, 2).GenerateData(), ReadBack(new DCSegment(3, 2)));

            foreach (ARBSegment oArb in new[] { new ARBSegment(new float[] { 1, -2.5f, 3 }), new ARBSegment(10, 19, -5, 5) { Canvas = oCanvas } })
            {
                var oText = new StringWriter();
                var oWriter = new XmlTextWriter(oText);
                oWriter.WriteStartElement("Data");
                oArb.WriteData(oWriter);
                oWriter.WriteEndElement();
                oWriter.Flush();
                // WriteData puts the float bytes inside the element as base64, which this decodes
                // back to floats.
                byte[] lBytes = Convert.FromBase64String(XElement.Parse(oText.ToString()).Value);
                float[] lData = new float[lBytes.Length / 4];
                Buffer.BlockCopy(lBytes, 0, lData, 0, lBytes.Length);
                Assert.Equal(oArb.GenerateData(), lData);
            }
        }
    }
}
