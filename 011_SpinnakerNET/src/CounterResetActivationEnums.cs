/*
 * Uses the same five names and numbers as CounterEventActivationEnums, 0 to 4, with count 5.
 */
namespace SpinnakerNET
{
    public enum CounterResetActivationEnums
    {
        LevelLow = 0,
        LevelHigh = 1,
        FallingEdge = 2,
        RisingEdge = 3,
        AnyEdge = 4,
        NUM_COUNTERRESETACTIVATION = 5,
    }
}
