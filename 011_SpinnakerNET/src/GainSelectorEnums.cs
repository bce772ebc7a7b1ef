/*
 * A single selector, All at 0, and the NUM_ count is 1.
 */
namespace SpinnakerNET
{
    public enum GainSelectorEnums
    {
        All = 0,
        NUM_GAINSELECTOR = 1,
    }
}
