/*
 * Three indicator modes, Inactive 0, Active 1 and ErrorStatus 2, with count 3.
 */
namespace SpinnakerNET
{
    public enum DeviceIndicatorModeEnums
    {
        Inactive = 0,
        Active = 1,
        ErrorStatus = 2,
        NUM_DEVICEINDICATORMODE = 3,
    }
}
