/*
 * Legacy 0 and Standard 1, with count 2 in NUMDEVICEENDIANESSMECHANISM.
 */
namespace SpinnakerNET
{
    public enum DeviceEndianessMechanismEnum
    {
        Legacy = 0,
        Standard = 1,
        NUMDEVICEENDIANESSMECHANISM = 2,
    }
}
