/*
 * Three modes with count 3. The member named Line1 is 0, not 1.
 */
namespace SpinnakerNET
{
    public enum ExposureActiveModeEnums
    {
        Line1 = 0,
        AnyPixels = 1,
        AllPixels = 2,
        NUM_EXPOSUREACTIVEMODE = 3,
    }
}
