/*
 * Two reference values, 0 and 1, followed by their count 2.
 */
namespace SpinnakerNET
{
    public enum ChunkScan3dCoordinateSystemReferenceEnums
    {
        Anchor = 0,
        Transformed = 1,
        NUM_CHUNKSCAN3DCOORDINATESYSTEMREFERENCE = 2,
    }
}
