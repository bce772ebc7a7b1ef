/*
 * Three choices, Off 0, LineDuplication 1 and Weave 2, with count 3.
 */
namespace SpinnakerNET
{
    public enum DeinterlacingEnums
    {
        Off = 0,
        LineDuplication = 1,
        Weave = 2,
        NUM_DEINTERLACING = 3,
    }
}
