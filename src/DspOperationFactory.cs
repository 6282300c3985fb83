/*
 * Maps an EnumDspOperation to a new operation object: eMultiTone yields a fresh MultiToneOperation
 * on each call, and any other value yields null.
 */
namespace Keysight.Wfe.DspLib
{
    /// <summary>
    /// Creates the operation for an EnumDspOperation value.
    /// </summary>
    public static class DspOperationFactory
    {
        public static IDspOperation GetDspOperation(EnumDspOperation eOperation)
        {
            switch (eOperation)
            {
                case EnumDspOperation.eMultiTone:
                    return new MultiToneOperation();
                default:
                    return null;
            }
        }
    }
}
