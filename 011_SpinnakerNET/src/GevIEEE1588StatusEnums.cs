/*
 * Nine states numbered 0 to 8, with Initializing first and Slave last. NUM_ holds 9.
 */
namespace SpinnakerNET
{
    public enum GevIEEE1588StatusEnums
    {
        Initializing = 0,
        Faulty = 1,
        Disabled = 2,
        Listening = 3,
        PreMaster = 4,
        Master = 5,
        Passive = 6,
        Uncalibrated = 7,
        Slave = 8,
        NUM_GEVIEEE1588STATUS = 9,
    }
}
