/*
 * Runs camera acquisition on two threads: GrabLoop pulls frames from the camera, records their
 * size, format, frame ID and timestamp, drops stale frames and queues the newest one. ConvertLoop
 * takes that frame, turns it into a display image (with optional polarization processing) while
 * holding _convertedImageMutex, samples the pixel under the cursor and signals the drawing window.
 * StartCapture sets _runStatus and starts both threads, and StopCapture clears the flag, wakes the
 * window, joins the threads and ends acquisition. Other threads read the display image and the
 * pixel string under their mutexes, and Dispose releases queued and held images.
 */
using System;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Diagnostics;
using System.Windows;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using log4net;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Main image capture thread for GUI.
    /// </summary>
    class WPFCameraCaptureThread:IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(WPFCameraCaptureThread));

        private readonly IManagedCamera _camera;
        /// <summary>
        /// Frame the convert thread is currently working on. Only ConvertLoop replaces it,
        /// disposing the previous one at the start of each iteration, and Dispose frees the last
        /// one.
        /// </summary>
        private IManagedImage _localRawImage;
        /// <summary>
        /// Display image, replaced on every successful conversion while _convertedImageMutex is
        /// held. Readers must take the same mutex.
        /// </summary>
        private IManagedImage _convertedImage;
        /// <summary>
        /// Intermediate deinterlaced image for the quadrant view, rebuilt for each frame and
        /// disposed before each rebuild.
        /// </summary>
        private IManagedImage _polarizedImage;
        /// <summary>
        /// Marked volatile so both loops see StopCapture's write without a lock. Each loop tests it
        /// once per iteration.
        /// </summary>
        private volatile bool _runStatus;
        /// <summary>
        /// One calculator counts frames that finished conversion and the other counts frames
        /// received from the camera, so the two rates can be compared.
        /// </summary>
        private readonly FrameRateCalculator _processedFrameRate = new FrameRateCalculator(10);
        private readonly FrameRateCalculator _receivedFrameRate = new FrameRateCalculator(10);
        private Thread _localRawImageThread;
        private Thread _convertImageThread;
        private readonly DXImageDrawingWindow _drawingWindow;
        /// <summary>
        /// Hand-off between the grab and convert threads. GrabLoop enqueues, while ConvertLoop and
        /// CopiedRawImage dequeue. Whoever dequeues an image owns it and must dispose it.
        /// </summary>
        private ConcurrentQueue<IManagedImage> _localRawImageQueue = new ConcurrentQueue<IManagedImage>();
        /// <summary>
        /// Reset in StartCapture and incremented by the grab thread. A value of zero also marks the
        /// first frame of a run.
        /// </summary>
        private long _grabbedImages;
        private readonly Mutex _convertedImageMutex;
        /// <summary>
        /// Prefix for log messages, such as "[SN:1234] ". It stays empty when the device ID is
        /// empty or cannot be read.
        /// </summary>
        private string _serialNumber = "";
        /// <summary>
        /// Set from outside in image pixel coordinates. ConvertLoop reads it to sample the raw
        /// value under the cursor.
        /// </summary>
        private Point _cursorPosition;
        private ImageInfo _imageInfo;
        private ManagedChunkData _rawImageChunkData;
        private readonly Mutex _pixelValueMutex;
        private string _pixelValue = "";
        private bool _isDisposed;
        /// <summary>
        /// Frame ID of the last grabbed frame. Zero means none has been seen yet, and the gap check
        /// is skipped.
        /// </summary>
        private ulong _previousFrameID;
        private PolarizationMethod _polarizationMethod = PolarizationMethod.POLAR_OFF;
        private PolarizationSupport _polarizationSupport;

        internal delegate void RawImageGrabbedEvent(ref IManagedImage image);

        /// <summary>
        /// Initialize the capture thread.
        /// </summary>
        /// <param name="initCamera"></param>
        /// <param name="window"></param>
        public WPFCameraCaptureThread(IManagedCamera initCamera, DXImageDrawingWindow window)
        {
            _camera = initCamera;
            _convertedImageMutex = new Mutex();
            _pixelValueMutex = new Mutex();
            _drawingWindow = window;
            _runStatus = false;
            _imageInfo = new ImageInfo();
        }

        /// <summary>
        /// Destructor to make sure managed images have been disposed.
        /// </summary>
        ~WPFCameraCaptureThread()
        {
            // The finalizer passes false, so managed images are left alone and only the disposed
            // flag is set.
            Dispose(false);
        }

        /// <summary>
        /// Disposable interface implementation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void SetPolarizationMethod(PolarizationMethod polarizationMethod)
        {
            // ConvertLoop reads this field for each frame, so the change applies from the next
            // conversion. StartCapture overwrites it with the window's setting.
            _polarizationMethod = polarizationMethod;
        }

        /// <summary>
        /// Dispose of resources managed by capture thread
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing.
            if (_isDisposed)
            {
                return;
            }

            // Does not stop or join the capture threads, so StopCapture is expected to have run
            // first. Otherwise the loops could still be using images freed here.
            if (disposing)
            {
                // Dispose all raw images that haven't been converted yet;
                while (!_localRawImageQueue.IsEmpty)
                {
                    IManagedImage dequeuedImage;
                    if (_localRawImageQueue.TryDequeue(out dequeuedImage))
                    {
                        dequeuedImage.Dispose();
                    }
                }

                // Dispose local raw image
                if (_localRawImage != null)
                {
                    _localRawImage.Dispose();
                    _localRawImage = null;
                }

                // Dispose converted image
                if (_convertedImage != null)
                {
                    _convertedImage.Dispose();
                    _convertedImage = null;
                }

                // Dispose polarized image
                if (_polarizedImage != null)
                {
                    _polarizedImage.Dispose();
                    _polarizedImage = null;
                }

                // Wake Presentation Thread.  Regardless of whether the capture thread has received
                // an image—especially in the event it is waiting for an image—the presentation
                // thread must be shut down.  A lambda cannot be run after the window has been 
                // destroyed; therefore, the event must be set after the capture thread has been 
                // destroyed.
                if (_drawingWindow != null)
                {
                    _drawingWindow.SetImageReadyEvent();
                }
            }
            _isDisposed = true;
        }

        /// <summary>
        /// GrabLoop fills this in place: width, height, format and bits per pixel only on the first
        /// frame of a run, frame ID and timestamp on every frame.
        /// </summary>
        internal ImageInfo RawImageInfo
        {
            get { return _imageInfo; }
            set { _imageInfo = value; }
        }

        /// <summary>
        /// Assigned from every frame except the first of a run, so it keeps its earlier value (or
        /// null) until the second frame arrives.
        /// </summary>
        internal ManagedChunkData RawImageChunkData
        {
            get { return _rawImageChunkData; }
            set { _rawImageChunkData = value; }
        }

        /// <summary>
        /// Exposed so callers can hold the lock while they use the reference from ConvertedImage,
        /// because that getter releases the mutex before returning.
        /// </summary>
        internal Mutex ConvertedImageMutex
        {
            get { return _convertedImageMutex; }
        }

        internal string ConvertedImagePixelValue
        {
            get
            {
                try
                {
                    // Blocks with no timeout until the convert thread is not writing the pixel
                    // string.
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

        internal Point CursorPosition
        {
            get { return _cursorPosition; }
            set { _cursorPosition = value; }
        }

        public IManagedImage ConvertedImage
        {
            get
            {
                bool releaseMutex = false;
                try
                {
                    // Waits up to 1000 ms and returns null on timeout or error. The returned
                    // reference is the live image, which ConvertLoop disposes on the next frame,
                    // so longer use needs ConvertedImageMutex held or CopiedConvertedImage
                    // instead.
                    releaseMutex = _convertedImageMutex.WaitOne(1000);
                    if (releaseMutex)
                    {
                        return _convertedImage;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    if (releaseMutex)
                    {
                        _convertedImageMutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Return the newest RAW image, taken out of the queue so that it can be saved or modified separately from the capture thread
        /// </summary>
        public IManagedImage CopiedRawImage
        {
            get
            {
                try
                {
                    IManagedImage sourceImage = new ManagedImage();

                    // This takes the frame out of the queue rather than copying it. The caller
                    // owns and must dispose the image, and ConvertLoop never sees that frame. The
                    // wait polls every 1 ms with no timeout, so it blocks for as long as nothing
                    // is enqueued.
                    while (!_localRawImageQueue.TryDequeue(out sourceImage))
                    {
                        Thread.Sleep(1);
                    }

                    return sourceImage;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        ///  Return a copy of the newest converted image from the GUI.  Copies the image
        ///  that the GUI is displaying, allowing the image to be saved or modified separately from the capture thread
        /// </summary>
        public IManagedImage CopiedConvertedImage
        {
            get
            {
                bool lockAcquired = false;
                try
                {
                    // The mutex is held through DeepCopy so ConvertLoop cannot replace or dispose
                    // the source mid-copy. The caller owns the independent copy. Returns null on a
                    // 1000 ms timeout or if copying throws.
                    lockAcquired = _convertedImageMutex.WaitOne(1000);
                    if (!lockAcquired)
                    {
                        return null;
                    }

                    IManagedImage targetImage = new ManagedImage();
                    targetImage.DeepCopy(_convertedImage);
                    return targetImage;
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    if (lockAcquired)
                    {
                        _convertedImageMutex.ReleaseMutex();
                    }
                }
            }
        }
        /// <summary>
        /// Counts frames received since StartCapture, including incomplete frames that are later
        /// discarded.
        /// </summary>
        public long GrabbedImages
        {
            get { return _grabbedImages; }
        }

        /// <summary>
        /// Start capture threads.
        /// </summary>
        public void StartCapture()
        {
            // The lock serializes this state setup with StopCapture. The polarization support mode
            // is read once here and stays fixed for the run.
            lock (this)
            {
                _runStatus = true;
                _grabbedImages = 0;
                _polarizationMethod = _drawingWindow.GetPolarAlgorithm();
                _polarizationSupport = _drawingWindow.GetPolarSupport();

                try
                {
                    var deviceInfo = new DeviceInformation(_camera.GetTLDeviceNodeMap());
                    _serialNumber = !string.IsNullOrEmpty(deviceInfo.DeviceID)
                        ? string.Format("[SN:{0}] ", deviceInfo.DeviceID)
                        : "";
                }
                catch (Exception ex)
                {
                    log.Warn("There was a problem fetching DeviceID.", ex);
                    _serialNumber = "";
                }
            }
            // The grab thread runs at highest priority and conversion at normal priority. When
            // conversion falls behind, GrabLoop discards the older queued frames instead of
            // letting them pile up.
            _localRawImageThread = new Thread(GrabLoop)
            {
                Priority = ThreadPriority.Highest
            };
            _convertImageThread = new Thread(ConvertLoop)
            {
                Priority = ThreadPriority.Normal
            };
            _localRawImageThread.Start();
            _convertImageThread.Start();
        }

        /// <summary>
        /// Stop capture threads.
        /// </summary>
        public void StopCapture()
        {
            // Does nothing when not running. The flag is cleared before joining so both loops exit
            // after their current iteration; GrabLoop may first wait out its 1000 ms GetNextImage
            // timeout.
            if (IsRunning())
            {
                lock (this)
                {
                    _runStatus = false;

                    try
                    {
                        //alert the presentation mgmt thread
                        // in case it's waiting for an image
                        if (_drawingWindow != null)
                        {
                            _drawingWindow.SetImageReadyEvent();
                        }
                        _localRawImageThread.Join();
                        _convertImageThread.Join();
                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("Stopcapture thread end exception: {0}", ex));
                        PrintError(ex.Message);
                    }

                    try
                    {
                        // Acquisition ends only after both threads have joined, so no GetNextImage
                        // call is still in flight.
                        _camera.EndAcquisition();
                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("exception: {0}", ex));
                    }

                    log.Logger.Log(null, log4net.Core.Level.Notice, string.Format("{1}Acquisition Ended. [{0}] images grabbed.", _grabbedImages,
                        _serialNumber), null);
               }
            }
        }

        /// <summary>
        /// Determine old or new run status of capture thread.
        /// </summary>
        /// <returns></returns>
        public bool IsRunning()
        {
            return _runStatus;
        }

        /// <summary>
        /// Acquire images from device and drop them in Queue.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void GrabLoop()
        {
            // The HandleProcessCorruptedStateExceptions attribute lets the catch blocks here
            // receive corrupted-state exceptions, such as access violations from native code,
            // which .NET Framework otherwise does not hand to managed handlers.
            log.DebugFormat("{0}Entering grab loop.", _serialNumber);
            while (_runStatus)
            {
                try
                {
                    try
                    {
                        // A timeout here ends up in the SPINNAKER_ERR_TIMEOUT branch below, which
                        // only logs. The loop then restarts and rechecks _runStatus.
                        var lrawImage = _camera.GetNextImage(1000);
                        // The received rate counts every frame, including incomplete ones dropped
                        // further down.
                        _receivedFrameRate.UpdateFrameRate();

                        // Set image size info for display image thread.
                        if (_grabbedImages == 0)
                        {
                            _imageInfo.Width = lrawImage.Width;
                            _imageInfo.Height = lrawImage.Height;
                            _imageInfo.PixelFormat = lrawImage.PixelFormatName;
                            _imageInfo.BPP = lrawImage.BitsPerPixel;
                            _imageInfo.FrameId = lrawImage.FrameID;
                            _imageInfo.Timestamp = lrawImage.TimeStamp;
                        }
                        else
                        {
                            _imageInfo.FrameId = lrawImage.FrameID;
                            _imageInfo.Timestamp = lrawImage.TimeStamp;
                            //Acquistion RAWChunkData
                            _rawImageChunkData = lrawImage.ChunkData;
                        }

                        _grabbedImages++;

                        //This block is to identify if a frame is missing in GrabLoop()  
                        //Prints warning to debug log every time a skipped frame is detected
                        if (_previousFrameID != 0)
                        {
                            // Example: previous ID 10 and current 13 give skippedFrames 3, and
                            // "missing 2 frame IDs" is logged. A current ID of 0 or 1 is treated
                            // as a counter restart and not checked.
                            ulong currentFrameID = lrawImage.FrameID;
                            ulong skippedFrames = currentFrameID - _previousFrameID;
                            if (currentFrameID != 0 && currentFrameID != 1)
                            {
                                if (skippedFrames > 1)
                                {
                                    log.DebugFormat("{0} Frame grab loop detected missing {1} frame ID{2}.  FrameID: Current={3}, Previous={4}", _serialNumber, skippedFrames - 1,
                                        skippedFrames > 2 ? "s" : "", currentFrameID, _previousFrameID);
                                }
                                else if (skippedFrames < 0)
                                {
                                    log.DebugFormat("{0} Frame grab loop unexpectely grab frame IDs in reverse order.  FrameID: Current={1}, Previous={2}", _serialNumber, currentFrameID,
                                        _previousFrameID);
                                }
                            }
                        }
                        _previousFrameID = lrawImage.FrameID;

                        // An incomplete frame is still counted in GrabbedImages and the frame-ID
                        // tracking. It is dropped here unless the window's DisplayIncomplete is
                        // set.
                        if (lrawImage.IsIncomplete)
                        {
                            log.WarnFormat("Image received with incomplete status \"{0}\".",
                                lrawImage.ImageStatus.ToString());
                            // If user care, skip incomplete image. Otherwise, display it. (Because the image really exist!)
                            if (!_drawingWindow.DisplayIncomplete)
                            {
                                lrawImage.Dispose();
                                continue;
                            }
                        }

                        // Dispose of stale images before storing new one
                        // Sequential Convert() calls are inefficient, but does not fail in GUI
                        while (!_localRawImageQueue.IsEmpty)
                        {
                            IManagedImage dequeuedImage;
                            if (_localRawImageQueue.TryDequeue(out dequeuedImage))
                            {
                                dequeuedImage.Dispose();
                            }
                        }
                        // The recorder receives the same image instance that is queued next,
                        // before the convert thread can take it.
                        if (_drawingWindow.RecordingInProgress)
                        {
                            _drawingWindow.RecorderControl.AppendImage(lrawImage);
                        } 

                        // Ownership passes to the queue, and the grab thread never touches this
                        // image again.
                        _localRawImageQueue.Enqueue(lrawImage);
                    }
                    catch (SpinnakerException ex)
                    {
                        // Errors are only logged while running. The SPINNAKER_ERR_IO branch
                        // returns from this thread while _runStatus stays true, so ConvertLoop
                        // keeps looping on an empty queue until StopCapture.
                        if (_runStatus)
                        {
                            if (ex.ErrorCode == Error.SPINNAKER_ERR_TIMEOUT) // TIMEOUT: buffer in Acquisition Manager did not fill before timeout parameter
                            {
                                log.Debug(ex.Message);
                            }
                            else if (ex.ErrorCode == Error.SPINNAKER_ERR_IO) // Camera is disconnected
                            {
                                log.Error(ex.Message);
                                log.Error("Stopping Image Grabbing Thread.");
                                return;
                            }
                            else
                            {
                                log.Error(ex.Message);
                            }
                        }
                        continue;
                    }
                    catch (Exception ex)
                    {
                        if (_runStatus)
                        {
                            log.Error(ex.Message);
                        }
                        continue;
                    }
                }
                catch (SpinnakerException ex)
                {
                    if (_runStatus)
                    {
                        log.Error(string.Format("{0} Grab loop had an error.", _serialNumber), ex);
                    }
                    continue;
                }
                // Reached only after a frame was queued, because every other path continues or
                // returns. It clears any error text left by a failed conversion.
                _drawingWindow.SetErrorTextMessage(string.Empty);
            }
        }

        /// <summary>
        /// Acquire latest image from queue and convert it to the display format  
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public unsafe void ConvertLoop()
        {
            var lockWasAcquired = false;
            var prevFrameTimeStamp = _processedFrameRate.GetElapsedTimeInMilliseconds();
            
            while (_runStatus)
            {
                try
                {
                    // Each convert loop iteration disposes of the last image it converted
                    // and grabs a new image for conversion. It's not until the convert thread
                    // exits that the thread disposes of last image and any other images in the 
                    // queue.
                    if (_localRawImage != null)
                    {
                        _localRawImage.Dispose();
                    }

                    // TryDequeue sets _localRawImage to null when the queue is empty, so the next
                    // iteration skips disposal. With no frame, nothing else happens and the loop
                    // retries at once.
                    bool imageDequeued = _localRawImageQueue.TryDequeue(out _localRawImage);

                    if (imageDequeued)
                    {
                        // Image collection and processing-- within a try-finally block
                        // to make sure we always release our lock
                        try
                        {
                            // Lock the target image before we write to it - CopiedConvertedImage() attempts to grab this lock
                            if (!_convertedImageMutex.WaitOne(1000))
                            {
                                // On timeout the frame is skipped. The continue still runs the
                                // finally, which checks lockWasAcquired.
                                lockWasAcquired = false;
                                continue;
                            }
                            lockWasAcquired = true;

                            // Update image pointer
                            if (_convertedImage != null)
                            {
                                // The old display image is freed before the new one is built. A
                                // reference taken earlier through ConvertedImage becomes unusable
                                // here.
                                _convertedImage.Dispose();
                                _convertedImage = null;
                            }

                            // The default color processing decides two things: whether the
                            // color-polar path converts once more, and whether the pixel readout
                            // is computed.
                            ColorProcessingAlgorithm colorProcessing = ManagedImage.GetDefaultColorProcessing();
                            switch(_polarizationSupport)
                            {
                                case PolarizationSupport.POLARSUPPORT_MONO:
                                    // GetPolarizationImage leaves its result in _convertedImage.
                                    // The quadrant intermediate is released right after it is
                                    // used.
                                    GetPolarizationImage();
                                    if (_polarizedImage != null)
                                    {
                                        _polarizedImage.Dispose();
                                    }

                                    break;
                                case PolarizationSupport.POLARSUPPORT_COLOR:
                                    GetPolarizationImage();
                                    if (_polarizedImage != null)
                                    {
                                        _polarizedImage.Dispose();
                                    }
                                    if (colorProcessing != ColorProcessingAlgorithm.NO_COLOR_PROCESSING)
                                    {
                                        // The polarization result is converted once more and the
                                        // intermediate freed, so only one display image stays
                                        // alive.
                                        IManagedImage intermediateImage = _convertedImage;
                                        _convertedImage = intermediateImage.Convert(PixelFormatEnums.BGRa8);
                                        intermediateImage.Dispose();
                                    }
                                    break;
                                default:
                                    // Cameras without polarization support get a plain BGRa8
                                    // conversion of the raw frame.
                                    _convertedImage = _localRawImage.Convert(PixelFormatEnums.BGRa8);
                                    break;
                            }
                            

                            _processedFrameRate.UpdateFrameRate();
                            _drawingWindow.SetErrorTextMessage(string.Empty);

                            //Get raw image value of pixel after conversion to match displayed value
                            //of converted image. 
                            // Validate we have a pixel in bounds
                            if (colorProcessing == ColorProcessingAlgorithm.NO_COLOR_PROCESSING)
                            {
                                // The readout runs only without color processing. Row 0 and column
                                // 0 count as out of bounds, and fractional cursor positions are
                                // floored below.
                                if (_cursorPosition.Y > 0 && _cursorPosition.Y < _localRawImage.Height
                                                          && _cursorPosition.X > 0 && _cursorPosition.X < _localRawImage.Width)
                                {
                                    uint stride = _localRawImage.BitsPerPixel / 8;
                                    // The local named stride is really bytes per pixel (bits
                                    // divided by 8, rounded down). Example: 16 bits per pixel at
                                    // cursor (10.7, 3.2) with row Stride 2048 gives 2 bytes at
                                    // offset 3*2048 + 10*2 = 6164.
                                    int pixelByteNum = ((int)Math.Floor(_cursorPosition.Y) * (int)_localRawImage.Stride)
                                                       + ((int)Math.Floor(_cursorPosition.X) * (int)stride);
                                    byte[] bytes = new byte[4];
                                    for (int i = 0; i < stride; i++)
                                    {
                                        bytes[i] = _localRawImage.NativeData[(pixelByteNum + i)];
                                    }
                                    // Unread bytes stay zero, so one or two bytes become a small
                                    // int; on a little-endian machine 0x01, 0x02 read as 513.
                                    int val = BitConverter.ToInt32(bytes, 0);
                                    // The result reads, for example, "(Mono16: 513)".
                                    ConvertedImagePixelValue = string.Format("({1}: {0})", val,
                                        _localRawImage.PixelFormatName);
                                }
                                else
                                {
                                    ConvertedImagePixelValue = "(N/A)";
                                }
                            }

                            // The histogram receives the raw frame and the new display bitmap
                            // while the mutex is still held.
                            if (_drawingWindow.HistogramInSession)
                            {
                                _drawingWindow.HistogramControl.UpdateCameraImage(_localRawImage, _convertedImage.bitmap);
                            }
                        }
                        catch (SpinnakerException ex)
                        {
                            // A failure after stop ends the loop at once; the break still runs the
                            // finally that releases the mutex.
                            if (!_runStatus)
                            {
                                break;
                            }

                            // The frame's transport-layer format value is looked up among the
                            // camera's PixelFormat entries to find a display name. If the lookup
                            // throws or finds no match, the message shows the value in hex, for
                            // example 255 as "FF".
                            ulong pixelFormat = _localRawImage.TLPixelFormat;
                            string pixelFormatName = "";
                            bool pixelFormatFound = false;
                            try
                            {
                                foreach (var pixelFormatEntry in _camera.PixelFormat.Entries)
                                {
                                    if (pixelFormatEntry.Value == (long)pixelFormat)
                                    {
                                        pixelFormatName = pixelFormatEntry.DisplayName;
                                        pixelFormatFound = true;
                                        break;
                                    }
                                }
                            }
                            catch { }

                            log.Warn(string.Format("{0}Convert() call failed.", _serialNumber), ex);
                            _drawingWindow.SetErrorTextMessage
                                (string.Format("Pixel format {1} cannot be displayed due to following error:\n{0}", 
                                    ex.Message, (pixelFormatFound ? pixelFormatName : pixelFormat.ToString("X"))));
                        }
                        finally
                        {
                            if (lockWasAcquired)
                            {
                                _convertedImageMutex.ReleaseMutex();
                            }
                        }

                        // Possibly wake mgmt thread that has requested image presentation
                        _drawingWindow.SetImageReadyEvent();
                    }
                }
                catch (Exception ex)
                {
                    // Unexpected errors are logged only while running, so failures during shutdown
                    // stay quiet.
                    if (_runStatus)
                    {
                        log.Error(string.Format("ConvertLoop queue update got exception {0}", ex));
                    }
                }
            }
            // When the loop exits, any conversion error shown in the window is cleared.
            _drawingWindow.SetErrorTextMessage(string.Empty);
        }

        public double GetProcessedFPS()
        {
            return _processedFrameRate.GetFrameRate();
        }

        public double GetReceivedFPS()
        {
            return _receivedFrameRate.GetFrameRate();
        }

        private void PrintError(string error)
        {
            Debug.WriteLine(error);
        }

        /// <summary>
        /// Converts the current raw image for display according to the selected polarization method.
        /// </summary>
        private void GetPolarizationImage()
        {
            // DOLP and AOP pick the color or mono algorithm from the window's IsColorPolar, and
            // HALF or FULL sets the resolution. Color results are converted to BGRa8 and their
            // temporaries freed, while mono results are stored as extracted. An unknown method
            // throws SpinnakerException, which ConvertLoop reports as a conversion error.
            switch (_polarizationMethod)
            {
                case PolarizationMethod.POLAR_OFF:
                    _convertedImage = _localRawImage.Convert(PixelFormatEnums.BGRa8);
                    break;
                case PolarizationMethod.POLAR_QUAD:
                    // Fills _polarizedImage, which the caller in ConvertLoop disposes after this
                    // returns.
                    ComputePolarizationQuadrants();
                    _convertedImage = _polarizedImage.Convert(PixelFormatEnums.BGRa8);
                    break;
                case PolarizationMethod.POLAR_DOLP:
                    if (_drawingWindow.IsColorPolar)
                    {
                        IManagedImage _colorImage = _localRawImage.ExtractPolarization(PolarizationAlgorithm.COLOR_RAW_DOLP, PolarizationResolution.HALF_POLARIZATION);
                        _convertedImage = _colorImage.Convert(PixelFormatEnums.BGRa8);
                        _colorImage.Dispose();
                    }
                    else
                    {
                        _convertedImage = _localRawImage.ExtractPolarization(PolarizationAlgorithm.MONO_RAW_DOLP, PolarizationResolution.HALF_POLARIZATION);
                    }
                    break;
                case PolarizationMethod.POLAR_AOP:
                    if (_drawingWindow.IsColorPolar)
                    {
                        IManagedImage _colorImage = _localRawImage.ExtractPolarization(PolarizationAlgorithm.COLOR_RAW_AOP, PolarizationResolution.HALF_POLARIZATION);
                        _convertedImage = _colorImage.Convert(PixelFormatEnums.BGRa8);
                        _colorImage.Dispose();
                    }
                    else
                    {
                        _convertedImage = _localRawImage.ExtractPolarization(PolarizationAlgorithm.MONO_RAW_AOP, PolarizationResolution.HALF_POLARIZATION);
                    }
                    break;
                case PolarizationMethod.POLAR_DOLP_FULL:
                    if (_drawingWindow.IsColorPolar)
                    {
                        IManagedImage _colorImage = _localRawImage.ExtractPolarization(PolarizationAlgorithm.COLOR_RAW_DOLP, PolarizationResolution.FULL_POLARIZATION);
                        _convertedImage = _colorImage.Convert(PixelFormatEnums.BGRa8);
                        _colorImage.Dispose();
                    }
                    else
                    {
                        _convertedImage = _localRawImage.ExtractPolarization(PolarizationAlgorithm.MONO_RAW_DOLP, PolarizationResolution.FULL_POLARIZATION);
                    }
                    break;
                case PolarizationMethod.POLAR_AOP_FULL:
                    if (_drawingWindow.IsColorPolar)
                    {
                        IManagedImage _colorImage = _localRawImage.ExtractPolarization(PolarizationAlgorithm.COLOR_RAW_AOP, PolarizationResolution.FULL_POLARIZATION);
                        _convertedImage = _colorImage.Convert(PixelFormatEnums.BGRa8);
                        _colorImage.Dispose();
                    }
                    else
                    {
                        _convertedImage = _localRawImage.ExtractPolarization(PolarizationAlgorithm.MONO_RAW_AOP, PolarizationResolution.FULL_POLARIZATION);
                    }
                    break;
                case PolarizationMethod.POLAR_STOKES_GRAYSCALE:
                    // Both Stokes modes always use the COLOR_RAW algorithms, whatever IsColorPolar
                    // says.
                    IManagedImage _stokesS0 =
                            _localRawImage.ExtractPolarization(PolarizationAlgorithm.COLOR_RAW_STOKES_S0, PolarizationResolution.HALF_POLARIZATION);
                    IManagedImage _stokesS1 =
                            _localRawImage.ExtractPolarization(PolarizationAlgorithm.COLOR_RAW_STOKES_S1, PolarizationResolution.HALF_POLARIZATION);
                    IManagedImage _stokesS2 =
                            _localRawImage.ExtractPolarization(PolarizationAlgorithm.COLOR_RAW_STOKES_S2, PolarizationResolution.HALF_POLARIZATION);
                    // CombineStokesImages writes _convertedImage. The three sources are freed,
                    // then the combination is converted to BGRa8 and the combined intermediate is
                    // released.
                    CombineStokesImages(_stokesS0, _stokesS1, _stokesS2);
                    _stokesS0.Dispose();
                    _stokesS1.Dispose();
                    _stokesS2.Dispose();
                    IManagedImage _stokesCombined = _convertedImage;
                    _convertedImage = _stokesCombined.Convert(PixelFormatEnums.BGRa8);
                    _stokesCombined.Dispose();
                    break;
                case PolarizationMethod.POLAR_STOKES_HEATMAP:
                    IManagedImage _heatmapS0 =
                        _localRawImage.ExtractPolarization(PolarizationAlgorithm.COLOR_RAW_STOKES_S0_HEATMAP, PolarizationResolution.HALF_POLARIZATION);
                    IManagedImage _heatmapS1 =
                        _localRawImage.ExtractPolarization(PolarizationAlgorithm.COLOR_RAW_STOKES_S1_HEATMAP, PolarizationResolution.HALF_POLARIZATION);
                    IManagedImage _heatmapS2 =
                        _localRawImage.ExtractPolarization(PolarizationAlgorithm.COLOR_RAW_STOKES_S2_HEATMAP, PolarizationResolution.HALF_POLARIZATION);
                    // Unlike the grayscale case, the combined heatmap image is left in its
                    // combined format, not converted to BGRa8.
                    CombineStokesImages(_heatmapS0, _heatmapS1, _heatmapS2);
                    _heatmapS0.Dispose();
                    _heatmapS1.Dispose();
                    _heatmapS2.Dispose();
                    break;
                default:
                    throw new SpinnakerException("Polarization Algorithm is not supported");
            }
        }

        /// <summary>
        /// Combine Stokes S0, S1, and S2 images to a three-channel image for display in WPF.
        /// S0, S1, S2 are interleaved in blue, green, red channels respectively in a single color image.
        /// </summary>
        private unsafe void CombineStokesImages(IManagedImage stokesS0, IManagedImage stokesS1, IManagedImage stokesS2)
        {
            // Builds an image three times as wide as S0, in S0's pixel format, at the raw frame's
            // offsets. Within each target row, S0's bytes go to the first third, S1's to the
            // middle and S2's to the last, so the three images sit side by side. Example:
            // sourceStride 640 and targetStride 1920 put byte 5 of row 2 at 3845, 4485 and 5125.
            uint sourceStride = stokesS0.Stride;
            uint imageHeight = stokesS0.Height;
            uint targetIndex;
            uint sourceIndex;

            _convertedImage = new ManagedImage();
            _convertedImage.ResetImage(stokesS0.Width * 3, imageHeight, _localRawImage.OffsetX, _localRawImage.OffsetY, stokesS0.PixelFormat);

            uint targetStride = _convertedImage.Stride;

            byte* ptrTarget = _convertedImage.NativeData;
            byte* ptrSource0 = stokesS0.NativeData;
            byte* ptrSource1 = stokesS1.NativeData;
            byte* ptrSource2 = stokesS2.NativeData;

            for (uint row = 0; row < imageHeight; row++)
            {
                for (uint column = 0; column < sourceStride; column++)
                {
                    sourceIndex = column + row * sourceStride;
                    targetIndex = column + row * targetStride;

                    ptrTarget[targetIndex] = ptrSource0[sourceIndex]; // blue
                    ptrTarget[targetStride / 3 + targetIndex] = ptrSource1[sourceIndex]; //green
                    ptrTarget[2 * targetStride / 3 + targetIndex] = ptrSource2[sourceIndex]; // red
                }
            }
        }

        /// <summary>
        /// Deinterlace the four polarizer angles of the raw image into four quadrants of a new image.
        /// </summary>
        private unsafe void ComputePolarizationQuadrants()
        {
            // The target uses the raw stride as its width and one byte per pixel. Each 2×2 source
            // cell is split so each corner goes to the matching quadrant at half coordinates.
            // Example: stride 8, height 6, source row 3 column 5 (bottom-right of cell 1,2) lands
            // at x 2+4=6, row 3+1=4, index 38. An odd last row is ignored.
            uint targetStride = _localRawImage.Stride;
            uint targetHeight = _localRawImage.Height;

            // Release memory before moving on
            if (_polarizedImage != null)
            {
                _polarizedImage.Dispose();
            }

            _polarizedImage = new ManagedImage();
            // BayerRG8 is chosen for color polar sensors so the later BGRa8 conversion can
            // demosaic each quadrant; otherwise Mono8 is used.
            _polarizedImage.ResetImage(targetStride, targetHeight, _localRawImage.OffsetX, _localRawImage.OffsetY, _drawingWindow.IsColorPolar ? PixelFormatEnums.BayerRG8 : PixelFormatEnums.Mono8);

            byte* ptrSource = _localRawImage.NativeData;
            byte* ptrTarget = _polarizedImage.NativeData;

            // Polar image deinterlacing setup
            for (uint y = 0; y < targetHeight / 2; y++)
            {
                // Each inner loop will transfer all four pixel values simultaneously
                for (uint x = 0; x < targetStride / 2; x++)
                {
                    ptrTarget[x + y * targetStride] = ptrSource[2 * y * targetStride + 2 * x];
                    ptrTarget[x + targetStride / 2 + y * targetStride] = ptrSource[2 * y * targetStride + 2 * x + 1];
                    ptrTarget[x + (targetHeight / 2 + y) * targetStride] =
                        ptrSource[(2 * y + 1) * targetStride + 2 * x];
                    ptrTarget[x + targetStride / 2 + (targetHeight / 2 + y) * targetStride] =
                        ptrSource[(2 * y + 1) * targetStride + (2 * x + 1)];
                }
            }
        }
    }
}
