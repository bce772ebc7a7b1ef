/*
 * Same numbers as GevCCPEnums, with EnumEntry_GevCCP_ prefixed names and count 3.
 */
namespace SpinnakerNET
{
    public enum GevCCPEnum
    {
        EnumEntry_GevCCP_OpenAccess = 0,
        EnumEntry_GevCCP_ExclusiveAccess = 1,
        EnumEntry_GevCCP_ControlAccess = 2,
        NUMGEVCCP = 3,
    }
}
