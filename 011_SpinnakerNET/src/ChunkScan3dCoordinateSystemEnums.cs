/*
 * Three coordinate system choices, numbered 0 to 2, and NUM_ holds their count, 3.
 */
namespace SpinnakerNET
{
    public enum ChunkScan3dCoordinateSystemEnums
    {
        Cartesian = 0,
        Spherical = 1,
        Cylindrical = 2,
        NUM_CHUNKSCAN3DCOORDINATESYSTEM = 3,
    }
}
