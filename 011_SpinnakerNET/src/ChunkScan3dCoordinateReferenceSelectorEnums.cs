/*
 * Names six selector values numbered 0 to 5, and the trailing NUM_ member, 6, equals their count.
 */
namespace SpinnakerNET
{
    public enum ChunkScan3dCoordinateReferenceSelectorEnums
    {
        RotationX = 0,
        RotationY = 1,
        RotationZ = 2,
        TranslationX = 3,
        TranslationY = 4,
        TranslationZ = 5,
        NUM_CHUNKSCAN3DCOORDINATEREFERENCESELECTOR = 6,
    }
}
