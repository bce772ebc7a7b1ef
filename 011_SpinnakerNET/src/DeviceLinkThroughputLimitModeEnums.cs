/*
 * Same layout as the heartbeat mode: On 0, Off 1 and count 2.
 */
namespace SpinnakerNET
{
    public enum DeviceLinkThroughputLimitModeEnums
    {
        On = 0,
        Off = 1,
        NUM_DEVICELINKTHROUGHPUTLIMITMODE = 2,
    }
}
