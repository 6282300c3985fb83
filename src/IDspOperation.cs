namespace Keysight.Wfe.DspLib
{
    /// <summary>
    /// A signal operation that builds or changes samples from a list of parameters.
    /// </summary>
    public interface IDspOperation
    {
        float[] ApplyOp(float[] data, float[] parameters);
    }
}
