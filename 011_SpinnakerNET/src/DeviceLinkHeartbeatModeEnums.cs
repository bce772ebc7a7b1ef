/*
 * On is 0 and Off is 1, so zero means On here. The count is 2.
 */
namespace SpinnakerNET
{
    public enum DeviceLinkHeartbeatModeEnums
    {
        On = 0,
        Off = 1,
        NUM_DEVICELINKHEARTBEATMODE = 2,
    }
}
