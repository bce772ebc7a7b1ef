using System.Windows.Forms;
using SpinnakerNET;
using SpinnakerNET.GUI.WinFormControls;

namespace GUIExample
{
    /// <summary>
    /// The histogram of a camera's stream: while the camera acquires, each frame goes to the
    /// library's histogram control with its BGRa8 conversion's bitmap, as the drawing window hands
    /// on its frames.
    /// </summary>
    internal class CameraHistogram : ManagedImageEventHandler
    {
        private readonly IManagedCamera _camera;

        internal CameraHistogram(IManagedCamera camera)
        {
            _camera = camera;
            Control = new HistogramControlInternal();
            Control.Margin = new Padding(3);
        }

        internal HistogramControlInternal Control { get; }

        /// <summary>
        /// The handler is registered before acquisition starts, so no frame is missed.
        /// </summary>
        internal void Start()
        {
            _camera.RegisterEventHandler(this);
            _camera.BeginAcquisition();
        }

        internal void Stop()
        {
            if (_camera.IsStreaming())
            {
                _camera.EndAcquisition();
            }
            _camera.UnregisterEventHandler(this);
            Control.Cleanup();
        }

        protected override void OnImageEvent(ManagedImage image)
        {
            using (IManagedImage converted = image.Convert(PixelFormatEnums.BGRa8))
            {
                Control.UpdateCameraImage(image, converted.bitmap);
            }
            image.Dispose();
        }
    }
}
