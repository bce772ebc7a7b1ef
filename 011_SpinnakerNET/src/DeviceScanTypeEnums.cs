/*
 * A single scan type, Areascan at 0, with count 1.
 */
namespace SpinnakerNET
{
    public enum DeviceScanTypeEnums
    {
        Areascan = 0,
        NUM_DEVICESCANTYPE = 1,
    }
}
