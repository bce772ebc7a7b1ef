/*
 * Common 0 and Individual 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum ExposureTimeModeEnums
    {
        Common = 0,
        Individual = 1,
        NUM_EXPOSURETIMEMODE = 2,
    }
}
