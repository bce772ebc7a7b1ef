/*
 * Two priority choices, DropFrame 0 and ReduceFrameRate 1, with count 2.
 */
namespace SpinnakerNET
{
    public enum CompressionSaturationPriorityEnums
    {
        DropFrame = 0,
        ReduceFrameRate = 1,
        NUM_COMPRESSIONSATURATIONPRIORITY = 2,
    }
}
