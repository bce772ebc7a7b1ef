/*
 * Four roles numbered 0 to 3, with count 4. Despite the similar name, 0 here is Transmitter, not
 * GigEVision.
 */
namespace SpinnakerNET
{
    public enum DeviceTypeEnums
    {
        Transmitter = 0,
        Receiver = 1,
        Transceiver = 2,
        Peripheral = 3,
        NUM_DEVICETYPE = 4,
    }
}
