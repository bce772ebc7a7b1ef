/*
 * Seven access states numbered 0 to 6. The count member is NUMDEVICEACCESSSTATUS, with no
 * underscore.
 */
namespace SpinnakerNET
{
    public enum DeviceAccessStatusEnum
    {
        Unknown = 0,
        ReadWrite = 1,
        ReadOnly = 2,
        NoAccess = 3,
        Busy = 4,
        OpenReadWrite = 5,
        OpenReadOnly = 6,
        NUMDEVICEACCESSSTATUS = 7,
    }
}
