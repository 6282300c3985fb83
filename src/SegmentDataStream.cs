/*
 * Moves a float buffer out of memory into a temporary file and reads it back on demand.
 * Construction creates a GUID-named file under WaveformLibraryInstance.TempFilePath and starts a
 * thread that writes a 4-byte point count followed by 4-byte floats, then drops the in-memory
 * array. The reload methods join that thread and lock the instance before seeking, because they
 * all share one FileStream position. Dispose also joins the thread, then closes and deletes the
 * file.
 */
using Keysight.Wfe.Common;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace Keysight.Wfe.WaveformLibrary
{
    public class SegmentDataStream
    {
        
        /// <summary>
        /// Holds the source samples until the writer thread has copied them to the file; it is set
        /// to null afterwards.
        /// </summary>
        private SubArray<float> _data;
        private string _FilePath;
        private FileStream _FileStream;
        private Thread _WriterThread;

        public SegmentDataStream(Single[] data)
        {
            _data = new SubArray<float>(data, 0, data.Length);
            Init();
        }

        public SegmentDataStream(SubArray<Single> data)
        {
            _data = data;
            Init();
        }

        private void Init()
        {
            // A fresh GUID as the file name keeps separate instances from sharing a file.
            string guid = Guid.NewGuid().ToString();
            _FilePath = Path.Join(WaveformLibraryInstance.TempFilePath, guid);
            _FileStream = File.Create(_FilePath);
            Serialize();
        }

        /// <summary>
        /// The write runs on a background thread so the constructor returns at once. Readers and
        /// Dispose wait for that thread to finish first.
        /// </summary>
        private void Serialize()
        {
            try
            {
                _WriterThread = new Thread(DumpArbData);
                _WriterThread.Start();
                // Sleep(0) gives up the current time slice so the writer thread can begin.
                Thread.Sleep(0);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Call this only after all reads are done: it closes the stream and sets it to null, after
        /// which the reload methods have no stream to seek.
        /// </summary>
        public void Dispose()
        {
            _WriterThread.Join();
            lock (this)
            {
                if (_FileStream != null)
                {
                    _FileStream.Close();
                    _FileStream = null;
                }

                if (File.Exists(_FilePath))
                    File.Delete(_FilePath);

                _data = null;
            }
        }

        /// <summary>
        /// Runs on the writer thread. The count is an Int32 and the values are floats, both in
        /// BitConverter's machine byte order, which all three readers decode the same way.
        /// </summary>
        private void DumpArbData()
        {
            lock (this)
            {
                _FileStream.Seek(0, SeekOrigin.Begin);
                int maxpts = _data.Length;
                byte[] byteData = BitConverter.GetBytes(_data.Length);
                _FileStream.Write(byteData, 0, byteData.Length);
                for (int i = 0; i < maxpts; i++)
                {
                    byteData = BitConverter.GetBytes(_data[i]);
                    _FileStream.Write(byteData, 0, byteData.Length);
                }
                
                _FileStream.Flush();

                _data = null;
            }
        }

        public float[] ReloadArbData()
        {
            _WriterThread.Join();
            lock (this)
            {
                _FileStream.Seek(0, SeekOrigin.Begin);
                float[] fPointArray = null;
                const int nSize = sizeof(Single);
                // Data is read in chunks of 10000 floats (40000 bytes). For example, 25000 points
                // take reads of 10000, 10000 and 5000 values, and the inner check stops at
                // pointCount.
                const int bufferSize = nSize * 10000;
                byte[] byteData = new byte[bufferSize];
                // The first four bytes are the point count that DumpArbData wrote.
                int readByte = _FileStream.Read(byteData, 0, 4);
                int pointCount = BitConverter.ToInt32(byteData, 0);
                fPointArray = new float[pointCount];
                int Counter = 0;
                while(_FileStream.Position != _FileStream.Length && Counter < pointCount)
                {
                    readByte = _FileStream.Read(byteData, 0, bufferSize);
                    
                    for (int i = 0; i < readByte; i += nSize)
                    {
                        fPointArray[Counter] = BitConverter.ToSingle(byteData, i);
                        Counter++;
                        if (Counter >= pointCount)
                            break;
                    }
                }
                return fPointArray;
            }
        }

        public void loadArbData2MemoryStream(MemoryStream oStream)
        {
            _WriterThread.Join();
            lock (this)
            {
                _FileStream.Seek(0, SeekOrigin.Begin);
                const int nSize = sizeof(Single);
                const int bufferSize = nSize * 10000;
                byte[] byteData = new byte[bufferSize];
                int readByte = _FileStream.Read(byteData, 0, 4);
                int pointCount = BitConverter.ToInt32(byteData, 0);
                int Counter = 0;
                while (_FileStream.Position != _FileStream.Length && Counter < pointCount)
                {
                    readByte = _FileStream.Read(byteData, 0, bufferSize);

                    for (int i = 0; i < readByte; i += nSize)
                    {
                        // Each stored float is widened to double, so every point adds 8 bytes at
                        // oStream's current position.
                        double fPoint = BitConverter.ToSingle(byteData, i);
                        byte[] fbyte = BitConverter.GetBytes(fPoint);
                        oStream.Write(fbyte, 0, fbyte.Length);
                        Counter++;
                        if (Counter >= pointCount)
                            break;
                    }
                }
            }
        }

        public string loadArbData2String(string PointSeperator)
        {
            _WriterThread.Join();
            lock (this)
            {
                StringBuilder sb = new StringBuilder();
                _FileStream.Seek(0, SeekOrigin.Begin);
                const int nSize = sizeof(Single);
                const int bufferSize = nSize * 10000;
                byte[] byteData = new byte[bufferSize];
                int readByte = _FileStream.Read(byteData, 0, 4);
                int pointCount = BitConverter.ToInt32(byteData, 0);
                int Counter = 0;
                while (_FileStream.Position != _FileStream.Length && Counter < pointCount)
                {
                    readByte = _FileStream.Read(byteData, 0, bufferSize);

                    for (int i = 0; i < readByte; i += nSize)
                    {
                        float fPoint = BitConverter.ToSingle(byteData, i);
                        // The separator follows every value, the last one included, and each
                        // number is formatted with the current culture.
                        sb.Append(fPoint.ToString() + PointSeperator);
                        Counter++;
                        if (Counter >= pointCount)
                            break;
                    }
                }

                return sb.ToString();
            }
        }
        
    }
}
