/*
 * Two distance units, Millimeter 0 and Inch 1, then the count 2.
 */
namespace SpinnakerNET
{
    public enum ChunkScan3dDistanceUnitEnums
    {
        Millimeter = 0,
        Inch = 1,
        NUM_CHUNKSCAN3DDISTANCEUNIT = 2,
    }
}
