/*
 * Two counters, Counter0 at 0 and Counter1 at 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum CounterSelectorEnums
    {
        Counter0 = 0,
        Counter1 = 1,
        NUM_COUNTERSELECTOR = 2,
    }
}
