/*
 * Shows live images from a SpinnakerNET camera in a WPF control, with zoom, pan, rotation,
 * crosshair, loupe, histogram, recording and inference overlays. Camera images arrive in
 * ImageEventListener.OnImageEvent on the SDK callback thread, which updates statistics, keeps only
 * the newest frame in _rawImage under _rawImageMutex and signals _rawImageReadyEvent. A convert
 * BackgroundWorker waits on that event and converts the frame to BGRa8 straight into the locked
 * back buffer of a WriteableBitmap. It then redraws on the dispatcher and moves the frame into
 * _outputRawImage and _outputConvertedImage for saving and the histogram. A second worker
 * refreshes stream information about every 33 ms and is pulsed by the converter after each frame.
 * SetCamera and StartCapture set _keepAlive before starting both workers, and StopCapture or
 * finishSnap clear it so both loops exit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using log4net;
using log4net.Core;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using SpinnakerNET.GUI.WinFormControls;
using WinForms = System.Windows.Forms;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for DXImageDrawingWindow.xaml
    /// </summary>
    internal partial class DXImageDrawingWindow : UserControl, IDrawingControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Event name written with every context-menu analytics entry; CheckedString and
        /// UncheckedString are the state words that AnalyticsUpdate sends with it.
        /// </summary>
        private const string DisplayContextMenuString = "DisplayWindowContextMenu";
        private const string CheckedString = "checked";
        private const string UncheckedString = "unchecked";
        /// <summary>
        /// Minimum time in milliseconds between two stream-information refreshes in
        /// UpdateImageInfoWorker, about 30 refreshes per second.
        /// </summary>
        private const double _imageInfoUpdateInterval = 33;
        /// <summary>
        /// Equals the last index of _zoomRange, which has five entries numbered 0 to 4.
        /// </summary>
        private const int ZoomRangeEnd = 4;

        /// <summary>
        /// This logger is keyed by the ImageDrawingControl type, so entries from this control
        /// appear under that logger's name and configuration.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ImageDrawingControl));
        /// <summary>
        /// Separate logger for menu usage events, written at Notice level by AnalyticsUpdate.
        /// </summary>
        private static readonly ILog analytics = LogManager.GetLogger("Analytics");

        /// <summary>
        /// Receives each camera image on the SDK's event thread. It updates frame-rate and
        /// image-info statistics on the owning window and hands the image to the window as
        /// _rawImage for the convert worker to pick up.
        /// </summary>
        private class ImageEventListener : ManagedImageEventHandler
        {
            /// <summary>
            /// Support page that is appended to the warning text logged for incomplete images.
            /// </summary>
            private const string supportArticleUrl = "https://www.vendor.example/support-center/machine-vision/application-note/troubleshooting-image-consistency-errors/";

            /// <summary>
            /// Count of images handled by OnImageEvent. While it is zero the next image is treated
            /// as the first one: it seeds width, height, format and the compression min/max.
            /// </summary>
            private long _grabbedImages; //non zero indicates a grab event has occurred
            /// <summary>
            /// Frame ID of the previous image, used to detect gaps in frame IDs; zero means no
            /// previous image yet, so no gap check is made.
            /// </summary>
            private ulong _previousFrameID;
            /// <summary>
            /// Frame ID and timestamp of the last image used as the baseline for the camera
            /// frame-rate estimate; they are separate from _previousFrameID so that a reset here
            /// does not disturb gap detection.
            /// </summary>
            private ulong _previousReadFrameID;
            private ulong _previousReadTimestamp;
            private DXImageDrawingWindow _drawingWindow;
            /// <summary>
            /// Prefix placed in front of this listener's log messages.
            /// </summary>
            private string _serialNumber = "";
            private double _compressionRatio = 0;
            /// <summary>
            /// Smallest and largest compression ratio seen in this run; public because
            /// UpdateStreamInformation reads them and passes them to the stream tracker.
            /// </summary>
            public double _minCompressionRatio = 0.5;
            public double _maxCompressionRatio = 0.5;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="cam"></param>
            public ImageEventListener(IManagedCamera cam, DXImageDrawingWindow drawingWindow)
            {
                // Only the window reference is stored; every statistic and the image hand-off go
                // through it.
                _drawingWindow = drawingWindow;
            }

            /// <summary>
            /// This method calculates an estimation of the camera's current frame rate.
            /// </summary>
            public void UpdateCameraLeaderFrameRate(IManagedImage pImage)
            {
                // Estimates the camera's frame rate from the frame-ID and timestamp deltas between
                // consecutive images and writes the result into _cameraLeaderFrameRateDX; a null
                // image leaves the previous estimate untouched.
                if (null == pImage)
                {
                    return;
                }

                ulong newTimestamp = pImage.TimeStamp;
                ulong newFrameID = pImage.FrameID;

                // The baseline is reset without producing a rate on the first image (zero
                // baseline) and whenever the frame ID or timestamp does not increase, for example
                // after a camera restart. This keeps the unsigned subtractions below from wrapping
                // and keeps the divisor from being zero.
                if( (newFrameID <= _previousReadFrameID) || (newTimestamp <= _previousReadTimestamp) || 
                    _previousReadTimestamp== 0 || _previousReadFrameID == 0)
                {
                    _previousReadTimestamp = newTimestamp;
                    _previousReadFrameID = newFrameID;
                    return;
                }

                // Rate = frames elapsed × ticks per second ÷ ticks elapsed. With a 1e9 Hz tick
                // rate, frame IDs 100 → 110 and a timestamp gap of 333,333,333 ticks, this gives
                // 10 × 1e9 / 333,333,333 ≈ 30 fps.
                _drawingWindow._cameraLeaderFrameRateDX = ((double)(newFrameID - _previousReadFrameID) * _drawingWindow._tickRate) / (double)(newTimestamp - _previousReadTimestamp);

                _previousReadTimestamp = newTimestamp;
                _previousReadFrameID = newFrameID;
            } // end of UpdateCameraLeaderFrameRate

            /// <summary>
            /// Runs once per camera image. Order matters: statistics and image info are updated
            /// first, then incomplete images may be dropped, then the image replaces _rawImage
            /// under the mutex, and finally the convert worker is woken.
            /// </summary>
            protected override void OnImageEvent(ManagedImage localRawImage)
            {
                //
                // Must ensure that the RawImage update is atomic, to ensure that it doesnt
                // get overwritten during the event handler execution
                //
                _drawingWindow._receivedFrameRate.UpdateFrameRate();
                // Runs for every image, including incomplete ones that are dropped below, so the
                // estimate follows what the camera sends rather than what is displayed.
                UpdateCameraLeaderFrameRate(localRawImage);
                // Size, pixel format and bit depth are captured only from the first image of the
                // run; later changes are not reflected here.
                if (_grabbedImages == 0)
                {
                    _drawingWindow._imageInfo.Width = localRawImage.Width;
                    _drawingWindow._imageInfo.Height = localRawImage.Height;
                    _drawingWindow._imageInfo.PixelFormat = localRawImage.PixelFormatName;
                    _drawingWindow._imageInfo.BPP = localRawImage.BitsPerPixel;
                }

                // Frame ID, timestamp and inference chunk data are refreshed for every image;
                // UpdateInferenceInfo later reads _rawImageChunkInferenceData on the UI thread.
                _drawingWindow._imageInfo.FrameId = localRawImage.FrameID;
                _drawingWindow._imageInfo.Timestamp = localRawImage.TimeStamp;
                _drawingWindow._rawImageChunkInferenceData = new ChunkImageInferenceInfo(localRawImage.ChunkData);

                // The ratio is measured only for complete images while lossless compression is
                // active. Example: DataSize 2,000,000 and ImageSize 4,000,000 give 2,000,000 /
                // 4,000,000 / 2 = 0.25, shown as "0.25".
                if (_drawingWindow._losslessCompressionActive && !localRawImage.IsIncomplete) {
                    // Calculate compression ratio
                    // Divided by two is a workaround for an inconsistent data size in Spinnaker 2.3
                    _compressionRatio = (double)localRawImage.DataSize / localRawImage.ImageSize / 2;
                    // The first image replaces the 0.5 starting values, so the min/max range
                    // reflects only measured ratios.
                    if (_grabbedImages == 0) {
                        _minCompressionRatio = _maxCompressionRatio = _compressionRatio;
                    }
                    _minCompressionRatio = (_compressionRatio < _minCompressionRatio) ? _compressionRatio : _minCompressionRatio;
                    _maxCompressionRatio = (_compressionRatio > _maxCompressionRatio) ? _compressionRatio : _maxCompressionRatio;
                    _drawingWindow._imageInfo.CompressionRatio = string.Format("{0:0.00}", _compressionRatio);
                } else {
                    // Without lossless compression, or for an incomplete image, the info panel
                    // shows N/A.
                    _drawingWindow._imageInfo.CompressionRatio = "N/A";
                }

                // The count is copied to the window so StopCapture can log how many images the run
                // grabbed.
                _grabbedImages++; //number of images successfully grabbed
                _drawingWindow._grabbedImagesDX = _grabbedImages;
                //
                // Check image retrieval status
                //
                if (_previousFrameID != 0)
                {
                    UInt64 thisFrameID = localRawImage.FrameID;

                    // Example: previous ID 38 and current ID 41 give a difference of 3, which is
                    // logged as "missing 2 frame IDs"; the plural "s" is added only when the
                    // difference is above 2.
                    UInt64 missedFrames = thisFrameID - _previousFrameID;
                    // if frameID resets to 0 or 1, it is not a problem.
                    if ((thisFrameID != 0) && (thisFrameID != 1))
                    {
                        // A difference of exactly 1 is a consecutive frame and logs nothing.
                        if (missedFrames > 1)
                        {
                            log.Debug(String.Format("{0} Frame grab loop detected missing {1} frame ID{2}.  FrameID: Current={3}, Previous={4}",
                                _serialNumber, (missedFrames - 1), ((missedFrames > 2) ? "s" : ""), (thisFrameID), (_previousFrameID)));
                        }
                        // Test for error when missedFrames is really large...becomes ULONG_MAX - val
                        else if (missedFrames < 0)
                        {
                            log.Debug(String.Format("{0} Frame grab loop unexpectedly grab frame IDs in reverse order.  FrameID: Current={1}, Previous={2}",
                                _serialNumber, (thisFrameID), (_previousFrameID)));
                        }
                    }

                }
                // Updated for every image so the next gap is measured from this one.
                _previousFrameID = localRawImage.FrameID;

                // Check image retrieval status
                if (localRawImage.IsIncomplete)
                {
                    // Incomplete images are always logged with their status, whether or not they
                    // are displayed.
                    log.Warn(string.Format(
                        "Image received with incomplete status \"{0}\". "
                          + "This can be related to the network hardware used, the CPU workload "
                          + "or the configuration of the network adapter. Try enabling jumbo packets, "
                          + "adjusting packet size/delay and other solutions found in " + supportArticleUrl,
                        localRawImage.ImageStatus.ToString()));

                    // When DisplayIncomplete is off, the image is disposed and the method returns
                    // before _rawImage or the ready event are touched, so the worker keeps the
                    // previous frame.
                    if (!_drawingWindow.DisplayIncomplete)
                    {
                        //a thread may be waiting on this for conversion, discard without birth the image only if it's a user setting
                        localRawImage.Dispose();
                        return;
                    }
                }

                // Waits only 1 ms. If the convert worker holds the mutex, this frame is disposed
                // and dropped rather than blocking the camera callback thread.
                bool status = _drawingWindow._rawImageMutex.WaitOne(1);
                if (!status)
                {
                    // The image is released here because nothing else will take ownership of it.
                    log.Debug(string.Format("{0}In OnImageEvent. Failed to acquire _rawImageMutex",_serialNumber));
                    if (localRawImage != null)
                    {
                        localRawImage.Dispose();
                        localRawImage = null;
                    }
                    return;
                }
                
                // Recording receives the same image object that is about to become _rawImage; the
                // recorder is only called while the recording window reports an active recording.
                if (_drawingWindow.RecordingInProgress)
                {
                    //Record this image
                    _drawingWindow.RecorderControl.AppendImage(localRawImage);
                }

                //clean up _rawImage first
                if (_drawingWindow._rawImage != null)
                {
                    // Any frame still unconverted is disposed, so only the newest frame is kept;
                    // when frames arrive faster than conversion, the older ones are skipped.
                    _drawingWindow._rawImage.Dispose();
                    _drawingWindow._rawImage = null;
                }
                // From here _rawImage owns the image, and the convert worker later moves it to
                // _outputRawImage.
                _drawingWindow._rawImage = localRawImage;
                // The mutex is released before the event is set, so the worker it wakes can take
                // the mutex at once.
                _drawingWindow._rawImageMutex.ReleaseMutex();
                
                // AutoResetEvent releases one waiting convert iteration and then resets.
                _drawingWindow._rawImageReadyEvent.Set();
            }


        }

        /// <summary>
        /// The persistent settings singleton, assigned once in the constructor and used by
        /// ApplySettings and SaveSettings.
        /// </summary>
        private readonly PersistentSettings _settings;

        /// <summary>
        /// Callback signatures for stream statistics, cursor information and error text shown by
        /// the hosting control.
        /// </summary>
        internal delegate void UpdateStreamInformationEvent(ImageStreamInformation information);
        internal delegate void OnUpdateCursorInformationEvent(ImageStreamInformation information);
        internal delegate void UpdateErrorTextEvent(string messageText);

        /// <summary>
        /// OnUpdateStreamInformation is raised from OnUpdateImageInformation,
        /// OnUpdateCursorInformation from OnMouseMove, and OnUpdateErrorText by the convert worker
        /// and SetErrorTextMessage.
        /// </summary>
        internal event UpdateStreamInformationEvent OnUpdateStreamInformation = null;
        internal event OnUpdateCursorInformationEvent OnUpdateCursorInformation = null;
        internal event UpdateErrorTextEvent OnUpdateErrorText = null;

        /// <summary>
        /// Raised by NotifyPropertyChanged so bindings against this control (DataContext is this)
        /// see setting changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Backing delegate for OnSettingsChanged; the setting properties and menu handlers invoke
        /// it after every change.
        /// </summary>
        private Action _drawingSettingChanged;

        /// <summary>
        /// The add and remove accessors update the backing delegate without a lock. Each builds the
        /// combined or reduced delegate and swaps it in with CompareExchange, and retries if
        /// another thread changed the field between the read and the swap.
        /// </summary>
        public event Action OnSettingsChanged
        {
            add
            {
                var handler = this._drawingSettingChanged;
                Action comparand;

                do
                {
                    comparand = handler;
                    Action value2 = (Action)Delegate.Combine(comparand, value);
                    // CompareExchange returns the value it found; when that equals comparand, the
                    // swap took place and the loop ends.
                    handler = Interlocked.CompareExchange<Action>(ref this._drawingSettingChanged, value2, comparand);
                } while (handler != comparand);
            }
            remove
            {
                var handler = this._drawingSettingChanged;
                Action comparand;
                do
                {
                    comparand = handler;
                    Action action2 = (Action)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange(ref this._drawingSettingChanged, action2, comparand);
                } while (handler != comparand);
            }
        }

        /// <summary>
        /// Set to true by ZoomLevel whenever the zoom is below 100%. This and the two properties
        /// below all feed UpdateBitMapScalingMode.
        /// </summary>
        public bool CompressDisplay
        {
            get
            {
                return _compressDisplay;
            }
            set
            {
                _compressDisplay = value;
                UpdateBitMapScalingMode();
            }
        }

        /// <summary>
        /// Set by the color-processing menu handlers; true only for the "None" choice.
        /// </summary>
        public bool NoColorProcessing
        {
            get
            {
                return _noColorProcessing;
            }
            set
            {
                _noColorProcessing = value;
                UpdateBitMapScalingMode();
            }
        }

        /// <summary>
        /// Set by PixelFormatUpdate when the pixel format name contains "Bayer".
        /// </summary>
        public bool BayerFormat
        {
            get
            {
                return _bayerFormat;
            }
            set
            {
                _bayerFormat = value;
                UpdateBitMapScalingMode();
            }
        }

        /// <summary>
        /// Replaces the convert worker with a fresh one wired to ConvertWorkerDoWork. CancelAsync
        /// only requests cancellation; the loop itself ends when _keepAlive is false.
        /// RunWorkerAsync is started later by StartCapture.
        /// </summary>
        private void InitConvertWorker()
        {
            if (null != _convertWorker)
            {
                if (_convertWorker.IsBusy)
                {
                    _convertWorker.CancelAsync();
                }
                _convertWorker.Dispose();
                _convertWorker = null;
            }

            // A new worker is created each time, so any loop still running on the old one keeps
            // going until it sees _keepAlive false.
            _convertWorker = new BackgroundWorker();
            _convertWorker.DoWork += ConvertWorkerDoWork;
            _convertWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Same replacement pattern for the worker that refreshes stream information through
        /// UpdateImageInfoWorker.
        /// </summary>
        private void InitUpdateToolbarWorker()
        {
            if (null != _updateToolbarWorker)
            {
                if (_updateToolbarWorker.IsBusy)
                {
                    _updateToolbarWorker.CancelAsync();
                }
                _updateToolbarWorker.Dispose();
                _updateToolbarWorker = null;
            }

            _updateToolbarWorker = new BackgroundWorker();
            _updateToolbarWorker.DoWork += UpdateImageInfoWorker;
            _updateToolbarWorker.WorkerSupportsCancellation = true;
        }
        /// <summary>
        /// Chooses HighQuality scaling only when all three flags hold: no color processing, a Bayer
        /// format and a zoom below 100%. Otherwise it uses nearest-neighbour scaling so individual
        /// pixels stay sharp. The previous result is cached so the render option is written only
        /// when the outcome changes.
        /// </summary>
        private void UpdateBitMapScalingMode()
        {
            bool compressionStatus = (_noColorProcessing && _bayerFormat && _compressDisplay);
            if (_previousCompressionStatus == compressionStatus)
            {
                return;
            }

            _previousCompressionStatus = compressionStatus;
            RenderOptions.SetBitmapScalingMode(m_displayArea, compressionStatus ? BitmapScalingMode.HighQuality : BitmapScalingMode.NearestNeighbor);
        }

        /// <summary>
        /// Raises PropertyChanged for the named property; does nothing when no one is subscribed.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Logs a context-menu event with the item's check state, its name and the camera model. It
        /// is skipped while IsInitializingContextMenu is set, so check marks changed by code during
        /// menu setup are not logged.
        /// </summary>
        protected void AnalyticsUpdate(ILog analytics, object sender)
        {
            if(IsInitializingContextMenu)
            {
                return;
            }

            var checkStatus = isMenuItemChecked(sender) ? CheckedString : UncheckedString;
            var menuName = getMenuItemName(sender);
            // Without a camera the model name is sent as an empty string.
            var deviceModel = "";
            if(_camera != null)
            {
                deviceModel = _camera.DeviceModelName;
            }
            
            analytics.Logger.Log(
                null, Level.Notice, new { Event = DisplayContextMenuString, checkStatus = checkStatus, menuName = menuName, deviceModelName = deviceModel},
                null
                );
        }
        #region Public field for data binding

        //Pixel Position
        internal Point CursorPosition
        {
            // Stored only; CalculateCurrentImagePixelValue reads the backing field directly.
            get { return _cursorPosition; }
            set { _cursorPosition = value; }
        }


        //Pixel value
        internal string ConvertedImagePixelValue
        {
            // Reads and writes go through _pixelValueMutex. The getter returns an empty string if
            // the wait throws, and the setter then leaves the value unchanged.
            get
            {
                try
                {
                    _pixelValueMutex.WaitOne();
                    return _pixelValue;
                }
                catch
                {
                    return "";
                }
                finally
                {
                    _pixelValueMutex.ReleaseMutex();
                }
            }
            set
            {
                try
                {
                    _pixelValueMutex.WaitOne();
                    _pixelValue = value;
                }
                catch
                {
                }
                finally
                {
                    _pixelValueMutex.ReleaseMutex();
                }
            }
        }

        //Recording Window
        internal bool RecordingInProgress
        {
            get
            {
                // Recording counts as in progress only when the recorder window and control both
                // exist and the control reports an active recording; OnImageEvent checks this for
                // every frame.
                return (_recordingWindow != null) && (_recorderControl != null) && _recorderControl.RecordingInProgress;
            }
        }

        //Histogram Window
        internal bool HistogramInSession
        {
            // The histogram is fed only while its window is visible; a hidden window keeps its
            // last data.
            get { return _histogramWindow != null && _histogramWindow.IsVisible; }
        }

        //Recording Window
        internal RecorderControl RecorderControl
        {
            get
            {
                return _recorderControl;
            }
        }

        //Histogram Window
        internal HistogramControlInternal HistogramControl
        {
            get { return _histogramControl; }
        }

        //Draw Image
        public bool DrawImageEnable
        {
            // Turning drawing off swaps the display to the logo once and refits it. UpdateImage
            // then returns early, so frames are still converted but not shown.
            get { return _enableDrawingImage; }
            set
            {
                _enableDrawingImage = value;
                if (_enableDrawingImage == false)
                {
                    // The check avoids resetting layout and fit when the logo is already showing.
                    if (m_displayArea.Source != _logo)
                    {
                        m_displayArea.Source = _logo;
                        m_displayArea.UpdateLayout();
                        StretchToFit();
                    }
                }
                // Bindings are notified before settings listeners, and the same order is used by
                // the other setting properties below.
                NotifyPropertyChanged("DrawImageEnable");
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
            }
        }

        //Convert Image
        public bool ConvertImageEnable
        {
            get { return _enableConvertImage; }
            set
            {
                // The convert worker checks this each iteration; while it is false, frames stay in
                // _rawImage and are replaced by newer ones without being converted.
                _enableConvertImage = value;
                NotifyPropertyChanged("ConvertImageEnable");
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
            }
        }

        public bool EnableHeatmap
        {
            get { return _enableHeatmap; }
            set
            {
                // ConvertImage reads this per frame, so a change takes effect on the next
                // converted image.
                _enableHeatmap = value;
                NotifyPropertyChanged("EnableHeatmap");
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
            }
        }

        //Stretch to fit
        public bool StretchToFitEnable
        {
            get { return _stretchToFitEnabled; }
            set
            {
                // Only stores the flag and notifies; the actual fit and restore are done by
                // SetStretchToFit.
                _stretchToFitEnabled = value;
                NotifyPropertyChanged("StretchToFitEnable");
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
            }
        }

        public bool HoldImageEnable
        {
            // Mirrors the "hold" menu item. StopCapture keeps the last frame on screen when it is
            // checked and at least one frame was drawn.
            get { return m_dp_contextmenu_hold.IsChecked; }
            set { m_dp_contextmenu_hold.IsChecked = value; }
        }

        public bool DisplayIncomplete
        {
            get { return _displayIncomplete; }
            set
            {
                // Read by ImageEventListener for every incomplete image to decide whether to keep
                // or drop it.
                _displayIncomplete = value;
                NotifyPropertyChanged("DisplayIncomplete");
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
            }
        }

        //Polarization
        public bool PolarizationEnable
        {
            get { return _enablePolarization; }
            set
            {
                _enablePolarization = value;
                NotifyPropertyChanged("PolarizationEnable");
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
            }
        }

        /// <summary>
        /// These three members forward to the shared Polarization helper that ConvertNextImage
        /// uses.
        /// </summary>
        internal bool IsColorPolar
        {
            get { return _polarHandle.IsColorPolar; }
        }

        internal PolarizationMethod GetPolarAlgorithm()
        {
            return _polarHandle.PolarizationMethod;
        }

        internal PolarizationSupport GetPolarSupport()
        {
            return _polarHandle.PolarizationSupport;
        }

        /// <summary>
        /// Wakes the presentation worker waiting for a frame.
        /// </summary>
        internal void SetImageReadyEvent()
        {
            // Setting the event without a new frame lets a waiting convert iteration run again on
            // the current _rawImage, if one is still present.
            _rawImageReadyEvent.Set();
        }

        /// <summary>
        /// Shows the text as the drawing window's error message (empty clears it).
        /// </summary>
        internal void SetErrorTextMessage(string messageText)
        {
            // With no subscriber the message is dropped; an empty string clears the shown error.
            if (OnUpdateErrorText != null)
            {
                OnUpdateErrorText(messageText);
            }
        }

        //Draw Crosshair
        public bool CrosshairDraw
        {
            get { return _drawCrosshair; }
            set
            {
                // The flag is always stored, but the crosshair is painted only with a camera and a
                // real image; StartCapture applies the stored flag when acquisition begins.
                _drawCrosshair = value;
                if (_camera != null && NotShowingLogo())
                {
                    SetDrawCrosshair(value);
                }
                NotifyPropertyChanged("CrosshairDraw");
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
            }
        }

        //Draw loupe tool
        public bool LoupeToolEnable
        {
            get { return _enableLoupeTool; }
            set {
                // The loupe appears on the next viewbox mouse enter or move; ToggleLoupeTool is
                // the path that also hides it immediately.
                _enableLoupeTool = value;
                NotifyPropertyChanged("LoupeToolEnable");
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
            }
        }

        public bool UsingInferenceCamera
        {
            get { return _usingInferenceCamera; }
            set
            {
                // Set by SetCamera when the InferenceEnable node is available; ShowInferenceLabel
                // is then forced to the same value.
                _usingInferenceCamera = value;
                NotifyPropertyChanged("UsingInferenceCamera");
            }
        }

        public bool UsingCompression
        {
            get { return _losslessCompressionActive; }
            set
            {
                // Backs _losslessCompressionActive, which the listener reads for every image to
                // decide whether to measure compression.
                _losslessCompressionActive = value;
                NotifyPropertyChanged("UsingCompression");
            }
        }

         public bool ShowInferenceLabel
        {
            get { return _showInferenceLabel; }
            set
            {
                // The single text label is used only for classification networks. For detection
                // networks it stays hidden and bounding boxes are drawn instead by
                // UpdateInferenceInfo.
                _showInferenceLabel = value;
                NotifyPropertyChanged("ShowInferenceLabel");
                if (_camera != null && NotShowingLogo())
                {
                    SetInferenceLabel(_showInferenceLabel && !_isInferenceDetection, "");
                }
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
            }
        }

        //Rotation
        public RotationAngle CurrentRotationAngle
        {
            get { return _angle; }
            set
            {
                // Setting the angle goes through the menu click handlers so the check marks,
                // _angle and the transform all change together. AnalyticsUpdate then receives this
                // control as sender, so it logs "unchecked" and "default_menuItem".
                switch (value)
                {
                    case RotationAngle._0:
                        m_dp_contextmenu_0_Click(this, null);
                        break;
                    case RotationAngle._90:
                        m_dp_contextmenu_90_Click(this, null);
                        break;
                    case RotationAngle._180:
                        m_dp_contextmenu_180_Click(this, null);
                        break;
                    case RotationAngle._270:
                        m_dp_contextmenu_270_Click(this, null);
                        break;
                }
            }
        } // end of CurrentRotationAngle

        //Color Processing
        public ColorProcessingAlgorithm CurrentColorProcessingMethod
        {
            get { return _currentColorProcessingMethod; }
            set
            {
                // Also routed through the menu handlers so the check marks and the library's
                // default color processing stay in step; any value not listed falls back to
                // NEAREST_NEIGHBOR_FAST.
                switch (value)
                {
                    case ColorProcessingAlgorithm.NO_COLOR_PROCESSING:
                        m_dp_contextmenu_None_Click(this, null);
                        break;
                    case ColorProcessingAlgorithm.NEAREST_NEIGHBOR_FAST:
                        m_dp_contextmenu_NearFast_Click(this, null);
                        break;
                    case ColorProcessingAlgorithm.NEAREST_NEIGHBOR_AVG:
                        m_dp_contextmenu_NearAvg_Click(this, null);
                        break;
                    case ColorProcessingAlgorithm.BILINEAR:
                        m_dp_contextmenu_Bilinear_Click(this, null);
                        break;
                    case ColorProcessingAlgorithm.EDGE_SENSING:
                        m_dp_contextmenu_EdgeSensing_Click(this, null);
                        break;
                    case ColorProcessingAlgorithm.HQ_LINEAR:
                        m_dp_contextmenu_HQLinear_Click(this, null);
                        break;
                    case ColorProcessingAlgorithm.IPP:
                        m_dp_contextmenu_IPP_Click(this, null);
                        break;
                    case ColorProcessingAlgorithm.DIRECTIONAL:
                        m_dp_contextmenu_Directional_Click(this, null);
                        break;
                    case ColorProcessingAlgorithm.RIGOROUS:
                        m_dp_contextmenu_Rigorous_Click(this, null);
                        break;
                    case ColorProcessingAlgorithm.WEIGHTED_DIRECTIONAL:
                        m_dp_contextmenu_WeightedDirectional_Click(this, null);
                        break;
                    default:
                        m_dp_contextmenu_NearFast_Click(this, null);
                        break;
                }
            }
        } // end of CurrentColorProcessingMethod

        #endregion
        /// <summary>
        /// Creates the WriteableBitmap that frames are converted into, at 96 dpi so one image pixel
        /// equals one device-independent unit, and records its size for change detection in the
        /// convert worker. The worker calls this on the dispatcher thread. If creation throws, the
        /// error is logged and _renderedBitmap keeps its previous value.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
        private void InitializeRenderBitmap(int width, int height, int stride, PixelFormat pixelFormat)
        {
            try
            {
                _renderedBitmap = new WriteableBitmap(width, height, 96, 96, pixelFormat, null);
                _lastImageSize = new Size(width, height);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Problem initializing Render Bitmap {0}x{1} {2} :{3}", width, height, pixelFormat, ex.Message);
                log.Error(string.Format("{0}Problem initializing Render Bitmap {1}x{2} {3}: {4}", _serialNumber, width, height, pixelFormat, ex.Message), ex);
            }
            finally
            {
                // A full garbage collection runs after every attempt, whether or not the
                // allocation succeeded.
                GC.Collect();
            }
        }


        #region Private fields

        /// <summary>
        /// Set by the listener after each new _rawImage and consumed by the convert worker; being
        /// auto-reset, one Set wakes one iteration.
        /// </summary>
        private AutoResetEvent _rawImageReadyEvent;
        private AutoResetEvent _snapReady;
        /// <summary>
        /// The owning control, used by Snap and finishSnap to start and stop acquisition.
        /// </summary>
        private ImageDrawingControl _imageDrawingControl;
        private ImageEventListener _imageEventListener;
        private WriteableBitmap _renderedBitmap;
        private Size _lastImageSize;
        /// <summary>
        /// Guard _outputRawImage and _outputConvertedImage between the convert worker, which
        /// replaces them, and SaveImageFile, which copies them.
        /// </summary>
        private readonly Mutex _outputRawImageMutex;
        private readonly Mutex _outputConvertedImageMutex;
        private ChunkImageInferenceInfo _rawImageChunkInferenceData;
        private BitmapSource _logo;
        /// <summary>
        /// Collects the values published through OnUpdateStreamInformation and
        /// OnUpdateCursorInformation; created in InitializeUI.
        /// </summary>
        private StreamInformationTracker _informationTracker;
        private readonly WinForms.SaveFileDialog _saveImageDialog;
        /// <summary>
        /// _imageScalingMutex keeps the width and height scaling factors consistent between
        /// SetPolarMethodAndContextControl and the convert worker.
        /// </summary>
        private readonly Mutex _pixelValueMutex;
        private readonly Mutex _imageScalingMutex;
        private DeviceInformation _devInfo;
        /// <summary>
        /// Last pixel format string seen, so PixelFormatUpdate can skip repeated notifications for
        /// the same format.
        /// </summary>
        private string _pixelFormat;
        /// <summary>
        /// Converted image size, i.e. raw size times the scaling factors, and the BGRa8 stride of 4
        /// bytes per pixel; set by the convert worker.
        /// </summary>
        private uint _imageWidth;
        private uint _imageHeight;
        private uint _imageStride;
        /// <summary>
        /// Anchor points kept in imagegrid coordinates so OnScrollViewerScrollChanged can keep the
        /// view centred or under the mouse after a zoom.
        /// </summary>
        private Point? _lastCenterPositionOnTarget;
        private Point? _lastMousePositionOnTarget;
        private Point? _lastDragPoint;
        private PixelFormat _pixelFormatToUse;
        /// <summary>
        /// Zoom saved before stretch-to-fit or a logo fit, so it can be restored afterwards.
        /// </summary>
        private double _oldZoomLevel;
        /// <summary>
        /// Indices into _zoomRange for the band that holds the current zoom, computed by
        /// CalculateZoom and SetStretchToFit.
        /// </summary>
        private int _upperZoomIndex;
        private int _lowerZoomIndex;
        private bool _bayerFormat;
        private HeatmapControl _heatMapControl;
        private bool _limitConvertedFPS;
        /// <summary>
        /// Frame-rate cap set in LimitFPSMenuItem_Click and its period in milliseconds (1000 /
        /// fps), which the convert worker waits out when limiting is on.
        /// </summary>
        private float _desiredConvertedFPS;
        private float _desiredFPSInterval;
        private DisplayedFPSControl _fpsControl;
        private CrosshairControl _crosshairControl;
        private InferenceTextControl _inferenceTextLabel;
        private InferenceControl _inferenceControl;
        /// <summary>
        /// Number of imagegrid children after construction (including the crosshair lines), so
        /// ClearInferenceBoundingBoxes removes only the overlays added later.
        /// </summary>
        private int _preCreateImageGridChildrenCount;
        private bool _isInferenceDetection;
        private Window _histogramWindow;
        private HistogramControlInternal _histogramControl;
        private Window _recordingWindow;
        private RecorderControl _recorderControl;
        private Point _cursorPosition;
        private LoupeControl _loupeControl;

        /// <summary>
        /// Newest unconverted frame, written by the listener and taken by the convert worker;
        /// guarded by _rawImageMutex.
        /// </summary>
        public IManagedImage _rawImage = null;
        /// <summary>
        /// BGRa8 conversion target, reused from frame to frame and rebuilt only when it is null or
        /// the size changes; its buffer can be the bitmap's back buffer.
        /// </summary>
        private IManagedImage _nextConvertImage = null;

        /// <summary>
        /// The convert worker moves _rawImage here after each successful draw, disposing the
        /// previous one; SaveImageFile and the histogram read it.
        /// </summary>
        private IManagedImage _outputRawImage = null;       // store rawImage value which was draw last
        private IManagedImage _outputConvertedImage = null; // store convertedImage value which was draw last 

        /// <summary>
        /// Guards _rawImage between the camera callback, the convert worker and disposeRawImage.
        /// </summary>
        private readonly Mutex _rawImageMutex = new Mutex();
        //
        //Number of grabbed images,
        //Used for performance profiling
        //
        public Int64 _grabbedImagesDX = 0;

        /// <summary>
        /// Size, format, frame ID, timestamp and compression text of the latest image, filled by
        /// the listener and passed to the tracker by UpdateStreamInformation.
        /// </summary>
        private ImageInfo _imageInfo = new ImageInfo();

        //Camera frame rates
        private readonly FrameRateCalculator _receivedFrameRate = new FrameRateCalculator(10);
        /// <summary>
        /// Camera frame rate estimated from frame IDs and timestamps, written by the listener.
        /// </summary>
        private double _cameraLeaderFrameRateDX = 0;
        /// <summary>
        /// The argument 10 is passed to each calculator; displayed, processed and received rates
        /// are updated in UpdateImage, the convert worker and OnImageEvent respectively.
        /// </summary>
        private readonly FrameRateCalculator _displayedFrameRate = new FrameRateCalculator(10);
        private readonly FrameRateCalculator _processedFrameRate = new FrameRateCalculator(10);
        private string _pixelValue = "";
        /// <summary>
        /// Used only as a clock to pace UpdateImageInfoWorker.
        /// </summary>
        private readonly FrameRateCalculator _imageInfoUpdateFrameRate = new FrameRateCalculator(10);

        private IManagedCamera _camera = null;
        private INodeMap _nodeMap = null;

        /// <summary>
        /// Multipliers applied to the raw image size to get the converted size; some polarization
        /// methods produce images of a different size.
        /// </summary>
        private float _imageWidthScalingFactor = 1.0f;
        private float _imageHeightScalingFactor = 1.0f;
        /// <summary>
        /// Camera timestamp ticks per second, from GevTimestampTickFrequency, or 1e9 when that node
        /// is not readable.
        /// </summary>
        private double _tickRate = 0;

        /// <summary>
        /// When false, UpdateBasicInfo reports the cursor position without a pixel value.
        /// </summary>
        private bool _trackPixel = true;

        /// <summary>
        /// Log prefix; SetCamera replaces it with "[SN:serial] " or an empty string.
        /// </summary>
        string _serialNumber = "Default Serial Number";

        /// <summary>
        /// _isCameraCapturing guards StartCapture and StopCapture; _isStarted is what Start and
        /// IsStarted check.
        /// </summary>
        private bool _isCameraCapturing = false;
        private bool _isStarted = false;

        private bool _stretchToFitEnabled = false;
        private bool _capturingImage = false;
        private bool _drawCrosshair = false;
        private bool _enableConvertImage = true;
        private bool _enableDrawingImage = true;
        private bool _enableLoupeTool = false;
        private bool _enablePolarization = true;
        private bool _displayIncomplete = false;

        /// <summary>
        /// True while the mouse is over the viewbox; decides whether the cursor is hidden for the
        /// loupe after a drag.
        /// </summary>
        private bool _inViewbox = false;

        private Line _horizontal = new Line();
        private Line _vertical = new Line();

        /// <summary>
        /// Both worker loops run while this is true. StartCapture sets it and StopCapture and
        /// finishSnap clear it.
        /// </summary>
        private bool _keepAlive = false;
        /// <summary>
        /// Set by Disconnect so StopCapture skips copying the last image.
        /// </summary>
        private bool _disconnect = false;
        /// <summary>
        /// Frames drawn in the current run; the convert worker resets it, and the first drawn frame
        /// triggers a fit or the starting zoom.
        /// </summary>
        private int _imageCounter = 0;
        /// <summary>
        /// Rotation in degrees; kept while the logo is shown and applied again in StartCapture.
        /// </summary>
        private uint _rotationAngle = 0;

        /// <summary>
        /// Set by the convert worker when the bitmap is recreated and cleared by UpdateImage after
        /// it refits.
        /// </summary>
        private bool _imageSizeChanged = false;

        /// <summary>
        /// Acquisition mode value read before SetAcquisitionMode changes it.
        /// </summary>
        private EnumValue _tempAcquisitionNodeValue = null;
        private ColorProcessingAlgorithm _currentColorProcessingMethod = ColorProcessingAlgorithm.NEAREST_NEIGHBOR_FAST; // NEAREST_NEIGHBOR_FAST is Spinnaker default, align UIs to it.

        private RotationAngle _angle = RotationAngle._0;
        /// <summary>
        /// Chooses whether SaveImageFile copies the converted (displayed) image or the raw one.
        /// </summary>
        private bool _saveImageAsDisplayed = false;

        /// <summary>
        /// Monitors used for waits: the convert worker sleeps on the first for FPS limiting, and
        /// the info worker waits on the second until the convert worker pulses it.
        /// </summary>
        private readonly object _convertWorkerFpsSync = new object();
        private readonly object _updateImageInfoSync = new object();

        /// <summary>
        /// _zoomLevel is the current scale; _startingZoomLevel is applied to the first frame of a
        /// run when stretch-to-fit is off.
        /// </summary>
        private double _zoomLevel = 1.0;
        private double _startingZoomLevel = 1.0;
        /// <summary>
        /// Band edges 1/16, 1/2, 2, 8 and 64. _zoomRate holds the step used inside each band: 1/16
        /// below 1/2, 1/8 up to 2, 2 up to 8 and 8 up to 64.
        /// </summary>
        private readonly double[] _zoomRange = { 1 / 16.0, 1 / 2.0, 2.0, 8.0, 64.0 };
        private readonly double[] _zoomRate = { 1 / 16.0, 1 / 8.0, 2.0, 8.0 };

        /// <summary>
        /// Static, so heatmap colors and ROI are shared by every instance of this control in the
        /// process.
        /// </summary>
        private static uint _heatMapLowerColor = 1;
        private static uint _heatMapUpperColor = 7;
        private static uint _heatMapLowerROI = 0;
        private static uint _heatMapUpperROI = 100;

        /// <summary>
        /// Inputs and cached result for UpdateBitMapScalingMode.
        /// </summary>
        private bool _compressDisplay = false;
        private bool _noColorProcessing = false;
        private bool _previousCompressionStatus = false;

        // For polarized cameras
        private Polarization _polarHandle = new Polarization();
        /// <summary>
        /// Read by ConvertImage for each frame.
        /// </summary>
        private bool _enableHeatmap = false;

        /// <summary>
        /// Recreated by InitConvertWorker and InitUpdateToolbarWorker, and released in StopCapture
        /// while busy.
        /// </summary>
        private BackgroundWorker _convertWorker = null;
        private BackgroundWorker _updateToolbarWorker = null;

        /// <summary>
        /// Crosshair appearance. The line length is a percentage of the viewbox size (100 draws
        /// edge to edge), and the offsets move the centre in viewbox units.
        /// </summary>
        private SolidColorBrush _crosshairColor = Brushes.Red;
        private int _crosshairOffsetX = 0;
        private int _crosshairOffsetY = 0;
        private uint _crosshairLineLength = 100;
        private uint _crosshairStrokeThickness = 4;

        private bool _usingInferenceCamera = false;
        private bool _showInferenceLabel = false;
        private string _inferenceLabelFilePath = "";
        /// <summary>
        /// Percentage threshold; inference results below it get no class label.
        /// </summary>
        private double _inferenceLabelMinConfidence = 90;
        private bool _losslessCompressionActive = false;
        private double _inferenceBoundingBoxThickness = 2.0;
        private System.Windows.Media.FontFamily _inferenceLabelFontFamily = new System.Windows.Media.FontFamily("Global Sans Serif");
        private System.Windows.Media.Brush _inferenceLabelFontColor = Brushes.Green;
        private double _inferenceLabelFontSize = 20;
        private double _inferenceLabelBorderThickness = 0.5;
        private System.Windows.Media.Brush _inferenceLabelBorderColor = Brushes.Black;
        /// <summary>
        /// Maps class index to label text, taken from line numbers of the label file.
        /// </summary>
        private Dictionary<long, string> _inferenceLabelMap = new Dictionary<long, string>();
        /// <summary>
        /// While true, AnalyticsUpdate logs nothing.
        /// </summary>
        public bool IsInitializingContextMenu = false;

        /// <summary>
        /// Set by Snap; after the next processed frame the convert worker clears it and calls
        /// finishSnap.
        /// </summary>
        private bool _snapping = false;

        /// <summary>
        /// Fraction of the loupe's width that is sampled under the mouse: 0.3 on a 400-unit loupe
        /// samples 120 units, a magnification of about 3.3×.
        /// </summary>
        private double _loupeAspectRatio = 0.3;
        private double _loupeWindowWidth = 400;
        private double _loupeWindowHeight = 400;
        /// <summary>
        /// True during ApplySettings so SaveSettings does not write back values that are being
        /// loaded.
        /// </summary>
        private bool _applyingSettings = false;

        #endregion

        /// <summary>
        /// Sets up the control: logo, persisted settings, pre-created crosshair and inference
        /// label, save dialog, mouse handlers, render options and mutexes. Acquisition does not
        /// begin until SetCamera or Start is called.
        /// </summary>
        public DXImageDrawingWindow(ImageDrawingControl imageDrawingControl = null)
        {
            InitializeComponent();

            // Bindings in the XAML resolve against this control's own properties.
            this.DataContext = this;

            //
            //have an open viewer for each grabbed image
            //
            _rawImageReadyEvent = new AutoResetEvent(false);
            _snapReady = new AutoResetEvent(false);
            // Without an owning control, Snap and finishSnap have no target.
            if (imageDrawingControl != null)
            {
                _imageDrawingControl = imageDrawingControl;
            }

            // The logo must exist before it is assigned as the initial display source below.
            LoadLogo();

            //
            //apply window settings
            //
            if (_settings == null)
            {
                // _settings is readonly and unset at this point, so the singleton is always loaded
                // and applied here.
                _settings = PersistentSettings.Instance;
                ApplySettings(_settings);
            }

            // Precreate crosshair
            PreCreateCrossHair();
            // The crosshair lines are added to imagegrid here and are counted by
            // _preCreateImageGridChildrenCount at the end; the inference label object is created
            // but is not added to imagegrid.
            PreCreateInferenceLabel();

            // The two save menu items act as a pair, and exactly one is checked from the persisted
            // setting.
            m_dp_contextmenu_save_raw.IsChecked = !_settings.ImageDrawingWindowPersistentSettings.SaveImageAsDisplayed;
            m_dp_contextmenu_save_display.IsChecked = _settings.ImageDrawingWindowPersistentSettings.SaveImageAsDisplayed;

            _saveImageDialog = new WinForms.SaveFileDialog();

            // The order of these entries decides the 1-based FilterIndex values that SaveImageFile
            // compares with SaveImageFileFormat.
            _saveImageDialog.Filter = string.Format("Bitmap files (*.bmp)|*.bmp|Portable Pixelmap (*.ppm)" +
                                                    "|*.ppm|Portable Greymap (*.pgm)|*.pgm|JPEG files (*.jpg , *.jpeg)|*.jpg,*.jpeg|" +
                                                    "Tagged Image File Format (*.tiff)|*.tiff|Portable Network Graphics (*.png)" +
                                                    "|*.png|Raw format (*.raw)|*.raw|All files (*.*)|*.*");

            m_displayArea.Source = _logo;
            //
            //grid event handlers
            //
            scrollviewer.ScrollChanged += OnScrollViewerScrollChanged;
            scrollviewer.MouseLeftButtonUp += OnMouseLeftButtonUp;
            scrollviewer.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
            scrollviewer.PreviewMouseWheel += OnPreviewMouseWheel;
            scrollviewer.SizeChanged += scrollViewer_SizeChanged;
            scrollviewer.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            scrollviewer.MouseMove += OnMouseMove;

            // Items are enabled here, and Save is disabled again below until a frame exists to
            // save.
            m_dp_contextmenu_save.IsEnabled = true;
            m_dp_contextmenu_crosshair.IsEnabled = true;
            m_dp_contextmenu_draw.IsEnabled = true;
            m_dp_contextmenu_stretch.IsEnabled = true;
            m_dp_contextmenu_rotation.IsEnabled = true;

            viewbox.SizeChanged += viewbox_SizeChanged;
            viewbox.MouseMove += viewbox_MouseMove;
            viewbox.MouseEnter += viewbox_MouseEnter;
            viewbox.MouseLeave += viewbox_MouseLeave;

            // The loupe is hidden until the mouse enters the viewbox with the loupe tool on.
            LoupeRectangle.Visibility = Visibility.Hidden;

            rotateTransform.Angle = 0;

            // Nearest-neighbour on the image keeps pixels sharp; UpdateBitMapScalingMode can later
            // switch to HighQuality.
            RenderOptions.SetBitmapScalingMode(m_displayArea, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetBitmapScalingMode(viewbox, BitmapScalingMode.LowQuality);
            RenderOptions.SetBitmapScalingMode(imagegrid, BitmapScalingMode.LowQuality);
            RenderOptions.SetEdgeMode(m_displayArea, EdgeMode.Aliased);
            RenderOptions.SetEdgeMode(viewbox, EdgeMode.Aliased);
            RenderOptions.SetEdgeMode(imagegrid, EdgeMode.Unspecified);

            this.VisualBitmapScalingMode = BitmapScalingMode.LowQuality;
            m_dp_contextmenu_save.IsEnabled = false;

            _limitConvertedFPS = false;

            #region concurrency controls and variables init

            #region mutex variables
            _imageScalingMutex = new System.Threading.Mutex();
            _pixelValueMutex = new System.Threading.Mutex();

            _outputRawImageMutex = new System.Threading.Mutex();
            _outputConvertedImageMutex = new System.Threading.Mutex();
            #endregion
            _renderedBitmap = null;

            #region keep count of precreated GUI elements.
            // Counted after PreCreateCrossHair, so the crosshair lines survive
            // ClearInferenceBoundingBoxes.
            _preCreateImageGridChildrenCount = imagegrid.Children.Count;
            #endregion
            #endregion
        } // DXImageDrawingWindow()

        /// <summary>
        /// Runs on the finalizer thread and releases images that are still held.
        /// </summary>
        ~DXImageDrawingWindow()
        {
            CleanupResources();
        }

        private void CleanupResources()
        {
            // -1 waits for the mutex with no timeout before disposing _rawImage; the caller ID 1
            // only labels the log line.
            disposeRawImage(-1, 1);

            if (_nextConvertImage != null)
            {
                _nextConvertImage.Dispose();
                _nextConvertImage = null;
            }

            if (_outputRawImage != null)
            {
                _outputRawImage.Dispose();
                _outputRawImage = null;
            }
            if (_outputConvertedImage != null)
            {
                _outputConvertedImage.Dispose();
                _outputConvertedImage = null;
            }
            _renderedBitmap = null;

            _camera = null;
            _nodeMap = null;

            // A full collection runs after the references are dropped.
            System.GC.Collect();
        }

        /// <summary>
        /// Converts the source image into the preallocated destination image, as a heatmap when enabled.
        /// </summary>
        /// <param name="srcImage">The image to convert.</param>
        /// <param name="nextConvertImage">A preallocated ManagedImage.</param>
        private void ConvertImage(IManagedImage srcImage, IManagedImage nextConvertImage)
        {
            // With the heatmap on, the frame is reduced to Mono8, mapped to heatmap colors with
            // the current color range and ROI, then converted to BGRa8 in the destination; both
            // intermediate images are disposed. Otherwise the source is converted straight to
            // BGRa8.
            if (_enableHeatmap)
            {
                IManagedImage intermediateImage = srcImage.Convert(PixelFormatEnums.Mono8);
                IManagedImage heatmapImage = ManagedImageUtilityHeatmap.CreateHeatmap(intermediateImage, (HeatmapColor)_heatMapLowerColor, (HeatmapColor)_heatMapUpperColor, _heatMapLowerROI, _heatMapUpperROI);
                heatmapImage.Convert(nextConvertImage, PixelFormatEnums.BGRa8);
                intermediateImage.Dispose();
                heatmapImage.Dispose();
            }
            else
            {
                srcImage.Convert(nextConvertImage, PixelFormatEnums.BGRa8);
            }
        }

        /// <summary>
        /// Converts _rawImage into _nextConvertImage. When a back buffer is passed, the converted
        /// image is built over that memory, so the conversion writes directly into the
        /// WriteableBitmap's pixels. The caller must hold _rawImageMutex and keep the bitmap locked
        /// during the call.
        /// </summary>
        private unsafe void ConvertNextImage(bool imageSizeChanged, IntPtr buffer)
        {
            unsafe
            {
                void* nextBufferToUse;
                //
                //Create image buffers only when necessary such as when doing image comparison/hold
                //or when doing performance check.
                //
                if (_keepAlive && buffer != IntPtr.Zero)
                {
                    // The back buffer is used only while the workers are alive; otherwise the
                    // image is created with a null buffer.
                    nextBufferToUse = buffer.ToPointer();
                }
                else
                {
                    nextBufferToUse = null;
                }

                // The image is rebuilt only when missing or after a size change. A rebuilt bitmap
                // always comes with sizeChanged true, or with _nextConvertImage cleared by
                // StartCapture, so the image tracks the current back buffer.
                if (_nextConvertImage == null || imageSizeChanged)
                {
                    _nextConvertImage = new ManagedImage(_imageWidth, _imageHeight, _rawImage.OffsetX, _rawImage.OffsetY,
                        PixelFormatEnums.BGRa8, nextBufferToUse);
                }

                // Without polarization support the raw image is converted directly. Otherwise it
                // first goes through the Polarization helper with the selected method, and that
                // intermediate image is disposed by the using block.
                if (_polarHandle.PolarizationSupport == PolarizationSupport.POLARSUPPORT_NOT_AVAILABLE)
                {
                    // No polarization support
                    ConvertImage(_rawImage, _nextConvertImage);
                }
                else
                {
                    // Polarization supported
                    using (IManagedImage polarizedImage = _polarHandle.GetPolarizationImage(_rawImage))
                    {
                        ConvertImage(polarizedImage, _nextConvertImage);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread while the bitmap is locked. It marks the whole bitmap dirty so WPF
        /// redraws it, shows it if the logo was up, applies fit or starting zoom to the first frame
        /// and counts the displayed frame.
        /// </summary>
        private void UpdateImage(WriteableBitmap bitmap)
        {
            if (!_enableDrawingImage)
            {
                return;
            }

            // Pixels were written straight into the back buffer, so the full-size dirty rectangle
            // makes WPF pick up the change when the bitmap is unlocked.
            bitmap.AddDirtyRect(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight));
            if (m_displayArea.Source != bitmap)
            {
                m_displayArea.Source = bitmap;
            }

            // Stretch-to-fit is reapplied on the first frame and after each size change, since the
            // viewbox size depends on the image size.
            if (_imageSizeChanged || _imageCounter == 0)
            {
                if (_stretchToFitEnabled)
                {
                    StretchToFit();
                }
            }
            // Without stretch-to-fit, the first frame of a run is shown at the remembered starting
            // zoom.
            if (_imageCounter == 0 && !_stretchToFitEnabled)
            {
                ZoomToStartingZoomLevel();
            }

            _imageSizeChanged = false;
            _imageCounter++;

            //
            //update displayed frame rate
            //
            if (null != _displayedFrameRate)
            {
                _displayedFrameRate.UpdateFrameRate();
            }

        } // UpdateImage()

        /// <summary>
        /// This method fetches the ColorProcessed pixel values for the image currently being displayed by the CameraWindow.
        /// </summary>
        /// <remarks> 
        /// Since the Pixel value fetching is dependant on the displayed Image, its value wont be valid if the window isnt drawing images.
        /// </remarks>
        private unsafe string CalculateCurrentImagePixelValue()
        {
            // Reads the pixel under the cursor from the converted BGRa8 image, in bytes B, G, R.
            // Example: cursor (10, 5) with a stride of 2560 and 32 bits per pixel gives offset 5 ×
            // 2560 + 10 × 4 = 12,840, and R, G, B are read at 12,842, 12,841 and 12,840.
            string pixelValue = "(N/A)";
            try
            {
                var dcp = ManagedImage.GetDefaultColorProcessing();

                // With no color processing selected, "(N/A)" is returned without reading pixels.
                if (dcp != ColorProcessingAlgorithm.NO_COLOR_PROCESSING)
                {
                    // The cursor must lie strictly between 0 and the image size on both axes;
                    // otherwise all three channels are reported as N/A.
                    if(_nextConvertImage != null && _cursorPosition.Y > 0 && _cursorPosition.Y < _nextConvertImage.Height && _cursorPosition.X > 0 && _cursorPosition.X < _nextConvertImage.Width)
                    {
                        Int32 pixelByteOffset = (Int32)Math.Floor(_cursorPosition.Y) * (Int32)_nextConvertImage.Stride + (Int32)Math.Floor(_cursorPosition.X) * (Int32)(_nextConvertImage.BitsPerPixel / 8);

                        byte r = _nextConvertImage.NativeData[pixelByteOffset + 2];
                        byte g = _nextConvertImage.NativeData[pixelByteOffset + 1];
                        byte b = _nextConvertImage.NativeData[pixelByteOffset    ];
                        pixelValue = String.Format("(RGB: {0,2:000},{1,2:000},{2,2:000})", r, g, b);
                    } else {
                        pixelValue = String.Format("(RGB: N/A, N/A, N/A)");
                    }
                }
            } catch (Exception ex) {
                // Errors are logged only while the workers are alive, so failures during shutdown
                // stay quiet.
                if (_keepAlive)
                {
                    // log when only window is alive
                    log.Error(string.Format("Error calculating current image pixel value: {0}", ex));
                }
            }
            return pixelValue;

        }

        /// <summary>
        /// Convert loop: waits for a frame, converts it into the locked bitmap back buffer, redraws
        /// on the UI thread, moves the frame to the output fields and wakes the info worker. It
        /// repeats until _keepAlive is false. The loop also ends when a snap finishes, because
        /// finishSnap clears _keepAlive.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void ConvertWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Each run starts counting from zero so UpdateImage treats the first drawn frame
            // specially.
            _imageCounter = 0;

            double oldTime = _processedFrameRate.GetElapsedTimeInMilliseconds();

            while (_keepAlive)
            {
                bool gotNewImage = false;

                // With limiting on, the loop first waits out the rest of the interval and then
                // waits for a frame. Example: a 100 ms interval (10 fps) with 40 ms already passed
                // waits 60 ms. LimitFPSMenuItem_Click pulses the monitor to end the wait early
                // when the limit changes.
                if (_limitConvertedFPS)
                {
                    //
                    //limit fps by waiting for desired fps interval
                    //
                    if (_processedFrameRate.GetElapsedTimeInMilliseconds() - oldTime < _desiredFPSInterval)
                    {
                        double sleepTime = _desiredFPSInterval + oldTime - _processedFrameRate.GetElapsedTimeInMilliseconds();

                        //sleep untill its time to convert
                        lock (_convertWorkerFpsSync)
                        {
                            Monitor.Wait(_convertWorkerFpsSync, (int)sleepTime);
                        }
                    }

                    //then wait for a new image
                    gotNewImage = _rawImageReadyEvent.WaitOne(500);
                    // Waits up to 500 ms for a frame; on timeout the loop rechecks _keepAlive.
                    if (!gotNewImage)
                    {
                        log.Debug(string.Format("{0}Failed to acquire _rawImageReadyEvent.",  _serialNumber));
                        continue;
                    }
                    // The interval is measured from when the frame became available, not from when
                    // conversion ends.
                    oldTime = _processedFrameRate.GetElapsedTimeInMilliseconds();
                }
                else
                {
                    //wait for a new image
                    gotNewImage = _rawImageReadyEvent.WaitOne(1);
                    // Without limiting, the wait lasts only 1 ms, so this branch loops quickly and
                    // logs a debug line on every miss.
                    if (!gotNewImage)
                    {
                        log.Debug(string.Format("{0}Failed to acquire _rawImageReadyEvent.",  _serialNumber));
                        continue;
                    }
                }

                // The ready event has already been consumed; the frame stays in _rawImage and is
                // replaced by the listener's next one.
                if (!_enableConvertImage)
                {
                    continue;
                }

                bool acquiredMutex = false;

                try
                {
                    // Delegate built once per iteration and run on the UI thread to draw and
                    // unlock the bitmap.
                    Action workItem_diffrentThread = null;
                    {
                        //lock image for conversion
                        bool status = _rawImageMutex.WaitOne(1000);
                        // Gives up after one second; every continue inside this try goes through
                        // the finally, which releases the mutex only if it was taken.
                        if (!status)
                        {
                            log.Debug(string.Format("{0}Could not acquire Convert _rawImageMutex", _serialNumber));
                            continue;
                        }
                        acquiredMutex = true;
                        // Null when the frame was already moved to _outputRawImage by an earlier
                        // iteration or disposed by disposeRawImage.
                        if (_rawImage == null)
                        {
                            log.Debug(string.Format("{0}_rawImage is invalid", _serialNumber));
                            continue;
                        }

                        // The scaling factors are read as a pair under their mutex. Example: 2448
                        // × 2048 with factors 0.5 gives 1224 × 1024.
                        _imageScalingMutex.WaitOne();
                        _imageWidth = (UInt32)((float)_rawImage.Width * _imageWidthScalingFactor);
                        _imageHeight = (UInt32)((float)_rawImage.Height * _imageHeightScalingFactor);
                        _imageScalingMutex.ReleaseMutex();

                        // A zero dimension, e.g. a raw width of 1 with a factor of 0.5 truncating
                        // to 0, would produce an unusable bitmap, so the frame is skipped.
                        if ((_imageHeight == 0) || (_imageWidth == 0))
                        {
                            log.Warn(string.Format("{0}Convert image skipped due to insufficient image data.", _serialNumber));
                            continue;
                        }

                        // Bgr32 uses 4 bytes per pixel like the BGRa8 conversion output, so the
                        // converted bytes match the bitmap layout and the stride is width × 4.
                        _pixelFormatToUse = PixelFormats.Bgr32;
                        _imageStride = _imageWidth * 4;

                        // The size is compared with what InitializeRenderBitmap last recorded; the
                        // same flag later tells ConvertNextImage to rebuild its image over the new
                        // back buffer.
                        bool sizeChanged = (Int32)_lastImageSize.Height != _imageHeight ||
                                           (Int32)_lastImageSize.Width != _imageWidth;
                        if (_renderedBitmap == null || sizeChanged)
                        {
                            _imageSizeChanged = true;
                            
                            // if (not running in context), then spawn/dispatch to owner's thread.
                            if (Dispatcher.CheckAccess()) {
                                // A WriteableBitmap belongs to the thread that creates it, so it
                                // is created through the dispatcher. The invoke is synchronous and
                                // the worker keeps _rawImageMutex meanwhile, so the listener drops
                                // frames that arrive during it.
                                InitializeRenderBitmap((int) _imageWidth, (int) _imageHeight, (int)_imageStride, _pixelFormatToUse);
                            } else {
                                Dispatcher.Invoke((Action)(() => InitializeRenderBitmap((int)_imageWidth, (int)_imageHeight, (int)_imageStride, _pixelFormatToUse)));
                            }
                        }

                        // Acquisition may have stopped while the invoke ran; the loop exits before
                        // touching the bitmap.
                        if (!_keepAlive)
                        {
                            break;
                        }

                        IntPtr backbuffer = IntPtr.Zero;

                        // Lock must be called on the UI thread; the back-buffer pointer then stays
                        // valid on this worker thread until Unlock.
                        if (Dispatcher.CheckAccess()) {
                            _renderedBitmap.Lock();
                            backbuffer = _renderedBitmap.BackBuffer;
                        } else {
                            // The only mandate is to access "_renderedBitmap" context (or _renderedBitmap.Lock();) from owner's thread
                            Application.Current.Dispatcher.Invoke(
                                DispatcherPriority.Render, 
                                (System.Action)(() => {
                                    // Runs at Render priority and synchronously, so backbuffer is
                                    // set before the worker continues.
                                    _renderedBitmap.Lock();
                                    backbuffer      = _renderedBitmap.BackBuffer;
                                })
                            );
                        }

                        try {
                            ConvertNextImage(sizeChanged, backbuffer);
                        } catch (System.Exception ex) {

                            // While still running, a failed conversion is logged, the error text
                            // is raised (different for heatmap and plain display) and the logo is
                            // shown.
                            if (_keepAlive) {
                                log.Warn(string.Format("{0}Convert() call failed.", _serialNumber), ex);
                                string toolTipText = String.Format("{0} due to the following error:\n{1}", (EnableHeatmap ? "Cannot create a heatmap image " : "The image cannot be displayed"),  ex.Message);
                                OnUpdateErrorText(toolTipText);
                                DisplayLogo();
                            }

                            // release the resources acquired using .BackBuffer from a different thread
                            if (Dispatcher.CheckAccess()) {
                                // The bitmap must be unlocked on the UI thread as well, otherwise
                                // it stays locked and WPF never shows later updates.
                                _renderedBitmap.Unlock();
                            } else {
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, (System.Action)(() => {
                                    _renderedBitmap.Unlock();
                                }));
                            }
                            continue;
                        }
                        // UpdateImage and Unlock run together on the UI thread; the finally
                        // unlocks even if UpdateImage throws or returns early because drawing is
                        // off.
                        if (workItem_diffrentThread == null) workItem_diffrentThread = () => {
                            try {
                                UpdateImage(_renderedBitmap);
                            } finally {
                                _renderedBitmap.Unlock();
                            }
                        };

                        Action updateImage = workItem_diffrentThread;
                        // Invoke is synchronous, so the bitmap is unlocked before the next
                        // iteration locks it again.
                        if (Dispatcher.CheckAccess()) {
                            updateImage();
                        } else {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, updateImage);
                        }

                    }
                    // Counts only frames that were converted and passed to the UI.
                    _processedFrameRate.UpdateFrameRate();

                    //
                    //Ensure thread-safe transfer of data.
                    //Swap conversion source image with raw image event object,
                    //set the next image source to the raw image and release the next image source
                    //
                    {
                        // Hand-off of ownership: the previous output frame is disposed, the
                        // current frame moves to _outputRawImage, and _rawImage is cleared so the
                        // next iteration waits for a new frame from the listener.
                        try
                        {
                            _outputRawImageMutex.WaitOne();
                            if (!_keepAlive)
                            {
                                break;
                            }

                            if (_outputRawImage != null)
                            {
                                _outputRawImage.Dispose();
                                _outputRawImage = null;
                            }

                            _outputRawImage = _rawImage;
                            _rawImage = null;
                        }
                        finally
                        {
                            _outputRawImageMutex.ReleaseMutex();
                        }

                        //
                        //Pass transformed image
                        //
                        try
                        {
                            // The output converted image is the same object as _nextConvertImage,
                            // so it keeps changing as later frames are converted into it.
                            _outputConvertedImageMutex.WaitOne();
                            _outputConvertedImage = _nextConvertImage;
                        }
                        finally
                        {
                            _outputConvertedImageMutex.ReleaseMutex();
                        }

                        // Wakes UpdateImageInfoWorker early so statistics follow the frame that
                        // was just drawn.
                        lock (_updateImageInfoSync) { Monitor.Pulse(_updateImageInfoSync); }

                        // Cleanup Error Text
                        OnUpdateErrorText("");

                        // Update Histogram
                        if (HistogramInSession)
                        {
                            // The histogram gets the raw frame and the converted bitmap of the
                            // same frame.
                            HistogramControl.UpdateCameraImage(_outputRawImage, _nextConvertImage.bitmap);
                        }
                    }
                } catch (Exception ex) {
                    // Errors during shutdown end the worker silently; otherwise they are logged
                    // and the loop continues.
                    if (_keepAlive) {
                        log.Error($"Error in convert worker: {ex}");
                    } else {
                        return;
                    }
                }
                finally
                {
                    // Released in finally so every continue and exception path gives the mutex
                    // back to the listener.
                    if (acquiredMutex)
                    {
                        _rawImageMutex.ReleaseMutex();
                    }
                }
                // Cleanup Error Text
                OnUpdateErrorText("");

                // A snap ends after the first frame that reaches this point.
                if(_snapping)
                {
                    _snapping = false;
                    finishSnap();
                }
            } // end of while (_keepAlive)
        } // ConvertWorkerDoWork()

        /// <summary>
        /// Refreshes stream information on the UI thread at most every 33 ms. While drawing is off
        /// it sleeps the full remainder. Otherwise it waits on a monitor that the convert worker
        /// pulses after each frame, so a new frame can trigger an earlier refresh. Example: 12 ms
        /// after the last refresh it waits up to 21 ms.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void UpdateImageInfoWorker(object sender, DoWorkEventArgs e)
        {
            var oldTime = _imageInfoUpdateFrameRate.GetElapsedTimeInMilliseconds();
            while (_keepAlive)
            {
                if (_imageInfoUpdateFrameRate.GetElapsedTimeInMilliseconds() - oldTime < _imageInfoUpdateInterval)
                {
                    var sleepTime = _imageInfoUpdateInterval + oldTime -
                                    _imageInfoUpdateFrameRate.GetElapsedTimeInMilliseconds();
                    if (!_enableDrawingImage)
                    {
                        Thread.Sleep((int)sleepTime);
                    }
                    else
                    {
                        //sleep until its time to update
                        lock (_updateImageInfoSync)
                        {
                            Monitor.Wait(_updateImageInfoSync, (int)sleepTime);
                        }
                    }
                }
                // The next interval is measured from the end of this wait.
                oldTime = _imageInfoUpdateFrameRate.GetElapsedTimeInMilliseconds();

                if (!_keepAlive)
                {
                    break;
                }

                // The refresh reads mouse position and updates WPF elements, so it runs
                // synchronously on the dispatcher at Render priority.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, (ThreadStart)delegate
                {
                    OnUpdateImageInformation();
                });
            } // end of while
        } // UpdateImageInfoWorker()

        /// <summary>
        /// Sets the rendering mode for the whole process: true allows hardware rendering and false
        /// forces software rendering.
        /// </summary>
        public void SetRenderingMethod(bool status)
        {
            if (status)
            {
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.Default;
            }
            else
            {
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }
        }

        public void SetCursorTracking(bool enable)
        {
            _trackPixel = enable;
        }

        public bool IsStarted
        {
            get { return _isStarted; }
        }

        /// <summary>
        /// The convert worker reads the flag at the start of each iteration; setting it notifies
        /// bindings and settings listeners.
        /// </summary>
        public bool LimitConvertedDisplayedFPS
        {
            get { return _limitConvertedFPS; }
            set
            {
                _limitConvertedFPS = value;
                NotifyPropertyChanged("LimitConvertedDisplayedFPS");
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
            }
        }

        public float DesiredFPSInterval
        {
            get { return _desiredFPSInterval; }
            set { _desiredFPSInterval = value; }
        }

        /// <summary>
        /// Begins acquisition once: StartCapture is skipped if already started. On failure the
        /// image menu items are disabled and the exception is rethrown; on success the current zoom
        /// is applied and the items are enabled.
        /// </summary>
        public void Start()
        {
            DXImageDrawingWindow.Notice(log, string.Format("{0}Begin Acquisition.", _serialNumber));
            try
            {
                if (!_isStarted)
                {
                    StartCapture();
                }
            }
            catch (Exception ex)
            {
                m_dp_contextmenu_save.IsEnabled = false;
                m_dp_contextmenu_crosshair.IsEnabled = false;
                m_dp_contextmenu_draw.IsEnabled = false;
                m_dp_contextmenu_stretch.IsEnabled = false;
                m_dp_contextmenu_rotation.IsEnabled = false;
                log.Error(string.Format("{0}Error starting device acquisition.", _serialNumber), ex);
                throw ex;
            }

            scaleTransform.ScaleX = ZoomLevel;
            scaleTransform.ScaleY = ZoomLevel;

            m_dp_contextmenu_save.IsEnabled = true;
            m_dp_contextmenu_crosshair.IsEnabled = true;
            m_dp_contextmenu_draw.IsEnabled = true;
            m_dp_contextmenu_stretch.IsEnabled = true;
            m_dp_contextmenu_rotation.IsEnabled = true;

        } // Start()

        /// <summary>
        /// Selects the first acquisition-mode entry of the current _camera whose lower-cased
        /// symbolic name contains mode. For example, "SingleFrame" becomes "singleframe" and
        /// matches "single". Nothing changes when the node is missing, not readable or not
        /// writable, and errors are only logged.
        /// </summary>
        public void SetAcquisitionMode(IManagedCamera camera, string mode)
        {
            try
            {
                if ((_camera.AcquisitionMode != null) && _camera.AcquisitionMode.IsWritable && _camera.AcquisitionMode.IsReadable)
                {
                    _tempAcquisitionNodeValue = _camera.AcquisitionMode.Value;
                    foreach (var taEntry in _camera.AcquisitionMode.Entries)
                    {
                        if (taEntry.Symbolic.ToLower().Contains(mode))
                        {
                            _camera.AcquisitionMode.Value = (EnumValue)taEntry.Value;
                            break;
                        }
                    }
                }
            } catch (Exception e) {
                log.Error(string.Format("{0}Snap Operation: Problem setting AcquisitionMode to {1}", _serialNumber, mode ), e);
            }
        }

        /// <summary>
        /// Takes one picture: marks a snap, switches to single-frame mode and starts acquisition
        /// through the owning control. The convert worker calls finishSnap after that frame is
        /// processed.
        /// </summary>
        public bool Snap()
        {
            _snapping = true;
            SetAcquisitionMode(_camera, "single");
            _imageDrawingControl.setSnapState(true);
            _imageDrawingControl.doStart();
            return true;
        }

       /// <summary>
       /// Called from the convert worker, so the stop is run on the UI thread through a synchronous
       /// invoke. _keepAlive is cleared first so both loops exit, then acquisition stops and
       /// continuous mode is restored.
       /// </summary>
       public void finishSnap()
        {
            _keepAlive = false;

            if (this.Dispatcher.CheckAccess()) {
                try {
                    _imageDrawingControl.doStop();
                    SetAcquisitionMode(_camera, "continuous");
                    _imageDrawingControl.setSnapState(false);
                }
                catch (Exception ex)
                 {
                    log.Error(string.Format("{0}Snap Operation: Problem Stopping: {0}", _serialNumber), ex);
                }
            } else {
                this.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    (ThreadStart)delegate {
                        _imageDrawingControl.doStop();
                        SetAcquisitionMode(_camera, "continuous");
                        _imageDrawingControl.setSnapState(false);
                    }
                );
            }
        }

        /// <summary>
        /// Stops capture. Save stays enabled only when "hold" is checked, since only then does the
        /// last frame remain available on screen.
        /// </summary>
        public bool Stop()
        {
            StopCapture();
            _capturingImage = false;
            if (m_dp_contextmenu_hold.IsChecked)
            {
                m_dp_contextmenu_save.IsEnabled = true;
            }
            else
            {
                m_dp_contextmenu_save.IsEnabled = false;
            }
            return true;
        }

        /// <summary>
        /// Reports the Save item's enabled state, which Stop sets from the hold option.
        /// </summary>
        public bool GetImageHoldingStatus()
        {
            return m_dp_contextmenu_save.IsEnabled;
        }


        /// <summary>
        /// disposeRawImage thread safe dispose of _rawImage member variable
        /// </summary>
        /// <param name="timeoutinMillisSec">waiting time. if it's value is not -1, this API try to acquire mutex within the waiting time. If it failed, this API return with nothing to do.</param>
        /// <param name="callerID">for debugging purpose.</param>
        public void disposeRawImage(int timeoutinMillisSec, int callerID)
        {
            // With -1 the mutex is waited on indefinitely; with any other value the wait is
            // limited, and on timeout _rawImage is left as is. The callerID only labels the log
            // lines.
            bool acquiredMutex = false;

            if (timeoutinMillisSec != -1)
            {
                acquiredMutex = _rawImageMutex.WaitOne(timeoutinMillisSec);
            }
            else
            {
                _rawImageMutex.WaitOne();
                acquiredMutex = true;
            }

            if (acquiredMutex) {
                log.Debug(string.Format("{0}Succeed to acquire _rawImageReadyEvent. {1}", _serialNumber, callerID));
                if (_rawImage != null)
                {
                    _rawImage.Dispose();
                    _rawImage = null;
                }
                _rawImageMutex.ReleaseMutex();
            }
            else
            {
                log.Debug(string.Format("{0}Failed to acquire _rawImageReadyEvent. {1}", _serialNumber, callerID));
                return;
            }
        }

        /// <summary>
        /// Tears down for a camera disconnect: the pixel-format callback is removed first, capture
        /// is stopped without saving the last image, child windows are closed, and the view is
        /// reset to the logo at the starting zoom with no rotation. The histogram and recorder
        /// Closing handlers cancel and hide, so those windows end up hidden rather than destroyed.
        /// </summary>
        public void Disconnect()
        {
            _disconnect = true;

            // Calls if (nodeMap != null) for PixelFormat
            UnRegisterPixelFormatCallback();

            if (_capturingImage)
            {
                Stop();
            }
            if (_recordingWindow != null && _recordingWindow.IsVisible)
            {
                _recordingWindow.Close();
            }
            if (_histogramWindow != null && _histogramWindow.IsVisible)
            {
                _histogramWindow.Close();
            }
            if (_heatMapControl != null && _heatMapControl.IsVisible)
            {
                _heatMapControl.Close();
            }

            ZoomToStartingZoomLevel();

            rotateTransform.Angle = 0;

            DisplayLogo();
        }

        /// <summary>
        /// Creates the recorder window on first use, then switches it between shown and hidden.
        /// </summary>
        public void ToggleRecordingWindow()
        {
            if (_recordingWindow == null)
            {
                CreateRecorderWindow();
            }
            if(_recordingWindow.IsVisible)
            {
                _recordingWindow.Hide();
            }
            else
            {
                _recordingWindow.Show();
            }

        } // ToggleRecordingWindow()


        /// <summary>
        /// Creates the histogram window on first use, then switches between shown and hidden.
        /// </summary>
        public void ToggleHistogramWindow()
        {
            if (_histogramWindow == null)
            {
                CreateHistogramWindow();
            }

            if (_histogramWindow.IsVisible)
            {
                _histogramWindow.Hide();
            }
            else
            {
                _histogramWindow.Show();

                //
                //identify a camera image to compute histogram against alignment changes.
                //

                if (!_isStarted && !_keepAlive 
                    && m_dp_contextmenu_hold.IsChecked && _rawImage != null && _nextConvertImage != null)
                {
                    _histogramControl.UpdateCameraImage(_rawImage, _nextConvertImage.bitmap);
                }
            }
        } // ToggleHistogramWindow()

        public void SaveImage()
        {
            SaveImageFile(_saveImageAsDisplayed);
        }

        /// <summary>
        /// Shows the logo synchronously on the UI thread. Before the scroll viewer has loaded, the
        /// fit is deferred to its Loaded event. Otherwise the logo is fitted, and because the logo
        /// is now the source, SetZoomLevel only records the old zoom as _startingZoomLevel for the
        /// next run's first frame.
        /// </summary>
        private void DisplayLogo()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate
            {
                m_displayArea.Source = _logo;
                m_displayArea.UpdateLayout();
                if (!scrollviewer.IsLoaded)
                {
                    // fit to window size...
                    scrollviewer.Loaded += scrollViewer_Loaded;
                }
                else
                {
                    _oldZoomLevel = ZoomLevel;
                    StretchToFit();
                    // revert to previous zoom level
                    SetZoomLevel(_oldZoomLevel);
                }
            });

        }

        /// <summary>
        /// Attaches a camera: builds the log prefix, stops any running capture, recreates the
        /// workers and reads inference, compression and timestamp-frequency nodes. It then
        /// registers for pixel-format changes and either starts acquisition or shows the logo.
        /// </summary>
        public bool SetCamera(IManagedCamera camera, bool BeginAcquisition = true)
        {
            _devInfo = new DeviceInformation(camera.GetTLDeviceNodeMap());

            if (!string.IsNullOrEmpty(_devInfo.DeviceSerialNumber))
            {
                _serialNumber = $"[SN:{_devInfo.DeviceSerialNumber}] ";
            }
            else {
                _serialNumber = "";
            }

            // A running capture is stopped before _camera is replaced, so StopCapture still acts
            // on the old camera.
            if (_isCameraCapturing)
            {
                StopCapture();
            }

            _camera = camera;
            InitConvertWorker();
            InitUpdateToolbarWorker();

            if ((null != camera) && camera.IsInitialized())
            {
                try
                {
                    _nodeMap = camera.GetNodeMap();
                    if (null != _nodeMap)
                    {
                        // A camera counts as an inference camera when its InferenceEnable node
                        // exists and is available.
                        var inferenceEnable = _nodeMap.GetNode<IBool>("InferenceEnable");
                        UsingInferenceCamera = inferenceEnable != null && inferenceEnable.IsAvailable;
                        CheckLosslessCompression();

                        var timestampFrequency = _nodeMap.GetNode<Integer>("GevTimestampTickFrequency");
                        // GevTimestampTickFrequency gives ticks per second; without it, 1e9 is
                        // assumed (nanosecond ticks).
                        _tickRate = timestampFrequency != null && timestampFrequency.IsReadable ? timestampFrequency.Value : 1e9;// in Hz
                    }
                }
                catch (Exception ex)
                {
                    log.Warn("Exception in Set Camera:" + ex.Message);
                }
            }

            // Calls if (nodeMap != null) for PixelFormat
            RegisterPixelFormatCallback();

            // force turn off if not available
            ShowInferenceLabel = UsingInferenceCamera;

            // Without acquisition the logo is shown but the stream tracker is still created so
            // cursor and info updates work.
            if(!BeginAcquisition)
            {
                DisplayLogo();
                InitializeUI();
                return true;
            }
            Start();
            InitializeUI();

            return true;
        }

        /// <summary>
        /// One-shot handler: fits the logo once the scroll viewer has a size, then unsubscribes.
        /// </summary>
        private void scrollViewer_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            StretchToFit();
            scrollviewer.Loaded -= scrollViewer_Loaded;
        }

        /// <summary>
        /// Stops capture if a camera is attached; errors are logged at debug level and not
        /// rethrown.
        /// </summary>
        public void CleanUp()
        {
            if (_camera != null)
            {
                try
                {
                    StopCapture();
                }
                catch (Exception ex)
                {
                    log.Debug(string.Format("{0}There was a problem stopping capturing.", _serialNumber), ex);
                }
            }
        }

        /// <summary>
        /// This method updates EnableDrawImage when checkbox in context menu is toggled.
        /// </summary>
        public void EnableDrawImage(bool drawImage)
        {
            // Drawing requires conversion, so enabling drawing also enables conversion.
            DrawImageEnable = drawImage;
            if (DrawImageEnable)
            {
                ConvertImageEnable = true;
            }
        } // EnableDrawImage()

        /// <summary>
        /// This method updates EnableConvertImage when checkbox in context menu is toggled.
        /// </summary>
        public void EnableConvertImage(bool convertImage)
        {
            // Without conversion there is nothing to draw, so disabling conversion also disables
            // drawing.
            ConvertImageEnable = convertImage;
            if (!ConvertImageEnable)
            {
                DrawImageEnable = false;
            }
        } // EnableConvertImage()

        /// <summary>
        /// Showing the crosshair first recomputes its lines for the current viewbox size and
        /// offsets.
        /// </summary>
        internal void PaintCrosshair(bool visibility)
        {
            if (visibility)
            {
                MoveCrossHair();
                _vertical.Visibility = Visibility.Visible;
                _horizontal.Visibility = Visibility.Visible;
            }
            else
            {
                _vertical.Visibility = Visibility.Hidden;
                _horizontal.Visibility = Visibility.Hidden;
            }
        } // PaintCrosshair()

        /// <summary>
        /// This method sets the drawCrosSS to the input parameter.
        /// </summary>
        public void SetDrawCrosshair(bool enabled)
        {
            // Unlike the CrosshairDraw property, this paints immediately with no camera or logo
            // check and no notifications.
            _drawCrosshair = enabled;
            PaintCrosshair(_drawCrosshair);
        } // SetDrawCrosshair()



        private bool _zoomStretchToFit = false;
        private bool _zoomIn = false;

        /// <summary>
        /// Records that stretch-to-fit is being left by a wheel step in the given direction, so
        /// SetStretchToFit snaps the fitted zoom to a step boundary instead of restoring the old
        /// zoom.
        /// </summary>
        public void SetZoomStretchToFit(bool zoomIn)
        {
            _zoomStretchToFit = true;
            _zoomIn = zoomIn;
        }

        /// <summary>
        /// This method enables/disables stretch to fit functionality.
        /// </summary>
        public void SetStretchToFit(bool enabled)
        {
            // Turning the option on saves the current zoom and fits. Turning it off either
            // restores the saved zoom or, after a wheel step, snaps to a step boundary, and then
            // records the viewport centre as the scroll anchor.
            try
            {
                StretchToFitEnable = enabled;
                if (enabled)
                {
                    _oldZoomLevel = ZoomLevel;
                    StretchToFit();
                }
                else
                {
                    if (_zoomStretchToFit)
                    {
                        // Finds the highest band edge at or below the current zoom; that band's
                        // step is used for snapping.
                        for (int x = 0; x < _zoomRange.Length; x++)
                        {
                            if (ZoomLevel >= _zoomRange[x])
                            {
                                _lowerZoomIndex = x;
                            }
                        }

                        double changeZoom = _zoomRate[_lowerZoomIndex];
                        double mod = ZoomLevel % changeZoom;

                        // Example: zoom 0.73 lies in the 1/2–2 band with step 0.125; mod = 0.73 %
                        // 0.125 = 0.105. Zooming in rounds down to 0.625, and zooming out gives
                        // 0.73 − (0.105 − 0.125) = 0.75.
                        SetZoomLevel(ZoomLevel - (_zoomIn == true ? mod : (mod - changeZoom)));
                    }
                    else
                    {
                        SetZoomLevel(_oldZoomLevel);
                    }

                    var centerOfViewport = new Point(scrollviewer.ViewportWidth / 2, scrollviewer.ViewportHeight / 2);
                    _lastCenterPositionOnTarget = scrollviewer.TranslatePoint(centerOfViewport, imagegrid);
                }
            }
            catch (Exception ex)
            {
                log.Warn("Problem performing stretch to fit", ex);
            }
        } // SetStretchToFit()

        /// <summary>
        /// This method sets the rotation angle to the input parameter.
        /// </summary>
        public void SetRotationAngle(uint angle)
        {
            // Applies any angle to the transform at once, including while the logo is shown.
            rotateTransform.Angle = angle;
            _rotationAngle = angle;
        } // SetRotationAngle()
        /// <summary>
        /// This method sets the rotation angle to the input parameter.
        /// </summary>
        public void SetRotationAngle(RotationAngle angle)
        {
            // The logo is never rotated; the angle is still stored and is applied to the transform
            // when capture starts. Any value outside the four right angles throws.
            switch (angle)
            {
                case RotationAngle._0:
                    {
                        if (m_displayArea.Source != _logo)
                        {
                            rotateTransform.Angle = 0;
                        }
                        _rotationAngle = 0;
                        break;
                    }
                case RotationAngle._90:
                    {
                        if (m_displayArea.Source != _logo)
                        {
                            rotateTransform.Angle = 90;
                        }
                        _rotationAngle = 90;
                        break;
                    }
                case RotationAngle._180:
                    {
                        if (m_displayArea.Source != _logo)
                        {
                            rotateTransform.Angle = 180;
                        }
                        _rotationAngle = 180;
                        break;
                    }
                case RotationAngle._270:
                    {
                        if (m_displayArea.Source != _logo)
                        {
                            rotateTransform.Angle = 270;
                        }
                        _rotationAngle = 270;
                        break;
                    }
                default:
                    throw new System.ComponentModel.
                        InvalidEnumArgumentException("Invalid rotation angle.");
            }
            if (_drawingSettingChanged != null)
            {
                _drawingSettingChanged();
            }
        } // SetRotationAngle()

        /// <summary>
        /// Updates the single pre-created label with the current font and colors; the text is shown
        /// only when enabled.
        /// </summary>
        public void SetInferenceLabel(bool enabled, string labelText)
        {
            _inferenceTextLabel.UpdateText(
                labelText,
                _inferenceLabelFontSize,
                _inferenceLabelFontFamily,
                _inferenceLabelFontColor,
                _inferenceLabelBorderColor,
                _inferenceLabelBorderThickness,
                enabled ? Visibility.Visible : Visibility.Hidden);
        }

        public InferenceTextControl GetInferenceLabel()
        {
            return _inferenceTextLabel;
        }

        /// <summary>
        /// Removes children from the end of imagegrid until only the pre-created elements remain,
        /// which clears every label and box added by AddInferenceRectangleBoundingBox.
        /// </summary>
        public void ClearInferenceBoundingBoxes()
        {
            // Clear labels and bounding boxes
            while (imagegrid.Children.Count > _preCreateImageGridChildrenCount)
            {
                imagegrid.Children.RemoveAt(imagegrid.Children.Count - 1);
            }
        }

        public void AddInferenceRectangleBoundingBox(string labelText, Point topLeft, Point bottomRight)
        {
            // The border is divided by the horizontal zoom so it keeps the same on-screen
            // thickness: 0.5 at zoom 2 becomes 0.25.
            double borderThickness = _inferenceLabelBorderThickness / scaleTransform.ScaleX;
            var textLabelRect = new InferenceTextControl(
                labelText,
                _inferenceLabelFontSize,
                _inferenceLabelFontFamily,
                _inferenceLabelFontColor,
                _inferenceLabelBorderColor,
                borderThickness,
                Visibility.Visible);

            // The label is placed at the box's top-left corner in image coordinates; hit testing
            // is off so mouse drag and the loupe pass through overlays.
            textLabelRect.Margin = new Thickness(topLeft.X, topLeft.Y, 0, 0);
            textLabelRect.IsHitTestVisible = false;

            imagegrid.Children.Add(textLabelRect);

            // Bounding Box Rectangle
            Rectangle inferenceBBoxRect = new Rectangle();
            // The box outline uses the same color as the label text.
            inferenceBBoxRect.Stroke = _inferenceLabelFontColor; // set to same as font
            inferenceBBoxRect.StrokeThickness = _inferenceBoundingBoxThickness;
            inferenceBBoxRect.IsHitTestVisible = false;

            inferenceBBoxRect.Stretch = Stretch.Fill;
            // The inverse of imagegrid's layout transform is applied to the rectangle; the
            // surrounding grid is sized from the absolute corner differences, so swapped corners
            // still give a positive size.
            inferenceBBoxRect.LayoutTransform = (Transform)imagegrid.LayoutTransform.Inverse;
            Grid grid = new Grid();
            grid.HorizontalAlignment = HorizontalAlignment.Left;
            grid.VerticalAlignment = VerticalAlignment.Top;
            grid.Height = Math.Abs(bottomRight.Y - topLeft.Y);
            grid.Width = Math.Abs(bottomRight.X - topLeft.X);
            grid.Margin = new Thickness(topLeft.X, topLeft.Y, 0, 0);
            grid.Visibility = Visibility.Visible;
            grid.IsHitTestVisible = false;
            grid.Children.Add(inferenceBBoxRect);
            imagegrid.Children.Add(grid);
        }

        /// <summary>
        /// Called after acquisition starts or the logo is shown; gives the control a fresh stream
        /// tracker.
        /// </summary>
        private void InitializeUI()
        {
            InitializeStreamInformation();
        } // InitializeUI()

        private void InitializeStreamInformation()
        {
            _informationTracker = new StreamInformationTracker();
        }

        /// <summary>
        /// Replaces _outputRawImage with a new ManagedImage holding a deep copy of its pixels, so
        /// the held frame no longer shares the acquired image once acquisition ends. Called by
        /// StopCapture before EndAcquisition.
        /// </summary>
        private void SaveLastImageToMemory()
        {
            try
            {
                IManagedImage tempCopy = new ManagedImage();
                //
                //copy pixel data, enough for image writing.
                //
                tempCopy.DeepCopy(_outputRawImage);

                //
                //clean up original image
                //with it's destructor gone there are no side-effects.
                //
                _outputRawImage.Dispose();
                // tempCopy is copied once more into a new image and then left to the garbage
                // collector.
                _outputRawImage = null;

                _outputRawImage = new ManagedImage();
                _outputRawImage.DeepCopy(tempCopy);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}Error saving image file on copy", _serialNumber ), ex);
            }
        }

        /// <summary>
        /// Copies the chosen output image under its mutex before opening the dialog, so the convert
        /// worker is not held up while the user picks a file. It then checks the chosen format and
        /// saves. PGM is refused for anything but Mono8 or Mono16. Any failure is logged and shown
        /// in a message box.
        /// </summary>
        private void SaveImageFile(bool saveImageAsDisplayed)
        {
            IManagedImage saveImage;
            string msg;
            try
            {
                //
                //Copy data into save image object
                //
                saveImage = new ManagedImage();

                // With "as displayed" the converted BGRa8 image is copied; otherwise the last raw
                // camera image is.
                if (saveImageAsDisplayed)
                {
                    try
                    {
                        _outputConvertedImageMutex.WaitOne();
                        saveImage.DeepCopy(_outputConvertedImage);
                    } finally {
                        _outputConvertedImageMutex.ReleaseMutex();
                    }
                }
                else
                {
                    try
                    {
                        _outputRawImageMutex.WaitOne();
                        saveImage.DeepCopy(_outputRawImage);
                    }
                    finally
                    {
                        _outputRawImageMutex.ReleaseMutex();
                    }
                }

                if (_saveImageDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    // FilterIndex is compared with SaveImageFileFormat, so the filter order in the
                    // constructor must match that enum.
                    switch (_saveImageDialog.FilterIndex) {
                        case (int)SaveImageFileFormat.Bitmap:
                            // FALLTHROUTH...
                        case (int)SaveImageFileFormat.Ppm:
                            break;
                        case (int)SaveImageFileFormat.Pgm:
                            if (saveImage.PixelFormat != PixelFormatEnums.Mono8
                                && saveImage.PixelFormat != PixelFormatEnums.Mono16) {
                                msg = "Non mono / raw images cannot be saved as PGM.\nPlease use Mono8 or Mono16 format.";
                                System.Windows.Forms.MessageBox.Show(msg, "Invalid file format", WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Error);
                                return;
                            }
                            break;
                        case (int)SaveImageFileFormat.Jpg: // fallthrough
                        case (int)SaveImageFileFormat.Tiff: // fallthrough
                        case (int)SaveImageFileFormat.Png:
                            break;
                        case (int)SaveImageFileFormat.Raw:
                            break;
                        default:
                            System.Windows.Forms.MessageBox.Show("Unknown file format specified.", "Invalid file format", WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Error);
                            return; // default is not covered
                    }

                    // The format is not passed to Save, only the file name.
                    saveImage.Save(_saveImageDialog.FileName);
                }
            } catch (System.Exception ex) {
                log.Error(string.Format("{0}Unable to save the image file.", _serialNumber), ex);
                msg = $"Unable to save the image file. {ex.Message}";
                System.Windows.Forms.MessageBox.Show(msg, "Invalid file format:", WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Error);
            }
        } // SaveImageFile()

        /// <summary>
        /// A detection network shows bounding boxes instead of a text label; any failure reading
        /// the selector, including a missing node, counts as not detection.
        /// </summary>
        private void UpdateInferenceNetworkType()
        {
            try
            {
                var inferenceNetworkTypeSelector = _nodeMap.GetNode<IEnum>("InferenceNetworkTypeSelector");
                _isInferenceDetection = ((string)inferenceNetworkTypeSelector.Value) == "Detection";
            }
            catch (Exception)
            {
                _isInferenceDetection = false;
            }
        }

        /// <summary>
        /// Lossless compression is active only when the ImageCompressionMode node is available and
        /// set to "Lossless"; a missing node or any error leaves it off.
        /// </summary>
        private void CheckLosslessCompression()
        {
            try
            {
                var imageCompressionMode = _nodeMap.GetNode<IEnum>("ImageCompressionMode");
                if (imageCompressionMode != null && imageCompressionMode.IsAvailable)
                {
                    _losslessCompressionActive = (string)imageCompressionMode.Value == "Lossless";
                    return;
                }
            }
            catch (Exception)
            {
                _losslessCompressionActive = false;
            }
            _losslessCompressionActive = false;
        }

        /// <summary>
        /// Starts a capture run. Stale images are cleared, the bitmap is reset so the convert
        /// worker recreates it, a new listener is registered, acquisition begins and both workers
        /// start. Capture is marked active only after the inference and compression state is
        /// refreshed. Calling it while already capturing throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void StartCapture()
        {
            if (_isCameraCapturing)
            {
                log.Error(string.Format("{0}Device is already capturing images.", _serialNumber));
                throw new Exception("Device is already capturing images.");
            }

            // Waits without a timeout for the mutex so a frame left from the previous run is
            // disposed before the new one starts.
            disposeRawImage(-1, 4);

            //cleanup resources
            if (_nextConvertImage != null)
            {
                _nextConvertImage.Dispose();
                _nextConvertImage = null;
            }

            try
            {
                //prepare drawing compoents
                _renderedBitmap = null;

                //
                //start listening for images
                //
                _imageEventListener = new ImageEventListener(_camera, this);
                // The listener is registered before BeginAcquisition so images from the start of
                // acquisition have a handler.
                _camera.RegisterEventHandler(_imageEventListener);

                //
                //start capture
                //
                _camera.BeginAcquisition();
                // _keepAlive is set before the workers start; with it false their loops would exit
                // on the first check.
                _capturingImage = true;

                //
                //start threads
                //
                _keepAlive = true;
                InitConvertWorker();
                _convertWorker.RunWorkerAsync();
                // The rotation chosen while the logo was shown is applied now that images will be
                // displayed.
                rotateTransform.Angle = _rotationAngle;

                InitUpdateToolbarWorker();
                _updateToolbarWorker.RunWorkerAsync();

                SetDrawCrosshair(CrosshairDraw);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}StartCapture() fail.", _serialNumber), ex);
                System.Diagnostics.Debug.WriteLine("StartCapture() fail: {0}", ex.Message);
                throw;
            }

            // The network type must be known before the label visibility below, which hides the
            // text label for detection networks.
            UpdateInferenceNetworkType();
            SetDrawCrosshair(CrosshairDraw);
            SetInferenceLabel(ShowInferenceLabel && !_isInferenceDetection, "");
            ClearInferenceBoundingBoxes();
            CheckLosslessCompression();

            // Set last, so an exception above leaves the control marked as not capturing.
            _isCameraCapturing = true;
            _isStarted = true;
        } // StartCapture()

        /// <summary>
        /// Ends a capture run on the UI thread, calling itself through the dispatcher when needed.
        /// It clears _keepAlive so both worker loops finish, keeps a copy of the last frame unless
        /// disconnecting, ends acquisition, resets the display unless a frame is held, and
        /// unregisters the listener.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void StopCapture()
        {
            if (!_isCameraCapturing)
            {
                return;
            }
            // Re-entered synchronously on the UI thread, since it touches WPF elements and the
            // worker objects.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)delegate { StopCapture(); });
                return;
            }

            DXImageDrawingWindow.Notice(log, string.Format("{0}End Acquisition.", _serialNumber));
            
            _isStarted = false;

            // Both worker loops check this flag and stop; releasing the BackgroundWorker objects
            // below does not itself stop a running loop.
            _keepAlive = false;

            if (_updateToolbarWorker.IsBusy) {
                _updateToolbarWorker.CancelAsync();
                _updateToolbarWorker.Dispose();
                _updateToolbarWorker = null;
            }
            if (_convertWorker.IsBusy) {
                _convertWorker.CancelAsync();
                _convertWorker.Dispose();
                _convertWorker = null;
            }

            //
            //Copy last image
            //
            if (!_disconnect)
            {
                // The held frame is copied into memory before EndAcquisition.
                SaveLastImageToMemory();
            }

            try
            {
                // Errors from EndAcquisition are logged, at debug level when the camera is no
                // longer valid and at error level otherwise.
                _camera.EndAcquisition();
            }
            catch (Exception ex)
            {
                // condition tested with previous release.
                if (!_camera.IsValid())
                {
                    log.Debug($"Stop capture exception, camera not valid: {ex}");
                }
                else
                {
                    log.Error($"Stop capture exception camera valid: {ex}");
                }
            }

            log.Logger.Log(null, Level.Notice, string.Format("{1}Acquisition Ended. [{0}] images grabbed.",_grabbedImagesDX , _serialNumber), null);

            //
            //reset drawing components to initial state
            //
            if (!m_dp_contextmenu_hold.IsChecked || _imageCounter == 0)
            {
                // Without "hold", or when nothing was drawn this run, the display returns to the
                // logo and all overlays are hidden or removed.
                m_displayArea.Source = null;
                m_displayArea.Source = _logo; //its safe to set the image to the nulled one no matter what it has been, this makes sure the canvas is always there
                m_displayArea.UpdateLayout();
                PaintCrosshair(false);
                SetInferenceLabel(false, "");
                ClearInferenceBoundingBoxes();
            }

            // The logo, or any view that is not held, is refitted and shown unrotated.
            if (!m_dp_contextmenu_hold.IsChecked || m_displayArea.Source == _logo)
            {
                StretchToFit();
                rotateTransform.Angle = 0;
            }

            _isCameraCapturing = false;
            // The listener is removed after acquisition ends.
            _camera.UnregisterEventHandler(_imageEventListener);
        } // StopCapture()

        /// <summary>
        /// Runs on the UI thread from the info worker. When a stream-information subscriber exists
        /// it refreshes the tracker, publishes it, and redraws inference overlays from the latest
        /// chunk data.
        /// </summary>
        private void OnUpdateImageInformation(bool updateTimestamp = true)
        {
            if (OnUpdateStreamInformation != null)
            {
                UpdateStreamInformation(updateTimestamp);
                OnUpdateStreamInformation(_informationTracker.StreamInfo);

                UpdateInferenceInfo(_rawImageChunkInferenceData);
            }
        } // OnUpdateImageInformation()

        /// <summary>
        /// Each part is wrapped separately, so a failure in one (for example a node read) is logged
        /// and the other parts still update.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void UpdateStreamInformation(bool updateTimeStamp)
        {
            try {
                //update basic stream info
                try {
                    UpdateBasicInfo();
                } catch (Exception ex) { log.Warn($"{_serialNumber}Problem updating basic info.", ex); }

                //update frame rate info
                try {
                    // Processed and displayed rates are reported as 0 while conversion or drawing
                    // is turned off.
                    _informationTracker.UpdateFrameRates(_enableConvertImage ? _processedFrameRate.GetFrameRate() : 0,
                        _enableDrawingImage ? _displayedFrameRate.GetFrameRate() : 0, _receivedFrameRate.GetFrameRate(), _cameraLeaderFrameRateDX);
                } catch (Exception ex) { log.Warn($"{_serialNumber}Problem updating frame rates.", ex); }
                
                // update image info
                try {
                    _informationTracker.UpdateImageInfo(_imageInfo);
                } catch (Exception ex) { log.Warn($"{_serialNumber}Problem updating raw image info.", ex); }

                try {
                    _informationTracker.UpdateCompressionRatioRange(_imageEventListener._minCompressionRatio, 
                                                                        _imageEventListener._maxCompressionRatio);
                } catch (Exception ex) { log.Warn($"{_serialNumber}Problem updating compression info range.", ex); }

                //update data from camera nodemap
                try {
                    _informationTracker.UpdateInfoData(_camera, updateTimeStamp);
                } catch (Exception ex) { log.Warn($"{_serialNumber}Problem updating info data.", ex); }
            } catch (Exception ex) { log.Warn($"{_serialNumber}Problem updating image information.", ex); }
        } // UpdateStreamInformation()

        /// <summary>
        /// Updates cursor position, pixel value, zoom text and display size in the tracker. The
        /// cursor is taken relative to m_displayArea, which matches image pixels because the bitmap
        /// is 96 dpi.
        /// </summary>
        private unsafe void UpdateBasicInfo()
        {
            string pixelPosition = string.Empty;
            string pixelValue = "";
            try
            {
                if (DrawImageEnable)
                {
                    Point cursPos = Mouse.GetPosition(m_displayArea);
                    // A coordinate of exactly -1 is treated as "no position".
                    if (cursPos.X == -1 || cursPos.Y == -1)
                    {
                        pixelPosition = "X: N/A, Y: N/A";
                    }
                    else {
                        //prevent out of range issues
                        if (cursPos.X < 0)
                        {
                            // Negative coordinates are clamped to 0, and coordinates past the
                            // image size are clamped to the width or height.
                            cursPos.X = 0;
                        }
                        if (cursPos.Y < 0)
                        {
                            cursPos.Y = 0;
                        }
                        if ((_imageWidth != 0) && (cursPos.X >= _imageWidth))
                        {
                            cursPos.X = _imageWidth;
                        }
                        if ((_imageHeight != 0) && (cursPos.Y >= _imageHeight))
                        {
                            cursPos.Y = _imageHeight;
                        }

                        pixelPosition = string.Format("X:{0:0} , Y:{1:0} ", Math.Floor(cursPos.X), Math.Floor(cursPos.Y));

                        if (_trackPixel)
                        {
                            try {
                                // While acquiring and drawing, the live converted image is
                                // sampled.
                                if (_keepAlive && DrawImageEnable) {
                                    pixelValue = CalculateCurrentImagePixelValue();
                                } else {
                                    // After acquisition the held converted image is sampled,
                                    // unless the logo is showing.
                                    if (!(m_displayArea.Source == _logo)) {
                                        var colorProcessingMethod = ManagedImage.GetDefaultColorProcessing();
                                        if (colorProcessingMethod == ColorProcessingAlgorithm.NO_COLOR_PROCESSING) {
                                            if (_nextConvertImage != null && _nextConvertImage.IsIncomplete == false)
                                            {
                                                // With no color processing, BitsPerPixel / 8 bytes
                                                // are assembled little-endian into an integer; two
                                                // bytes 0x34, 0x12 give 0x1234 = 4660. At most four
                                                // bytes fit in the buffer.
                                                UInt32 offsetFactor = _nextConvertImage.BitsPerPixel / 8;
                                                Int32 pixelByteOffset = (Int32)Math.Floor(cursPos.Y) * (Int32)_nextConvertImage.Stride + (Int32)Math.Floor(cursPos.X) * (Int32)offsetFactor;

                                                byte[] pixel = new byte[4];
                                                for (int i = 0; i < offsetFactor; i++)
                                                {
                                                    pixel[i] = _nextConvertImage.NativeData[pixelByteOffset + i];
                                                }
                                                Int32 pixelVal = BitConverter.ToInt32(pixel, 0);
                                                pixelValue = string.Format("({1}: {0})", pixelVal, _nextConvertImage.PixelFormatName);
                                            }
                                            else {
                                                pixelValue = string.Format("(N/A)");
                                            }
                                        } else {
                                            if (_nextConvertImage != null && _nextConvertImage.IsIncomplete == false)
                                            {
                                                // With color processing, the bytes at offsets 0, 1
                                                // and 2 are shown as B, G and R, as in
                                                // CalculateCurrentImagePixelValue.
                                                Int32 pixelByteOffset = (Int32)Math.Floor(cursPos.Y) * (Int32)_nextConvertImage.Stride + (Int32)Math.Floor(cursPos.X) * (Int32)(_nextConvertImage.BitsPerPixel / 8);
                                                if (pixelByteOffset >= _nextConvertImage.DataSize) pixelByteOffset = (int)_nextConvertImage.DataSize - 2;       // unexpected, camera bug?

                                                var r = _nextConvertImage.NativeData[pixelByteOffset + 2];
                                                var g = _nextConvertImage.NativeData[pixelByteOffset + 1];
                                                var b = _nextConvertImage.NativeData[pixelByteOffset    ];
                                                pixelValue = String.Format("(RGB: {0,2:000},{1,2:000},{2,2:000})", r, g, b);
                                                
                                            } else {
                                                pixelValue = string.Format("(N/A)");
                                            }
                                        }
                                    }
                                    else {
                                        pixelValue = string.Format("(N/A)");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Warn("Problem fetching pixel value info.", ex);
                                pixelValue = string.Format("(N/A)");
                            }
                        }
                    }
                }
            }
            catch (Exception updatePxError)
            {
                Debug.WriteLine("Problem updating pixel value: {0}", updatePxError.Message);
            }

            try
            {
                // The position and value strings are published even when they are empty, so a
                // stale value does not linger.
                _informationTracker.UpdateCursorPositions(pixelPosition, pixelValue);
            }catch(Exception cpError) { log.Warn($"{_serialNumber}Problem updating cursor position.", cpError); }

            #region zoom level
            try {
                pixelPosition = string.Empty; 
                // The "0%" format multiplies by 100: zoom 0.5 is shown as "50%".
                pixelPosition = string.Format("{0:0%}", ZoomLevel);
                _informationTracker.UpdateZoomLevel(pixelPosition);
            } catch (Exception ex) { log.Warn($"{_serialNumber}Problem updating zoom level.", ex); }
            #endregion

            #region display size
            try {
                // Display size is the viewbox size times the zoom, i.e. the image size on screen
                // in device-independent units.
                pixelPosition = string.Format("({0:0},{1:0})", (viewbox.ActualWidth * ZoomLevel), (viewbox.ActualHeight * ZoomLevel));
                _informationTracker.UpdateDisplaySize(pixelPosition);
            } catch (Exception ex) { log.Warn($"{_serialNumber}Problem updating display size.", ex); }
            #endregion

        } // UpdateBasicInfo()

        /// <summary>
        /// This method updates inference label & bounding boxes.
        /// </summary>
        private void UpdateInferenceInfo(ChunkImageInferenceInfo chunkData)
        {
            // Overlays are rebuilt from scratch on every refresh, so old boxes never accumulate;
            // nothing is drawn while drawing is off or labels are hidden.
            ClearInferenceBoundingBoxes();

            if (DrawImageEnable)
            {
                if (ShowInferenceLabel)
                {
                    string label;  // Label of class. Ex: 'maize'
                    if (_isInferenceDetection)
                    {
                        // Draw inference bounding boxes
                        for (long boxIndex = 0; boxIndex < chunkData.Boxes.Count; ++boxIndex)
                        {
                            // Only rectangle boxes are drawn; other box types are logged and
                            // skipped.
                            var bbox = chunkData.Boxes[(int)boxIndex];
                            if (bbox.BoxType == InferenceBoundingBoxType.InferenceBoundingBoxType_Rectangle)
                            {
                                var classId = bbox.ClassId;   // ID of class. ex '2'
                                var confidence = bbox.Confidence;
                                var tl = new System.Windows.Point(bbox.RectangleTopLeftX, bbox.RectangleTopLeftY);
                                var br = new System.Windows.Point(bbox.RectangleBottomRightX, bbox.RectangleBottomRightY);
                                // Confidence is a fraction and the threshold a percentage: 0.93 ×
                                // 100 = 93 passes a threshold of 90.
                                if (confidence * 100 >= _inferenceLabelMinConfidence) {
                                    string bboxLabel = "";
                                    // A class ID without an entry in the label file is shown as
                                    // "Class: id".
                                    if (_inferenceLabelMap.TryGetValue(classId, out label))
                                    {
                                        bboxLabel += label;
                                    }
                                    else
                                    {
                                        bboxLabel += "Class: " + classId.ToString();
                                    }
                                    // The "#0.##%" format multiplies by 100 and keeps up to two
                                    // decimals: 0.934 becomes "93.4%".
                                    bboxLabel += confidence.ToString("  #0.##%");
                                    AddInferenceRectangleBoundingBox(bboxLabel, tl, br);
                                }
                            }
                            else
                            {
                                log.Warn($"Bounding box type {bbox.BoxType} is not supported.");
                            }
                        }
                    }
                    else
                    {
                        string labelText = "";
                        // For classification the class name appears only above the threshold, but
                        // the confidence line is always shown.
                        if (chunkData.InferenceConfidence * 100 >= _inferenceLabelMinConfidence) {
                            if (_inferenceLabelMap.TryGetValue(chunkData.InferenceResult, out label))
                            {
                                labelText += label ;
                            }
                            else
                            {
                                labelText += "Class: " + chunkData.InferenceResult.ToString();
                            }
                        }
                        labelText += "\nConfidence: ";
                        labelText += chunkData.InferenceConfidence.ToString("#0.##%");
                        SetInferenceLabel(ShowInferenceLabel && !_isInferenceDetection, labelText);
                    }
                }
            }
        }

        /// <summary>
        /// Creates hidden crosshair lines in the current color and thickness and adds them to
        /// imagegrid, where they stay for the control's lifetime.
        /// </summary>
        private void PreCreateCrossHair()
        {
            _horizontal = new Line();
            _vertical = new Line();

            _horizontal.Stroke = _crosshairColor;
            _horizontal.StrokeThickness = _crosshairStrokeThickness;
            _horizontal.Fill = _crosshairColor;

            _vertical.Stroke = _crosshairColor;
            _vertical.StrokeThickness = _crosshairStrokeThickness;
            _vertical.Fill = _crosshairColor;

            imagegrid.Children.Add(_vertical);
            imagegrid.Children.Add(_horizontal);

            _vertical.Visibility = Visibility.Hidden;
            _horizontal.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Creates the text label used for classification results, hidden with placeholder text
        /// until SetInferenceLabel updates it.
        /// </summary>
        private void PreCreateInferenceLabel()
        {
            _inferenceTextLabel = new InferenceTextControl(
                "N/A",
                _inferenceLabelFontSize,
                _inferenceLabelFontFamily,
                _inferenceLabelFontColor,
                _inferenceLabelBorderColor,
                _inferenceLabelBorderThickness,
                Visibility.Hidden);
        }

        /// <summary>
        /// Turns the logo resource into a WPF BitmapSource through a GDI bitmap handle, then forces
        /// a garbage collection.
        /// </summary>
        private void LoadLogo()
        {
            System.Drawing.Bitmap bmp = SpinnakerNET.GUI.Properties.Resources.logo;
            var hBitmap = bmp.GetHbitmap();
            try
            {
                _logo = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                System.GC.Collect();
            }
        } // LoadLogo()

        /// <summary>
        /// True once a camera frame, rather than the logo, is being displayed; many handlers act
        /// only then.
        /// </summary>
        internal bool NotShowingLogo()
        {
            return m_displayArea.Source != _logo;
        }

        /// <summary>
        /// Publishes cursor information and pans while dragging. While not acquiring, the info
        /// worker is not running, so the basic info is refreshed here directly.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_keepAlive)
            {
                UpdateBasicInfo();
            }
            OnUpdateCursorInformation(_informationTracker.StreamInfo);

            if (_lastDragPoint.HasValue)
            {
                var posNow = e.GetPosition(scrollviewer);
                var dX = posNow.X - _lastDragPoint.Value.X;
                var dY = posNow.Y - _lastDragPoint.Value.Y;

                _lastDragPoint = posNow;
                // Scroll offsets move opposite to the mouse so the image follows the pointer; a
                // 10-unit drag to the right lowers the horizontal offset by 10.
                scrollviewer.ScrollToHorizontalOffset(scrollviewer.HorizontalOffset - dX);
                scrollviewer.ScrollToVerticalOffset(scrollviewer.VerticalOffset - dY);

                if (_drawCrosshair)
                {
                    MoveCrossHair();
                }
            }
        }

        /// <summary>
        /// A drag starts only inside the viewport, not on the scroll bars, and captures the mouse
        /// so moves outside the control keep panning.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point posNow = e.GetPosition(scrollviewer);

            if (posNow.X <= scrollviewer.ViewportWidth && posNow.Y < scrollviewer.ViewportHeight)
            {
                scrollviewer.Cursor = Cursors.SizeAll;
                _lastDragPoint = posNow;
                Mouse.Capture(scrollviewer);
            }
        }

        /// <summary>
        /// Every zoom change also updates CompressDisplay, which may switch the bitmap scaling
        /// mode.
        /// </summary>
        private double ZoomLevel
        {
            get { return _zoomLevel; }
            set
            {
                _zoomLevel = value;
                CompressDisplay = _zoomLevel < 1.0;
            }
        }

        /// <summary>
        /// Applies _startingZoomLevel to the transform unless stretch-to-fit is on or the logo is
        /// shown, then re-anchors on the viewport centre; errors are logged.
        /// </summary>
        private void ZoomToStartingZoomLevel()
        {
            try {
            if (_stretchToFitEnabled || m_displayArea.Source == _logo)
            {
                return;
            }

            ZoomLevel = _startingZoomLevel;
            scaleTransform.ScaleX = ZoomLevel;
            scaleTransform.ScaleY = ZoomLevel;

            var centerOfViewport = new Point(scrollviewer.ViewportWidth / 2, scrollviewer.ViewportHeight / 2);
            _lastCenterPositionOnTarget = scrollviewer.TranslatePoint(centerOfViewport, imagegrid);

            if (_drawCrosshair)
            {
                MoveCrossHair();
            }
            } catch (Exception ex) { log.Warn($"{_serialNumber}Problem zooming to 100%.", ex); }
        }

        /// <summary>
        /// Steps the zoom by the current band's rate and clamps it to 1/16–64. Example: at 1.0 the
        /// lower index is 1 and the upper index is 2, so the step is 1/8, giving 1.125 or 0.875.
        /// Exactly at 2.0 both indices are 2, so zooming in adds 2 (to 4.0) but zooming out uses
        /// the lower band's 1/8 (to 1.875).
        /// </summary>
        private void CalculateZoom(bool zoomIn)
        {
            // Already at a limit in the requested direction, nothing changes.
            if (ZoomLevel <= _zoomRange[0] && zoomIn == false)
            {
                return;
            }
            if (ZoomLevel >= _zoomRange[4] && zoomIn == true)
            {
                return;
            }

            for (int x = 0; x < _zoomRange.Length; x++)
            {
                if (ZoomLevel >= _zoomRange[x])
                {
                    _lowerZoomIndex = x;
                }

                if (ZoomLevel <= _zoomRange[4 - x])
                {
                    _upperZoomIndex = 4 - x;
                }
            }
            double changeZoom = _lowerZoomIndex != _upperZoomIndex
                ? (zoomIn == true ? _zoomRate[_lowerZoomIndex] : -_zoomRate[_lowerZoomIndex])
                : zoomIn == true ? _zoomRate[_lowerZoomIndex] : -_zoomRate[(_lowerZoomIndex) - 1]; // dont change index

            // The result is clamped to the first and last band edges before being applied.
            double _zoom = Math.Max(_zoomRange[0], Math.Min(_zoomRange[4], ZoomLevel + changeZoom));
            SetZoomLevel(_zoom);
        }

        /// <summary>
        /// Zooming is disabled while stretch-to-fit is on or the logo is shown; afterwards the
        /// viewport centre is recorded as the scroll anchor and the crosshair is redrawn.
        /// </summary>
        public void ZoomIn()
        {
            try  {
                if (_stretchToFitEnabled || m_displayArea.Source == _logo)
                {
                    return;
                }
                CalculateZoom(true);
                var centerOfViewport = new Point(scrollviewer.ViewportWidth / 2, scrollviewer.ViewportHeight / 2);
                _lastCenterPositionOnTarget = scrollviewer.TranslatePoint(centerOfViewport, imagegrid);

                if (_drawCrosshair)
                {
                    MoveCrossHair();
                }
            }catch(Exception ex) { log.Warn($"{_serialNumber}Problem zooming in.", ex); }
        }

        public void ZoomOut()
        {
            try  {
                if (_stretchToFitEnabled || m_displayArea.Source == _logo)
                {
                    return;
                }

                CalculateZoom(false);

                var centerOfViewport = new Point(scrollviewer.ViewportWidth / 2, scrollviewer.ViewportHeight / 2);
                _lastCenterPositionOnTarget = scrollviewer.TranslatePoint(centerOfViewport, imagegrid);

                if (_drawCrosshair)
                {
                    MoveCrossHair();
                }
            }catch(Exception ex) { log.Warn($"{_serialNumber}Problem zooming out.", ex); }
        }

        /// <summary>
        /// Converts a percentage to a zoom factor and clamps it: 150 gives 1.5, and 10,000 is
        /// clamped to 64. Unchecking stretch-to-fit makes that menu's handler restore
        /// _oldZoomLevel, which has just been set to this zoom.
        /// </summary>
        public void SetZoomPercentage(double zoomPercentage)
        {
            double zoom = zoomPercentage / 100;
            if (zoom < _zoomRange[0])
            {
                zoom = _zoomRange[0];
            }
            if (zoom > _zoomRange[4])
            {
                zoom = _zoomRange[4];
            }
            if (_stretchToFitEnabled)
            {
                _oldZoomLevel = zoom;
                m_dp_contextmenu_stretch.IsChecked = false;
            }
            SetZoomLevel(zoom);
        }

        /// <summary>
        /// The value is always remembered as the starting zoom, but it is applied only when
        /// stretch-to-fit is off and a real image is shown.
        /// </summary>
        private void SetZoomLevel(double zoomLevel)
        {
            _startingZoomLevel = zoomLevel;
            if (_stretchToFitEnabled || m_displayArea.Source == _logo)
            {
                return;
            }
                ZoomLevel = zoomLevel;
                scaleTransform.ScaleX = ZoomLevel;
                scaleTransform.ScaleY = ZoomLevel;
        }

        /// <summary>
        /// Turning the loupe off hides it and restores the arrow cursor at once; turning it on
        /// takes effect on the next viewbox mouse event.
        /// </summary>
        public void ToggleLoupeTool()
        {
            try
            {
                _enableLoupeTool = !_enableLoupeTool;
                if (_enableLoupeTool == false)
                {
                    LoupeRectangle.Visibility = Visibility.Hidden;
                    scrollviewer.Cursor = Cursors.Arrow;
                }
            }
            catch (Exception ex) { log.Warn($"{_serialNumber}Problem {(_enableLoupeTool? "enabling" : "disabling")} loupe tool", ex); }
        }

        /// <summary>
        /// Both the numeric-keypad keys and the main-keyboard plus and minus keys zoom.
        /// </summary>
        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Add || e.Key == Key.OemPlus)
            {
                ZoomIn();
            }
            else if (e.Key == Key.Subtract || e.Key == Key.OemMinus)
            {
                ZoomOut();
            }
        }

        /// <summary>
        /// The wheel zooms only over a real image. A wheel step while stretched leaves
        /// stretch-to-fit first, so the fitted zoom is snapped before the step. The mouse position
        /// is recorded so the point under the pointer stays in place.
        /// </summary>
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if(!NotShowingLogo())
            {
                e.Handled = true;
                return;
            }
            
            bool zoomIn = e.Delta > 0;

            if (_stretchToFitEnabled)
            {
                SetZoomStretchToFit(zoomIn);
                m_dp_contextmenu_stretch.IsChecked = false;
            }

            _lastMousePositionOnTarget = Mouse.GetPosition(imagegrid);

            CalculateZoom(zoomIn);
            var centerOfViewport = new Point(scrollviewer.ViewportWidth / 2, scrollviewer.ViewportHeight / 2);
            _lastCenterPositionOnTarget = scrollviewer.TranslatePoint(centerOfViewport, imagegrid);

            if (_drawCrosshair)
            {
                MoveCrossHair();
            }
            e.Handled = true;
        } // OnPreviewMouseWheel()

        /// <summary>
        /// Ends a drag: the cursor is hidden again if the loupe is active over the image, and mouse
        /// capture is released.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            scrollviewer.Cursor = _inViewbox && _enableLoupeTool ? Cursors.None : Cursors.Arrow;
            scrollviewer.ReleaseMouseCapture();
            _lastDragPoint = null;
        }

        /// <summary>
        /// After a zoom changes the scroll extent, offsets are corrected so the remembered point
        /// (mouse position first, otherwise viewport centre) stays at the same place on screen. The
        /// mouse anchor is used once and then cleared.
        /// </summary>
        private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.ExtentHeightChange != 0 || e.ExtentWidthChange != 0)
            {
                Point? targetBefore = null;
                Point? targetNow = null;

                if (!_lastMousePositionOnTarget.HasValue)
                {
                    if (_lastCenterPositionOnTarget.HasValue)
                    {
                        var centerOfViewport = new Point(scrollviewer.ViewportWidth / 2,
                            scrollviewer.ViewportHeight / 2);
                        Point centerOfTargetNow = scrollviewer.TranslatePoint(centerOfViewport, imagegrid);

                        targetBefore = _lastCenterPositionOnTarget;
                        targetNow = centerOfTargetNow;
                    }
                }
                else
                {
                    targetBefore = _lastMousePositionOnTarget;
                    targetNow = Mouse.GetPosition(imagegrid);

                    _lastMousePositionOnTarget = null;
                }

                if (targetBefore.HasValue)
                {
                    double dXInTargetPixels = targetNow.Value.X - targetBefore.Value.X;
                    double dYInTargetPixels = targetNow.Value.Y - targetBefore.Value.Y;

                    // The ratio converts imagegrid units to scroll-extent units. Example: extent
                    // 2000 over a grid of 1000 gives 2, so a 50-unit drift moves the offset by
                    // 100.
                    double multiplicatorX = e.ExtentWidth / imagegrid.ActualWidth;
                    double multiplicatorY = e.ExtentHeight / imagegrid.ActualHeight;

                    double newOffsetX = scrollviewer.HorizontalOffset - dXInTargetPixels * multiplicatorX;
                    double newOffsetY = scrollviewer.VerticalOffset - dYInTargetPixels * multiplicatorY;

                    // NaN appears when imagegrid has no size yet; the offsets are then left alone.
                    if (double.IsNaN(newOffsetX) || double.IsNaN(newOffsetY))
                    {
                        return;
                    }

                    scrollviewer.ScrollToHorizontalOffset(newOffsetX);
                    scrollviewer.ScrollToVerticalOffset(newOffsetY);
                }
            }
        } // OnScrollViewerScrollChanged()

        /// <summary>
        /// Uses the smaller of the two factors so the whole image fits in both directions. Infinite
        /// factors, from a zero-size viewbox, are ignored.
        /// </summary>
        private void ApplyScaleFactor(double scaleX, double scaleY)
        {
            try
            {
                if (Double.IsInfinity(scaleX) || Double.IsInfinity(scaleY))
                {
                    return;
                }

                var zoomLevel = scaleX < scaleY ? scaleX : scaleY;
                ZoomLevel = zoomLevel;

                scaleTransform.ScaleX = zoomLevel;
                scaleTransform.ScaleY = zoomLevel;

                var centerOfViewport = new Point(scrollviewer.ViewportWidth / 2, scrollviewer.ViewportHeight / 2);
                _lastCenterPositionOnTarget = scrollviewer.TranslatePoint(centerOfViewport, imagegrid);

                if (_drawCrosshair) {
                    MoveCrossHair();
                }
            } catch (Exception ex) {
                Debug.WriteLine(ex.Message);
            }
        } // ApplyScaleFactor()

        /// <summary>
        /// Fits to a given size instead of the current viewport, used while the scroll viewer is
        /// resizing.
        /// </summary>
        private void StretchToFit(Size newSize)
        {
            try
            {
                double multiplierX = newSize.Width / viewbox.ActualWidth;
                double multiplierY = newSize.Height / viewbox.ActualHeight;

                ApplyScaleFactor(multiplierX, multiplierY);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        } // StretchToFit()

        /// <summary>
        /// Fits to the current viewport. Example: a 1000 × 500 viewport and a 2000 × 2000 viewbox
        /// give 0.5 and 0.25, and 0.25 is applied.
        /// </summary>
        private void StretchToFit()
        {
            try
            {
                double multiplierX = scrollviewer.ViewportWidth / viewbox.ActualWidth;
                double multiplierY = scrollviewer.ViewportHeight / viewbox.ActualHeight;

                ApplyScaleFactor(multiplierX, multiplierY);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        } // StretchToFit()

        /// <summary>
        /// Refits on resize when stretch-to-fit is on or the logo is shown, then redraws the
        /// crosshair for the new size.
        /// </summary>
        private void scrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_stretchToFitEnabled)
            {
                StretchToFit(e.NewSize);
            }

            try {
                if(m_displayArea.Source == _logo){
                    StretchToFit(e.NewSize);
                }
            } catch (Exception ex) { log.Error($"{_serialNumber}There was a problem auto fitting background image.", ex); }

            if (_drawCrosshair)
            {
                MoveCrossHair();
            }
        } // scrollViewer_SizeChanged()

        /// <summary>
        /// Limits value to the range min to max: Clamp(120, 0, 99) is 99 and Clamp(-5, 0, 99) is 0.
        /// </summary>
        private static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
        {
            T result = value;
            if (value.CompareTo(max) > 0)
                result = max;
            if (value.CompareTo(min) < 0)
                result = min;
            return result;
        }

        /// <summary>
        /// Recomputes the crosshair lines from the viewbox size, the length percentage and the
        /// offsets. Example: width 800, length 50% and offset 0 draw the horizontal line from 200
        /// to 600, centred at 400.
        /// </summary>
        private void MoveCrossHair()
        {
            // The maximum palce the cross can start / end
            double maxWidth = viewbox.ActualWidth - 1;
            double maxHeight = viewbox.ActualHeight - 1;

            // The centre of the crosshair
            double centreX = viewbox.ActualWidth / 2;
            double centreY = viewbox.ActualHeight / 2;

            // The length of the cross line in pixels (enforcing at least 10 pixels length)
            double lineLengthX = Math.Max((viewbox.ActualWidth * _crosshairLineLength) / 100, 10);
            // Each line is at least 10 units long, even for very small percentages.
            double lineLengthY = Math.Max((viewbox.ActualHeight * _crosshairLineLength) / 100, 10);

            // can't clamp becasue it messes up the length
            // draw to the corner
            if (_crosshairLineLength == 100)
            {
                // At 100% the lines always span the full viewbox and the offsets move only the
                // line position, not the ends.
                _horizontal.X1 = 0;
                _horizontal.X2 = maxWidth;
                _vertical.Y1 = 0;
                _vertical.Y2 = maxHeight;
            }
            else
            {
                // Ends are clamped separately, so an offset pushing the line past an edge shortens
                // it instead of moving it out of view.
                _horizontal.X1 = Clamp((centreX - lineLengthX / 2) + _crosshairOffsetX, 0, maxWidth);
                _horizontal.X2 = Clamp((centreX + lineLengthX / 2) + _crosshairOffsetX, 0, maxWidth);
                _vertical.Y1 = Clamp((centreY - lineLengthY / 2) + _crosshairOffsetY, 0, maxHeight);
                _vertical.Y2 = Clamp((centreY + lineLengthY / 2) + _crosshairOffsetY, 0, maxHeight);
            }

            // The horizontal line's height and the vertical line's position follow the centre plus
            // offset, clamped inside the viewbox.
            _horizontal.Y1 = Clamp(centreY + _crosshairOffsetY, 0, maxHeight);
            _horizontal.Y2 = Clamp(centreY + _crosshairOffsetY, 0, maxHeight);

            _vertical.X1 = Clamp(centreX + _crosshairOffsetX, 0, maxWidth);
            _vertical.X2 = Clamp(centreX + _crosshairOffsetX, 0, maxWidth);

            _horizontal.StrokeThickness = _crosshairStrokeThickness;
            _vertical.StrokeThickness = _crosshairStrokeThickness;
        } // MoveCrossHair()

        private void viewbox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_drawCrosshair)
            {
                MoveCrossHair();
            }
        } // viewbox_SizeChanged()

        /// <summary>
        /// Leaving the image hides the loupe; the cursor is restored unless a drag is still in
        /// progress.
        /// </summary>
        private void viewbox_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            LoupeRectangle.Visibility = Visibility.Hidden;
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                scrollviewer.Cursor = Cursors.Arrow;
            }
            _inViewbox = false;
        } // viewbox_MouseLeave()

        /// <summary>
        /// Entering the image shows the loupe, and hides the system cursor, only when the loupe
        /// tool is on.
        /// </summary>
        private void viewbox_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _inViewbox = true;
            LoupeRectangle.Visibility = _enableLoupeTool ? Visibility.Visible : Visibility.Hidden;
            if (_enableLoupeTool)
            {
                scrollviewer.Cursor = Cursors.None;
            }
        } // viewbox_MouseEnter()

        /// <summary>
        /// Centres the loupe on the mouse and samples a square around it. Example: a 400-unit loupe
        /// with ratio 0.3 samples 120 units, the rectangle (x−60, y−60, 120, 120).
        /// </summary>
        private void viewbox_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_enableLoupeTool)
            {
                System.Windows.Point relativeMousePosition = e.GetPosition(this.viewbox);
                var loupeWidthActual = this.LoupeRectangle.ActualWidth;

                var visualWidth = loupeWidthActual * _loupeAspectRatio;
                var visualHalfWidth = visualWidth / 2;

                var viewBox = new Rect(relativeMousePosition.X - visualHalfWidth, relativeMousePosition.Y - visualHalfWidth, visualWidth, visualWidth);

                // The brush shows only that square, stretched over the full loupe, which gives the
                // magnification.
                this.LoupeBrush.Viewbox = viewBox;

                //Move the loupe
                this.LoupeRectangle.SetValue(Canvas.LeftProperty, relativeMousePosition.X - this.LoupeRectangle.ActualWidth / 2);
                // The loupe is placed by Canvas attached properties so its centre sits on the
                // pointer.
                this.LoupeRectangle.SetValue(Canvas.TopProperty, relativeMousePosition.Y - this.LoupeRectangle.ActualHeight / 2);
            }
        } // viewbox_MouseMove()

        /// <summary>
        /// Creates the recorder window once, bound to the current camera, with a fixed 450 width
        /// and minimize-only resizing; closing it only hides it.
        /// </summary>
        private void CreateRecorderWindow()
        {
            _recordingWindow = new Window();
            _recorderControl = new RecorderControl();
            _recordingWindow.Content = _recorderControl;
            _recorderControl.CameraObject = _camera;
            _recordingWindow.Title =
                string.Format("Recording Window - {0} ({1})", _devInfo.DeviceModelName, _devInfo.DeviceSerialNumber);
            _recordingWindow.SizeToContent = SizeToContent.Height;
            _recordingWindow.ResizeMode = ResizeMode.CanMinimize;
            _recordingWindow.Width = 450;
            _recordingWindow.Closing += RecorderWindow_Closing;
            _recordingWindow.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        } // CreateRecorderWindow()

        /// <summary>
        /// Hosts the Windows Forms histogram control inside a WPF window through WindowsFormsHost;
        /// closing the window only hides it.
        /// </summary>
        private void CreateHistogramWindow()
        {
            _histogramWindow = new Window();
            //
            //create new histogram control
            //
            _histogramControl = new HistogramControlInternal();
            _histogramControl.Margin = new System.Windows.Forms.Padding(3);
            var windowsFormsHost = new System.Windows.Forms.Integration.WindowsFormsHost();
            windowsFormsHost.Child = _histogramControl;
            windowsFormsHost.Padding = new Thickness(30);

            _histogramWindow.Content = windowsFormsHost;
            _histogramWindow.Width = 740;
            _histogramWindow.Height = 600;
            _histogramWindow.Title =
                $"Histogram - {_devInfo.DeviceDisplayName} {_devInfo.DeviceSerialNumber}";
            _histogramWindow.ResizeMode = ResizeMode.CanMinimize;
            //
            // Events initialization
            //
            _histogramWindow.Closing += HistogramWindow_Closing;
            _histogramWindow.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        } // CreateHistogramWindow()

        /// <summary>
        /// On dispatcher shutdown, the histogram is cleaned up and the cancel-on-close handlers are
        /// removed so the windows can actually close; errors are logged at debug level.
        /// </summary>
        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
           
            try
            {
                _histogramControl.Cleanup();
                _histogramWindow.Closing -= HistogramWindow_Closing;
                _recordingWindow.Closing -= RecorderWindow_Closing;
                if (_fpsControl != null)
                {
                    _fpsControl.Closing -= fpsControl_Closing;
                }
            }
            catch (Exception ex)
            {
                log.Debug($"{_serialNumber} {ex.Message} {(ex.InnerException != null ? ex.InnerException.Message : "")}");
            }
        }

        private void HideHistogram()
        {
            if (_histogramWindow != null)
            {
                try
                {
                    _histogramWindow.Hide();
                }
                catch (Exception ex)
                {
                    log.Debug($"{_serialNumber} {ex.Message} {(ex.InnerException != null ? ex.InnerException.Message : "")}");
                }
            }
        }

        private void HideRecorder()
        {
            if (_recordingWindow != null)
            {
                try
                {
                    _recordingWindow.Hide();
                }
                catch (Exception ex)
                {
                    log.Debug($"{_serialNumber} {ex.Message} {(ex.InnerException != null ? ex.InnerException.Message : "")}");
                }
            }
        }

        /// <summary>
        /// Cancelling the close and hiding keeps the window and its control for the next toggle.
        /// </summary>
        private void HistogramWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            _histogramWindow.Hide();
        } // HistogramWindow_Closing()

        private void RecorderWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            _recordingWindow.Hide();
        } // RecorderWindow_Closing()

        /// <summary>
        /// Reacts to a pixel-format change: records whether it is Bayer, turns the heatmap off and
        /// resets polarization to quad. It also enables the polarization menu and picks the
        /// polarization path by name: "Polarized" without "Bayer" is treated as mono polarized, and
        /// with "Bayer" as color polarized.
        /// </summary>
        internal void PixelFormatUpdate(IEnum pixelFormat)
        {
            if (pixelFormat == null || !pixelFormat.IsReadable)
                return;

            string newFormat = pixelFormat.Value.String;

            // Repeated notifications with the same format change nothing, so user choices survive
            // them.
            if (_pixelFormat == newFormat) // Avoid unnecessary changes
                return;

            _pixelFormat = newFormat;
            BayerFormat = _pixelFormat.Contains("Bayer");

            EnableHeatmap = false;
            uncheckAllPolarizationMethods();
            m_dp_contextmenu_polar_quad.IsChecked = true;
            SetPolarMethodAndContextControl(PolarizationMethod.POLAR_QUAD);

            // Color processing is offered only for formats without "Mono" that are not mono
            // polarized.
            bool isPolarized = _pixelFormat.Contains("Polarized");
            m_dp_contextmenu_polarization.IsEnabled = isPolarized;

            var isMonoPolarized = isPolarized && !_pixelFormat.Contains("Bayer");

            // Non-polarized data is marked NONE, so ConvertNextImage converts it directly. Mono
            // and color polarized data go through the MONO and RAW16 polarization paths.
            _polarHandle.PolarizationSupport =
                (isMonoPolarized) ? PolarizationSupport.POLARSUPPORT_MONO : (
                    isPolarized ? PolarizationSupport.POLARSUPPORT_RAW16 : PolarizationSupport.POLARSUPPORT_NONE);

            // When AVAILABLE colour processing should be disabled
            m_dp_contextmenu_color_processing.IsEnabled = !isMonoPolarized && !_pixelFormat.Contains("Mono");
        }

        /// <summary>
        /// Subscribes to changes of the camera's PixelFormat node and applies the current value at
        /// once; does nothing without a node map.
        /// </summary>
        internal void RegisterPixelFormatCallback()
        {
            if (_nodeMap != null)
            {
                var pixelFormat = _nodeMap.GetNode<IEnum>("PixelFormat");
                pixelFormat.Updated += OnPixelFormatNodeUpdate;
                PixelFormatUpdate(pixelFormat);
            }
        }

        /// <summary>
        /// Reverses RegisterPixelFormatCallback; a missing node or node map means there is nothing
        /// to remove.
        /// </summary>
        internal void UnRegisterPixelFormatCallback()
        {
            if (_nodeMap != null)
            {
                var pixelFormat = _nodeMap.GetNode<IEnum>("PixelFormat");
                if (pixelFormat == null)
                {
                    return;
                }
                pixelFormat.Updated -= OnPixelFormatNodeUpdate;
            }
        }

        /// <summary>
        /// Node callbacks pass a generic node; the PixelFormat node is an enumeration.
        /// </summary>
        private void OnPixelFormatNodeUpdate(INode node)
        {
            IEnum pixelFormat = (IEnum)node;
            PixelFormatUpdate(pixelFormat);
        }

        /// <summary>
        /// Opens the root grid's context menu at the control, when one exists.
        /// </summary>
        private void OpenContextMenu()
        {
            if (rootGrid.ContextMenu != null)
            {
                rootGrid.ContextMenu.PlacementTarget = rootGrid;
                rootGrid.ContextMenu.IsOpen = true;
            }
        } // OpenContextMenu()

        #region Image control
        /// <summary>
        /// Marks raw saving, updates both check marks and persists the choice immediately.
        /// </summary>
        private void m_dp_contextmenu_save_raw_OnClick(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            m_dp_contextmenu_save_raw.IsChecked = true;
            m_dp_contextmenu_save_display.IsChecked = false;
            _saveImageAsDisplayed = false;

            SaveSettings();
        }

        private void m_dp_contextmenu_save_display_OnClick(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            m_dp_contextmenu_save_raw.IsChecked = false;
            m_dp_contextmenu_save_display.IsChecked = true;
            _saveImageAsDisplayed = true;

            SaveSettings();
        }

        private void m_dp_contextmenu_crosshair_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);
        }
        
        /// <summary>
        /// Saving needs a camera and a displayed frame; the logo alone cannot be saved.
        /// </summary>
        private void m_dp_contextmenu_save_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (_camera != null && NotShowingLogo())
            {
                SaveImageFile(_saveImageAsDisplayed);
            }
        }

        /// <summary>
        /// Anything that is not a MenuItem counts as unchecked for analytics.
        /// </summary>
        bool isMenuItemChecked(object sender)
        {
            var menuitem = sender as MenuItem;
            if(menuitem == null)
            {
                return false;
            }
            return menuitem.IsChecked;
        }

        /// <summary>
        /// Uses the item's header text, or the fallback name "default_menuItem" when the sender is
        /// not a MenuItem.
        /// </summary>
        string getMenuItemName(object sender)
        {
            string menuItem = "default_menuItem";
            var menuItemTemp = sender as MenuItem;
            if (menuItemTemp != null)
            {
                menuItem = menuItemTemp.Header.ToString() == null ? menuItemTemp.Name.ToString() : menuItemTemp.Header.ToString();
            }
            return menuItem;
        }

        /// <summary>
        /// A menu check clears the wheel flag, so leaving stretch later through the menu restores
        /// the saved zoom instead of snapping.
        /// </summary>
        private void m_dp_contextmenu_stretch_Checked(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (_camera != null && NotShowingLogo())
            {
                _zoomStretchToFit = false;
                SetStretchToFit(m_dp_contextmenu_stretch.IsChecked);
            }
        }

        private void m_dp_contextmenu_stretch_Unchecked(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (_camera != null && NotShowingLogo())
            {
                SetStretchToFit(m_dp_contextmenu_stretch.IsChecked);
            }
        }

        private void m_dp_contextmenu_enable_heatmap_click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);
        }

        private void m_dp_contextmenu_display_incomplete_image_click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);
        }

        private void m_dp_contextmenu_draw_Checked(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (_camera != null)
            {
                EnableDrawImage(m_dp_contextmenu_draw.IsChecked);
            }
        }

        private void m_dp_contextmenu_convert_Checked(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (_camera != null)
            {
                EnableConvertImage(m_dp_contextmenu_convert.IsChecked);
            }
        }

        private void m_dp_contextmenu_crosshair_Checked(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (_camera != null && NotShowingLogo())
            {
                SetDrawCrosshair(m_dp_contextmenu_crosshair.IsChecked);
            }
        }

        private void m_dp_contextmenu_crosshair_Unchecked(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (_camera != null && NotShowingLogo())
            {
                SetDrawCrosshair(m_dp_contextmenu_crosshair.IsChecked);
            }
        }

        /// <summary>
        /// Makes the clicked checkable item the only checked one among its siblings, whether they
        /// belong to a ContextMenu or a parent MenuItem.
        /// </summary>
        private void m_sb_contextmenu_uncheck_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (sender is MenuItem) {
                IEnumerable<MenuItem> _homesetlist = null;
                MenuItem _homeo = (MenuItem)sender;
                if (_homeo.Parent is ContextMenu) _homesetlist = ((ContextMenu)_homeo.Parent).Items.OfType<MenuItem>();
                if (_homeo.Parent is MenuItem) _homesetlist = ((MenuItem)_homeo.Parent).Items.OfType<MenuItem>();
                if (_homesetlist != null) {
                    foreach (MenuItem _menu1 in _homesetlist) {
                        if (_menu1.IsCheckable && _menu1 != _homeo) _menu1.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Each color-processing handler sets a static default on ManagedImage, so it applies to
        /// conversions beyond this window. The handlers also update the check marks and the
        /// scaling-mode input, then notify settings listeners.
        /// </summary>
        private void m_dp_contextmenu_None_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllColorProcessingMethods();
            m_dp_contextmenu_None.IsChecked = true;
            _currentColorProcessingMethod = ColorProcessingAlgorithm.NO_COLOR_PROCESSING;
            ManagedImage.SetDefaultColorProcessing(_currentColorProcessingMethod);
            NoColorProcessing = true; // Bayer16 images don't need convertion, so draw them quickly with Near / Far Neighbour
            if (_drawingSettingChanged != null) {
                _drawingSettingChanged();
            }
        }

        private void m_dp_contextmenu_NearFast_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllColorProcessingMethods();
            m_dp_contextmenu_NearFast.IsChecked = true;
            _currentColorProcessingMethod = ColorProcessingAlgorithm.NEAREST_NEIGHBOR_FAST;
            ManagedImage.SetDefaultColorProcessing(_currentColorProcessingMethod);
            NoColorProcessing = (false); // Bayer16 images require convertion, don't draw them quickly with Near / Far Neighbour
            if (_drawingSettingChanged != null) {
                _drawingSettingChanged();
            }
        }
        private void m_dp_contextmenu_NearAvg_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllColorProcessingMethods();
            m_dp_contextmenu_NearAvg.IsChecked = true;
            _currentColorProcessingMethod = ColorProcessingAlgorithm.NEAREST_NEIGHBOR_AVG;
            ManagedImage.SetDefaultColorProcessing(_currentColorProcessingMethod);
            NoColorProcessing = (false);
            if (_drawingSettingChanged != null) {
                _drawingSettingChanged();
            }
        }
        private void m_dp_contextmenu_Bilinear_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllColorProcessingMethods();
            m_dp_contextmenu_Bilinear.IsChecked = true;
            _currentColorProcessingMethod = ColorProcessingAlgorithm.BILINEAR;
            ManagedImage.SetDefaultColorProcessing(_currentColorProcessingMethod);
            NoColorProcessing = (false);
            if (_drawingSettingChanged != null) {
                _drawingSettingChanged();
            }
        }
        private void m_dp_contextmenu_EdgeSensing_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllColorProcessingMethods();
            m_dp_contextmenu_EdgeSensing.IsChecked = true;
            _currentColorProcessingMethod = ColorProcessingAlgorithm.EDGE_SENSING;
            ManagedImage.SetDefaultColorProcessing(_currentColorProcessingMethod);
            NoColorProcessing = (false);
            if (_drawingSettingChanged != null) {
                _drawingSettingChanged();
            }
        }
        private void m_dp_contextmenu_HQLinear_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllColorProcessingMethods();
            m_dp_contextmenu_HQLinear.IsChecked = true;
            _currentColorProcessingMethod = ColorProcessingAlgorithm.HQ_LINEAR;
            ManagedImage.SetDefaultColorProcessing(_currentColorProcessingMethod);
            NoColorProcessing = (false);
            if (_drawingSettingChanged != null) {
                _drawingSettingChanged();
            }
        }
        private void m_dp_contextmenu_IPP_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllColorProcessingMethods();
            m_dp_contextmenu_IPP.IsChecked = true;
            _currentColorProcessingMethod = ColorProcessingAlgorithm.IPP;
            ManagedImage.SetDefaultColorProcessing(_currentColorProcessingMethod);
            NoColorProcessing = (false);
            if (_drawingSettingChanged != null) {
                _drawingSettingChanged();
            }
        }
        private void m_dp_contextmenu_Directional_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllColorProcessingMethods();
            m_dp_contextmenu_Directional.IsChecked = true;
            _currentColorProcessingMethod = ColorProcessingAlgorithm.DIRECTIONAL;
            ManagedImage.SetDefaultColorProcessing(_currentColorProcessingMethod);
            NoColorProcessing = (false);
            if (_drawingSettingChanged != null) {
                _drawingSettingChanged();
            }
        }
        private void m_dp_contextmenu_Rigorous_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllColorProcessingMethods();
            m_dp_contextmenu_Rigorous.IsChecked = true;
            _currentColorProcessingMethod = ColorProcessingAlgorithm.RIGOROUS;
            ManagedImage.SetDefaultColorProcessing(_currentColorProcessingMethod);
            NoColorProcessing = (false);
            if (_drawingSettingChanged != null) {
                _drawingSettingChanged();
            }
        }
        private void m_dp_contextmenu_WeightedDirectional_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllColorProcessingMethods();
            m_dp_contextmenu_WeightedDirectional.IsChecked = true;
            _currentColorProcessingMethod = ColorProcessingAlgorithm.WEIGHTED_DIRECTIONAL;
            ManagedImage.SetDefaultColorProcessing(_currentColorProcessingMethod);
            NoColorProcessing = (false);
            if (_drawingSettingChanged != null)
            {
                _drawingSettingChanged();
            }
        }
        /// <summary>
        /// Clears all ten color-processing check marks before one is set again.
        /// </summary>
        private void uncheckAllColorProcessingMethods()
        {
            m_dp_contextmenu_None.IsChecked = false;
            m_dp_contextmenu_NearFast.IsChecked = false;
            m_dp_contextmenu_NearAvg.IsChecked = false;
            m_dp_contextmenu_Bilinear.IsChecked = false;
            m_dp_contextmenu_EdgeSensing.IsChecked = false;
            m_dp_contextmenu_HQLinear.IsChecked = false;
            m_dp_contextmenu_IPP.IsChecked = false;
            m_dp_contextmenu_Directional.IsChecked = false;
            m_dp_contextmenu_Rigorous.IsChecked = false;
            m_dp_contextmenu_WeightedDirectional.IsChecked = false;
        }

        /// <summary>
        /// Stores the polarization method and sets the output size factors under
        /// _imageScalingMutex. DoLP, AoLP and glare reduction halve both sides (2448 × 2048 becomes
        /// 1224 × 1024). Stokes uses 3/2 width and 1/2 height (3672 × 1024), and every other method
        /// keeps full size. The open heatmap window is told the new method.
        /// </summary>
        private void SetPolarMethodAndContextControl(PolarizationMethod polarizationMethod)
        {
            _polarHandle.PolarizationMethod = polarizationMethod;

            _imageScalingMutex.WaitOne();
            switch (polarizationMethod) 
            {
                case PolarizationMethod.POLAR_DOLP:
                case PolarizationMethod.POLAR_AOLP:
                case PolarizationMethod.POLAR_GLARE_REDUCTION:
                    _imageWidthScalingFactor = _imageHeightScalingFactor = 0.5f;
                    break;
                case PolarizationMethod.POLAR_STOKES:
                    _imageWidthScalingFactor = 3f / 2f;
                    _imageHeightScalingFactor = 1f / 2f;
                    break;
                case PolarizationMethod.POLAR_OFF:
                case PolarizationMethod.POLAR_QUAD:
                default:
                    _imageHeightScalingFactor = _imageWidthScalingFactor = 1.0f;
                    break;
            }
            _imageScalingMutex.ReleaseMutex();

            if (_heatMapControl != null)
            {
                _heatMapControl.PolarMethod = _polarHandle.PolarizationMethod;
            }
            if (_drawingSettingChanged != null)
            {
                _drawingSettingChanged();
            }
        }

        /// <summary>
        /// Each polarization handler clears all check marks, checks its own item and applies its
        /// method, which may change the converted image size on the next frame.
        /// </summary>
        private void m_dp_contextmenu_polar_quad_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllPolarizationMethods();
            m_dp_contextmenu_polar_quad.IsChecked = true;
            SetPolarMethodAndContextControl(PolarizationMethod.POLAR_QUAD);
        }

        private void m_dp_contextmenu_polar_glare_reduction_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllPolarizationMethods();
            m_dp_contextmenu_polar_glare_reduction.IsChecked = true;
            SetPolarMethodAndContextControl(PolarizationMethod.POLAR_GLARE_REDUCTION);
        }

        private void m_dp_contextmenu_polar_stokes_grayscale_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllPolarizationMethods();
            m_dp_contextmenu_polar_stokes_grayscale.IsChecked = true;
            SetPolarMethodAndContextControl(PolarizationMethod.POLAR_STOKES);
        }

        private void m_dp_contextmenu_polar_dolp_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllPolarizationMethods();
            m_dp_contextmenu_polar_dolp.IsChecked = true;
            SetPolarMethodAndContextControl(PolarizationMethod.POLAR_DOLP);
        }

        private void m_dp_contextmenu_polar_aolp_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllPolarizationMethods();
            m_dp_contextmenu_polar_aolp.IsChecked = true;
            SetPolarMethodAndContextControl(PolarizationMethod.POLAR_AOLP);
        }

        private void m_dp_contextmenu_polar_dolp_scaled_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllPolarizationMethods();
            m_dp_contextmenu_polar_dolp_scaled.IsChecked = true;
            SetPolarMethodAndContextControl(PolarizationMethod.POLAR_DOLP_SCALED);
        }

        private void m_dp_contextmenu_polar_aolp_scaled_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllPolarizationMethods();
            m_dp_contextmenu_polar_aolp_scaled.IsChecked = true;
            SetPolarMethodAndContextControl(PolarizationMethod.POLAR_AOLP_SCALED);
        }

        private void m_dp_contextmenu_polar_off_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllPolarizationMethods();
            m_dp_contextmenu_polar_off.IsChecked = true;
            SetPolarMethodAndContextControl(PolarizationMethod.POLAR_OFF);
        }

        /// <summary>
        /// Clears all eight polarization check marks.
        /// </summary>
        private void uncheckAllPolarizationMethods()
        {
            m_dp_contextmenu_polar_off.IsChecked = false;
            m_dp_contextmenu_polar_quad.IsChecked = false;
            m_dp_contextmenu_polar_glare_reduction.IsChecked = false;
            m_dp_contextmenu_polar_dolp.IsChecked = false;
            m_dp_contextmenu_polar_aolp.IsChecked = false;
            m_dp_contextmenu_polar_dolp_scaled.IsChecked = false;
            m_dp_contextmenu_polar_aolp_scaled.IsChecked = false;
            m_dp_contextmenu_polar_stokes_grayscale.IsChecked = false;
        }

        /// <summary>
        /// Called when Hold Image context menu item is clicked.
        /// </summary>
        /// <param name="sender">A sender (context menu item).</param>
        /// <param name="e">event data.</param>
        private void m_dp_contextmenu_hold_Click(object sender, RoutedEventArgs e)
        {
            // Notifies settings listeners, then resets the display: logo, fit to window, no
            // crosshair, no rotation and no inference label.
            AnalyticsUpdate(analytics, sender);

            try
            {
                if (_drawingSettingChanged != null)
                {
                    _drawingSettingChanged();
                }
                //
                // Reset Defaults - Zoom to fit screen
                //
                m_displayArea.Source = _logo;
                StretchToFit();
                PaintCrosshair(false);
                //
                // Reset Defaults - rotate to 0 degree
                //
                rotateTransform.Angle = 0;
                SetInferenceLabel(false, "");
            }
            catch (Exception ex)
            {
                log.Error("Problem changing Hold Image status", ex);
            }
        } // m_dp_contextmenu_hold_Click()

        /// <summary>
        /// Same steps as the 0° menu click but without logging analytics.
        /// </summary>
        private void ResetRotationAngle()
        {
            uncheckAllRotations();
            m_dp_contextmenu_0.IsChecked = true;
            _angle = RotationAngle._0;
            SetRotationAngle(RotationAngle._0);
        }

        /// <summary>
        /// Each rotation handler keeps the menu, _angle and the transform in step; the transform is
        /// left alone while the logo is shown.
        /// </summary>
        private void m_dp_contextmenu_0_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllRotations();
            m_dp_contextmenu_0.IsChecked = true;
            _angle = RotationAngle._0;
            SetRotationAngle(RotationAngle._0);
        }

        private void m_dp_contextmenu_90_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllRotations();
            m_dp_contextmenu_90.IsChecked = true;
            _angle = RotationAngle._90;
            SetRotationAngle(RotationAngle._90);
        }

        private void m_dp_contextmenu_180_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllRotations();
            m_dp_contextmenu_180.IsChecked = true;
            _angle = RotationAngle._180;
            SetRotationAngle(RotationAngle._180);
        }

        private void m_dp_contextmenu_270_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            uncheckAllRotations();
            m_dp_contextmenu_270.IsChecked = true;
            _angle = RotationAngle._270;
            SetRotationAngle(RotationAngle._270);
        }

        /// <summary>
        /// Clears all four rotation check marks.
        /// </summary>
        private void uncheckAllRotations()
        {
            m_dp_contextmenu_0.IsChecked = false;
            m_dp_contextmenu_90.IsChecked = false;
            m_dp_contextmenu_180.IsChecked = false;
            m_dp_contextmenu_270.IsChecked = false;
        }

        #endregion

        /// <summary>
        /// Writes a log entry at Notice level, which ILog has no shortcut method for.
        /// </summary>
        public static void Notice(ILog log, object message, Exception ex = null)
        {
            log.Logger.Log(null, Level.Notice, message, ex);
        } // Notice()
        /// <summary>
        /// Opens the FPS dialog modally near the control. After changes it applies the limit and
        /// interval and pulses the convert worker so a wait for the old interval ends early.
        /// </summary>
        private void LimitFPSMenuItem_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (_fpsControl == null)
            {
                InitializeFPSControlWindow();
            }
            _fpsControl.NewChangesMade = false;
            var location = this.PointToScreen(new Point(0, 0));
            _fpsControl.Left = location.X + (this.ActualWidth / 3);
            _fpsControl.Top = location.Y - _fpsControl.Height + (this.ActualHeight / 2);
            _fpsControl.ShowDialog();
            if (_fpsControl.NewChangesMade)
            {
                // Example: 25 fps gives an interval of 1000 / 25 = 40 ms.
                LimitConvertedDisplayedFPS = _fpsControl.EnableFPSControl;
                _desiredConvertedFPS = _fpsControl.DisplayedFPS;

                _desiredFPSInterval = 1000.0f / _desiredConvertedFPS; //send this as a property, informer takes it up
                lock (_convertWorkerFpsSync)
                {
                    Monitor.Pulse(_convertWorkerFpsSync);
                }
            }
        }

        /// <summary>
        /// Created once, starting from the measured processed frame rate with limiting off.
        /// </summary>
        private void InitializeFPSControlWindow()
        {
            _fpsControl = new DisplayedFPSControl();
            _fpsControl.Closing += fpsControl_Closing;
            _fpsControl.DisplayedFPS = (float)_processedFrameRate.GetFrameRate();
            _fpsControl.EnableFPSControl = false;

        } // InitializeFPSControlWindow()

        /// <summary>
        /// Closing only hides the dialog so it can be shown again with its values.
        /// </summary>
        private void fpsControl_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            _fpsControl.Hide();
        } // fpsControl_Closing()

        /// <summary>
        /// A chosen color replaces the brush on both lines immediately; it is not persisted.
        /// </summary>
        private void m_dp_contextmenu_crosshair_color_OnClick(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            System.Windows.Forms.ColorDialog colorDlg = new System.Windows.Forms.ColorDialog();
            System.Windows.Forms.DialogResult result = colorDlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                _crosshairColor = new SolidColorBrush(Color.FromRgb(colorDlg.Color.R, colorDlg.Color.G, colorDlg.Color.B));

                _horizontal.Stroke = _crosshairColor;
                _horizontal.Fill = _crosshairColor;
                _vertical.Stroke = _crosshairColor;
                _vertical.Fill = _crosshairColor;
            }
        }

        /// <summary>
        /// Opens the crosshair dialog with the current values; on OK the values are applied, the
        /// crosshair is redrawn and settings are saved.
        /// </summary>
        private void m_dp_contextmenu_crosshair_config_OnClick(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            _crosshairControl = new CrosshairControl(_crosshairLineLength, _crosshairStrokeThickness, _crosshairOffsetX, _crosshairOffsetY);
            if (_crosshairControl.ShowDialog().Value)
            {
                _crosshairOffsetX = _crosshairControl.OffsetX;
                _crosshairOffsetY = _crosshairControl.OffsetY;
                _crosshairLineLength = _crosshairControl.LineLength;
                _crosshairStrokeThickness = _crosshairControl.StrokeThickness;

                PaintCrosshair(_drawCrosshair);
                SaveSettings();
            }
        }

        /// <summary>
        /// Only one heatmap window is open at a time; a second click while it is open does nothing.
        /// </summary>
        private void m_dp_contextmenu_heatmap_config_OnClick(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (_heatMapControl == null)
            {
                _heatMapControl = new HeatmapControl(_heatMapLowerColor, _heatMapUpperColor, _heatMapLowerROI, _heatMapUpperROI, _polarHandle.PolarizationMethod);
                _heatMapControl.Closed += OnHeatmapClosed;
                _heatMapControl.Show();
            }
        }

        /// <summary>
        /// The window's final values are copied into the shared static fields and persisted, and
        /// the reference is cleared so the next click opens a new window.
        /// </summary>
        private void OnHeatmapClosed(object sender, EventArgs e)
        {
            _heatMapLowerColor = _heatMapControl.LowerColor;
            _heatMapUpperColor = _heatMapControl.UpperColor;
            _heatMapLowerROI = _heatMapControl.LowerROI;
            _heatMapUpperROI = _heatMapControl.UpperROI;
            SaveSettings();
            _heatMapControl = null;
        }

        /// <summary>
        /// Opens the inference settings window without blocking, or brings the existing one to the
        /// front.
        /// </summary>
        private void m_dp_contextmenu_inference_config_OnClick(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            if (_inferenceControl == null)
            {
                _inferenceControl = new InferenceControl(
                    _inferenceLabelFilePath, _inferenceLabelMinConfidence,
                    _inferenceLabelFontFamily, _inferenceLabelFontSize, _inferenceLabelFontColor,
                    _inferenceLabelBorderColor);
                _inferenceControl.Closed += OnInferenceClosed;
                _inferenceControl.NotifyInferenceAppliedEvent += InferenceApplyClicked;
                _inferenceControl.Show();
            }
            else
            {
                _inferenceControl.Activate();
            }
        }

        private void OnInferenceClosed(object sender, EventArgs e)
        {
            _inferenceControl = null;
        }

        /// <summary>
        /// Applies the window's values, reloads the label file and persists the settings; the
        /// window stays open.
        /// </summary>
        private void InferenceApplyClicked()
        {
            if (_inferenceControl != null)
            {
                _inferenceLabelFilePath = _inferenceControl.InferenceLabelFilePath;
                _inferenceLabelMinConfidence = _inferenceControl.InferenceMinConfidence;
                _inferenceLabelFontFamily = _inferenceControl.InferenceFontFamily;
                _inferenceLabelFontSize = _inferenceControl.InferenceFontSize;
                _inferenceLabelFontColor = _inferenceControl.InferenceFontColor;
                _inferenceLabelBorderColor = _inferenceControl.InferenceBorderColor;

                LoadInferenceLabelFile();
                SaveSettings();
            }
        }

        /// <summary>
        /// Rebuilds the class map from the label file, where line n (from 0) is the label of class
        /// n. Example: lines "cat" and "dog" map 0 → cat and 1 → dog. An empty path leaves the map
        /// empty. A read error shows a message and keeps the labels read so far.
        /// </summary>
        private void LoadInferenceLabelFile()
        {
            _inferenceLabelMap.Clear();
            if (_inferenceLabelFilePath.Length == 0)
            {
                return;
            }

            System.IO.StreamReader sr = null;
            try
            {
                sr = new System.IO.StreamReader(_inferenceLabelFilePath);
                UInt32 labelIndex = 0;
                string nextLabel;
                while ((nextLabel = sr.ReadLine()) != null)
                {
                    _inferenceLabelMap.Add(labelIndex, nextLabel);
                    ++labelIndex;
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(
                        "Unable to load inference label control from file: " + _inferenceLabelFilePath + "\n\nException:\n" + ex.Message,
                        "Inference Label Control",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Warning
                        );
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
        }

        /// <summary>
        /// Opens the loupe dialog; on OK the loupe is resized and the settings are saved.
        /// </summary>
        private void m_dp_contextmenu_loupe_config_OnClick(object sender, RoutedEventArgs e)
        {
            AnalyticsUpdate(analytics, sender);

            _loupeControl = new LoupeControl(_loupeWindowWidth, _loupeWindowHeight, _loupeAspectRatio);
            if (_loupeControl.ShowDialog().Value)
            {
                _loupeWindowHeight = _loupeControl.LoupeHeight;
                _loupeWindowWidth = _loupeControl.LoupeWidth;
                _loupeAspectRatio = _loupeControl.LoupeAspectRatio;

                this.LoupeRectangle.Height = _loupeWindowHeight;
                this.LoupeRectangle.Width = _loupeWindowWidth;
                SaveSettings();
            }
        }

        /// <summary>
        /// Loads this control's fields from persisted settings, with _applyingSettings set so no
        /// save is triggered midway. Colors are parsed by BrushConverter from their stored strings,
        /// and the label file is reloaded.
        /// </summary>
        public void ApplySettings(PersistentSettings settings)
        {
            _applyingSettings = true;

            _crosshairOffsetX = settings.ImageDrawingWindowPersistentSettings.CrosshairOffsetX;
            _crosshairOffsetY = settings.ImageDrawingWindowPersistentSettings.CrosshairOffsetY;
            _crosshairLineLength = settings.ImageDrawingWindowPersistentSettings.CrosshairLineLength;
            _crosshairStrokeThickness = settings.ImageDrawingWindowPersistentSettings.CrosshairStrokeThickness;
            
            _loupeWindowHeight = settings.ImageDrawingWindowPersistentSettings.LoupeHeight;
            _loupeWindowWidth = settings.ImageDrawingWindowPersistentSettings.LoupeWidth;
            _loupeAspectRatio = settings.ImageDrawingWindowPersistentSettings.LoupeZoomRatio;

            _heatMapLowerColor = settings.ImageDrawingWindowPersistentSettings.HeatmapLowerColor;
            _heatMapUpperColor = settings.ImageDrawingWindowPersistentSettings.HeatmapUpperColor;
            _heatMapLowerROI = settings.ImageDrawingWindowPersistentSettings.HeatmapLowerROI;
            _heatMapUpperROI = settings.ImageDrawingWindowPersistentSettings.HeatmapUpperROI;

            _showInferenceLabel = settings.ImageDrawingWindowPersistentSettings.ShowInferenceLabel;
            _inferenceLabelFilePath = settings.ImageDrawingWindowPersistentSettings.InferenceLabelFilePath;
            _inferenceLabelMinConfidence = settings.ImageDrawingWindowPersistentSettings.InferenceLabelMinConfidence;
            _inferenceLabelFontSize = settings.ImageDrawingWindowPersistentSettings.InferenceLabelFontSize;
            _inferenceLabelFontFamily = new System.Windows.Media.FontFamily(settings.ImageDrawingWindowPersistentSettings.InferenceLabelFontFamily);
            _inferenceLabelFontColor = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(settings.ImageDrawingWindowPersistentSettings.InferenceLabelFontColor);
            _inferenceLabelBorderColor = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(settings.ImageDrawingWindowPersistentSettings.InferenceLabelBorderColor);
            LoadInferenceLabelFile();

            _saveImageAsDisplayed = settings.ImageDrawingWindowPersistentSettings.SaveImageAsDisplayed;

            _applyingSettings = false;
        }

        /// <summary>
        /// Mirror of ApplySettings: writes each persisted field back, with brushes and the font
        /// family converted to strings.
        /// </summary>
        public void FetchSettings(PersistentSettings settings)
        {
            settings.ImageDrawingWindowPersistentSettings.CrosshairOffsetX = _crosshairOffsetX;
            settings.ImageDrawingWindowPersistentSettings.CrosshairOffsetY = _crosshairOffsetY;
            settings.ImageDrawingWindowPersistentSettings.CrosshairLineLength = _crosshairLineLength;
            settings.ImageDrawingWindowPersistentSettings.CrosshairStrokeThickness = _crosshairStrokeThickness;

            settings.ImageDrawingWindowPersistentSettings.LoupeHeight = _loupeWindowHeight;
            settings.ImageDrawingWindowPersistentSettings.LoupeWidth = _loupeWindowWidth;
            settings.ImageDrawingWindowPersistentSettings.LoupeZoomRatio = _loupeAspectRatio;

            settings.ImageDrawingWindowPersistentSettings.HeatmapLowerColor = _heatMapLowerColor;
            settings.ImageDrawingWindowPersistentSettings.HeatmapUpperColor = _heatMapUpperColor;
            settings.ImageDrawingWindowPersistentSettings.HeatmapLowerROI = _heatMapLowerROI;
            settings.ImageDrawingWindowPersistentSettings.HeatmapUpperROI = _heatMapUpperROI;

            settings.ImageDrawingWindowPersistentSettings.ShowInferenceLabel = _showInferenceLabel;
            settings.ImageDrawingWindowPersistentSettings.InferenceLabelFilePath = _inferenceLabelFilePath;
            settings.ImageDrawingWindowPersistentSettings.InferenceLabelMinConfidence = _inferenceLabelMinConfidence;
            settings.ImageDrawingWindowPersistentSettings.InferenceLabelFontSize = _inferenceLabelFontSize;
            settings.ImageDrawingWindowPersistentSettings.InferenceLabelFontColor = _inferenceLabelFontColor.ToString();
            settings.ImageDrawingWindowPersistentSettings.InferenceLabelBorderColor = _inferenceLabelBorderColor.ToString();
            settings.ImageDrawingWindowPersistentSettings.InferenceLabelFontFamily = _inferenceLabelFontFamily.ToString();

            settings.ImageDrawingWindowPersistentSettings.SaveImageAsDisplayed = _saveImageAsDisplayed;
        }

        /// <summary>
        /// Reloads the stored settings, overwrites this control's part and saves, so values written
        /// by other windows in between are kept.
        /// </summary>
        public void SaveSettings()
        {
            if (_applyingSettings)
            {
                // Bypass saving the values we are dfining ourselves.
                return;
            }
            // Fetch settings in case other windows have changed them
            _settings.LoadPersistentSettings();

            // Only the fields listed in FetchSettings are overwritten; everything else keeps the
            // freshly loaded values.
            FetchSettings(_settings);

            _settings.SavePersistentSettings();
        }

        /// <summary>
        /// Exposes the shared Polarization helper that conversion uses.
        /// </summary>
        public Polarization PolarHandle
        {
            get { return _polarHandle; }
        }
    }
}
