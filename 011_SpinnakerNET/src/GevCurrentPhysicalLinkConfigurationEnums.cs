/*
 * Four link settings numbered 0 to 3, the same as GevPhysicalLinkConfigurationEnums, with count 4.
 */
namespace SpinnakerNET
{
    public enum GevCurrentPhysicalLinkConfigurationEnums
    {
        SingleLink = 0,
        MultiLink = 1,
        StaticLAG = 2,
        DynamicLAG = 3,
        NUM_GEVCURRENTPHYSICALLINKCONFIGURATION = 4,
    }
}
