/*
 * Value is a dependency property that coerces every value it is given into Minimum to Maximum. It
 * raises the bubbling ValueChanged routed event whenever the coerced value changes. Changing
 * Minimum or Maximum re-coerces the current value. Each arrow is a transparent-filled rectangle
 * that steps Value on a left press, with a triangle drawn over it that does not take hits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Up and down arrows that step a value by Change between Minimum and Maximum. The arrows are
    /// the rectangles UpRect and DownRect, which the hosting controls also look for in their own
    /// mouse handlers. An arrow steps on the press, so a host's preview handler that marks the
    /// press handled takes the arrow's step over.
    /// </summary>
    public class SpinnerControl : UserControl
    {
        /// <summary>
        /// BindsTwoWayByDefault lets a binding on Value write arrow steps back to its source;
        /// CoerceToRange runs on every set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal),
            typeof(SpinnerControl), new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnValueChanged, CoerceToRange));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(SpinnerControl));

        /// <summary>
        /// Unbounded by default: the full decimal range.
        /// </summary>
        private decimal _minimum = decimal.MinValue;
        private decimal _maximum = decimal.MaxValue;

        public SpinnerControl()
        {
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            // Value += Change passes through coercion, so at Maximum the up arrow leaves Value
            // unchanged and raises no ValueChanged.
            AddArrow(grid, "UpRect", "M 0 4 L 4 0 L 8 4 Z", 0, () => Value += Change);
            AddArrow(grid, "DownRect", "M 0 0 L 8 0 L 4 4 Z", 1, () => Value -= Change);
            Content = grid;
        }

        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public decimal Minimum
        {
            get { return _minimum; }
            // Re-coercing clamps the current value at once: Value 10 with Maximum set to 5 becomes
            // 5 and raises ValueChanged from 10 to 5.
            set { _minimum = value; CoerceValue(ValueProperty); }
        }

        public decimal Maximum
        {
            get { return _maximum; }
            set { _maximum = value; CoerceValue(ValueProperty); }
        }

        /// <summary>
        /// The step of one click on an arrow.
        /// </summary>
        public decimal Change { get; set; } = 1;

        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static object CoerceToRange(DependencyObject d, object value)
        {
            SpinnerControl spinner = (SpinnerControl)d;
            // Minimum wins when it exceeds Maximum: with Minimum 5, Maximum 3 and value 4,
            // Math.Min gives 3 and Math.Max then gives 5.
            return Math.Max(spinner._minimum, Math.Min(spinner._maximum, (decimal)value));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SpinnerControl)d).RaiseEvent(new RoutedPropertyChangedEventArgs<decimal>((decimal)e.OldValue, (decimal)e.NewValue, ValueChangedEvent));
        }

        private void AddArrow(Grid grid, string name, string arrow, int row, Action step)
        {
            // The transparent fill makes the whole rectangle take clicks, not just its outline;
            // the name is what hosts look up.
            Rectangle rect = new Rectangle { Name = name, Width = 14, Height = 9, Fill = Brushes.Transparent, Stroke = Brushes.Gray };
            rect.MouseLeftButtonDown += (sender, e) => step();
            // The triangle is 8 by 4 units, pointing up or down, and ignores hits so a press on it
            // lands on the rectangle beneath.
            Path path = new Path
            {
                Data = Geometry.Parse(arrow),
                Fill = Brushes.Black,
                IsHitTestVisible = false,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(rect, row);
            Grid.SetRow(path, row);
            grid.Children.Add(rect);
            grid.Children.Add(path);
        }
    }
}
