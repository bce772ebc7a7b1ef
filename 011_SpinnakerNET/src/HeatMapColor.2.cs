/*
 * Names seven heat map colours, numbered 1 to 7.
 */
namespace SpinnakerNET
{
    public enum HeatMapColor
    {
        HEATMAP_BLACK = 1,
        HEATMAP_BLUE = 2,
        HEATMAP_CYAN = 3,
        HEATMAP_GREEN = 4,
        HEATMAP_YELLOW = 5,
        HEATMAP_RED = 6,
        HEATMAP_WHITE = 7,
    }
}
