/*
 * Three status values, Auto 0, Off 1 and Tripped 2, with count 3.
 */
namespace SpinnakerNET
{
    public enum CxpPoCxpStatusEnums
    {
        Auto = 0,
        Off = 1,
        Tripped = 2,
        NUM_CXPPOCXPSTATUS = 3,
    }
}
