/*
 * Five activation kinds numbered 0 to 4. EncoderResetActivationEnums uses the same names in
 * another order.
 */
namespace SpinnakerNET
{
    public enum CounterEventActivationEnums
    {
        LevelLow = 0,
        LevelHigh = 1,
        FallingEdge = 2,
        RisingEdge = 3,
        AnyEdge = 4,
        NUM_COUNTEREVENTACTIVATION = 5,
    }
}
