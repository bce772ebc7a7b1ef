/*
 * OpenAccess 0, ExclusiveAccess 1 and ControlAccess 2, with count 3.
 */
namespace SpinnakerNET
{
    public enum GevCCPEnums
    {
        OpenAccess = 0,
        ExclusiveAccess = 1,
        ControlAccess = 2,
        NUM_GEVCCP = 3,
    }
}
