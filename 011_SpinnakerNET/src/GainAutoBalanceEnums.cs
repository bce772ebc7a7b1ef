/*
 * Off 0, Once 1 and Continuous 2, as in GainAutoEnums, with count 3.
 */
namespace SpinnakerNET
{
    public enum GainAutoBalanceEnums
    {
        Off = 0,
        Once = 1,
        Continuous = 2,
        NUM_GAINAUTOBALANCE = 3,
    }
}
