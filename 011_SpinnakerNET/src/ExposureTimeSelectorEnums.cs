/*
 * Eleven selectors numbered 0 to 10, with Common at 0, the same value as Common in
 * ExposureTimeModeEnums. The count is 11.
 */
namespace SpinnakerNET
{
    public enum ExposureTimeSelectorEnums
    {
        Common = 0,
        Red = 1,
        Green = 2,
        Blue = 3,
        Cyan = 4,
        Magenta = 5,
        Yellow = 6,
        Infrared = 7,
        Ultraviolet = 8,
        Stage1 = 9,
        Stage2 = 10,
        NUM_EXPOSURETIMESELECTOR = 11,
    }
}
