/*
 * Two selectors, All 0 and Sensor 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum DecimationSelectorEnums
    {
        All = 0,
        Sensor = 1,
        NUM_DECIMATIONSELECTOR = 2,
    }
}
