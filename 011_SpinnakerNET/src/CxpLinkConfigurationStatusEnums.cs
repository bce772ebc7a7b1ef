/*
 * Uses the same CXP grid after None at 0 and Pending at 1, so each value is two above the
 * preferred enum: CXP3_X4 = 2 + 15 + 2 = 19. Converting among the three CXP enums needs this
 * offset or a lookup by name. The count is 32.
 */
namespace SpinnakerNET
{
    public enum CxpLinkConfigurationStatusEnums
    {
        None = 0,
        Pending = 1,
        CXP1_X1 = 2,
        CXP2_X1 = 3,
        CXP3_X1 = 4,
        CXP5_X1 = 5,
        CXP6_X1 = 6,
        CXP1_X2 = 7,
        CXP2_X2 = 8,
        CXP3_X2 = 9,
        CXP5_X2 = 10,
        CXP6_X2 = 11,
        CXP1_X3 = 12,
        CXP2_X3 = 13,
        CXP3_X3 = 14,
        CXP5_X3 = 15,
        CXP6_X3 = 16,
        CXP1_X4 = 17,
        CXP2_X4 = 18,
        CXP3_X4 = 19,
        CXP5_X4 = 20,
        CXP6_X4 = 21,
        CXP1_X5 = 22,
        CXP2_X5 = 23,
        CXP3_X5 = 24,
        CXP5_X5 = 25,
        CXP6_X5 = 26,
        CXP1_X6 = 27,
        CXP2_X6 = 28,
        CXP3_X6 = 29,
        CXP5_X6 = 30,
        CXP6_X6 = 31,
        NUM_CXPLINKCONFIGURATIONSTATUS = 32,
    }
}
