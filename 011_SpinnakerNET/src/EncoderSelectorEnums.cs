/*
 * Three encoders numbered 0 to 2, with count 3.
 */
namespace SpinnakerNET
{
    public enum EncoderSelectorEnums
    {
        Encoder0 = 0,
        Encoder1 = 1,
        Encoder2 = 2,
        NUM_ENCODERSELECTOR = 3,
    }
}
