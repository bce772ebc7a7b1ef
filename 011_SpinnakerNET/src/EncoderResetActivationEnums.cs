/*
 * Five activations with RisingEdge at 0. The counter activation enums put RisingEdge at 3.
 */
namespace SpinnakerNET
{
    public enum EncoderResetActivationEnums
    {
        RisingEdge = 0,
        FallingEdge = 1,
        AnyEdge = 2,
        LevelHigh = 3,
        LevelLow = 4,
        NUM_ENCODERRESETACTIVATION = 5,
    }
}
