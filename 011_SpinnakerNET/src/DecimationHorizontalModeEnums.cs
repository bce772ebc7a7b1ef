/*
 * Only one mode, Discard at 0, and NUM_ is 1.
 */
namespace SpinnakerNET
{
    public enum DecimationHorizontalModeEnums
    {
        Discard = 0,
        NUM_DECIMATIONHORIZONTALMODE = 1,
    }
}
