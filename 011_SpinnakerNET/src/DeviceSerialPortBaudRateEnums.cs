/*
 * Values are positions 0 to 7, not rates: Baud115200 casts to 4, not 115200. The count is 8.
 */
namespace SpinnakerNET
{
    public enum DeviceSerialPortBaudRateEnums
    {
        Baud9600 = 0,
        Baud19200 = 1,
        Baud38400 = 2,
        Baud57600 = 3,
        Baud115200 = 4,
        Baud230400 = 5,
        Baud460800 = 6,
        Baud921600 = 7,
        NUM_DEVICESERIALPORTBAUDRATE = 8,
    }
}
