using System;
using System.Windows;
using System.Windows.Controls;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// The region of interest control: the sensor area with the image's region drawn on it, which
    /// the mouse moves and resizes (ROIControl), its position and size as text, and buttons that
    /// set the whole sensor or centre the region.
    /// </summary>
    public sealed class CustomImageControl : BaseClass
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(CustomImageControl));

        /// <summary>
        /// Holds the control's parts; a placeholder for a missing feature replaces them.
        /// </summary>
        internal Grid rootLayout = new Grid();

        private readonly TextBlock _position = new TextBlock();
        private readonly TextBlock _dimension = new TextBlock();
        private readonly Button _maxButton = new Button { Content = "Max Size", Margin = new Thickness(2) };
        private readonly Button _centerButton = new Button { Content = "Center", Margin = new Thickness(2) };
        private ROIControl _roi;

        public CustomImageControl()
        {
            rootLayout.RowDefinitions.Add(new RowDefinition());
            rootLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal };
            bar.Children.Add(_maxButton);
            bar.Children.Add(_centerButton);
            bar.Children.Add(new StackPanel { Children = { _position, _dimension }, VerticalAlignment = VerticalAlignment.Center });
            Grid.SetRow(bar, 1);
            rootLayout.Children.Add(bar);
            _maxButton.Click += (sender, e) => _roi?.SetMaxROI();
            _centerButton.Click += (sender, e) => _roi?.SetCenterROI();
            Content = rootLayout;
        }

        /// <summary>
        /// Draws the region of the node map's Width, Height, OffsetX and OffsetY; the node name
        /// is not used.
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            _nodeMap = nodemap;
            _propertyToControl = nodename;
            _roi = new ROIControl(nodemap);
            _roi.OnUpdateImageTextInformation += (position, dimension) =>
            {
                _position.Text = position;
                _dimension.Text = dimension;
            };
            _roi.OnUpdateMaxImageSizeButton += status => _maxButton.IsEnabled = status;
            _roi.OnUpdateCenterROIButton += status => _centerButton.IsEnabled = status;
            rootLayout.Children.Add(_roi);
            _featureAvailable = _roi.Connect();
            if (!_featureAvailable)
            {
                log.Debug(String.Format("{0}Problem connecting the region of interest control.", FormattedSerialNumber));
                IsEnabled = false;
            }
        }

        public override void Refresh()
        {
            _roi?.Refresh();
        }

        public override void Disconnect()
        {
            _roi?.UnInitializePage();
            base.Disconnect();
        }
    }
}
