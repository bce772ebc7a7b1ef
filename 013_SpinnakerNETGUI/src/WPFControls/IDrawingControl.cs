using SpinnakerNET;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// The surface ImageDrawingControl shows a camera's stream on (DXImageDrawingWindow): it
    /// connects to the camera, runs the stream and opens the image tools.
    /// </summary>
    interface IDrawingControl
    {
        /// <summary>
        /// Connects to the camera, starting acquisition when BeginAcquisition is set; false when
        /// it could not.
        /// </summary>
        bool SetCamera(IManagedCamera camera, bool BeginAcquisition = true);

        void Disconnect();

        /// <summary>
        /// Stops the stream and releases the drawing resources.
        /// </summary>
        void CleanUp();

        void Start();

        /// <summary>
        /// Stops the stream; false when it was not running.
        /// </summary>
        bool Stop();

        /// <summary>
        /// Grabs and shows a single image; false when none came.
        /// </summary>
        bool Snap();

        /// <summary>
        /// Whether an image is held on the display that can be saved.
        /// </summary>
        bool GetImageHoldingStatus();

        void SaveImage();

        /// <summary>
        /// Draws on the GPU when status is set, else in software.
        /// </summary>
        void SetRenderingMethod(bool status);

        void SetZoomPercentage(double zoomPercentage);

        void ZoomIn();

        void ZoomOut();

        void ToggleLoupeTool();

        void ToggleHistogramWindow();

        void ToggleRecordingWindow();
    }
}
