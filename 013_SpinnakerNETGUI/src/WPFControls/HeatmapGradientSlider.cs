using System.Windows.Media;
using SpinnakerNET;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Picks the colours a heatmap runs between: a range slider over the heatmap colours (black
    /// through blue, cyan, green, yellow and red to white, numbered as HeatmapColor) with their
    /// gradient above it.
    /// </summary>
    public class HeatmapGradientSlider : HeatmapRangeSlider
    {
        public HeatmapGradientSlider()
            : base((uint)HeatmapColor.HEATMAP_BLACK, (uint)HeatmapColor.HEATMAP_WHITE)
        {
            Color[] colors = { Colors.Black, Colors.Blue, Colors.Cyan, Colors.Lime, Colors.Yellow, Colors.Red, Colors.White };
            GradientStopCollection stops = new GradientStopCollection();
            for (int i = 0; i < colors.Length; i++)
            {
                stops.Add(new GradientStop(colors[i], (double)i / (colors.Length - 1)));
            }
            Band.Background = new LinearGradientBrush(stops, 0);
            LowerTextValue = "Black";
            UpperTextValue = "White";
        }
    }
}
