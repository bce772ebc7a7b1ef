/*
 * Records camera frames through SpinnakerNET either as separate image files or as one video file,
 * with a WPF control for the settings and status. The start button checks every field, packs the
 * settings into a RecorderThreadStartHelper and copies several of them into fields, then starts a
 * BackgroundWorker whose DoWork loop saves frames until its keep-alive flag clears. Frames come in
 * through AppendImage. In buffered mode each accepted frame is deep-copied into a shared queue
 * guarded by Monitor on this control; in streaming mode it overwrites a single latest-frame slot
 * guarded by lock on that image. An AutoResetEvent wakes the worker whenever a frame arrives or
 * Stop is pressed, and the counter properties raise PropertyChanged so the XAML bindings can show
 * progress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using System.Windows.Controls;
using SpinnakerNET;
using SpinnakerNET.Video;
using System.Globalization;
using Microsoft.VisualBasic.Devices;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for RecorderControl.xaml
    /// </summary>
    public partial class RecorderControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// One logger shared by every instance; it records append and save failures that are
        /// otherwise caught so that recording can go on.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Sentinel pixel format: while the remembered format of the first frame equals this value,
        /// AppendImage skips its size and pixel-format change check.
        /// </summary>
        private const PixelFormatEnums InvalidPixelFormat = (PixelFormatEnums)252;
        /// <summary>
        /// Image format placed in the helper when the Videos tab is active; on the Images tab it is
        /// replaced by the enum value parsed from the selected combo entry.
        /// </summary>
        private const ImageFileFormat DefaultImageFileFormat = (ImageFileFormat)3;

        /// <summary>
        /// Set by AppendImage for every frame that passes its early return, and by the Stop button.
        /// The worker waits on it only when QueueCount is zero, and because it resets itself, each
        /// Set releases at most one wait.
        /// </summary>
        private AutoResetEvent _imageReadyEvent;
        /// <summary>
        /// Kept for the life of the control so the last chosen folder and name carry over between
        /// Browse clicks. Only the chosen FileName is read back, and the worker adds a timestamp to
        /// it, which is why no overwrite prompt is needed.
        /// </summary>
        private Microsoft.Win32.SaveFileDialog _saveImageDialog = null;
        /// <summary>
        /// Buffer of deep-copied frames. The start button replaces it with a new queue, the helper
        /// hands the same instance to the worker, and the completion handler disposes what is left
        /// and sets it to null.
        /// </summary>
        private QueueSet<ManagedImage> _images;
        private String _filePath;
        private BackgroundWorker _worker;
        /// <summary>
        /// Latest frame in streaming mode. AppendImage deep-copies into it and the worker
        /// deep-copies out of it, both inside lock(_image), so the worker never reads a
        /// half-written frame.
        /// </summary>
        private ManagedImage _image;
        /// <summary>
        /// Set just before the worker starts; every elapsed-time check in the worker measures from
        /// this moment.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Time the last frame was accepted in buffered time-interval mode; AppendImage accepts a
        /// new frame only after more than _timeToSkip milliseconds have passed since this.
        /// </summary>
        private DateTime _skippedTime;
        /// <summary>
        /// Pixel format of the first frame of the current recording. Together with the remembered
        /// width and height it lets AppendImage stop a video recording when the stream changes.
        /// </summary>
        private PixelFormatEnums _previousImagePixelFormat;

        public event PropertyChangedEventHandler PropertyChanged;

        private int _dequeuedImages;
        /// <summary>
        /// Number of frames the worker has taken out of the buffer. The worker sets it, so its
        /// PropertyChanged event is raised on the worker thread rather than the UI thread.
        /// </summary>
        public int DequeuedImages
        {
            get
            {
                return _dequeuedImages;
            }
            set
            {
                _dequeuedImages = value;
                NotifyPropertyChanged("DequeuedImages");
            }
        }

        private int _totalGrabbedFramesSinceStart;
        /// <summary>
        /// Frames AppendImage has received while the mode's limit was not yet reached, or with no
        /// limit in manual-stop mode. Unbuffered video recording in count-based modes ends when
        /// this reaches TotalImagesToGrab.
        /// </summary>
        public int ImagesGrabbed
        {
            get
            {
                return _totalGrabbedFramesSinceStart;
            }

            set
            {
                _totalGrabbedFramesSinceStart = value;
                NotifyPropertyChanged("ImagesGrabbed");
            }
        }

        private int _currentQueueCount;
        /// <summary>
        /// Snapshot of the buffer length, refreshed after each enqueue and on each progress report.
        /// The worker reads it to decide whether to block and whether a flush is still pending, so
        /// it can lag the real queue.
        /// </summary>
        public int QueueCount
        {
            get
            {
                return _currentQueueCount;
            }
            set
            {
                _currentQueueCount = value;
                NotifyPropertyChanged("QueueCount");
            }
        }

        private int _totalQueuedFramesSinceStart;
        /// <summary>
        /// Running total of frames put in the buffer since start; dequeues never lower it.
        /// AppendImage compares it with _totalFramesToSave to stop accepting frames.
        /// </summary>
        public int ImagesQueued
        {
            get
            {
                return _totalQueuedFramesSinceStart;
            }
            set
            {
                _totalQueuedFramesSinceStart = value;
                NotifyPropertyChanged("ImagesQueued");
            }
        }

        private bool _recordingInProgress = false;
        /// <summary>
        /// The setter also updates RecordingNotInProgress, so controls bound to either flag always
        /// see opposite values.
        /// </summary>
        public bool RecordingInProgress
        {
            get
            {
                return _recordingInProgress;
            }
            set
            {
                _recordingInProgress = value;
                RecordingNotInProgress = !_recordingInProgress;
                NotifyPropertyChanged("RecordingInProgress");
            }
        }

        private bool _recordingNotInProgress = true;
        public bool RecordingNotInProgress
        {
            get
            {
                return _recordingNotInProgress;
            }
            set
            {
                _recordingNotInProgress = value;
                NotifyPropertyChanged("RecordingNotInProgress");
            }
        }

        /// <summary>
        /// Loop flag for the worker. The worker sets it true when its loop begins; exit conditions,
        /// a size or format change, or a second Stop click clear it. AppendImage ignores frames
        /// while it is false.
        /// </summary>
        private bool _keepAlive = false;
        /// <summary>
        /// Limits taken from the form. _totalFramesToSave is the number of frames to save, either
        /// the fixed count or the total divided by the interval in the interval modes.
        /// _totalTimeToRun is compared with millisecond values.
        /// </summary>
        private int _totalFramesToSave = 0;
        private int _totalTimeToRun = 0;

        /// <summary>
        /// The start button sets exactly one of these four mode flags from the radio buttons.
        /// AppendImage uses them to pick its counting and acceptance rules, while the worker reads
        /// the matching flags carried in the helper.
        /// </summary>
        private bool _captureFixedNumberOfFrames = true;
        private bool _captureFixedLengthOfTime = false;
        private bool _captureNFramesFromNFrames = false;
        private bool _captureNFramesFromNPeriod = false;

        /// <summary>
        /// True when the chosen limit is zero. The count and time limits are then bypassed and
        /// recording runs until Stop is pressed.
        /// </summary>
        private bool _waitForManualStop = false;

        /// <summary>
        /// True when recording to image files. The size and pixel-format change check stops video
        /// recordings only, because each image file stands alone.
        /// </summary>
        private bool _saveFramesToImageFiles = false;

        /// <summary>
        /// The names fill the video format combo, and the start button parses the selected name
        /// back with Enum.Parse and also switches on the combo index. Names and order (0
        /// Uncompressed, 1 Mjpg, 2 H264) must therefore stay as they are.
        /// </summary>
        enum VideoFileType
        {
            Uncompressed,
            Mjpg,
            H264
        };

        private int _imageSaved = 0;
        /// <summary>
        /// Frames actually written. The worker raises it after each save or append that returns
        /// without an exception, and several exit checks compare against it.
        /// </summary>
        public int ImageSaved
        {
            get
            {
                return _imageSaved;
            }

            set
            {
                _imageSaved = value;
                NotifyPropertyChanged("ImageSaved");
            }
        }

        private uint _timeElapsed = 0;
        /// <summary>
        /// Milliseconds since _startTime. The worker updates it only in time-based modes with a
        /// nonzero limit, and the uint cast drops the fractional part.
        /// </summary>
        public uint TimeElapsed
        {
            get
            {
                return _timeElapsed;
            }

            set
            {
                _timeElapsed = value;
                NotifyPropertyChanged("TimeElapsed");
            }
        }

        private IManagedCamera _cameraObject = null;
        /// <summary>
        /// Setting the camera also fills the frame-rate box from its AcquisitionFrameRate. Any
        /// exception, including the NullReferenceException from a null camera, is swallowed and the
        /// box keeps its text.
        /// </summary>
        public IManagedCamera CameraObject
        {
            get
            {
                return _cameraObject;
            }
            set
            {
                _cameraObject = value;
                try
                {
                    txt_frameRate.Text = _cameraObject.AcquisitionFrameRate.Value.ToString();
                }
                catch(Exception)
                {
                    
                }
            }
        }
        

        /// <summary>
        /// Settings snapshot passed to the worker as the RunWorkerAsync argument. Because it is a
        /// struct, the worker gets its own copy and later form edits do not affect a running
        /// recording, but Images still refers to the same queue that AppendImage fills.
        /// </summary>
        private struct RecorderThreadStartHelper
        {
            public String DirectoryPath;
            public String FileName;
            public String FileExtension;
            public int ImageToCapture;
            public int TimeToCapture;
            public bool SaveAsImageFiles;
            public bool BufferImages;
            public ImageFileFormat ImageFormat;
            public VideoFileType VideoFileTypeToUse;
            public float VideoFileFrameRate;
            public bool CaptureFixedNumberOfFrames;
            public bool CaptureFixedLengthOfTime;
            public bool CaptureFramesByFrameInterval;
            public bool CaptureFramesByTimeInterval;
            /// <summary>
            /// Frame interval (frames per saved frame) and time interval in milliseconds for the
            /// two interval modes.
            /// </summary>
            public int FramesToSkip;
            public int TimeToSkip;

            public bool WaitForManualStop;
            /// <summary>
            /// WaitForManualStop is set when the mode's limit is zero. TotalImagesToGrab is the raw
            /// frame total for the count modes, and it is compared with ImagesGrabbed to end
            /// unbuffered video recording.
            /// </summary>
            public int TotalImagesToGrab;


            public QueueSet<ManagedImage> Images;

            //options
            public bool PpmPgmSaveAsBinaryFile;

            public bool JpegSaveProgressive;
            public int JpegQuality;

            public int Jpeg2000Quality;

            public TiffOption TiffCompressionMethod;

            public bool PngSaveInterleaved;
            public uint PngCompressionLevel;

            public int H264Bitrate;

            public int MjpgQuality;

            /// <summary>
            /// Passed to ManagedSpinVideo.SetMaximumFileSize before the video file is opened.
            /// </summary>
            public uint VideoFileSplitSize;
        }

        /// <summary>
        /// _imagesSkipped counts frames dropped since the last accepted one in buffered
        /// frame-interval mode. With _framesToSkip = 3 and the counter starting at 0, frames 1 to 3
        /// are dropped and frame 4 is accepted and resets it, so frames 4, 8, 12 and so on are
        /// kept.
        /// </summary>
        private uint _imagesSkipped = 0;
        private int _framesToSkip = 0;
        private int _timeToSkip = 0;
        private int _totalFramesToGrab = 0;


        /// <summary>
        /// _bufferIncomingImages chooses between queueing accepted frames and keeping only the
        /// newest one. _userCancelled is set by Stop or by the low-memory check. _flushingBuffer
        /// marks that Stop came while buffered frames were still waiting to be saved.
        /// </summary>
        private bool _bufferIncomingImages = true;
        private bool _userCancelled = false;
        private bool _flushingBuffer = false;

        /// <summary>
        /// The first frame of each recording stores its size and pixel format. The start button
        /// re-arms this flag.
        /// </summary>
        private bool _grabbingFirstImage = true;
        private UInt32 _previousImageWidth = 0;
        private UInt32 _previousImageHeight = 0;

        /// <summary>
        /// Sets the control as its own DataContext so the XAML binds to the counter properties,
        /// fills the format combos, builds the save dialog, event and worker, and points the file
        /// box at the user's Videos folder.
        /// </summary>
        public RecorderControl()
        {
            InitializeComponent();

            this.DataContext = this;
            PopulateComboBoxes();


            _image = new ManagedImage();
            _images = new QueueSet<ManagedImage>();

            _saveImageDialog = new Microsoft.Win32.SaveFileDialog();
            // The filter string has no format placeholders, so String.Format returns it unchanged.
            // Only the dialog's FileName is used afterwards, not the filter index.
            _saveImageDialog.Filter = String.Format("Bitmap files (*.bmp)|*.bmp|" +
                                                    "Portable Pixelmap (*.ppm)|*.ppm|" +
                                                    "Portable Greymap (*.pgm)|*.pgm|" +
                                                    "JPEG files (*.jpg , *.jpeg)|*.jpg,*.jpeg|" +
                                                    "Tagged Image File Format (*.tiff)|*.tiff|" +
                                                    "Portable Network Graphics (*.png)|*.png|" +
                                                    "Raw format (*.raw)|*.raw|" +
                                                    "All files (*.*)|*.*");
            _saveImageDialog.OverwritePrompt = false;

            // Created unsignalled; the start button also resets it before each run.
            _imageReadyEvent = new AutoResetEvent(false);

            // Progress and completion handlers run on the thread that created the worker, here the
            // UI thread, so they may touch controls; DoWork runs on a pool thread and must not.
            _worker = new BackgroundWorker();
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            _worker.ProgressChanged += _worker_ProgressChanged;
            _worker.DoWork += _worker_DoWork;
            _worker.RunWorkerCompleted += _worker_RunWorkerCompleted;

            // get Videos folder
            String videosPath = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);

            // The trailing backslash makes Path.GetDirectoryName return the Videos folder and the
            // file name come out empty, which the start button then replaces with "temp".
            txt_fileName.Text = videosPath + @"\";

            txt_status.Text = "Ready";
        }


        /// <summary>
        /// Raises the event on the calling thread. The worker sets several of these properties, so
        /// listeners can be called off the UI thread.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Called for each incoming camera frame. It ignores frames until the worker loop is live,
        /// stops a video recording if the frame size or format changes, counts the frame toward
        /// ImagesGrabbed, then either overwrites the latest-frame slot or decides by mode whether
        /// to deep-copy the frame into the buffer. Finally it signals the worker.
        /// </summary>
        public void AppendImage(IManagedImage image)
        {
            // Frames that arrive before the worker sets both flags, or after the loop ends, are
            // dropped without signalling the event.
            if (_recordingInProgress == false || _keepAlive == false)
            {
                return;
            }

            // remember the dimensions and pixel format of the first image
            if (_grabbingFirstImage == true)
            {
                // The first frame sets the reference size and format for the rest of this
                // recording.
                _previousImageHeight = image.Height;
                _previousImageWidth = image.Width;
                _previousImagePixelFormat = image.PixelFormat;

                _grabbingFirstImage = false;
            }

            // check for mismatch in image dimensions:
            if (_previousImageHeight != 0 && _previousImageWidth != 0 && _previousImagePixelFormat != InvalidPixelFormat)
            {
                // The check runs only once a nonzero reference exists that is not the sentinel
                // format. Image-file recordings tolerate changes because every frame goes to its
                // own file.
                if ((_previousImageHeight != image.Height || _previousImageWidth != image.Width || _previousImagePixelFormat != image.PixelFormat) && _saveFramesToImageFiles == false)
                {
                    if (_previousImageHeight != image.Height || _previousImageWidth != image.Width)
                    {
                        // MessageBox.Show blocks the calling thread until it is dismissed.
                        // Clearing _keepAlive ends the worker loop at its next check and makes the
                        // early return above drop later frames.
                        MessageBox.Show("Image size change detected. Stopping video recording!", "Image Size Changed", MessageBoxButton.OK, MessageBoxImage.Stop);
                        _keepAlive = false;
                    }

                    if (_previousImagePixelFormat != image.PixelFormat)
                    {
                        MessageBox.Show("Image pixel format change detected. Stopping video recording!", "Image Pixel Format Changed", MessageBoxButton.OK, MessageBoxImage.Stop);
                        _keepAlive = false;
                    }

                }
            }

            // With a limit of 10, the count keeps rising while it is 10 or less, so it can reach
            // 11. In fixed-count mode the test is on ImageSaved instead, so the count keeps
            // growing until the worker has saved past the limit.
            if (_captureNFramesFromNFrames == true && _userCancelled == false)
            {
                if (ImagesGrabbed <= _totalFramesToGrab || _waitForManualStop == true)
                {
                    ImagesGrabbed += 1;
                }          
            }
            else if (_captureFixedNumberOfFrames == true && _userCancelled == false)
            {
                if (ImageSaved <= _totalFramesToGrab || _waitForManualStop == true)
                {
                    ImagesGrabbed += 1;
                }
                
            }
            else if ((_captureFixedLengthOfTime == true || _captureNFramesFromNPeriod == true) && _userCancelled == false)
            {
                // Time modes count frames until TimeElapsed passes _totalTimeToRun. TimeElapsed is
                // refreshed only by the worker loop, so this test uses the worker's last value.
                if (TimeElapsed <= _totalTimeToRun || _waitForManualStop == true)
                {
                    ImagesGrabbed += 1;
                }
         
               
            }

            // Streaming mode keeps only the newest frame. The worker copies whatever is in the
            // slot when it wakes, so frames arriving between two copies are overwritten and never
            // saved.
            if(_bufferIncomingImages == false)
            {
                lock (_image) { _image.DeepCopy(image); }
            }
            else
            {
                bool addImage = false;
                // if we want to capture a fixed length of time, image count won't matter, only
                // how long we record for. Also if the user has not cancelled yet.
                // and if wait for manual stop is on.
                // Also in case image capture by frame interval is turned on.
                if (_captureFixedNumberOfFrames == true || _captureNFramesFromNFrames == true)
                {
                    // Fixed-count mode queues a frame while fewer than _totalFramesToSave have
                    // been queued. With a limit of 10, frames are queued while ImagesQueued is 0
                    // to 9, giving exactly 10.
                    if (_captureNFramesFromNFrames == false && (ImagesQueued < _totalFramesToSave || _waitForManualStop == true))
                    {
                        addImage = true;
                    }

                    // Frame-interval mode with a limit accepts one frame after each run of
                    // _framesToSkip dropped frames. The test allows equality, so acceptance goes
                    // on until the queued count passes the limit or the saved-count test below
                    // stops it.
                    if (_captureNFramesFromNFrames == true && _waitForManualStop == false)
                    {
                        if (ImagesQueued <= _totalFramesToSave)
                        {
                            // not finished saving the n frames yet. we can still add frame
                            if (_imagesSkipped >= _framesToSkip)
                            {
                                // have skipped the required number of images, the next one can be added
                                _imagesSkipped = 0;
                                addImage = true;
                            }
                            else
                            {
                                _imagesSkipped++;
                                addImage = false;
                            }
                        }
                        else
                        {
                            // we have reached the required number of frames or greater(should only equal)
                            addImage = false;
                        }
                    }
                    else if (_captureNFramesFromNFrames == true && _waitForManualStop == true)
                    {
                        // Manual-stop frame-interval mode applies the same skip pattern with no
                        // upper limit.
                        if (_imagesSkipped >= _framesToSkip)
                        {
                            // have skipped the required number of images, the next one can be added
                            _imagesSkipped = 0;
                            addImage = true;
                        }
                        else
                        {
                            _imagesSkipped++;
                            addImage = false;
                        }
                    }

                    // Once the worker has saved the target number, nothing more is queued,
                    // whatever the branches above decided. ImageSaved is updated by the worker, so
                    // it can trail the queue by the frames still waiting.
                    if(ImageSaved >= _totalFramesToSave && _waitForManualStop == false)
                    {
                        addImage = false;

                    }
                }
                else if (_captureFixedLengthOfTime == true || _captureNFramesFromNPeriod == true)
                {
                    // Fixed-length mode queues every frame until TimeElapsed reaches
                    // _totalTimeToRun, or forever in manual-stop mode.
                    if(_captureNFramesFromNPeriod == false && ( TimeElapsed < _totalTimeToRun || _waitForManualStop == true))
                    {
                        addImage = true;
                    }
                    if (_captureNFramesFromNPeriod == true && _waitForManualStop == false)
                    {
                        // Time-interval mode accepts a frame only when more than _timeToSkip ms
                        // have passed since the last accepted one; the first interval is measured
                        // from the start click. With a 500 ms interval and frames 100 ms apart, a
                        // frame at exactly 500 ms is refused because the test is strictly greater,
                        // and the next one at about 600 ms is taken.
                        if (ImagesQueued <= _totalFramesToSave)
                        {
                            // not finished saving the n frames yet. we can still add frame
                            if ((DateTime.Now - _skippedTime).TotalMilliseconds > _timeToSkip)
                            {
                                // have skipped the required time, the next image can be added
                                _skippedTime = DateTime.Now;
                                addImage = true;
                            }
                            else
                            {
                                addImage = false;
                            }
                        }
                        else
                        {
                            // we have reached the required number of frames or greater(should only equal)
                            addImage = false;
                        }
                    }
                    else if (_captureNFramesFromNPeriod == true && _waitForManualStop == true)
                    {
                        if ((DateTime.Now - _skippedTime).TotalMilliseconds > _timeToSkip)
                        {
                            // have skipped the required time, the next can be added
                            _skippedTime = DateTime.Now;
                            addImage = true;
                        }
                        else
                        {
                            addImage = false;
                        }
                    }
                   
                }
                
                // After Stop or a low-memory stop, nothing more is queued, but frames already in
                // the buffer are still written by the worker's flush.
                if(_userCancelled == true)
                {
                    addImage = false;
                }
                
                try
                {
                    if (addImage == true)
                    {
                        // Uses the same Monitor on this control as the worker's dequeue. If the
                        // lock is not free within 100 ms the frame is dropped instead of blocking
                        // the caller.
                        if (Monitor.TryEnter(this, 100))
                        {
                            try
                            {
                                ManagedImage tmpImage = new ManagedImage();
                                // The deep copy gives the queued frame its own data, separate from
                                // the caller's image; the worker disposes it after saving.
                                tmpImage.DeepCopy(image);


                                _images.Enqueue(tmpImage);
                                ImagesQueued = ImagesQueued + 1;
                                QueueCount = _images.Count;
                                // Stops once available physical memory drops below 20% of the
                                // total, matching a 0.8 maximum usage. For example, with 16 GB
                                // total, recording stops below 3.2 GB available.
                                if (_bufferIncomingImages == true && ShouldRecordingStopBasedOnMemoryConsumption(0.8))
                                {
                                    _userCancelled = true;
                                    MessageBox.Show("Available system memory is low. Stopping recording!", "Low Memory", MessageBoxButton.OK, MessageBoxImage.Stop);
                                }
                                    
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                Monitor.Exit(this);
                            }
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    log.Error("Problem appending new image.", ex);
                }
            }


            // Signalled for every frame that got past the early return, accepted or not, so a
            // waiting worker wakes and rechecks stop requests and time limits even while frames
            // are being skipped.
            _imageReadyEvent.Set();
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns. It re-enables Start, disposes any frames
        /// still in the buffer (for example after an aborted flush or a met limit), and drops the
        /// queue, which the next start recreates.
        /// </summary>
        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            RecordingInProgress = false;
            btn_start.IsEnabled = true;
            if(_userCancelled == true)
            {
                txt_status.Text = "Recording has been stopped.";
            }
            else
            {
                txt_status.Text = "Done.";
            }

            foreach (ManagedImage img in _images)
            {
                if (img != null)
                {
                    img.Dispose();
                }
            }

            // Clear list of images
            _images.Clear();
            _images = null;

            // Restores the Stop button text that ProgressChanged may have changed to the abort
            // wording during a flush.
            btn_stop.Content = "Stop Recording";
            btn_stop.ToolTip = "Stop Recording";
        }

        /// <summary>
        /// Each report carries only a status string in UserState; every call in this file passes 0
        /// as the percentage. While buffered frames are still being flushed after Stop, the Stop
        /// button is relabelled because a second click aborts the flush.
        /// </summary>
        void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            String message = (String)(e.UserState);
            txt_status.Text = message;
            QueueCount = _images.Count;
            if (_userCancelled == true && _flushingBuffer == true)
            {
                btn_stop.Content = "Abort Saving";
                btn_stop.ToolTip = "Stop saving remaining images in buffer.";
            }
        }

        /// <summary>
        /// Worker body. It builds the format option object from the extension string, then runs
        /// either the image-file loop or the video loop until _keepAlive clears. Each pass waits
        /// for a frame when the buffer count is zero, handles a pending stop, gets a frame
        /// (dequeued when buffering, or copied from the latest slot with interval skipping), saves
        /// it, and checks the mode's exit condition. The attribute lets the catch blocks receive
        /// corrupted-state exceptions raised from native code.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Get a instance of the background worker from the sender parameter
            BackgroundWorker worker = sender as BackgroundWorker;
            // Get the arguments to pass into the background thread
            RecorderThreadStartHelper helper =
                (RecorderThreadStartHelper)(e.Argument);

            worker.ReportProgress(0, "Starting Recording Loop...");

            // The copy branches copy into lastImage through pImage, which a skipped frame sets to
            // null. A frame taken from the queue replaces it, and that frame is later disposed.
            ManagedImage lastImage = new ManagedImage();
            ManagedImage pImage = new ManagedImage();

            PgmOption pgmOption = null;
            PpmOption ppmOption = null;
            JpegOption jpegOption = null;
            Jpg2Option jpeg2000Option = null;
            TiffOption tiffOption = null;
            PngOption pngOption = null;

            // Frame-interval counter for streaming mode; buffered mode relies on the skipping
            // already done in AppendImage.
            uint skippedImages = 0;

            // Starts when DoWork begins, so in streaming time-interval mode the first frame is
            // saved only after the first interval has passed.
            DateTime lastTakenDateTime = DateTime.Now;

            // set up option based on selection.
            if (helper.FileExtension.ToLower().Contains("pgm"))
            {
                // Options are chosen by substring of the lowercased format name, so order matters:
                // the jpeg test excludes names containing "2000" so JPEG2000 reaches its own
                // branch. Formats with no branch leave every option null and use the plain save
                // with an extension further down.
                pgmOption = new PgmOption();
                pgmOption.binaryFile = helper.PpmPgmSaveAsBinaryFile;
            }
            else if (helper.FileExtension.ToLower().Contains("ppm"))
            {
                ppmOption = new PpmOption();
                ppmOption.binaryFile = helper.PpmPgmSaveAsBinaryFile;
            }
            else if (helper.FileExtension.ToLower().Contains("jpeg") && !helper.FileExtension.ToLower().Contains("2000"))
            {
                jpegOption = new JpegOption();
                jpegOption.progressive = helper.JpegSaveProgressive;
                jpegOption.quality = (uint)helper.JpegQuality;
            }
            else if (helper.FileExtension.ToLower().Contains("jpeg2000"))
            {
                jpeg2000Option = new Jpg2Option();
                jpeg2000Option.quality = (uint)helper.Jpeg2000Quality;
            }
            else if (helper.FileExtension.ToLower().Contains("tiff"))
            {
                tiffOption = new TiffOption();
                // Only the compression value is copied into a new option object.
                tiffOption.compression = helper.TiffCompressionMethod.compression;
            }
            else if (helper.FileExtension.ToLower().Contains("png"))
            {
                pngOption = new PngOption();
                pngOption.compressionLevel = helper.PngCompressionLevel;
                pngOption.interlaced = helper.PngSaveInterleaved;
            }

            // Acquisition type - individual images
            if (helper.SaveAsImageFiles == true)
            {
                // Both flags are set on the worker thread just before the loop, and AppendImage
                // starts accepting frames only from this point.
                _keepAlive = true;
                RecordingInProgress = true;
                while (_keepAlive)
                {
                    worker.ReportProgress(0, "Recording in Progress...");

                    // Blocks only when the buffer count reads zero. In streaming mode QueueCount
                    // stays 0, so every pass waits for the next frame signal.
                    if (QueueCount == 0)
                    {
                        _imageReadyEvent.WaitOne();
                    }

                    // Stop handling. Streaming mode ends right away; buffered mode keeps looping
                    // to save the remaining queue and ends on the first pass that finds it empty.
                    // In both cases the current pass still finishes its save and checks.
                    if (_userCancelled == true)
                    {
                        if (helper.BufferImages == false)
                        {
                            _keepAlive = false;
                        }
                        else
                        {
                            // if user chose buffer option. must first flush buffer before exiting.
                            if (QueueCount > 0)
                            {
                                // stop recording and dump the rest
                                _flushingBuffer = true;
                                worker.ReportProgress(0, "Flushing buffer to disk...");
                            }
                            else
                            {
                                // when the queue is emptied, we can let the recording stop.
                                _flushingBuffer = false;
                                _keepAlive = false;
                            }
                        }
                    }

                    // The name is base name, timestamp and running saved count, so two saves
                    // within the same timestamp still get different names.
                    var timeStr = String.Format("{0:MMddyyyyHHHmmss}", DateTime.Now);
                    var newFileName = String.Format("{0}-{1}-{2}", helper.FileName, timeStr, ImageSaved);
                    String pFileName = Path.Combine(helper.DirectoryPath, newFileName);

                    try
                    {
                        if (helper.BufferImages == true)
                        {
                            // Cleared before the lock attempt, so a missed lock or a failed
                            // dequeue leaves nothing to save on this pass.
                            pImage = null;
                            if (Monitor.TryEnter(this, 100))
                            {
                                try
                                {
                                    worker.ReportProgress(0, "Dequeuing oldest image from buffer...");
                                    pImage = helper.Images.Dequeue();
                                    DequeuedImages = DequeuedImages + 1;
                                }
                                catch (Exception)
                                {
                                }
                                finally
                                {
                                    Monitor.Exit(this);
                                }
                            }
                        }
                        else
                        {
                            // Streaming mode reuses one preallocated image and copies the latest
                            // frame into it under the same lock AppendImage uses.
                            pImage = lastImage;
                            if (helper.CaptureFramesByFrameInterval == true)
                            {
                                // With FramesToSkip 3, passes 1 to 3 raise the counter and save
                                // nothing, and pass 4 saves and resets it, so one pass in four is
                                // saved. Since passes follow frame signals, this roughly tracks
                                // incoming frames.
                                if (skippedImages < helper.FramesToSkip)
                                {
                                    skippedImages++;
                                    pImage = null;
                                }
                                else
                                {
                                    skippedImages = 0;
                                    lock (_image) { pImage.DeepCopy(_image); }
                                }
                               
                            }
                            else if (helper.CaptureFramesByTimeInterval == true)
                            {
                                TimeSpan timeSinceLastPic = (DateTime.Now) - (lastTakenDateTime);
                                // Saves only when more than _timeToSkip ms have passed since the
                                // last save; otherwise the pass is skipped.
                                if (timeSinceLastPic.TotalMilliseconds <= _timeToSkip)
                                {
                                    pImage = null;
                                }
                                else
                                {
                                    lastTakenDateTime = DateTime.Now;
                                    lock (_image) { pImage.DeepCopy(_image); }
                                }
                            }
                            else
                            {
                                lock (_image) { pImage.DeepCopy(_image); }
                            }
                            
                        }

                        

                        // pImage is null for skipped passes and failed dequeues; those passes
                        // write nothing and do not raise ImageSaved.
                        if (pImage != null)
                        {
                            if (helper.FileExtension.ToLower().Contains("pgm"))
                            {
                                pImage.Save(pFileName, pgmOption);
                            }else if (helper.FileExtension.ToLower().Contains("ppm"))
                            {
                                pImage.Save(pFileName, ppmOption);
                            }
                            else if (helper.FileExtension.ToLower().Contains("jpeg") && !helper.FileExtension.ToLower().Contains("2000"))
                            {
                                pImage.Save(pFileName, jpegOption);
                            }
                            else if (helper.FileExtension.ToLower().Contains("2000"))
                            {
                                pImage.Save(pFileName, jpeg2000Option);
                            }
                            else if (helper.FileExtension.ToLower().Contains("tiff"))
                            {
                                pImage.Save(pFileName, tiffOption);
                            }
                            else if (helper.FileExtension.ToLower().Contains("png"))
                            {
                                pImage.Save(pFileName, pngOption);
                            }
                            else //this will default to bitmap format if no options are selected.
                            {
                                // Only this fallback adds helper.FileExtension to the name; the
                                // option-based saves above pass the name without it.
                                pImage.Save(pFileName + "." + helper.FileExtension);
                            }

                            worker.ReportProgress(0, "Saving Image...");

                            // Buffered frames were created by AppendImage and are disposed once
                            // written. In streaming mode pImage is the reused lastImage and is
                            // kept for the next pass.
                            if (helper.BufferImages == true)
                            {
                                worker.ReportProgress(0, "Disposing Buffered Image...");
                                pImage.Dispose();
                            }

                            // Raised only after Save returns. A thrown save is logged by the catch
                            // below and the loop continues with the next frame.
                            ImageSaved = ImageSaved + 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error($"Problem saving image {ImageSaved}.", ex);
                    }


                    // determine exit condition
                    if ((helper.CaptureFramesByFrameInterval == true || helper.CaptureFixedNumberOfFrames == true) && helper.ImageToCapture > 0)
                    {
                        // Count-based exit for image files: stop once ImageSaved reaches
                        // ImageToCapture, unless in manual-stop mode. A zero ImageToCapture skips
                        // this block entirely.
                        worker.ReportProgress(0, "Checking number of images grabbed...");
                        if (_imageSaved >= helper.ImageToCapture && _waitForManualStop == false)
                        {
                            _keepAlive = false;
                            break;
                        }
                    }

                    if ((helper.CaptureFramesByTimeInterval == true || helper.CaptureFixedLengthOfTime == true) && helper.TimeToCapture > 0)
                    {
                        var timeSpan = DateTime.Now - _startTime;
                        // TimeElapsed is refreshed only here, so AppendImage's time checks use the
                        // value from the latest worker pass.
                        TimeElapsed = (uint)(timeSpan.TotalMilliseconds);

                        worker.ReportProgress(0, "Checking time elapsed...");
                        if (helper.CaptureFixedLengthOfTime == true)
                        {
                            // if we have been recording longer than the time to capture,
                            // and there are no more images in the queue (just to be safe)
                            if (timeSpan.TotalMilliseconds > helper.TimeToCapture && QueueCount == 0)
                            {
                                // QueueCount is a snapshot updated by enqueues and progress
                                // reports, so the exit waits for a pass on which that snapshot
                                // reads zero after the time limit has passed.
                                _keepAlive = false;
                                break;
                            }
                        }
                        else if (helper.CaptureFramesByTimeInterval == true)
                        {
                            // Time-interval exit. Buffered mode stops on the saved count, where
                            // _totalFramesToSave is the total time divided by the interval (10000
                            // / 500 = 20 frames); streaming mode stops on elapsed time.
                            if (helper.BufferImages == true)
                            {
                                if (_imageSaved >= _totalFramesToSave)
                                {
                                    _keepAlive = false;
                                    break;
                                }
                            }
                            else
                            {
                                if((DateTime.Now - _startTime).TotalMilliseconds > helper.TimeToCapture)
                                {
                                    _keepAlive = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            else // video acquisition start here
            {
                // One video object per recording. The file is opened only once the first frame is
                // in hand, so its width and height can be taken from that frame.
                ManagedSpinVideo SpinnakerVideo = new ManagedSpinVideo();
                // Add timestamp to file name
                var timeStr = String.Format("{0:MMddyyyyHHHmmss}", DateTime.Now);
                // Video names get a timestamp but no count, because the whole recording goes under
                // one base name.
                var newFileName = String.Format("{0}-{1}", helper.FileName, timeStr);
                String pFileName = Path.Combine(helper.DirectoryPath, newFileName);
                var fileOpened = false;


                // The split size is set before Open so it applies from the first frame.
                SpinnakerVideo.SetMaximumFileSize(helper.VideoFileSplitSize);
                // start video acquisition
                _keepAlive = true;
                RecordingInProgress = true;
                while (_keepAlive)
                {
                    

                    if (QueueCount == 0)
                    {
                        _imageReadyEvent.WaitOne();
                    }

                    // Same stop handling as the image-file loop: streaming ends at once, buffered
                    // mode flushes the queue first.
                    if (_userCancelled == true)
                    {
                        if (helper.BufferImages == false)
                        {
                            _keepAlive = false;
                        }
                        else
                        {
                            // if user chose buffer option. must first flush buffer before exiting.
                            if(QueueCount > 0)
                            {
                                // stop recording and dump the rest
                                _flushingBuffer = true;
                                worker.ReportProgress(0, "Flushing buffer to disk...");
                            }
                            else
                            {
                                // when the queue is emptied, we can let the recording stop.
                                _flushingBuffer = false;
                                _keepAlive = false;
                            }
                        }
                    }

                    // Same frame sources as the image-file loop. Here the progress report follows
                    // the dequeue in the finally block, so it is sent whenever the lock was taken,
                    // even if no frame came out.
                    if (helper.BufferImages == true)
                    {
                        pImage = null;
                        if (Monitor.TryEnter(this, 100))
                        {
                            try
                            {
                                pImage = helper.Images.Dequeue();
                                DequeuedImages = DequeuedImages + 1;
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                Monitor.Exit(this);
                                worker.ReportProgress(0, "Dequeuing oldest image from buffer...");
                            }
                        }
                    }
                    else
                    {
                        pImage = lastImage;
                        if (helper.CaptureFramesByFrameInterval == true)
                        {
                            if (skippedImages < helper.FramesToSkip)
                            {
                                skippedImages++;
                                pImage = null;
                            }
                            else
                            {
                                skippedImages = 0;
                                lock (_image) { pImage.DeepCopy(_image); }
                            }

                        }
                        else if (helper.CaptureFramesByTimeInterval == true)
                        {
                            TimeSpan timeSinceLastPic = (DateTime.Now) - (lastTakenDateTime);
                            if (timeSinceLastPic.TotalMilliseconds <= _timeToSkip)
                            {
                                pImage = null;
                            }
                            else
                            {
                                lastTakenDateTime = DateTime.Now;
                                lock (_image) { pImage.DeepCopy(_image); }
                            }
                        }
                        else
                        {
                            lock (_image) { pImage.DeepCopy(_image); }
                        }

                    }

                    // Open file upon successful transfer of first image.
                    if (fileOpened == false && pImage != null)
                    {
                        // Each codec option uses the frame rate typed by the user, not a measured
                        // rate. Width and height come from the first frame, and AppendImage stops
                        // the recording if later frames differ.
                        switch (helper.VideoFileTypeToUse)
                        {
                            case VideoFileType.Uncompressed:
                                AviOption aviOption = new AviOption();
                                aviOption.frameRate = helper.VideoFileFrameRate;
                                aviOption.height = Convert.ToInt32(pImage.Height);
                                aviOption.width = Convert.ToInt32(pImage.Width);
                                SpinnakerVideo.Open(pFileName, aviOption);
                                break;
                            case VideoFileType.Mjpg:
                                MJPGOption MJPGOption = new MJPGOption();
                                MJPGOption.frameRate = helper.VideoFileFrameRate;
                                MJPGOption.quality = helper.MjpgQuality;
                                MJPGOption.height = Convert.ToInt32(pImage.Height);
                                MJPGOption.width = Convert.ToInt32(pImage.Width);
                                SpinnakerVideo.Open(pFileName, MJPGOption);
                                break;
                            case VideoFileType.H264:
                                H264Option H264Option = new H264Option();
                                H264Option.bitrate = helper.H264Bitrate;
                                H264Option.frameRate = helper.VideoFileFrameRate;
                                H264Option.height = Convert.ToInt32(pImage.Height);
                                H264Option.width = Convert.ToInt32(pImage.Width);
                                SpinnakerVideo.Open(pFileName, H264Option);
                                break;
                        }
                        // Set after the switch whichever case ran, so Open is tried at most once
                        // per recording.
                        fileOpened = true;
                    }

                    try
                    {
                        if (pImage != null)
                        {
                            // Adds the frame to the open video; a failure is logged by the catch
                            // below and the loop continues.
                            SpinnakerVideo.Append(pImage);


                            worker.ReportProgress(0, "Appending Image to AVI...");

                            // now that we have copied image, dispose of the image 
                            if (helper.BufferImages == true)
                            {
                                worker.ReportProgress(0, "Disposing Buffered Image...");
                                pImage.Dispose();
                            }

                            ImageSaved = ImageSaved + 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error($"Problem saving image {ImageSaved}.", ex);
                    }


                    // determine exit condition
                    if ((helper.CaptureFramesByFrameInterval == true || helper.CaptureFixedNumberOfFrames == true) && helper.ImageToCapture > 0)
                    {

                        worker.ReportProgress(0, "Checking number of images grabbed...");
                        // Buffered video ends on the saved count. Streaming video ends on
                        // ImagesGrabbed, which AppendImage raises for each frame received, so with
                        // TotalImagesToGrab 100 it ends after about 100 frames arrive, however
                        // many of them were copied.
                        if (helper.BufferImages == true)
                        {
                            if (_imageSaved >= helper.ImageToCapture)
                            {
                                _keepAlive = false;
                                break;
                            }
                        }
                        else
                        {
                            if (ImagesGrabbed >= helper.TotalImagesToGrab)
                            {
                                _keepAlive = false;
                                break;
                            }
                        }

                        
                    }

                    if ((helper.CaptureFramesByTimeInterval == true || helper.CaptureFixedLengthOfTime == true) && helper.TimeToCapture > 0)
                    {
                        var timeSpan = DateTime.Now - _startTime;
                        // Same time accounting and time-based exits as the image-file loop.
                        TimeElapsed = (uint)(timeSpan.TotalMilliseconds);

                        worker.ReportProgress(0, "Checking time elapsed...");
                        if (helper.CaptureFixedLengthOfTime == true)
                        {
                            // if we have been recording longer than the time to capture,
                            // and there are no more images in the queue (just to be safe)
                            if (timeSpan.TotalMilliseconds > helper.TimeToCapture && QueueCount == 0)
                            {
                                _keepAlive = false;
                                break;
                            }
                        }
                        else if (helper.CaptureFramesByTimeInterval == true)
                        {
                            if (helper.BufferImages == true)
                            {
                                if (_imageSaved >= _totalFramesToSave)
                                {
                                    _keepAlive = false;
                                    break;
                                }
                            }
                            else
                            {
                                if ((DateTime.Now - _startTime).TotalMilliseconds > helper.TimeToCapture)
                                {
                                    _keepAlive = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Closing after the loop finishes the video file once an exit condition, a format
                // change or a stop has ended recording.
                SpinnakerVideo.Close();
            }

            // Releases whatever pImage refers to when the loop ends: the last dequeued frame in
            // buffered mode, or the reused copy target in streaming mode. Exceptions from Dispose
            // are ignored.
            if (pImage != null)
            {
                try
                {
                    pImage.Dispose();
                }
                catch (Exception)
                {
                    
                }
            }
        }

        private void btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            // Display save dialog for user
            _saveImageDialog.ShowDialog();

            // Only a non-empty FileName updates the text box and the format combo; the extension
            // of the chosen file selects the matching image format.
            _filePath = _saveImageDialog.FileName;

            if (!String.IsNullOrEmpty(_filePath))
            {
                txt_fileName.Text = String.Format("{0}", _filePath);

                // Update image format combo box selection to match extension of filename chosen id the user used the browse button
                String extension = Path.GetExtension(_filePath);
                // The extension includes the dot, for example ".png", and the match is by
                // substring, so "png" is found inside it.
                UpdateImageFormatComboBox(extension);
            }
        }

        private void btn_Open_Click(object sender, RoutedEventArgs e)
        {
            // Open the containing folder for the file specified in the filename text box
            if (!String.IsNullOrEmpty(txt_fileName.Text))
            {
                // The directory is wrapped in quotes so a path with spaces reaches Explorer as one
                // argument.
                System.Diagnostics.Process.Start("explorer.exe", "\"" + Path.GetDirectoryName(txt_fileName.Text) + "\"");
            }
        }

        private void btn_Copy_Click(object sender, RoutedEventArgs e)
        {
            // Copy save path to clipboard if present
            if (!String.IsNullOrEmpty(txt_fileName.Text))
            {
                try
                {
                    // Clipboard access can fail; the error message is shown instead of being
                    // thrown.
                    System.Windows.Clipboard.SetText(txt_fileName.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Error copying text to clipboard. {0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// Selects the first combo entry whose lowercased name occurs inside the lowercased
        /// extension; with no match the current selection stays. The first match wins, so entry
        /// order decides between names that are substrings of each other.
        /// </summary>
        private void UpdateImageFormatComboBox(String extension)
        {
            foreach (String item in cbo_imageFormats.Items)
            {
                if (extension.ToLower().Contains(item.ToString().ToLower()))
                {
                    cbo_imageFormats.SelectedItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Checks every setting before anything starts; each invalid field shows a message, gets
        /// focus and returns. Only after every check passes does it copy values into the shared
        /// fields and the helper, reset the event, stamp the start times and launch the worker,
        /// then disable Start until completion re-enables it.
        /// </summary>
        private void btn_start_Click(object sender, RoutedEventArgs e)
        {

            // Get save file path text box value
            _filePath = txt_fileName.Text;

            // Reset Variables
            _recordingInProgress = false;
            // Counters and mode state are reset before any check, so even a rejected start clears
            // the numbers shown from the previous run.
            _keepAlive = false;
            _totalFramesToSave = 0;
            _totalTimeToRun = 0;
            ImageSaved = 0;
            TimeElapsed = 0;

            ImagesQueued = 0;
            ImagesGrabbed = 0;
            QueueCount = 0;
            DequeuedImages = 0;

            // A new queue replaces the one the previous completion set to null; AppendImage and
            // the helper must both refer to this instance.
            _images = new QueueSet<ManagedImage>();
            _userCancelled = false;
            _waitForManualStop = false;

            _imagesSkipped = 0;
            _framesToSkip = 0;
            _timeToSkip = 0;
            _totalFramesToGrab = 0;

            _userCancelled = false;

            _saveFramesToImageFiles = false;

            _grabbingFirstImage = true;

            // check if filename is valid
            if(txt_fileName.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid file name.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            // make sure we have permissions to save file
            if(CheckSaveFilePath(txt_fileName.Text) == false)
            {
                // a message box has already been prompted. just return
                return;
            }

            // Determine what save file format the user has selected:
            String pFileExtension = "";
            String pSaveDirectory = "";

            ImageFileFormat pImageFormat = DefaultImageFileFormat;
            VideoFileType pVideoExtension = VideoFileType.Uncompressed;
            // The selected tab decides between image files and video. The selected combo name
            // serves both as the extension string the worker matches and as an enum name parsed
            // back into a value.
            if (tab_Images.IsSelected == true)
            {
                pFileExtension = (String)cbo_imageFormats.SelectedItem;
                pSaveDirectory = Path.GetDirectoryName(_filePath);
                pImageFormat = (ImageFileFormat)Enum.Parse(typeof(ImageFileFormat), cbo_imageFormats.SelectedItem.ToString());
            }
            else if (tab_Videos.IsSelected == true)
            {
                pFileExtension = (String)cbo_videoFormat.SelectedItem;
                pSaveDirectory = Path.GetDirectoryName(_filePath);
                pVideoExtension = (VideoFileType)Enum.Parse(typeof(VideoFileType), cbo_videoFormat.SelectedItem.ToString());
            }
            else
            {
                //NOthing else is supported, return;
                return;
            }

            float pVideoFrameRate = 0f;
            // try to get framerate
            try
            {
                // Accepts any non-negative number, parsed with the current culture; the rate is
                // used only when writing video files.
                pVideoFrameRate = Convert.ToSingle(txt_frameRate.Text);
                if (pVideoFrameRate < 0)
                {
                    MessageBox.Show("Please enter a valid framerate.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                    txt_frameRate.Focus();
                    txt_frameRate.SelectAll();
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid framerate.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_frameRate.Focus();
                txt_frameRate.SelectAll();
                return;
            }

            uint pVideoFileSplitSize = 0;
            try
            {
                // Convert.ToUInt32 throws for negative or non-numeric text, and the catch reports
                // it.
                pVideoFileSplitSize = Convert.ToUInt32(txt_maxVideoFileSize.Text);
                if (pVideoFileSplitSize < 0)
                {
                    MessageBox.Show("Please enter a Video File Split Size.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                    txt_maxVideoFileSize.Focus();
                    txt_maxVideoFileSize.SelectAll();
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a Video File Split Size.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_maxVideoFileSize.Focus();
                txt_maxVideoFileSize.SelectAll();
                return;
            }

            // Capture settings: total # of frames save
            int pImageSave = 0;
            // Each count or time field is parsed only when its radio button is checked; otherwise
            // it stays 0, which the mode setup below treats as manual stop.
            try
            {
                if(rdo_captureFrames.IsChecked == true)
                    pImageSave = Convert.ToInt32(txt_frameToCapture.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid # of frames to capture.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_frameToCapture.Focus();
                txt_frameToCapture.SelectAll();
                return;
            }
            // second exeption check for value less than zero
            if (pImageSave < 0)
            {
                MessageBox.Show("Please enter valid # of frames to capture.", "Frames to capture can not be less than 0", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_frameToCapture.Focus();
                txt_frameToCapture.SelectAll();
                return;
            }


            // Capture settings: total time to save
            int pTimeSave = 0;
            try
            {
                if (rdo_captureTime.IsChecked == true)
                    pTimeSave = Convert.ToInt32(txt_timeToCapture.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter valid time to capture.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_timeToCapture.Focus();
                txt_timeToCapture.SelectAll();
                return;
            }
            // second exeption check for value less than zero
            if (pTimeSave < 0)
            {
                MessageBox.Show("Please enter valid time to capture.", "Time to capture can not be less than 0", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_timeToCapture.Focus();
                txt_timeToCapture.SelectAll();
                return;
            }

            // Capture settings: total # of frames save during interval
            int pImagesGrabbedDuringSave = 0;
            int pImagesToSkip = 0;
            try
            {
                if (rdo_captureFramesByFrameInterval.IsChecked == true )
                    pImagesGrabbedDuringSave = Convert.ToInt32(txt_totalFramesToGrabDuringIntervalCapture.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid # of frames to capture.", "Frames to capture must be an integer", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_totalFramesToGrabDuringIntervalCapture.Focus();
                txt_totalFramesToGrabDuringIntervalCapture.SelectAll();
                return;
            }
            // second exeption check for value less than zero
            if (pImagesGrabbedDuringSave < 0)
            {
                MessageBox.Show("Please enter valid # of frames to capture.", "Frames to capture can not be less than 0", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_totalFramesToGrabDuringIntervalCapture.Focus();
                txt_totalFramesToGrabDuringIntervalCapture.SelectAll();
                return;
            }
            // third exception check for skip value
            
            try
            {
                if (rdo_captureFramesByFrameInterval.IsChecked == true)
                    pImagesToSkip = Convert.ToInt32(txt_frameToSkipDuringIntervalCapture.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a valid # of frames to capture.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_frameToSkipDuringIntervalCapture.Focus();
                txt_frameToSkipDuringIntervalCapture.SelectAll();
                return;
            }
            // fourth exception check for skip value less than or equal to zero
            if (rdo_captureFramesByFrameInterval.IsChecked == true && pImagesToSkip <= 0)
            {
                // A frame interval must be at least 1; it is also the divisor for
                // _totalFramesToSave below.
                MessageBox.Show("Please enter a valid # of frames interval.", "Frame interval can not be zero", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_frameToSkipDuringIntervalCapture.Focus();
                txt_frameToSkipDuringIntervalCapture.SelectAll();
                return;
            }
            // fifth exception for skip value more than the total images grabbed.
            if(pImagesToSkip > pImagesGrabbedDuringSave && pImagesGrabbedDuringSave != 0)
            {
                // An interval larger than the total would give zero frames by integer division. A
                // total of 0 means manual stop and skips this check.
                MessageBox.Show("Frame interval can not be more than total frames to capture.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_frameToSkipDuringIntervalCapture.Focus();
                txt_frameToSkipDuringIntervalCapture.SelectAll();
                return;
            }


            // Capture settings: total time to save during interval
            int pTimeDuringSave = 0;
            int pTimeToSkip = 0;
            try
            {
                if (rdo_captureFramesByTimeInterval.IsChecked == true)
                    pTimeDuringSave = Convert.ToInt32(txt_totalTimeIntervalToSaveFrame.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter valid time to capture.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_totalTimeIntervalToSaveFrame.Focus();
                txt_totalTimeIntervalToSaveFrame.SelectAll();
                return;
            }
            // second exeption check for value less than zero
            if (pTimeDuringSave < 0)
            {
                MessageBox.Show("Please enter valid time to capture.", "Time to capture can not be less than 0", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_totalTimeIntervalToSaveFrame.Focus();
                txt_totalTimeIntervalToSaveFrame.SelectAll();
                return;
            }
            try
            {
                if (rdo_captureFramesByTimeInterval.IsChecked == true)
                    pTimeToSkip = Convert.ToInt32(txt_timeIntervalToSaveAFrame.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter valid time interval to capture.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_timeIntervalToSaveAFrame.Focus();
                txt_timeIntervalToSaveAFrame.SelectAll();
                return;
            }
            // second exeption check for value less than zero
            if (rdo_captureFramesByTimeInterval.IsChecked == true && pTimeToSkip <= 0)
            {
                // The time interval must be at least 1 ms; it is the divisor for the frame count
                // in time-interval mode.
                MessageBox.Show("Please enter valid time interval.", "Time interval can not be zero", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_timeIntervalToSaveAFrame.Focus();
                txt_timeIntervalToSaveAFrame.SelectAll();
                return;
            }
            // fifth exception for skip value more than the total images grabbed.
            if (pTimeToSkip > pTimeDuringSave && pTimeDuringSave != 0)
            {
                // Same rule as the frame interval: the interval may not exceed a nonzero total
                // time.
                MessageBox.Show("Time interval can not be longer than total time to capture.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                txt_timeIntervalToSaveAFrame.Focus();
                txt_timeIntervalToSaveAFrame.SelectAll();
                return;
            }

            RecorderThreadStartHelper helper = new RecorderThreadStartHelper();

            // check file extension and look at the options.
            if (tab_Images.IsSelected == true)
            {
                // The switch uses combo indices, so it depends on the order in which
                // PopulateComboBoxes adds the filtered ImageFileFormat names.
                switch(cbo_imageFormats.SelectedIndex)
                {
                    case 0: // PGM
                        // PGM needs a mono camera pixel format. This reads the camera's current
                        // setting, so CameraObject must have been set.
                        String camPixelFormat = (String)_cameraObject.PixelFormat.Value;
                        if (camPixelFormat != "Mono8" && camPixelFormat != "Mono16")
                        {
                            String msg = "Current pixel format not supported: " + camPixelFormat + "\nPlease set pixel format to Mono8 or Mono16 before saving as PGM.";
                            MessageBox.Show(msg, "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                            return;
                        }
                        helper.PpmPgmSaveAsBinaryFile = chk_saveBinary.IsChecked.Value;
                        break;
                    case 1: // PPM
                        helper.PpmPgmSaveAsBinaryFile = chk_saveBinary.IsChecked.Value;
                        break;
                    case 2: // no options
                        break;
                    case 3: // JPEG
                        helper.JpegSaveProgressive = (bool)chk_saveProgressive.IsChecked;
                        Int32 tmpQuality = 0;
                        // JPEG quality must parse as 1 to 100. TryParse checks it and Convert then
                        // parses the same text again for the helper.
                        if (!Int32.TryParse(txt_JPEGQuality.Text, out tmpQuality) || tmpQuality < 1 || tmpQuality > 100)
                        {
                            MessageBox.Show("Please enter valid JPEG quality.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                            txt_JPEGQuality.Focus();
                            txt_JPEGQuality.SelectAll();
                            return;
                        }
                        helper.JpegQuality = Convert.ToInt32(txt_JPEGQuality.Text);
                        break;
                    case 4: //JPEG2000
                        Int32 tmpQuality1 = 0;
                        // JPEG2000 quality must parse as 1 to 512.
                        if (!Int32.TryParse(txt_JPEG2000Quality.Text, out tmpQuality1) || tmpQuality1 < 1 || tmpQuality1 > 512)
                        {
                            MessageBox.Show("Please enter valid JPEG2000 compression quality.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                            txt_JPEG2000Quality.Focus();
                            txt_JPEG2000Quality.SelectAll();
                            return;
                        }
                        helper.Jpeg2000Quality = Convert.ToInt32(txt_JPEG2000Quality.Text);
                        break;
                    case 5: //TIFF
                        helper.TiffCompressionMethod = new TiffOption();
                        // The TIFF combo index is cast straight to the compression enum, so the
                        // combo entries must line up with TiffOption.CompressionMethod values.
                        helper.TiffCompressionMethod.compression = (TiffOption.CompressionMethod)(cbo_tiff.SelectedIndex);
                        break;
                    case 6: //PNG
                        helper.PngSaveInterleaved = chk_saveAsInterleaved.IsChecked.Value;
                        // The PNG compression level is the combo's selected index.
                        helper.PngCompressionLevel = (uint)cbo_png.SelectedIndex;
                        break;
                    case 7: //RAW
                        break;
                }
            }
            else if(tab_Videos.IsSelected == true)
            {
                // Index 0 (Uncompressed) has no settings. MJPEG quality must be 1 to 100, and the
                // H264 bitrate any non-negative int.
                switch(cbo_videoFormat.SelectedIndex)
                {
                    //uncompressed has no options
                    
                    case 1: // MJPEG
                        Int32 tmpManagedQuality = 0;
                        if(!Int32.TryParse(txt_MJPEGQuality.Text, out tmpManagedQuality) || tmpManagedQuality < 1 || tmpManagedQuality > 100)
                        {
                            MessageBox.Show("Please enter valid MJPEG compression quality.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                            txt_MJPEGQuality.Focus();
                            txt_MJPEGQuality.SelectAll();
                            return;
                        }
                        helper.MjpgQuality = Convert.ToInt32(txt_MJPEGQuality.Text);
                        break;
                    case 2: // H264
                        Int32 tmpBitrate = 0;
                        if (!Int32.TryParse(txt_h264Bitrate.Text, out tmpBitrate) || tmpBitrate < 0)
                        {
                            MessageBox.Show("Please enter valid H264 Bitrate.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                            txt_h264Bitrate.Focus();
                            txt_h264Bitrate.SelectAll();
                            return;
                        }
                        helper.H264Bitrate = Convert.ToInt32(txt_h264Bitrate.Text);
                        break;
                }
            }

            // Stash user-selected values in thread helper class   
            _totalTimeToRun = pTimeSave;
            // These values are defaults; each mode branch below overwrites what it needs.
            _totalFramesToSave = pImageSave;

            _framesToSkip = pImagesToSkip;
            _timeToSkip = pTimeToSkip;

            helper.ImageToCapture = pImageSave;
            helper.TimeToCapture = pTimeSave;
            helper.FileExtension = pFileExtension;
            helper.VideoFileTypeToUse = pVideoExtension;
            helper.VideoFileFrameRate = pVideoFrameRate;
            helper.ImageFormat = pImageFormat;
            helper.BufferImages = rdo_buffer.IsChecked.Value;
            helper.DirectoryPath = pSaveDirectory;
            helper.FileName = Path.GetFileNameWithoutExtension(_filePath);
            helper.VideoFileSplitSize = pVideoFileSplitSize;
            // An empty base name, such as the default path ending in a backslash, becomes "temp",
            // and the text box is updated to show the name actually used.
            if (String.IsNullOrEmpty(helper.FileName))
            {
                helper.FileName = "temp";
                txt_fileName.Text = Path.Combine(helper.DirectoryPath, helper.FileName);
            }
            helper.SaveAsImageFiles = tab_Images.IsSelected;
            _saveFramesToImageFiles = tab_Images.IsSelected;
            helper.Images = _images;
            // Must match helper.BufferImages: AppendImage queues frames only when buffering, and
            // the worker dequeues only when buffering.
            _bufferIncomingImages = rdo_buffer.IsChecked.Value;


            if (rdo_captureFrames.IsChecked == true)
            {
                // Fixed-count mode: the helper flags and the field flags are set as mirrored
                // pairs, and a count of 0 means manual stop.
                helper.CaptureFixedNumberOfFrames = true;
                helper.CaptureFixedLengthOfTime = false;
                helper.CaptureFramesByFrameInterval = false;
                helper.CaptureFramesByTimeInterval = false;

                _captureFixedNumberOfFrames = true;
                _captureFixedLengthOfTime = false;
                _captureNFramesFromNFrames = false;
                _captureNFramesFromNPeriod = false;

                _totalFramesToSave = pImageSave;
                _totalTimeToRun = pTimeSave;

                helper.ImageToCapture = pImageSave;
                helper.TimeToCapture = pTimeSave;
                helper.TotalImagesToGrab = pImageSave;

                // if no value is entered, then wait for manual stop
                if (pImageSave == 0)
                {
                    helper.WaitForManualStop = true;
                    _waitForManualStop = true;
                }

            }
            else if (rdo_captureTime.IsChecked == true)
            {
                // Fixed-length mode: a time of 0 means manual stop.
                helper.CaptureFixedNumberOfFrames = false;
                helper.CaptureFixedLengthOfTime = true;
                helper.CaptureFramesByFrameInterval = false;
                helper.CaptureFramesByTimeInterval = false;

                _captureFixedNumberOfFrames = false;
                _captureFixedLengthOfTime = true;
                _captureNFramesFromNFrames = false;
                _captureNFramesFromNPeriod = false;

                _totalFramesToSave = pImageSave; // temp save this here.
                _totalTimeToRun = pTimeSave;

                helper.ImageToCapture = pImageSave;
                helper.TimeToCapture = pTimeSave;

                // if no value is entered, then wait for manual stop
                if (pTimeSave == 0)
                {
                    helper.WaitForManualStop = true;
                    _waitForManualStop = true;
                }

            }
            else if(rdo_captureFramesByFrameInterval.IsChecked == true)
            {
                // Frame-interval mode uses the count rules in AppendImage with skipping turned on.
                helper.CaptureFixedNumberOfFrames = false;
                helper.CaptureFixedLengthOfTime = false;
                helper.CaptureFramesByFrameInterval = true;
                helper.CaptureFramesByTimeInterval = false;

                _captureFixedNumberOfFrames = false;
                _captureFixedLengthOfTime = false;
                _captureNFramesFromNFrames = true;
                _captureNFramesFromNPeriod = false;

                // For example, 100 frames with an interval of 5 gives 20 frames to save. A total
                // of 0 gives 0 and turns on manual stop.
                _totalFramesToSave = pImagesGrabbedDuringSave / pImagesToSkip;
                helper.ImageToCapture = _totalFramesToSave;
                helper.FramesToSkip = pImagesToSkip;
                helper.TotalImagesToGrab = pImagesGrabbedDuringSave;

                if (_totalFramesToSave == 0)
                {
                    helper.WaitForManualStop = true;
                    _waitForManualStop = true;
                }

            }
            else if(rdo_captureFramesByTimeInterval.IsChecked == true)
            {
                // Time-interval mode uses the time rules in AppendImage with interval gating.
                helper.CaptureFixedNumberOfFrames = false;
                helper.CaptureFixedLengthOfTime = false;
                helper.CaptureFramesByFrameInterval = false;
                helper.CaptureFramesByTimeInterval = true;

                _captureFixedNumberOfFrames = false;
                _captureFixedLengthOfTime = false;
                _captureNFramesFromNFrames = false;
                _captureNFramesFromNPeriod = true;

                // For example, 10000 ms with a 500 ms interval gives 20 frames, the saved-count
                // limit used in buffered mode. The total time is also the time limit.
                _totalFramesToSave = pTimeDuringSave / pTimeToSkip;
                _totalTimeToRun = pTimeDuringSave;
                helper.TimeToCapture = _totalTimeToRun;
                helper.TimeToSkip = pTimeToSkip;

                if (_totalTimeToRun == 0)
                {
                    helper.WaitForManualStop = true;
                    _waitForManualStop = true;
                }
            }
            else
            {
                MessageBox.Show("An unsupported saving option was specified.");
                return;
            }
            // Copied out for the ImagesGrabbed check in AppendImage. It stays 0 in the time modes,
            // which use _totalTimeToRun instead.
            _totalFramesToGrab = helper.TotalImagesToGrab;

            // Clears a leftover signal, such as one from a Stop click after the last run, so the
            // worker's first wait blocks until a real frame arrives.
            _imageReadyEvent.Reset();

            // Init start time
            _startTime = DateTime.Now;
            // Both clocks start just before the worker launches; the worker's own
            // lastTakenDateTime starts when DoWork begins.
            _skippedTime = DateTime.Now;

            _worker.RunWorkerAsync(helper);
            // Re-enabled in RunWorkerCompleted; RunWorkerAsync throws if it is called while the
            // worker is still busy.
            btn_start.IsEnabled = false;
        }

        /// <summary>
        /// The image combo lists ImageFileFormat names except those containing "fileextension"; the
        /// resulting order sets the indices the start button switches on. Each combo starts with
        /// its first entry selected.
        /// </summary>
        private void PopulateComboBoxes()
        {
            // Populate Image Combo Box
            List<string> imageEncoderList = EnumToList<ImageFileFormat>();

            foreach (String item in imageEncoderList)
            {
                if(item.ToLower().Contains("fileextension"))
                {
                    //do not add these items
                }
                else
                    cbo_imageFormats.Items.Add(item);
            }
            
            if (cbo_imageFormats.Items.Count > 0)
            {
                cbo_imageFormats.SelectedIndex = 0;
            }

            // Populate Video Combo Box
            List<string> videoTypeList = EnumToList<VideoFileType>();
            foreach(String item in videoTypeList)
            {
                cbo_videoFormat.Items.Add(item);
            }
            if(cbo_videoFormat.Items.Count > 0)
            {
                cbo_videoFormat.SelectedIndex = 0;
            }

            // Populate tiff combobox
            List<string> tiffCompressionMethods = EnumToList<System.Windows.Media.Imaging.TiffCompressOption>();
            // The TIFF entries come from WPF's TiffCompressOption enum, while the start button
            // casts the selected index to TiffOption.CompressionMethod.
            foreach (String item in tiffCompressionMethods)
                cbo_tiff.Items.Add(item);

            if (cbo_tiff.Items.Count > 0)
                cbo_tiff.SelectedIndex = 0;
        }

        /// <summary>
        /// Throws for a fraction outside 0 to 1. Otherwise it computes the free memory that matches
        /// the given maximum usage and returns true when less than that is available: with 0.8 and
        /// 8 GB total the threshold is 1.6 GB.
        /// </summary>
        private Boolean ShouldRecordingStopBasedOnMemoryConsumption(double targetMaxPercentage)
        {
            if (targetMaxPercentage > 1 || targetMaxPercentage < 0)
            {
                throw new System.ComponentModel.InvalidEnumArgumentException("Percentage is not valid");
            }
            var computerInfo = new ComputerInfo();
            var availablePhysicalMemory = computerInfo.AvailablePhysicalMemory;
            var totalPhysicalMemory = computerInfo.TotalPhysicalMemory;

            // The product is a double, so the comparison below is done in floating point.
            var targetAvailablePhysicalMemory = totalPhysicalMemory * (1 - targetMaxPercentage);

            var shouldStop = availablePhysicalMemory < targetAvailablePhysicalMemory;
            return shouldStop;
        }

        /// <summary>
        /// Checks that the target directory is writable by creating a randomly named file with
        /// DeleteOnClose, so nothing remains after the using block. Access denial and any other
        /// failure each show their own message and return false.
        /// </summary>
        private Boolean CheckSaveFilePath(String dirPath)
        {
            // user has provided a file path, strip the filename out to check
            var pdirPath = Path.GetDirectoryName(dirPath);

            // check if user has provided anything
            if (String.IsNullOrEmpty(pdirPath)) { pdirPath = Environment.CurrentDirectory; }

            // A path with no directory part falls back to the process's current directory.
            try
            {
                using (File.Create(Path.Combine(pdirPath, Path.GetRandomFileName()), 1,
                    FileOptions.DeleteOnClose)) { }

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("File can not be saved to target directory. Access denied.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
            catch (Exception)
            {
                MessageBox.Show("Invalid save path. Please make sure a valid path has been entered.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
        }



        // This function below is used to create a list<string> from an Enum type.
        public static List<string> EnumToList<T>()
        {
            Type enumType = typeof(T);

            // Can't use type constraints on value types, so have to do check like this
            if (enumType.BaseType != typeof(Enum))
                throw new ArgumentException("T must be of type System.Enum");

            Array enumValArray = Enum.GetValues(enumType);

            List<T> enumValList = new List<T>(enumValArray.Length);

            enumValList.AddRange(enumValArray.Cast<int>().Select(val => (T)Enum.Parse(enumType, val.ToString(CultureInfo.InvariantCulture))));

            return enumValList.ConvertAll(value => value.ToString());
        }

        /// <summary>
        /// The first click asks the worker to stop and wakes it. A second click, offered while a
        /// buffered flush is running, also clears _keepAlive, so the worker leaves its loop after
        /// the current pass without saving what is left. Those leftover frames are disposed in
        /// RunWorkerCompleted.
        /// </summary>
        private void btn_stop_Click(object sender, RoutedEventArgs e)
        {
            if (_userCancelled == false)
            {
                // stop recording and dump the rest
                _userCancelled = true;
                _imageReadyEvent.Set();
            }
            else
            {
                // we want to stop flushing and abort the recording.
                _imageReadyEvent.Set();
                _keepAlive =false;
            }
            txt_status.Text = "Stopping...";
        }

        private void btn_useCamFrameRate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Copies the camera's current acquisition frame rate into the box; a missing
                // camera or a failed read is reported in a message.
                txt_frameRate.Text = (CameraObject.AcquisitionFrameRate.Value).ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"There was a problem retrieving camera frame rate {ex.Message}");
            }
        }

        /* visibility options
         *      hidden: window exists but is invisible
         *      collapsed: does not exist on screen
         *      visible: what we want.
         */

        private void cbo_imageFormats_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows only the option group for the chosen format, matched by substring. JPEG2000 is
            // tested before JPEG so its name does not open the JPEG group, and choosing TIFF
            // resets its compression combo to index 1.
            String tmpText = cbo_imageFormats.SelectedItem.ToString().ToLower();

            HideAllImageGroupboxes();

            if (tmpText.Contains("ppm") || tmpText.Contains("pgm"))
            {
                PPMGroupBox.Visibility = System.Windows.Visibility.Visible;
            }
            else if (tmpText.Contains("tiff"))
            {
                TiffGroupBox.Visibility = System.Windows.Visibility.Visible;
                cbo_tiff.SelectedIndex = 1;
            }
            else if (tmpText.Contains("jpeg2000"))
            {
                Jpeg2000GroupBox.Visibility = System.Windows.Visibility.Visible;
            }
            else if (tmpText.Contains("jpeg") && !tmpText.Contains("2000"))
            {
                JpegGroupBox.Visibility = System.Windows.Visibility.Visible;
            }
            else if (tmpText.Contains("png"))
            {
                PNGGroupBox.Visibility = System.Windows.Visibility.Visible;
            }

            // Keeps the file box's extension in step with the new image format.
            UpdateFileExtension();
        }

        private void HideAllImageGroupboxes()
        {
            // Every group is collapsed first, so only the one made visible afterwards takes up
            // space.
            PPMGroupBox.Visibility = System.Windows.Visibility.Collapsed;
            Jpeg2000GroupBox.Visibility = System.Windows.Visibility.Collapsed;
            JpegGroupBox.Visibility = System.Windows.Visibility.Collapsed;
            TiffGroupBox.Visibility = System.Windows.Visibility.Collapsed;
            PNGGroupBox.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void HideAllVideoGroupBoxes()
        {
            h264GroupBox.Visibility = System.Windows.Visibility.Collapsed;
            MJpegGroupBox.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// H264 hides the split-size panel and every other format shows it. The MJPEG group is
        /// found by "jpg" in the lowercased enum name Mjpg.
        /// </summary>
        private void cbo_videoFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HideAllVideoGroupBoxes();
            videoFileSizePanel.Visibility = System.Windows.Visibility.Visible;

            String tmpText = cbo_videoFormat.SelectedItem.ToString().ToLower();
            if (tmpText.Contains("264"))
            {
                h264GroupBox.Visibility = System.Windows.Visibility.Visible;
                videoFileSizePanel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (tmpText.Contains("jpg"))
            {
                MJpegGroupBox.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void UpdateFileExtension()
        {
            // Update file path so user always gets the correct extension
            try
            {
                // Replaces the path's extension with the lowercased format name, so "run.bmp" with
                // Png selected becomes "run.png". Path errors from bad text are logged at debug
                // level and the text is left as it was.
                txt_fileName.Text = Path.ChangeExtension(txt_fileName.Text, "." + cbo_imageFormats.SelectedItem.ToString().ToLower());
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message);
            }
        }

        private void rdo_stream_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking the streaming option checks the buffer option, which switches the
            // recorder to buffered mode.
            rdo_buffer.IsChecked = true;
        }
    }
}
