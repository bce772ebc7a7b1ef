/*
 * A single selector, External at 0, and the NUM_ count is 1.
 */
namespace SpinnakerNET
{
    public enum DevicePowerSupplySelectorEnums
    {
        External = 0,
        NUM_DEVICEPOWERSUPPLYSELECTOR = 1,
    }
}
