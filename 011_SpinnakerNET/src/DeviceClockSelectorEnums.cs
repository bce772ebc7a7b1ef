/*
 * Three clock selectors numbered 0 to 2, with the NUM_ count 3.
 */
namespace SpinnakerNET
{
    public enum DeviceClockSelectorEnums
    {
        Sensor = 0,
        SensorDigitization = 1,
        CameraLink = 2,
        NUM_DEVICECLOCKSELECTOR = 3,
    }
}
