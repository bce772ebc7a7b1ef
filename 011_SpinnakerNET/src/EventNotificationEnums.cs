/*
 * On is 0 and Off is 1, so an unset value reads as On. The count is 2.
 */
namespace SpinnakerNET
{
    public enum EventNotificationEnums
    {
        On = 0,
        Off = 1,
        NUM_EVENTNOTIFICATION = 2,
    }
}
