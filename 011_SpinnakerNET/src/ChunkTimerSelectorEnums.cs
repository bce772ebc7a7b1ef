/*
 * Three timer selectors, 0 to 2, with NUM_ giving their count 3.
 */
namespace SpinnakerNET
{
    public enum ChunkTimerSelectorEnums
    {
        Timer0 = 0,
        Timer1 = 1,
        Timer2 = 2,
        NUM_CHUNKTIMERSELECTOR = 3,
    }
}
