/*
 * A single value, Unknown at 0, with count 1.
 */
namespace SpinnakerNET
{
    public enum GevIEEE1588ClockAccuracyEnums
    {
        Unknown = 0,
        NUM_GEVIEEE1588CLOCKACCURACY = 1,
    }
}
