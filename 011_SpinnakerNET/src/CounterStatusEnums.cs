/*
 * Five counter states numbered 0 to 4, then their count 5.
 */
namespace SpinnakerNET
{
    public enum CounterStatusEnums
    {
        CounterIdle = 0,
        CounterTriggerWait = 1,
        CounterActive = 2,
        CounterCompleted = 3,
        CounterOverflow = 4,
        NUM_COUNTERSTATUS = 5,
    }
}
