/*
 * Three correction modes with count 3. The member named Zero is 2, not 0.
 */
namespace SpinnakerNET
{
    public enum DefectCorrectionModeEnums
    {
        Average = 0,
        Highlight = 1,
        Zero = 2,
        NUM_DEFECTCORRECTIONMODE = 3,
    }
}
