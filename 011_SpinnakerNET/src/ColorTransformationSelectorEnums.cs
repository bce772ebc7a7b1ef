/*
 * Two transformation choices, RGBtoRGB 0 and RGBtoYUV 1, and their count 2.
 */
namespace SpinnakerNET
{
    public enum ColorTransformationSelectorEnums
    {
        RGBtoRGB = 0,
        RGBtoYUV = 1,
        NUM_COLORTRANSFORMATIONSELECTOR = 2,
    }
}
