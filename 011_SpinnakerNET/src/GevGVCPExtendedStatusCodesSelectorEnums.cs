/*
 * Version1_1 is 0 and Version2_0 is 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum GevGVCPExtendedStatusCodesSelectorEnums
    {
        Version1_1 = 0,
        Version2_0 = 1,
        NUM_GEVGVCPEXTENDEDSTATUSCODESSELECTOR = 2,
    }
}
