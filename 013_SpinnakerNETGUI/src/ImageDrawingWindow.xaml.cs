using System.Windows;
using System.Windows.Controls;
using SpinnakerNET.GUI.WPFControls;
using SpinnakerNET;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI
{
    public partial class ImageDrawingWindow : Window
    {
        // instance of image drawing control
        ImageDrawingControl _imageDrawingControl;

        // constructor
        public ImageDrawingWindow()
        {
            // prepare primary UI element
            InitializeComponent();

            // instantiate view control
            _imageDrawingControl = new ImageDrawingControl(false);

            // wrap control with panel so we can dock the UI object
            DockPanel dpChild = new DockPanel();
            dpChild.LastChildFill = true;
            dpChild.Children.Add(_imageDrawingControl);
            this.AddChild(dpChild);

            // make it happen
            this.Title = "Image Drawing Window";

            // The window sizes itself to the image control, so its size follows the displayed
            // content.
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }

        // start streaming images to the control
        public void Start()
        {
            // Start, Stop, Snap and zoom do nothing unless a camera is connected, so calling them
            // early is silently ignored.
            if (_imageDrawingControl != null && _imageDrawingControl.IsConnected())
            {
                _imageDrawingControl.Start();
            }
        }

        // stop streaming images to the control
        public void Stop()
        {
            if (_imageDrawingControl != null && _imageDrawingControl.IsConnected())
            {
                _imageDrawingControl.Stop();
            }
        }

        // snap an image into the control
        public void Snap()
        {
            if (_imageDrawingControl != null && _imageDrawingControl.IsConnected())
            {
                _imageDrawingControl.Snap();
            }
        }

        // connect to a camera
        public bool Connect(IManagedCamera camera, IManagedInterface parentInterface = null)
        {
            if (_imageDrawingControl != null)
            {
                // automatic connect & fetch nodemaps (no transport layer node map for disp-only case)
                return _imageDrawingControl.Connect(camera, null, true, parentInterface);
            }
            // Reached only when the control is missing, so Connect reports failure instead of
            // throwing.
            return false;
        }

        // disconnect from a camera
        public void Disconnect()
        {
            if (_imageDrawingControl != null && _imageDrawingControl.IsConnected())
            {
                _imageDrawingControl.Disconnect();
            }
        }

        // is camera connected?
        public bool IsConnected()
        {
            if (_imageDrawingControl != null)
            {
                return _imageDrawingControl.IsConnected();
            }
            return false;
        }

        // is camera streaming?
        public bool IsStreaming()
        {
            if (_imageDrawingControl != null)
            {
                return _imageDrawingControl.IsStreaming();
            }
            return false;
        }

        // set the Title property in case cannot call Title() directly (e.g. from Dcom context) without risking deadlock
        public void SetTitle(string title)
        {
            this.Title = title;
        }

        // get the Title property in case cannot call Title() directly (e.g. from Dcom context) without risking deadlock
        public string GetTitle()
        {
            return this.Title;
        }

        // popup the window as "modal"
        public void ShowModal()
        {
            // Returns without showing anything when no control exists.
            if (_imageDrawingControl == null)
                return;

            // Blocks until the window closes; the connection is not stopped or disconnected here.
            this.ShowDialog();
        }

        public void SetZoomPercentage(double zoomPercentage)
        {
            if (_imageDrawingControl != null && _imageDrawingControl.IsConnected())
            {
                _imageDrawingControl.SetZoomPercentage(zoomPercentage);
            }
        }

    } // partial class
} // namespace
