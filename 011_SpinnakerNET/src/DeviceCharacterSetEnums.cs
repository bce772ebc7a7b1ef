/*
 * Two character sets, UTF8 0 and ASCII 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum DeviceCharacterSetEnums
    {
        UTF8 = 0,
        ASCII = 1,
        NUM_DEVICECHARACTERSET = 2,
    }
}
