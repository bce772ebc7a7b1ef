/*
 * Five configuration values, 0 to 4, and their count 5 in NUM_.
 */
namespace SpinnakerNET
{
    public enum ClConfigurationEnums
    {
        Base = 0,
        Medium = 1,
        Full = 2,
        DualBase = 3,
        EightyBit = 4,
        NUM_CLCONFIGURATION = 5,
    }
}
