/*
 * Link settings with Auto at 0, then five rates for each _X group. The value is 1 + 5*(X-1) + the
 * rate position, where positions 0 to 4 are CXP1, 2, 3, 5 and 6. For example, CXP3_X4 = 1 + 15 + 2
 * = 18. NUM_ is 31.
 */
namespace SpinnakerNET
{
    public enum CxpLinkConfigurationEnums
    {
        Auto = 0,
        CXP1_X1 = 1,
        CXP2_X1 = 2,
        CXP3_X1 = 3,
        CXP5_X1 = 4,
        CXP6_X1 = 5,
        CXP1_X2 = 6,
        CXP2_X2 = 7,
        CXP3_X2 = 8,
        CXP5_X2 = 9,
        CXP6_X2 = 10,
        CXP1_X3 = 11,
        CXP2_X3 = 12,
        CXP3_X3 = 13,
        CXP5_X3 = 14,
        CXP6_X3 = 15,
        CXP1_X4 = 16,
        CXP2_X4 = 17,
        CXP3_X4 = 18,
        CXP5_X4 = 19,
        CXP6_X4 = 20,
        CXP1_X5 = 21,
        CXP2_X5 = 22,
        CXP3_X5 = 23,
        CXP5_X5 = 24,
        CXP6_X5 = 25,
        CXP1_X6 = 26,
        CXP2_X6 = 27,
        CXP3_X6 = 28,
        CXP5_X6 = 29,
        CXP6_X6 = 30,
        NUM_CXPLINKCONFIGURATION = 31,
    }
}
