/*
 * The stored value is one less than the named count: One is 0 and Three is 2.
 */
namespace SpinnakerNET
{
    public enum ClTimeSlotsCountEnums
    {
        One = 0,
        Two = 1,
        Three = 2,
        NUM_CLTIMESLOTSCOUNT = 3,
    }
}
