/*
 * NotSupported 0, Disabled 1 and Enabled 2. The count member NUMFILTERDRIVERSTATUS is 3.
 */
namespace SpinnakerNET
{
    public enum FilterDriverStatusEnum
    {
        NotSupported = 0,
        Disabled = 1,
        Enabled = 2,
        NUMFILTERDRIVERSTATUS = 3,
    }
}
