/*
 * Five speed values numbered 0 to 4, with UnknownSpeed first. NUMDEVICECURRENTSPEED is the count
 * 5.
 */
namespace SpinnakerNET
{
    public enum DeviceCurrentSpeedEnum
    {
        UnknownSpeed = 0,
        LowSpeed = 1,
        FullSpeed = 2,
        HighSpeed = 3,
        SuperSpeed = 4,
        NUMDEVICECURRENTSPEED = 5,
    }
}
