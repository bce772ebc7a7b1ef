/*
 * Two sliders share one minimum and maximum and start at its two ends. Whichever the user moves,
 * OnSliderValueChanged pushes the other one along when they would cross, then raises
 * PropertyChanged for the moved one. LowerValue and UpperValue read the sliders as whole numbers.
 * The end texts are left for the caller or a subclass to set, and Band for a subclass to paint.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Picks a range, lower and upper value, with two sliders between texts at its ends; the heatmap
    /// dialog edits its range of interest (percent, 0 to 100) with it. The lower value never
    /// passes the upper one.
    /// </summary>
    public class HeatmapRangeSlider : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Snapping to ticks of 1 keeps dragged values whole, so the uint casts in LowerValue and
        /// UpperValue have no fraction to drop.
        /// </summary>
        private readonly Slider _lower = new Slider { IsSnapToTickEnabled = true, TickFrequency = 1 };
        private readonly Slider _upper = new Slider { IsSnapToTickEnabled = true, TickFrequency = 1 };
        private readonly TextBlock _lowerText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 5, 0) };
        private readonly TextBlock _upperText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(5, 0, 0, 0) };

        /// <summary>
        /// Stands between the texts above the sliders; a subclass may paint it.
        /// </summary>
        protected readonly Border Band = new Border { Height = 12, Margin = new Thickness(5, 0, 5, 0) };

        public event PropertyChangedEventHandler PropertyChanged;

        public HeatmapRangeSlider() : this(0, 100)
        {
        }

        /// <summary>
        /// Both sliders get the same range before the handler is attached. Setting _upper to the
        /// maximum afterwards leaves the lower slider at the minimum, so a new control spans the
        /// whole range, such as 0 to 100.
        /// </summary>
        protected HeatmapRangeSlider(uint minimum, uint maximum)
        {
            foreach (Slider slider in new[] { _lower, _upper })
            {
                slider.Minimum = minimum;
                slider.Maximum = maximum;
                slider.MinWidth = 200;
                slider.ValueChanged += OnSliderValueChanged;
            }
            _upper.Value = maximum;

            StackPanel sliders = new StackPanel();
            sliders.Children.Add(Band);
            sliders.Children.Add(_lower);
            sliders.Children.Add(_upper);
            DockPanel root = new DockPanel();
            DockPanel.SetDock(_lowerText, Dock.Left);
            DockPanel.SetDock(_upperText, Dock.Right);
            root.Children.Add(_lowerText);
            root.Children.Add(_upperText);
            // Added last, the sliders fill the space between the two docked texts.
            root.Children.Add(sliders);
            Content = root;
        }

        public uint LowerValue
        {
            get { return (uint)_lower.Value; }
            set { _lower.Value = value; }
        }

        public uint UpperValue
        {
            get { return (uint)_upper.Value; }
            set { _upper.Value = value; }
        }

        public string LowerTextValue
        {
            get { return _lowerText.Text; }
            set { _lowerText.Text = value; }
        }

        public string UpperTextValue
        {
            get { return _upperText.Text; }
            set { _upperText.Text = value; }
        }

        /// <summary>
        /// Setting the other slider raises this handler again for that slider. By then the values
        /// are equal, so that inner call only reports the other slider. Example: lower 40, upper
        /// 60, lower dragged to 70: upper becomes 70, UpperValue is reported, then LowerValue.
        /// </summary>
        private void OnSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider moved pushes the other one along rather than cross it.
            if (_lower.Value > _upper.Value)
            {
                if (sender == _lower)
                {
                    _upper.Value = _lower.Value;
                }
                else
                {
                    _lower.Value = _upper.Value;
                }
            }
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sender == _lower ? "LowerValue" : "UpperValue"));
            }
        }
    }
}
