using System;
using SpinnakerNET;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Keeps the drawing window's stream information (the text its status bar shows) up to date:
    /// frame rates, the latest frame's size, format, ID, timestamp and compression ratio, the
    /// cursor, zoom and display size, and the camera's requested frame rate.
    /// </summary>
    class StreamInformationTracker
    {
        private readonly ImageStreamInformation _streamInfo = new ImageStreamInformation();
        private string _compressionRatio = string.Empty;
        private ulong _timestamp;

        public ImageStreamInformation StreamInfo
        {
            get { return _streamInfo; }
        }

        /// <summary>
        /// Frames per second converted, drawn, received from the camera and sent by it.
        /// </summary>
        public void UpdateFrameRates(double processedFPS, double displayedFPS, double receivedFPS, double cameraLeaderFPS)
        {
            _streamInfo.ProcessedFPS = String.Format("{0:0.00}", processedFPS);
            _streamInfo.ConvertedDisplayedFPS = String.Format("{0:0.00}", displayedFPS);
            _streamInfo.ReceivedFPS = String.Format("{0:0.00}", receivedFPS);
            _streamInfo.CameraLeaderFPS = String.Format("{0:0.00}", cameraLeaderFPS);
        }

        /// <summary>
        /// The latest frame's information; its timestamp is shown by UpdateInfoData.
        /// </summary>
        public void UpdateImageInfo(ImageInfo info)
        {
            _streamInfo.Width = info.Width.ToString();
            _streamInfo.Height = info.Height.ToString();
            _streamInfo.PixelFormat = info.PixelFormat ?? string.Empty;
            _streamInfo.BPP = info.BPP.ToString();
            _streamInfo.FrameID = info.FrameId.ToString();
            _compressionRatio = info.CompressionRatio ?? string.Empty;
            _streamInfo.CompressionRatio = _compressionRatio;
            _timestamp = info.Timestamp;
        }

        /// <summary>
        /// Adds the lowest and highest ratio of the stream to a measured compression ratio, as in
        /// "0.45 (0.40 - 0.52)".
        /// </summary>
        public void UpdateCompressionRatioRange(double minimum, double maximum)
        {
            double ratio;
            if (Double.TryParse(_compressionRatio, out ratio))
            {
                _streamInfo.CompressionRatio = String.Format("{0} ({1:0.00} - {2:0.00})", _compressionRatio, minimum, maximum);
            }
        }

        /// <summary>
        /// The camera's requested frame rate and, with updateTimeStamp, the latest frame's
        /// timestamp in device ticks and as seconds and milliseconds of the device clock (its tick
        /// frequency, or nanoseconds where it reports none).
        /// </summary>
        public void UpdateInfoData(IManagedCamera camera, bool updateTimeStamp)
        {
            INodeMap nodeMap = camera.GetNodeMap();
            IFloat frameRate = nodeMap.GetNode<IFloat>("AcquisitionFrameRate");
            _streamInfo.RequestedFPS = frameRate != null && frameRate.IsReadable
                ? String.Format("{0:0.00}", frameRate.Value) : "N/A";

            if (updateTimeStamp)
            {
                IInteger tickFrequency = nodeMap.GetNode<IInteger>("GevTimestampTickFrequency");
                double ticksPerSecond = tickFrequency != null && tickFrequency.IsReadable ? tickFrequency.Value : 1e9;
                _streamInfo.Timestamp = _timestamp.ToString();
                _streamInfo.Seconds = String.Format("{0:0}", Math.Floor(_timestamp / ticksPerSecond));
                _streamInfo.Milliseconds = String.Format("{0:0}", Math.Floor(_timestamp * 1000 / ticksPerSecond));
            }
        }

        public void UpdateCursorPositions(string cursorPosition, string pixelValue)
        {
            _streamInfo.CursorPosition = cursorPosition;
            _streamInfo.PixelValue = pixelValue;
        }

        public void UpdateZoomLevel(string zoomLevel)
        {
            _streamInfo.ZoomLevel = zoomLevel;
        }

        public void UpdateDisplaySize(string displaySize)
        {
            _streamInfo.DisplaySize = displaySize;
        }
    }
}
