/*
 * Big is 0 and Little is 1, the reverse of DeviceRegistersEndiannessEnums, so convert between them
 * by name.
 */
namespace SpinnakerNET
{
    public enum DeviceStreamChannelEndiannessEnums
    {
        Big = 0,
        Little = 1,
        NUM_DEVICESTREAMCHANNELENDIANNESS = 2,
    }
}
