/*
 * Six transport types numbered 0 to 5, exactly as in DeviceTypeEnum, with count 6.
 */
namespace SpinnakerNET
{
    public enum DeviceTLTypeEnums
    {
        GigEVision = 0,
        CameraLink = 1,
        CameraLinkHS = 2,
        CoaXPress = 3,
        USB3Vision = 4,
        Custom = 5,
        NUM_DEVICETLTYPE = 6,
    }
}
