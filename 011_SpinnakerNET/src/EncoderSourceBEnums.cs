/*
 * Same numbering as EncoderSourceAEnums: Off 0, Line0 1, and count 4.
 */
namespace SpinnakerNET
{
    public enum EncoderSourceBEnums
    {
        Off = 0,
        Line0 = 1,
        Line1 = 2,
        Line2 = 3,
        NUM_ENCODERSOURCEB = 4,
    }
}
