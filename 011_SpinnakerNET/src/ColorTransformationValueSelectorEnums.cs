/*
 * The nine GainRC entries sit at 3*R+C, for example Gain12 = 3*1+2 = 5. Offset0 to Offset2 follow
 * at 9 to 11, and the count is 12.
 */
namespace SpinnakerNET
{
    public enum ColorTransformationValueSelectorEnums
    {
        Gain00 = 0,
        Gain01 = 1,
        Gain02 = 2,
        Gain10 = 3,
        Gain11 = 4,
        Gain12 = 5,
        Gain20 = 6,
        Gain21 = 7,
        Gain22 = 8,
        Offset0 = 9,
        Offset1 = 10,
        Offset2 = 11,
        NUM_COLORTRANSFORMATIONVALUESELECTOR = 12,
    }
}
