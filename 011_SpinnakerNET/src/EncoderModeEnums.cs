/*
 * Two modes, FourPhase 0 and HighResolution 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum EncoderModeEnums
    {
        FourPhase = 0,
        HighResolution = 1,
        NUM_ENCODERMODE = 2,
    }
}
