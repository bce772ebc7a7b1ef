/*
 * Little is 0 and Big is 1. DeviceStreamChannelEndiannessEnums numbers the same names the opposite
 * way.
 */
namespace SpinnakerNET
{
    public enum DeviceRegistersEndiannessEnums
    {
        Little = 0,
        Big = 1,
        NUM_DEVICEREGISTERSENDIANNESS = 2,
    }
}
