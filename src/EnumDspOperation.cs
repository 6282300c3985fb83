namespace Keysight.Wfe.DspLib
{
    /// <summary>
    /// Operations that DspOperationFactory creates.
    /// </summary>
    public enum EnumDspOperation
    {
        eMultiTone
    }
}
