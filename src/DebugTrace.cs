namespace Keysight.Wfe.Diagnostic
{
    /// <summary>
    /// Writes diagnostic lines to the debug trace.
    /// </summary>
    public static class DebugTrace
    {
        public static void WriteLine(string strMessage)
        {
            System.Diagnostics.Debug.WriteLine(strMessage);
        }
    }
}
