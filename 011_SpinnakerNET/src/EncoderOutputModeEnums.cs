/*
 * Six output modes numbered 0 to 5, with Off at 0 and count 6.
 */
namespace SpinnakerNET
{
    public enum EncoderOutputModeEnums
    {
        Off = 0,
        PositionUp = 1,
        PositionDown = 2,
        DirectionUp = 3,
        DirectionDown = 4,
        Motion = 5,
        NUM_ENCODEROUTPUTMODE = 6,
    }
}
