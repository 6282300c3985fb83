/*
 * Extends ISegment with a duty cycle, which SquareSegment holds as a fraction.
 */
namespace Keysight.Wfe.WaveformLibrary
{
    public interface ISquareSegment : ISegment
    {
        double DutyCycle { get; set; }
    }
}
