/*
 * Two test modes, Off 0 and Mode1 1, plus the count 2.
 */
namespace SpinnakerNET
{
    public enum CxpConnectionTestModeEnums
    {
        Off = 0,
        Mode1 = 1,
        NUM_CXPCONNECTIONTESTMODE = 2,
    }
}
