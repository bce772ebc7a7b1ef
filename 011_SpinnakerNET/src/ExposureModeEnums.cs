/*
 * Two modes, Timed 0 and TriggerWidth 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum ExposureModeEnums
    {
        Timed = 0,
        TriggerWidth = 1,
        NUM_EXPOSUREMODE = 2,
    }
}
