/*
 * A single port selector, CameraLink at 0, with count 1.
 */
namespace SpinnakerNET
{
    public enum DeviceSerialPortSelectorEnums
    {
        CameraLink = 0,
        NUM_DEVICESERIALPORTSELECTOR = 1,
    }
}
