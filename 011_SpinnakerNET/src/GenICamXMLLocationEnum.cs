/*
 * Device 0 and Host 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum GenICamXMLLocationEnum
    {
        Device = 0,
        Host = 1,
        NUMGENICAMXMLLOCATION = 2,
    }
}
