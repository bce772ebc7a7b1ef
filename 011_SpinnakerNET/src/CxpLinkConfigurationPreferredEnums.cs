/*
 * Uses the same CXP grid as CxpLinkConfigurationEnums but without Auto, so every value is one
 * lower. The value is 5*(X-1) + the rate position, for example CXP3_X4 = 15 + 2 = 17. The count is
 * 30.
 */
namespace SpinnakerNET
{
    public enum CxpLinkConfigurationPreferredEnums
    {
        CXP1_X1 = 0,
        CXP2_X1 = 1,
        CXP3_X1 = 2,
        CXP5_X1 = 3,
        CXP6_X1 = 4,
        CXP1_X2 = 5,
        CXP2_X2 = 6,
        CXP3_X2 = 7,
        CXP5_X2 = 8,
        CXP6_X2 = 9,
        CXP1_X3 = 10,
        CXP2_X3 = 11,
        CXP3_X3 = 12,
        CXP5_X3 = 13,
        CXP6_X3 = 14,
        CXP1_X4 = 15,
        CXP2_X4 = 16,
        CXP3_X4 = 17,
        CXP5_X4 = 18,
        CXP6_X4 = 19,
        CXP1_X5 = 20,
        CXP2_X5 = 21,
        CXP3_X5 = 22,
        CXP5_X5 = 23,
        CXP6_X5 = 24,
        CXP1_X6 = 25,
        CXP2_X6 = 26,
        CXP3_X6 = 27,
        CXP5_X6 = 28,
        CXP6_X6 = 29,
        NUM_CXPLINKCONFIGURATIONPREFERRED = 30,
    }
}
