/*
 * Device 0 and Host 1, the same numbers as GenICamXMLLocationEnum, with count 2.
 */
namespace SpinnakerNET
{
    public enum GUIXMLLocationEnum
    {
        Device = 0,
        Host = 1,
        NUMGUIXMLLOCATION = 2,
    }
}
