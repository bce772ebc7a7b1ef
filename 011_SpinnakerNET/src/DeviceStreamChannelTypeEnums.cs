/*
 * Transmitter 0 and Receiver 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum DeviceStreamChannelTypeEnums
    {
        Transmitter = 0,
        Receiver = 1,
        NUM_DEVICESTREAMCHANNELTYPE = 2,
    }
}
