/*
 * Twenty-two option names numbered 0 to 21 in declaration order, with count 22 in NUM_. Each value
 * is the option's position in this list, not a bit mask, so options cannot be combined as flags.
 * For example, SerialNumber | HeartbeatDisable = 1 | 2 = 3, which is LinkSpeed.
 */
namespace SpinnakerNET
{
    public enum GevSupportedOptionSelectorEnums
    {
        UserDefinedName = 0,
        SerialNumber = 1,
        HeartbeatDisable = 2,
        LinkSpeed = 3,
        CCPApplicationSocket = 4,
        ManifestTable = 5,
        TestData = 6,
        DiscoveryAckDelay = 7,
        DiscoveryAckDelayWritable = 8,
        ExtendedStatusCodes = 9,
        Action = 10,
        PendingAck = 11,
        EventData = 12,
        Event = 13,
        PacketResend = 14,
        WriteMem = 15,
        CommandsConcatenation = 16,
        IPConfigurationLLA = 17,
        IPConfigurationDHCP = 18,
        IPConfigurationPersistentIP = 19,
        StreamChannelSourceSocket = 20,
        MessageChannelSourceSocket = 21,
        NUM_GEVSUPPORTEDOPTIONSELECTOR = 22,
    }
}
