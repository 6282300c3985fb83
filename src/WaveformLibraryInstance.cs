namespace Keysight.Wfe.WaveformLibrary
{
    #region Waveform Library

    public class WaveformLibraryInstance
    {
        #region private members

        /// <summary>
        /// Static, so every instance shares one path. The first instance sets it to the system
        /// temp path unless a path was set before.
        /// </summary>
        static private string _TempFilePath;
        #endregion

        #region constructors

        public WaveformLibraryInstance()
        {
            // A value set earlier through TempFilePath is kept.
            if (_TempFilePath == null)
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
