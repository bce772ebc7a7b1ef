/*
 * A single selector, Sensor at 0, with count 1.
 */
namespace SpinnakerNET
{
    public enum DeviceTemperatureSelectorEnums
    {
        Sensor = 0,
        NUM_DEVICETEMPERATURESELECTOR = 1,
    }
}
