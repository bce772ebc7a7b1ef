using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Progress shown as a ring that fills clockwise from the top, with the percentage inside and
    /// a message above and below; the camera selection shows it while a long task runs.
    /// </summary>
    public class CircularProgressBar : UserControl
    {
        private const double Diameter = 120;
        private const double RingThickness = 10;

        private readonly TextBlock _top = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(5) };
        private readonly TextBlock _bottom = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(5), TextWrapping = TextWrapping.Wrap };
        private readonly TextBlock _percent = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, FontSize = 20 };
        private readonly Path _arc = new Path { Stroke = Brushes.SteelBlue, StrokeThickness = RingThickness };
        private double _value;

        public CircularProgressBar()
        {
            Grid ring = new Grid { Width = Diameter, Height = Diameter, HorizontalAlignment = HorizontalAlignment.Center };
            ring.Children.Add(new Ellipse { Stroke = Brushes.LightGray, StrokeThickness = RingThickness });
            ring.Children.Add(_arc);
            ring.Children.Add(_percent);

            StackPanel root = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            root.Children.Add(_top);
            root.Children.Add(ring);
            root.Children.Add(_bottom);
            Content = root;
            Value = 0;
        }

        /// <summary>
        /// Percent done, 0 to 100.
        /// </summary>
        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                double fraction = Math.Max(0, Math.Min(value, 100)) / 100;
                _percent.Text = String.Format("{0:0}%", fraction * 100);

                // The arc runs along the middle of the ring; a full ring stops just short of its
                // start, since an arc cannot end where it begins.
                double radius = (Diameter - RingThickness) / 2;
                double angle = Math.Min(fraction, 0.9999) * 2 * Math.PI;
                Point centre = new Point(Diameter / 2, Diameter / 2);
                PathFigure figure = new PathFigure { StartPoint = new Point(centre.X, centre.Y - radius) };
                figure.Segments.Add(new ArcSegment(
                    new Point(centre.X + radius * Math.Sin(angle), centre.Y - radius * Math.Cos(angle)),
                    new Size(radius, radius), 0, angle > Math.PI, SweepDirection.Clockwise, true));
                PathGeometry geometry = new PathGeometry();
                geometry.Figures.Add(figure);
                _arc.Data = fraction > 0 ? geometry : null;
            }
        }

        public string TopMessage
        {
            get { return _top.Text; }
            set { _top.Text = value; }
        }

        public string BottomMessage
        {
            get { return _bottom.Text; }
            set { _bottom.Text = value; }
        }
    }
}
