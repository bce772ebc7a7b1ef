/*
 * Uses the same six names and numbers as ChunkScan3dCoordinateReferenceSelectorEnums, 0 to 5, with
 * the count 6 in NUM_.
 */
namespace SpinnakerNET
{
    public enum ChunkScan3dCoordinateTransformSelectorEnums
    {
        RotationX = 0,
        RotationY = 1,
        RotationZ = 2,
        TranslationX = 3,
        TranslationY = 4,
        TranslationZ = 5,
        NUM_CHUNKSCAN3DCOORDINATETRANSFORMSELECTOR = 6,
    }
}
