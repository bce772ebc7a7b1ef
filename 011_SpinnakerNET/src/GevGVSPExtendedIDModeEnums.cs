/*
 * Off 0 and On 1, the reverse of the heartbeat enum's order, with count 2.
 */
namespace SpinnakerNET
{
    public enum GevGVSPExtendedIDModeEnums
    {
        Off = 0,
        On = 1,
        NUM_GEVGVSPEXTENDEDIDMODE = 2,
    }
}
