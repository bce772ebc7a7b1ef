/*
 * Nineteen event sources numbered 0 to 18, with count 19.
 */
namespace SpinnakerNET
{
    public enum CounterEventSourceEnums
    {
        Off = 0,
        /// <summary>
        /// MHzTick at 1 shifts every later name up by one compared with CounterResetSourceEnums and
        /// CounterTriggerSourceEnums. Line0 is 2 here but 1 there, so convert between them by name,
        /// not by number.
        /// </summary>
        MHzTick = 1,
        Line0 = 2,
        Line1 = 3,
        Line2 = 4,
        Line3 = 5,
        UserOutput0 = 6,
        UserOutput1 = 7,
        UserOutput2 = 8,
        UserOutput3 = 9,
        Counter0Start = 10,
        Counter1Start = 11,
        Counter0End = 12,
        Counter1End = 13,
        LogicBlock0 = 14,
        LogicBlock1 = 15,
        ExposureStart = 16,
        ExposureEnd = 17,
        FrameTriggerWait = 18,
        NUM_COUNTEREVENTSOURCE = 19,
    }
}
