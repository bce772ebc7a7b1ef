/*
 * Success is 0, so an unset status reads as Success. The count is 3.
 */
namespace SpinnakerNET
{
    public enum FileOperationStatusEnums
    {
        Success = 0,
        Failure = 1,
        Overflow = 2,
        NUM_FILEOPERATIONSTATUS = 3,
    }
}
