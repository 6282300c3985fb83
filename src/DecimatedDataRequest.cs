namespace Keysight.Wfe.Common
{
    /// <summary>
    /// Request and answer of WaveformCanvas.GetDecimatedData: the caller sets the index range,
    /// the canvas fills in the reduced points and how it reduced them.
    /// </summary>
    public struct DecimatedDataRequest
    {
        ///////////////////////////////////////////////////////
        // Input //
        ///////////////////////////////////////////////////////
        public int beginIdx;
        public int endIdx;

        ///////////////////////////////////////////////////////
        // Output //
        ///////////////////////////////////////////////////////
        public float[] Data;
        /// <summary>
        /// Input points per returned point.
        /// </summary>
        public decimal DecimationFactor;
        public int Bucketsize;
        public int nSamplesReturned;
        /// <summary>
        /// Points the canvas holds in all.
        /// </summary>
        public int nTotalSampleAvailable;
    };
}
