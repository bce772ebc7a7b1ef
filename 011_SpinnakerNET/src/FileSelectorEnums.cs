/*
 * Five file targets numbered 0 to 4, with UserSetDefault first and count 5.
 */
namespace SpinnakerNET
{
    public enum FileSelectorEnums
    {
        UserSetDefault = 0,
        UserSet0 = 1,
        UserSet1 = 2,
        UserFile1 = 3,
        SerialPort0 = 4,
        NUM_FILESELECTOR = 5,
    }
}
