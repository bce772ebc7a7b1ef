/*
 * Eighteen trigger sources numbered 0 to 17, with count 18. Each value equals the same name in
 * CounterResetSourceEnums, so a numeric cast between those two keeps the name.
 */
namespace SpinnakerNET
{
    public enum CounterTriggerSourceEnums
    {
        Off = 0,
        Line0 = 1,
        Line1 = 2,
        Line2 = 3,
        Line3 = 4,
        UserOutput0 = 5,
        UserOutput1 = 6,
        UserOutput2 = 7,
        UserOutput3 = 8,
        Counter0Start = 9,
        Counter1Start = 10,
        Counter0End = 11,
        Counter1End = 12,
        LogicBlock0 = 13,
        LogicBlock1 = 14,
        ExposureStart = 15,
        ExposureEnd = 16,
        FrameTriggerWait = 17,
        NUM_COUNTERTRIGGERSOURCE = 18,
    }
}
