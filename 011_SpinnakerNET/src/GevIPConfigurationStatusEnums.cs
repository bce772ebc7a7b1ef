/*
 * None at 0, then four methods at 1 to 4, with count 5.
 */
namespace SpinnakerNET
{
    public enum GevIPConfigurationStatusEnums
    {
        None = 0,
        PersistentIP = 1,
        DHCP = 2,
        LLA = 3,
        ForceIP = 4,
        NUM_GEVIPCONFIGURATIONSTATUS = 5,
    }
}
