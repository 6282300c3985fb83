/*
 * Builds a 15000-point waveform on one canvas by appending a sine, a pulse, a DC level and a
 * two-tone segment in turn. It then reports the canvas minimum and maximum, asks the canvas for a
 * display reduction of its whole range, and exports every point to the file named by the first
 * argument through a canvas-bound ARB segment. The canvas is the shared state: each segment writes
 * after the last, and the export segment reads back what they left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Keysight.Wfe.Common;
using Keysight.Wfe.WaveformLibrary;

namespace Example
{
    /// <summary>
    /// Builds a waveform of four segments on a canvas, decimates it for display and saves it.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string strFile = args.Length > 0 ? args[0] : "waveform.bin";
            new WaveformLibraryInstance();
            WaveformCanvas oCanvas = new WaveformCanvas(100000, -5, 5);

            IList<IToneNode> lTones = new List<IToneNode>();
            for (int i = 0; i < 2; i++)
            {
                IToneNode oTone = new ToneNode();
                oTone.ToneNumber = i;
                oTone.CenterFreq = 1000 * (i + 1);
                oTone.Phase = 0;
                oTone.ToneOnOff = true;
                lTones.Add(oTone);
            }

            // 4 cycles over 4000 samples gives 1000 samples a cycle, and amplitude 4 swings 2 each
            // side of the offset.
            oCanvas.AddDataPoints(new SineSegment(4, 4000, 4, 0, 0, -5, 5));
            oCanvas.AddDataPoints(new PulseSegment(2, 2000, 3, -1, 0, 500, 40, 40, enumTransitionType.eRamp, enumTransitionType.eRamp, -5, 5, 1e6));
            oCanvas.AddDataPoints(new DCSegment(1000, 1.5));
            oCanvas.AddDataPoints(new MultiToneSegment(1, 8000, 2, 0, 0, 1500, 2, 1000, 0, enumTonePhaseType.eFixed, lTones, -5, 5, 1e6));

            float fMin = 0, fMax = 0;
            oCanvas.GetMinMaxValue(ref fMin, ref fMax);
            Console.WriteLine("points: {0}, min {1:0.###}, max {2:0.###}", oCanvas.TotalDataPoints, fMin, fMax);

            DecimatedDataRequest oRequest = new DecimatedDataRequest();
            oRequest.beginIdx = 0;
            // The end index is exclusive here, while the ARB range below is inclusive, hence its
            // minus one.
            oRequest.endIdx = oCanvas.TotalDataPoints;
            oCanvas.GetDecimatedData(ref oRequest);
            Console.WriteLine("decimated for display: {0} points", oRequest.nSamplesReturned);

            ARBSegment oWhole = new ARBSegment(0, oCanvas.TotalDataPoints - 1, -5, 5);
            oWhole.Canvas = oCanvas;
            using (BinaryWriter oWriter = new BinaryWriter(File.Create(strFile)))
            {
                oWhole.WriteBINData(oWriter);
            }
            Console.WriteLine("saved {0}: {1} bytes", strFile, new FileInfo(strFile).Length);
        }
    }
}
