/*
 * Active is 0 and Inactive is 1, so an unset field reads as Active. The count is 2.
 */
namespace SpinnakerNET
{
    public enum DeviceConnectionStatusEnums
    {
        Active = 0,
        Inactive = 1,
        NUM_DEVICECONNECTIONSTATUS = 2,
    }
}
