/*
 * Auto 0 and SlaveOnly 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum GevIEEE1588ModeEnums
    {
        Auto = 0,
        SlaveOnly = 1,
        NUM_GEVIEEE1588MODE = 2,
    }
}
