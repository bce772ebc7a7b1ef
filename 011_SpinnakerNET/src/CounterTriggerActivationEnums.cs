/*
 * Uses the same five activation names and numbers as the other counter activation enums.
 */
namespace SpinnakerNET
{
    public enum CounterTriggerActivationEnums
    {
        LevelLow = 0,
        LevelHigh = 1,
        FallingEdge = 2,
        RisingEdge = 3,
        AnyEdge = 4,
        NUM_COUNTERTRIGGERACTIVATION = 5,
    }
}
