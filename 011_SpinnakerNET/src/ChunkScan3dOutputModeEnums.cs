/*
 * Eleven output modes numbered 0 to 10 in declaration order, and NUM_ at 11 is their count.
 */
namespace SpinnakerNET
{
    public enum ChunkScan3dOutputModeEnums
    {
        UncalibratedC = 0,
        CalibratedABC_Grid = 1,
        CalibratedABC_PointCloud = 2,
        CalibratedAC = 3,
        CalibratedAC_Linescan = 4,
        CalibratedC = 5,
        CalibratedC_Linescan = 6,
        RectifiedC = 7,
        RectifiedC_Linescan = 8,
        DisparityC = 9,
        DisparityC_Linescan = 10,
        /// <summary>
        /// NUM_ is one past the last real mode, so a valid mode satisfies 0 &lt;= value &lt; 11.
        /// </summary>
        NUM_CHUNKSCAN3DOUTPUTMODE = 11,
    }
}
