/*
 * Off 0, Once 1 and Continuous 2, with count 3.
 */
namespace SpinnakerNET
{
    public enum ExposureAutoEnums
    {
        Off = 0,
        Once = 1,
        Continuous = 2,
        NUM_EXPOSUREAUTO = 3,
    }
}
