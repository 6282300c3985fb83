namespace Keysight.Wfe.WaveformLibrary
{
    #region Waveform Library

    public class WaveformLibraryInstance
    {
        #region private memebers

        /// <summary>
        /// Static, so every instance shares one path. Each new instance resets it to the system
        /// temp path.
        /// </summary>
        static private string _TempFilePath;
        #endregion

        #region constructors

        public WaveformLibraryInstance()
        {
            // This overwrites any value set earlier through TempFilePath.
            _TempFilePath = System.IO.Path.GetTempPath();
        }

        #endregion

        #region public member

        //TempFilePath---------
        public static string TempFilePath
        {
            get
            {
                return _TempFilePath;
            }

            set
            {
                _TempFilePath = value;
            }
        }

        #endregion
    }

    #endregion
}
