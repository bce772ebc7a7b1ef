/*
 * Read 0, Write 1 and ReadWrite 2, plus count 3.
 */
namespace SpinnakerNET
{
    public enum FileOpenModeEnums
    {
        Read = 0,
        Write = 1,
        ReadWrite = 2,
        NUM_FILEOPENMODE = 3,
    }
}
