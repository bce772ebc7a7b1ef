/*
 * Three events numbered 0 to 2. The member Error here is 0 and is distinct from the Error enum
 * type.
 */
namespace SpinnakerNET
{
    public enum EventSelectorEnums
    {
        Error = 0,
        ExposureEnd = 1,
        SerialPortReceive = 2,
        NUM_EVENTSELECTOR = 3,
    }
}
