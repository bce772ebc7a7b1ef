/*
 * Four link settings, from SingleLink 0 to DynamicLAG 3, with count 4.
 */
namespace SpinnakerNET
{
    public enum GevPhysicalLinkConfigurationEnums
    {
        SingleLink = 0,
        MultiLink = 1,
        StaticLAG = 2,
        DynamicLAG = 3,
        NUM_GEVPHYSICALLINKCONFIGURATION = 4,
    }
}
