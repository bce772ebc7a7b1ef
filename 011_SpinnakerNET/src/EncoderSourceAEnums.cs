/*
 * Off at 0, then Line0 to Line2 at 1 to 3, with count 4.
 */
namespace SpinnakerNET
{
    public enum EncoderSourceAEnums
    {
        Off = 0,
        Line0 = 1,
        Line1 = 2,
        Line2 = 3,
        NUM_ENCODERSOURCEA = 4,
    }
}
