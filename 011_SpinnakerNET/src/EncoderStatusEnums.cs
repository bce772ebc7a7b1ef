/*
 * Four encoder states numbered 0 to 3, with EncoderUp first and count 4.
 */
namespace SpinnakerNET
{
    public enum EncoderStatusEnums
    {
        EncoderUp = 0,
        EncoderDown = 1,
        EncoderIdle = 2,
        EncoderStatic = 3,
        NUM_ENCODERSTATUS = 4,
    }
}
