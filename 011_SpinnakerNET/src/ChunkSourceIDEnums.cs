/*
 * Three source IDs, 0 to 2, plus their count 3 in NUM_.
 */
namespace SpinnakerNET
{
    public enum ChunkSourceIDEnums
    {
        Source0 = 0,
        Source1 = 1,
        Source2 = 2,
        NUM_CHUNKSOURCEID = 3,
    }
}
