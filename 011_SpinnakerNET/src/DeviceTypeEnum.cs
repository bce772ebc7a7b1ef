/*
 * Uses the same six names and numbers as DeviceTLTypeEnums. The count member is NUMDEVICETYPE.
 */
namespace SpinnakerNET
{
    public enum DeviceTypeEnum
    {
        GigEVision = 0,
        CameraLink = 1,
        CameraLinkHS = 2,
        CoaXPress = 3,
        USB3Vision = 4,
        Custom = 5,
        NUMDEVICETYPE = 6,
    }
}
