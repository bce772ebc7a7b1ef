/*
 * Three coordinate selectors numbered 0 to 2, with NUM_ giving the count 3.
 */
namespace SpinnakerNET
{
    public enum ChunkScan3dCoordinateSelectorEnums
    {
        CoordinateA = 0,
        CoordinateB = 1,
        CoordinateC = 2,
        NUM_CHUNKSCAN3DCOORDINATESELECTOR = 3,
    }
}
