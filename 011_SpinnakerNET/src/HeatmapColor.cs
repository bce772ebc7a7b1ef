/*
 * Seven colors numbered 1 to 7 with no zero member, so default(HeatmapColor) is 0, which names
 * none of them.
 */
namespace SpinnakerNET
{
    public enum HeatmapColor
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
