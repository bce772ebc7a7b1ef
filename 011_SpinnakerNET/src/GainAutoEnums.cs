/*
 * The same three values as ExposureAutoEnums, from Off 0 to Continuous 2.
 */
namespace SpinnakerNET
{
    public enum GainAutoEnums
    {
        Off = 0,
        Once = 1,
        Continuous = 2,
        NUM_GAINAUTO = 3,
    }
}
