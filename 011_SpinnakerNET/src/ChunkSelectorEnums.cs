/*
 * Fifteen chunk kinds numbered 0 to 14 in declaration order. NUM_CHUNKSELECTOR, 15, is their count
 * and lies outside the valid range.
 */
namespace SpinnakerNET
{
    public enum ChunkSelectorEnums
    {
        Image = 0,
        CRC = 1,
        FrameID = 2,
        OffsetX = 3,
        OffsetY = 4,
        Width = 5,
        Height = 6,
        ExposureTime = 7,
        Gain = 8,
        BlackLevel = 9,
        PixelFormat = 10,
        Timestamp = 11,
        SequencerSetActive = 12,
        SerialData = 13,
        ExposureEndLineStatusAll = 14,
        NUM_CHUNKSELECTOR = 15,
    }
}
