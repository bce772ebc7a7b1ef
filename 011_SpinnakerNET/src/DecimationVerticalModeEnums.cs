/*
 * A single mode, Discard at 0, matching the horizontal enum, with count 1.
 */
namespace SpinnakerNET
{
    public enum DecimationVerticalModeEnums
    {
        Discard = 0,
        NUM_DECIMATIONVERTICALMODE = 1,
    }
}
