/*
 * Five operations, from Open 0 through Delete 4, with count 5.
 */
namespace SpinnakerNET
{
    public enum FileOperationSelectorEnums
    {
        Open = 0,
        Close = 1,
        Read = 2,
        Write = 3,
        Delete = 4,
        NUM_FILEOPERATIONSELECTOR = 5,
    }
}
