/*
 * Computes and draws live statistics for camera frames in an OpenGL control, as either per-value
 * histograms or per-row/per-column min, mean and max plots. UpdateCameraImage stores the latest
 * image and bitmap, then signals _ImageReadyEvent. A BackgroundWorker loop waits on that event,
 * runs at most one pass per 300 ms, and computes row/column statistics from the bitmap or
 * histogram statistics through ManagedImageStatistics. It then reports progress codes 0, 10, 20
 * and 100, which the UI thread handles in that order to clear, draw the label texture and grid,
 * draw the lines and swap buffers. The shared _busy flag makes new frames and setting changes be
 * ignored while a pass is running. Axis labels are drawn into a 1000x500 bitmap that is uploaded
 * as a texture whenever the tab, plot mode, pixel format or max percent changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

using SpinnakerNET;

using OpenTK;
using OpenTK.Graphics.OpenGL;

using log4net;

namespace SpinnakerNET.GUI.WinFormControls
{
    internal partial class HistogramControlInternal : UserControl
    {
        /// <summary>
        /// Logger for the warnings written by the worker loop when a format is unsupported or a
        /// calculation throws.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(typeof(HistogramControlInternal));

        /// <summary>
        /// Number of grid cells along each axis. The vertical grid lines, the row/column horizontal
        /// lines and both label loops use it, so labels and lines stay aligned.
        /// </summary>
        const int NUM_OF_GRID_PARTITIONS = 10;

        /// <summary>
        /// The diagram fills 90% of the unit square. CenterCurrentCanvas shifts it by (1 - 0.9) / 2
        /// = 0.05 on each axis, which leaves an even margin for the label texture around it.
        /// </summary>
        const float DIAGRAM_IMAGE_SCALE = 0.9f;

        /// <summary>
        /// Line width used for histogram curves; row/column curves set their own width of 1.
        /// </summary>
        const float DIAGRAM_LINE_WIDTH = 1f;

        /// <summary>
        /// Size of the label bitmap in pixels. DrawLabels stretches it over the whole viewport, so
        /// the padding constants below are in bitmap pixels, not screen pixels.
        /// </summary>
        const int LABEL_BITMAP_WIDTH = 1000;
        const int LABEL_BITMAP_HEIGHT = 500;

        /// <summary>
        /// Left offset for vertical-axis labels, applied only when the axis tops out at 256, where
        /// the labels are short.
        /// </summary>
        const int VERTICAL_LABEL_PADDED_LEFT = 10;
        /// <summary>
        /// Added to every vertical-axis label's y so the top label sits inside the diagram margin
        /// instead of on the bitmap edge.
        /// </summary>
        const int VERTICAL_LABEL_PADDED_TOP = 17;

        const int HORIZONTAL_LABEL_PADDED_LEFT = 40;
        /// <summary>
        /// Horizontal-axis labels are drawn this many pixels above the bottom of the label bitmap,
        /// i.e. at y = 480.
        /// </summary>
        const int HORIZONTAL_LABEL_PADDED_BOTTOM = 20;

        const uint MAX_RANGE_VALUE = 255;
        /// <summary>
        /// 2^8. It is the default axis maximum and is compared against m_currentMaxPixelValue to
        /// detect 8-bit data when padding labels.
        /// </summary>
        const uint MAX_PIXEL_VALUE_8_BIT = 256;

        /// <summary>
        /// Upper end of the pixel-value axis. UpdateCurrentMaxPixelValue recomputes it whenever the
        /// pixel format changes, and both label routines read it.
        /// </summary>
        uint m_currentMaxPixelValue = MAX_PIXEL_VALUE_8_BIT;

        /// <summary>
        /// Shared by all instances; used only for drawing text into the label bitmap.
        /// </summary>
        static readonly Font m_textFont = new Font(FontFamily.GenericSerif, 13.5f, FontStyle.Bold);

        /// <summary>
        /// Off-screen canvas for axis labels. UpdateLabels redraws it and GetTextureFromBitmapData
        /// uploads it into m_texture.
        /// </summary>
        Bitmap m_labelsBitmap = new Bitmap(LABEL_BITMAP_WIDTH, LABEL_BITMAP_HEIGHT);
        /// <summary>
        /// Static, so one Mutex is shared by every instance of this control; the first constructor
        /// to run creates it.
        /// </summary>
        internal static Mutex HistogramDrawingMutex;
        /// <summary>
        /// Pixel format of the last handled frame. UpdateCameraImage compares each new frame
        /// against it to decide whether checkboxes, labels and the axis maximum need rebuilding.
        /// </summary>
        PixelFormatEnums m_imagePixelFormat;

        /// <summary>
        /// Frame the worker reads for histogram statistics and for image width and height.
        /// UpdateCameraImage refreshes it before signalling the worker.
        /// </summary>
        private ManagedImage m_cameraImage = new ManagedImage();
        /// <summary>
        /// Bitmap the worker scans pixel by pixel for row/column statistics. UpdateCameraImage
        /// replaces it with the caller's reference rather than a copy.
        /// </summary>
        Bitmap m_cameraImageBitmap = new Bitmap(640, 480);

        private BackgroundWorker _worker;
        /// <summary>
        /// AutoResetEvent: each Set releases one WaitOne in the worker loop. Several Sets made
        /// before the worker waits collapse into a single wake-up.
        /// </summary>
        private AutoResetEvent _ImageReadyEvent;
        private LockBitmap _lockBitmap;
        /// <summary>
        /// Measures time since the last pass started; the worker uses it to skip passes that come
        /// sooner than 300 ms apart.
        /// </summary>
        private Stopwatch _stopwatch;
        private BitmapData _data;
        private IManagedImage _tempImage;

        /// <summary>
        /// OpenGL texture name for the label bitmap. 0 is never a generated name, so it means "not
        /// created yet", and UpdateTexture creates it once and reuses it after that.
        /// </summary>
        int m_texture = 0;
        /// <summary>
        /// Holds histogram, range and mean results per channel. Which channels it computes is
        /// switched by EnableAll, EnableGreyOnly and DisableAll.
        /// </summary>
        private ManagedImageStatistics m_imageStatistics = new ManagedImageStatistics();

        /// <summary>
        /// True from the start of a worker pass until the UI thread handles progress 100, or until
        /// the worker catches an exception. While set, new frames and checkbox changes are ignored.
        /// </summary>
        bool _busy = false;
        /// <summary>
        /// Loop condition for the worker. Cleanup clears it so the loop stops after its current
        /// iteration.
        /// </summary>
        bool _keepAlive = false;

        /// <summary>
        /// UpdateRequiredCalculations sets these two flags from the selected tab, so that at most
        /// one kind of calculation is switched on per tab.
        /// </summary>
        bool _doRowColCalculation = false;
        bool _doHistogramCalculation = false;

        /// <summary>
        /// Choose column-wise or row-wise statistics; the worker checks the column flag first.
        /// </summary>
        bool _performRowStatCalculation = false;
        bool _performColStatCalculation = false;

        // Channel status
        bool _red = false;
        /// <summary>
        /// Like _red, these copy the row/column channel checkboxes so the worker can read them
        /// without touching controls.
        /// </summary>
        bool _green = false;
        bool _blue = false;
        bool _grey = false;

        /// <summary>
        /// Set only during HistogramDrawingControl_Load, so that redrawing histogram labels there
        /// does not wake the worker.
        /// </summary>
        bool _controlIsLoading = false;

        /// <summary>
        /// Mirrors m_AutoScaleCheckBox and is updated in its Click handler. When true, each
        /// histogram pass resets m_maxPercentUpDown from the tallest bin.
        /// </summary>
        bool _autoScalingEnabled = false;
        /// <summary>
        /// Peak percentage per histogram channel, sized by the number of StatisticsChannel names.
        /// UpdateGraphicsForHistogramStates writes fixed slots 0 to 6, so the enum needs at least
        /// seven names.
        /// </summary>
        int[] _maxValues = new int[Enum.GetNames(typeof(StatisticsChannel)).Length];

        public HistogramControlInternal()
        {
            // Must run first: every following step reads or writes designer-created controls.
            InitializeComponent();

            // Only the first instance creates the shared Mutex; later instances reuse it.
            if(HistogramDrawingMutex == null)
            {
                HistogramDrawingMutex = new Mutex(false);
            }

            // Starts every statistics label at "0 - 0" and "0" until a frame arrives.
            IinitializeAllLabels();

            m_imageStatistics.EnableAll();
            // Taken from the still-empty image, so the first real frame counts as a format change
            // whenever its format differs. That runs UpdateCheckBoxes and UpdateLabels for it.
            m_imagePixelFormat = m_cameraImage.PixelFormat;

            _worker = new BackgroundWorker();
            // Progress reporting is the channel the worker uses to run GL drawing and label
            // updates on the UI thread.
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;

            _worker.ProgressChanged += worker_ProgressChanged;
            _worker.DoWork += worker_DoWork;
            _worker.RunWorkerCompleted += worker_RunWorkerCompleted;

            // Created before RunWorkerAsync because DoWork waits on it at once.
            _ImageReadyEvent = new AutoResetEvent(false);

            _keepAlive = true;
            _stopwatch = new Stopwatch();
            // Cached so the worker-side drawing code can read it without touching the checkbox.
            _autoScalingEnabled = m_AutoScaleCheckBox.Checked;

            // The loop blocks on _ImageReadyEvent, so nothing is computed until a frame or a
            // setting change signals it.
            _worker.RunWorkerAsync();

            // Registered after InitializeComponent has set the designer's default Checked states,
            // so those initial values do not trigger a recalculation.
            RegisterUIEvents();
        }

        /// <summary>
        /// Routes every channel, function and plot-mode control to one handler. A radio pair fires
        /// CheckedChanged twice per switch, once for each button, but the AutoResetEvent folds this
        /// into one wake-up.
        /// </summary>
        private void RegisterUIEvents()
        {
            m_greyHistogramCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_redHistogramCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_greenHistogramCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_blueHistogramCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_hueHistogramCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_saturationHistogramCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_lightnessHistogramCheckBox.CheckedChanged += CheckBox_CheckedChanged;

            m_greyCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_redCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_greenCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_blueCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_maxCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_minCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_meanCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            m_columnRadioButton.CheckedChanged += CheckBox_CheckedChanged;
            m_rowRadioButton.CheckedChanged += CheckBox_CheckedChanged;
        }

        /// <summary>
        /// Ignored while a pass is running. The flags are still refreshed at the start of the next
        /// pass, when progress 0 calls UpdateRequiredCalculations.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if(!_busy)
            {
                // Refreshes the calculation flags before waking the worker, so the pass it
                // triggers uses the new selection.
                UpdateRequiredCalculations();
                _ImageReadyEvent.Set();
            }
        }

        /// <summary>
        /// Stops the worker loop: closes the wake-up event and clears _keepAlive so the while
        /// condition fails.
        /// </summary>
        internal void Cleanup()
        {
            _ImageReadyEvent.Close();
            _keepAlive = false;
        }

        /// <summary>
        /// On .NET Framework this attribute lets the catch block below also catch corrupted-state
        /// exceptions such as access violations raised from native image code.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void UpdateCameraImage(IManagedImage rawImage, Bitmap bitmap)
        {
            // Frames that arrive during a pass are dropped, not queued. Only the image present
            // when the worker wakes is processed.
            if (!_busy)
            {
                try
                {
                    m_cameraImage.DeepCopy(rawImage);
                    m_cameraImageBitmap = bitmap;

                    // Checkboxes, labels and the axis maximum are rebuilt only on a format change.
                    // m_imagePixelFormat is updated last, so if a step throws, the change is
                    // detected again on the next frame.
                    if (IsPixelFormatChanged())
                    {
                        // Must run before UpdateLabels, because the new maximum sets the axis
                        // label values.
                        UpdateCurrentMaxPixelValue(m_cameraImage);

                        UpdateCheckBoxes();
                        UpdateLabels();

                        m_imagePixelFormat = m_cameraImage.PixelFormat;
                    }

                    // Wakes the worker; the 300 ms throttle in DoWork may still skip the pass.
                    _ImageReadyEvent.Set();
                }
                catch (Exception){ }
            }
        }

        /// <summary>
        /// No work is needed on completion; the loop normally ends only when _keepAlive is cleared.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) { }

        [HandleProcessCorruptedStateExceptions]
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread for the control's lifetime. All GL work is sent to the
            // UI thread through ReportProgress.
            while (_keepAlive)
            {
                // Blocks until UpdateCameraImage, a checkbox change or a label redraw calls Set.
                _ImageReadyEvent.WaitOne();

                try
                {
                    // Throttle. If the last pass began under 300 ms ago, the wake-up is used up
                    // and ignored, so the next pass needs another Set. Example: frames signalled
                    // at 0, 100, 200 and 300 ms produce passes at 0 and 300 ms only.
                    if (_stopwatch.IsRunning && (_stopwatch.ElapsedMilliseconds < 300))
                    {
                        Thread.Sleep(10);
                        continue;
                    }

                    // The whole pass runs inside this using scope, so the instance is disposed at
                    // the end of the pass, on the unsupported-format continue, and when an
                    // exception reaches the outer catch.
                    using (SingleGlobalInstance instanceChecker = new SingleGlobalInstance(1000))
                    {
                        // Set before anything else so that frames and checkbox changes arriving on
                        // the UI thread are ignored for the rest of the pass.
                        _busy = true;
                        // The throttle is measured from the start of each pass, not its end.
                        _stopwatch.Restart();

                        var worker = sender as BackgroundWorker;
                        // Progress 0 is marshalled to the UI thread, where it clears the view,
                        // draws labels and grid, and refreshes the flags. Reports are posted in
                        // order, so 0, 10, 20 and 100 are handled in that order.
                        worker.ReportProgress(0);

                        // Locks the current bitmap for fast per-pixel reads. Both exit paths
                        // below, the unsupported-format return and the normal path, unlock it.
                        _lockBitmap = new LockBitmap(m_cameraImageBitmap);
                        _lockBitmap.LockBits();

                        // Gets one min, max and mean entry per column or per row for each selected
                        // channel.
                        RowColStats result = new RowColStats();

                        // For an unsupported format the pass still reports 100, so the cleared
                        // view is shown and _busy is released before the loop waits again.
                        if (!IsSupportedPixelFormat(m_cameraImage.PixelFormat))
                        {
                            log.Warn(String.Format("Unsupported pixel format for histogram calculation: {0}", m_cameraImage.PixelFormatName));
                            _lockBitmap.UnlockBits();
                            worker.ReportProgress(100);
                            continue;
                        }

                        // Column mode: for each x, scan every row, so each channel list ends with
                        // Width entries and the plot's x axis is the column index.
                        if (_doRowColCalculation && _performColStatCalculation)
                        {
                            for (uint currentColumnIndex = 0; currentColumnIndex < m_cameraImage.Width; currentColumnIndex++)
                            {
                                // New records for every column, so min, max and total never carry
                                // over from a previous column.
                                SingleChannelRecord redValueStates = new SingleChannelRecord();
                                SingleChannelRecord greenValueStates = new SingleChannelRecord();
                                SingleChannelRecord blueValueStates = new SingleChannelRecord();
                                SingleChannelRecord greyValueStates = new SingleChannelRecord();

                                for (uint currentRowIndex = 0; currentRowIndex < m_cameraImage.Height; currentRowIndex++)
                                {
                                    try
                                    {
                                        // A pixel whose read throws is logged and left out of min,
                                        // max and total. The mean below still divides by the full
                                        // column height.
                                        Color currentPixel = _lockBitmap.GetPixel((int)currentColumnIndex, (int)currentRowIndex);

                                        UpdateChannelRecord(redValueStates, currentPixel.R);
                                        UpdateChannelRecord(greenValueStates, currentPixel.G);
                                        UpdateChannelRecord(blueValueStates, currentPixel.B);
                                        // Grey is the weighted luma from GetGreyValue, not a
                                        // separate image channel.
                                        UpdateChannelRecord(greyValueStates, GetGreyValue(currentPixel));
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Warn(String.Format("UpdateChanelRecord Error: {0}", ex.Message));
                                    }
                                }

                                // Only channels selected when the flags were last refreshed get
                                // entries. Unselected channels keep empty lists and draw nothing.
                                if (_red)
                                {
                                    // The divisor is the number of pixels in the column, giving
                                    // mean = total / Height.
                                    AddRecordToChannelStats(result.Red, redValueStates, (uint)m_cameraImage.Height);
                                }
                                if (_green)
                                {
                                    AddRecordToChannelStats(result.Green, greenValueStates, (uint)m_cameraImage.Height);
                                }
                                if (_blue)
                                {
                                    AddRecordToChannelStats(result.Blue, blueValueStates, (uint)m_cameraImage.Height);
                                }
                                if (_grey)
                                {
                                    AddRecordToChannelStats(result.Grey, greyValueStates, (uint)m_cameraImage.Height);
                                }
                            }

                            // Sends the finished result to the UI thread, where case 10 draws it.
                            worker.ReportProgress(10, result);
                        }
                        else if (_doRowColCalculation && _performRowStatCalculation)
                        {
                            // Row mode mirrors column mode with the axes swapped: Height entries
                            // per channel, each mean taken over Width pixels.
                            for (uint currentRowIndex = 0; currentRowIndex < m_cameraImage.Height; currentRowIndex++)
                            {
                                SingleChannelRecord redValueStates = new SingleChannelRecord();
                                SingleChannelRecord greenValueStates = new SingleChannelRecord();
                                SingleChannelRecord blueValueStates = new SingleChannelRecord();
                                SingleChannelRecord greyValueStates = new SingleChannelRecord();

                                for (uint currentColumnIndex = 0; currentColumnIndex < m_cameraImage.Width; currentColumnIndex++)
                                {
                                    try
                                    {
                                        Color currentPixel = _lockBitmap.GetPixel((int)currentColumnIndex, (int)currentRowIndex);

                                        UpdateChannelRecord(redValueStates, currentPixel.R);
                                        UpdateChannelRecord(greenValueStates, currentPixel.G);
                                        UpdateChannelRecord(blueValueStates, currentPixel.B);
                                        UpdateChannelRecord(greyValueStates, GetGreyValue(currentPixel));
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Warn(String.Format("UpdateChanelRecord Error: {0}", ex.Message));
                                    }
                                }

                                if (_red)
                                {
                                    AddRecordToChannelStats(result.Red, redValueStates, (uint)m_cameraImage.Width);
                                }
                                if (_green)
                                {
                                    AddRecordToChannelStats(result.Green, greenValueStates, (uint)m_cameraImage.Width);
                                }
                                if (_blue)
                                {
                                    AddRecordToChannelStats(result.Blue, blueValueStates, (uint)m_cameraImage.Width);
                                }
                                if (_grey)
                                {
                                    AddRecordToChannelStats(result.Grey, greyValueStates, (uint)m_cameraImage.Width);
                                }
                            }

                            worker.ReportProgress(10, result);
                        }

                        // The bitmap is released before the histogram step, which reads
                        // m_cameraImage instead of the bitmap.
                        _lockBitmap.UnlockBits();

                        if (_doHistogramCalculation)
                        {
                            try
                            {
                                // Bayer and YUV frames are converted to RGBa8 first so colour,
                                // hue, saturation and lightness statistics can be computed. Mono
                                // and colour formats are measured directly.
                                if (IsSupportedBayerFormat(m_cameraImage.PixelFormat) || IsSupportedYUVFormat(m_cameraImage.PixelFormat))
                                {
                                    _tempImage = new ManagedImage();
                                    _tempImage = m_cameraImage.Convert(PixelFormatEnums.RGBa8);
                                    // Results land in m_imageStatistics, which the UI thread reads
                                    // in case 20. The temporary image is disposed right after.
                                    _tempImage.CalculateStatistics(m_imageStatistics);
                                    _tempImage.Dispose();
                                }
                                else
                                {
                                    m_cameraImage.CalculateStatistics(m_imageStatistics);
                                }

                                // Reported only if the statistics call succeeded. After a failure
                                // the pass goes on to 100 with no histogram lines drawn.
                                worker.ReportProgress(20);
                            }
                            catch (Exception ex)
                            {
                                log.Warn(String.Format("CalculateStatistics error: {0}", ex.Message));
                            }
                        }

                        // Progress 100 swaps buffers and clears _busy, ending the pass.
                        worker.ReportProgress(100);
                    }
                }
                catch (Exception)
                {
                    // Clears _busy from the worker thread so frames are accepted again. This path
                    // reports no 100, so no buffer swap happens.
                    _busy = false;
                }
            }
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread. Each progress code is one drawing stage of a single worker
            // pass.
            switch (e.ProgressPercentage)
            {
                case 0:
                    // Makes this control's GL context current before any GL call in this pass.
                    m_histogramDrawingControl.MakeCurrent();
                    // Order matters. Clear to white, lay the label texture over the whole view,
                    // then draw the grid with texturing off. The grid's modelview matrix stays in
                    // effect for the lines drawn in cases 10 and 20.
                    CleanUpHistogram();
                    DrawLabels();
                    DrawBackgroundGrid();
                    // Refreshes the calculation flags from the controls at the start of every
                    // pass.
                    UpdateRequiredCalculations();
                    break;
                case 10:
                    // Checked again because the tab may have changed since the worker built the
                    // result.
                    if (_doRowColCalculation)
                    {
                        var result = e.UserState as RowColStats;
                        DrawDiagramForRowColStats(result);
                    }
                    break;
                case 20:
                    if (_doHistogramCalculation)
                    {
                        UpdateGraphicsForHistogramStates();
                        UpdateHistogramChannelLabels();
                    }
                    break;
                case 100:
                    // Shows everything drawn in this pass, then lets UpdateCameraImage accept
                    // frames again.
                    m_histogramDrawingControl.SwapBuffers();
                    _busy = false;
                    break;
                default:
                    break;
            }
        }

        private void UpdateRequiredCalculations()
        {
            // Only the visible tab's calculation is turned on, so the worker never computes both
            // kinds in one pass.
            if (m_tabPageControl.SelectedTab == m_rowColPlotPage)
            {
                _doHistogramCalculation = false;

                // Row/column statistics need at least one channel and at least one of min, mean or
                // max; otherwise the plot would have nothing to draw.
                if ((m_greyCheckBox.Checked || m_redCheckBox.Checked || m_greenCheckBox.Checked || m_blueCheckBox.Checked)
                    &&
                    (m_maxCheckBox.Checked || m_minCheckBox.Checked || m_meanCheckBox.Checked))
                {
                    _doRowColCalculation = true;

                    _red = m_redCheckBox.Checked;
                    _green = m_greenCheckBox.Checked;
                    _blue = m_blueCheckBox.Checked;
                    _grey = m_greyCheckBox.Checked;

                    // Column mode wins when its radio button is checked; otherwise row mode is
                    // used.
                    if (m_columnRadioButton.Checked)
                    {
                        _performColStatCalculation = true;
                        _performRowStatCalculation = false;
                    }
                    else
                    {
                        _performColStatCalculation = false;
                        _performRowStatCalculation = true;
                    }
                }
            }
            else if (m_tabPageControl.SelectedTab == m_histogramPage)
            {
                _doRowColCalculation = false;

                // Any one of the seven histogram channels is enough to turn on statistics.
                if (m_greyHistogramCheckBox.Checked || m_redHistogramCheckBox.Checked || m_greenHistogramCheckBox.Checked || m_blueHistogramCheckBox.Checked
                    || m_hueHistogramCheckBox.Checked || m_saturationHistogramCheckBox.Checked || m_lightnessHistogramCheckBox.Checked)
                {
                    _doHistogramCalculation = true;
                }
            }
        }

        private float GetGreyValue(Color currentPixel)
        {
            // Weighted sum of R, G and B with weights 0.299, 0.587 and 0.114, adding up to 1, so
            // the result stays within 0 to 255. Example: pure red (255, 0, 0) gives 76.245.
            return currentPixel.R * 0.299f + currentPixel.G * 0.587f + currentPixel.B * 0.114f;
        }

        /// <summary>
        /// Adds one vertex, so it must be called between GL.Begin and GL.End. x is the index as a
        /// fraction of the list length and y is flipped because the ortho projection runs y
        /// downward. Example: 640 entries, index 320, value 127.5 gives x = 0.45 and y = 0.45.
        /// </summary>
        private void DrawCurrentValueOnTheCanvas(List<float> statsDataArray, int index)
        {
            float x = index * (1f/statsDataArray.Count);
            float y = 1f - (statsDataArray[index] * (1f / 255f));

            GL.Vertex2(x * DIAGRAM_IMAGE_SCALE, y * DIAGRAM_IMAGE_SCALE);
        }

        /// <summary>
        /// Resets the modelview to a unit square with the origin top-left and y down, then shifts
        /// by 0.05 so the 0.9-sized diagram is centred.
        /// </summary>
        private void CenterCurrentCanvas()
        {
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.Ortho(0, 1, 1, 0, 0, 1);
            GL.Translate((1f - DIAGRAM_IMAGE_SCALE) / 2f, (1f - DIAGRAM_IMAGE_SCALE) / 2f, 0f);
        }

        /// <summary>
        /// Draws the x axis along the bottom edge of the diagram (y = 0.9), thicker than the grid.
        /// </summary>
        private void DrawBottomLine(Color lineColor)
        {
            GL.Color3(lineColor);
            GL.LineWidth(2f);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex2(0, DIAGRAM_IMAGE_SCALE);
            GL.Vertex2(DIAGRAM_IMAGE_SCALE, DIAGRAM_IMAGE_SCALE);
            GL.End();
        }

        /// <summary>
        /// Draws the 9 interior vertical grid lines at x = i × 0.1 × 0.9 for i = 1 to 9, e.g. i = 5
        /// gives 0.45. It opens a Lines primitive and leaves it open for DrawHorizontalLines.
        /// </summary>
        private void DrawVerticalLines(Color lineColor)
        {
            GL.Color3(lineColor);
            GL.LineWidth(.5f);
            GL.Begin(PrimitiveType.Lines);

            for (int i = 1; i < NUM_OF_GRID_PARTITIONS; i++)
            {
                float gridSize = 1f / NUM_OF_GRID_PARTITIONS;

                GL.Vertex2(i * gridSize * DIAGRAM_IMAGE_SCALE, 0f);
                GL.Vertex2(i * gridSize * DIAGRAM_IMAGE_SCALE, DIAGRAM_IMAGE_SCALE);
            }
        }

        /// <summary>
        /// Texturing is turned off so the clear and any later untextured lines are not tinted by
        /// the label texture.
        /// </summary>
        private void CleanUpHistogram()
        {
            GL.Disable(EnableCap.Texture2D);
            GL.ClearColor(Color.White);
            GL.Clear(ClearBufferMask.ColorBufferBit);
        }

        /// <summary>
        /// Resets all seven channel rows of the statistics table to zero text.
        /// </summary>
        private void IinitializeAllLabels()
        {
            ResetLabelsForHistogramStates(m_greyRangeValue, m_greyMeanValue, m_greyMaxValue, m_greyMinValue);
            ResetLabelsForHistogramStates(m_redRangeValue, m_redMeanValue, m_redMaxValue, m_redMinValue);
            ResetLabelsForHistogramStates(m_greenRangeValue, m_greenMeanValue, m_greenMaxValue, m_greenMinValue);
            ResetLabelsForHistogramStates(m_blueRangeValue, m_blueMeanValue, m_blueMaxValue, m_blueMinValue);
            ResetLabelsForHistogramStates(m_hueRangeValue, m_hueMeanValue, m_hueMaxValue, m_hueMinValue);
            ResetLabelsForHistogramStates(m_saturationRangeValue, m_saturationMeanValue, m_saturationMaxValue, m_saturationMinValue);
            ResetLabelsForHistogramStates(m_lightnessRangeValue, m_lightnessMeanValue, m_lightnessMaxValue, m_lightnessMinValue);
        }

        /// <summary>
        /// Sets the axis maximum to 2^(bits per value). Colour formats divide BitsPerPixel by
        /// NumChannels; the NumChannels != 0 check stops a division by zero. Every other format
        /// uses BitsPerPixel unchanged. Example: 24 bits over 3 channels gives 8, so 256.
        /// </summary>
        private void UpdateCurrentMaxPixelValue(ManagedImage image)
        {
            uint pixelValueBitSize = 0;

            if (IsSupportedColorFormat(image.PixelFormat) && (image.NumChannels != 0))
            {
                pixelValueBitSize = (image.BitsPerPixel / image.NumChannels);
            }
            else
            {
                pixelValueBitSize = image.BitsPerPixel;
            }

            m_currentMaxPixelValue = (uint)Math.Pow(2, pixelValueBitSize);
        }

        private bool IsPixelFormatChanged()
        {
            // Compares against the format recorded when the last format change was handled.
            return !(m_imagePixelFormat == m_cameraImage.PixelFormat);
        }

        /// <summary>
        /// Draws the initial labels and sets the viewport once the GL control has loaded.
        /// </summary>
        private void HistogramDrawingControl_Load(object sender, EventArgs e)
        {
            // Stops the label redraw from signalling the worker during load.
            _controlIsLoading = true;

            UpdateLabels();
            AdjustViewport();

            _controlIsLoading = false;
        }

        /// <summary>
        /// Matches the checkboxes to the new format. Mono allows grey only; colour, Bayer and YUV
        /// allow everything and check it all; any other format disables everything. Each Checked
        /// change fires CheckBox_CheckedChanged.
        /// </summary>
        private void UpdateCheckBoxes()
        {
            if (IsSupportedMonoFormat(m_cameraImage.PixelFormat))
            {
                EnableGreyChannelOnly();
            }
            else if (IsSupportedColorFormat(m_cameraImage.PixelFormat) || IsSupportedBayerFormat(m_cameraImage.PixelFormat) || IsSupportedYUVFormat(m_cameraImage.PixelFormat))
            {
                EnableAllChannel();
                CheckAllChannelCheckbox();
            }
            else
            {
                UncheckAllChannelCheckbox();
                DisableAllChannel();
            }
        }

        /// <summary>
        /// Clears and disables everything first, which also sets every label row to "N/A". It then
        /// re-enables grey and resets only grey's labels to zero.
        /// </summary>
        private void EnableGreyChannelOnly()
        {
            UncheckAllChannelCheckbox();
            DisableAllChannel();

            // Limits the statistics computation to grey, matching the only enabled checkboxes.
            m_imageStatistics.EnableGreyOnly();

            m_greyCheckBox.Enabled = true;
            m_greyHistogramCheckBox.Enabled = true;

            ResetLabelsForHistogramStates(m_greyRangeValue, m_greyMeanValue, m_greyMaxValue, m_greyMinValue);

            // Checked last, after the controls are enabled, so the resulting change events see a
            // consistent state.
            m_greyCheckBox.Checked = true;
            m_greyHistogramCheckBox.Checked = true;
        }

        /// <summary>
        /// Enables the controls only. The caller checks the boxes separately through
        /// CheckAllChannelCheckbox.
        /// </summary>
        private void EnableAllChannel()
        {
            m_imageStatistics.EnableAll();

            m_greyCheckBox.Enabled = true;
            m_redCheckBox.Enabled = true;
            m_greenCheckBox.Enabled = true;
            m_blueCheckBox.Enabled = true;

            m_greyHistogramCheckBox.Enabled = true;
            m_redHistogramCheckBox.Enabled = true;
            m_greenHistogramCheckBox.Enabled = true;
            m_blueHistogramCheckBox.Enabled = true;
            m_hueHistogramCheckBox.Enabled = true;
            m_saturationHistogramCheckBox.Enabled = true;
            m_lightnessHistogramCheckBox.Enabled = true;
        }

        /// <summary>
        /// Used for unsupported formats and as the first step of grey-only mode. Besides disabling
        /// the controls, it sets every statistic label to "N/A".
        /// </summary>
        private void DisableAllChannel()
        {
            m_imageStatistics.DisableAll();

            m_greyCheckBox.Enabled = false;
            m_redCheckBox.Enabled = false;
            m_greenCheckBox.Enabled = false;
            m_blueCheckBox.Enabled = false;

            m_greyHistogramCheckBox.Enabled = false;
            m_redHistogramCheckBox.Enabled = false;
            m_greenHistogramCheckBox.Enabled = false;
            m_blueHistogramCheckBox.Enabled = false;
            m_hueHistogramCheckBox.Enabled = false;
            m_saturationHistogramCheckBox.Enabled = false;
            m_lightnessHistogramCheckBox.Enabled = false;

            DisableLabelsForHistogramStates(m_greyRangeValue, m_greyMeanValue, m_greyMaxValue, m_greyMinValue);
            DisableLabelsForHistogramStates(m_redRangeValue, m_redMeanValue, m_redMaxValue, m_redMinValue);
            DisableLabelsForHistogramStates(m_greenRangeValue, m_greenMeanValue, m_greenMaxValue, m_greenMinValue);
            DisableLabelsForHistogramStates(m_blueRangeValue, m_blueMeanValue, m_blueMaxValue, m_blueMinValue);
            DisableLabelsForHistogramStates(m_hueRangeValue, m_hueMeanValue, m_hueMaxValue, m_hueMinValue);
            DisableLabelsForHistogramStates(m_saturationRangeValue, m_saturationMeanValue, m_saturationMaxValue, m_saturationMinValue);
            DisableLabelsForHistogramStates(m_lightnessRangeValue, m_lightnessMeanValue, m_lightnessMaxValue, m_lightnessMinValue);
        }

        /// <summary>
        /// Each assignment may raise CheckedChanged, which signals the worker unless a pass is
        /// running.
        /// </summary>
        private void UncheckAllChannelCheckbox()
        {
            m_greyCheckBox.Checked = false;
            m_redCheckBox.Checked = false;
            m_greenCheckBox.Checked = false;
            m_blueCheckBox.Checked = false;

            m_greyHistogramCheckBox.Checked = false;
            m_redHistogramCheckBox.Checked = false;
            m_greenHistogramCheckBox.Checked = false;
            m_blueHistogramCheckBox.Checked = false;
            m_hueHistogramCheckBox.Checked = false;
            m_saturationHistogramCheckBox.Checked = false;
            m_lightnessHistogramCheckBox.Checked = false;
        }

        /// <summary>
        /// Each assignment may raise CheckedChanged, which signals the worker unless a pass is
        /// running.
        /// </summary>
        private void CheckAllChannelCheckbox()
        {
            m_greyCheckBox.Checked = true;
            m_redCheckBox.Checked = true;
            m_greenCheckBox.Checked = true;
            m_blueCheckBox.Checked = true;

            m_greyHistogramCheckBox.Checked = true;
            m_redHistogramCheckBox.Checked = true;
            m_greenHistogramCheckBox.Checked = true;
            m_blueHistogramCheckBox.Checked = true;
            m_hueHistogramCheckBox.Checked = true;
            m_saturationHistogramCheckBox.Checked = true;
            m_lightnessHistogramCheckBox.Checked = true;
        }

        /// <summary>
        /// Redraws the label bitmap for the visible tab and uploads it as the GL texture. Called on
        /// load, on format change, on tab switch, on plot-mode click and on max-percent change.
        /// </summary>
        private void UpdateLabels()
        {
            Graphics labelGraphics = Graphics.FromImage(m_labelsBitmap);
            labelGraphics.Clear(Color.White);

            if (m_tabPageControl.SelectedTab == m_histogramPage)
            {
                DrawHistogramLabelsOnGraphics(labelGraphics);
            }
            else
            {
                DrawColumnRowPlotLabelsOnGraphics(labelGraphics);
            }

            // Uploads into whichever GL context is current. Callers that can run outside a drawing
            // pass, such as load and tab switch, follow with AdjustViewport, which calls
            // MakeCurrent.
            UpdateTexture();
        }

        [HandleProcessCorruptedStateExceptions]
        private void UpdateTexture()
        {
            try
            {
                GL.Enable(EnableCap.Texture2D);
                GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);

                // Creates the texture name only once; later calls overwrite its image.
                if (m_texture == 0)
                {
                    m_texture = GL.GenTexture();
                }

                GL.BindTexture(TextureTarget.Texture2D, m_texture);
                // The texture must be bound before the upload so the image lands in m_texture.
                GetTextureFromBitmapData();

                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMagFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Format32bppArgb is stored in memory as B, G, R, A bytes on little-endian machines, which
        /// is why the upload declares Bgra.
        /// </summary>
        private void GetTextureFromBitmapData()
        {
            _data = m_labelsBitmap.LockBits(new Rectangle(0, 0, m_labelsBitmap.Width, m_labelsBitmap.Height), ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, _data.Width, _data.Height, 0,
                OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, _data.Scan0);

            // Unlocked right after the upload, since glTexImage2D copies the pixel data into GL
            // memory.
            m_labelsBitmap.UnlockBits(_data);
        }

        /// <summary>
        /// Draws the labels for the row/column plot. The left axis has 11 pixel-value labels from
        /// the maximum down to 0; the bottom axis has 10 column or row index labels.
        /// </summary>
        private void DrawColumnRowPlotLabelsOnGraphics(Graphics labelGraphics)
        {
            float gridSize = 1f / NUM_OF_GRID_PARTITIONS;

            for (int currentPartition = 0; currentPartition <= NUM_OF_GRID_PARTITIONS; currentPartition++)
            {
                float x = 0;
                if (m_currentMaxPixelValue == MAX_PIXEL_VALUE_8_BIT)
                {
                    x += VERTICAL_LABEL_PADDED_LEFT;
                }

                float gridHeight = m_labelsBitmap.Height * DIAGRAM_IMAGE_SCALE;

                // With the bitmap height of 500, gridHeight is 450, so labels step by 45 pixels
                // from y = 17 down to y = 467.
                float y = (gridHeight * gridSize * currentPartition) + VERTICAL_LABEL_PADDED_TOP;
                // Example for 256: partition 1 gives 256 - 25.6 = 230.4, truncated to 230.
                // Partition 10 gives 0.
                int intLabelValue = (int)((float)(m_currentMaxPixelValue) - ((float)(m_currentMaxPixelValue) * gridSize * currentPartition));

                labelGraphics.DrawString(intLabelValue.ToString(), m_textFont, Brushes.Black, x, y);
            }

            for (int currentPartition = 1; currentPartition <= NUM_OF_GRID_PARTITIONS; currentPartition++)
            {
                float gridWidth = m_labelsBitmap.Width * DIAGRAM_IMAGE_SCALE;

                // Steps are 90 bitmap pixels apart (1000 × 0.9 × 0.1). Example: partition 3 sits
                // at x = 270.
                float x = (gridWidth * currentPartition * gridSize);
                float y = m_labelsBitmap.Height - HORIZONTAL_LABEL_PADDED_BOTTOM;

                int intLabelValue = 0;
                if (m_columnRadioButton.Checked)
                {
                    // Column mode labels the axis with column indices; e.g. width 1440 at
                    // partition 3 gives 432.
                    intLabelValue = (int)((float)m_cameraImage.Width * gridSize * currentPartition);
                }
                else
                {
                    intLabelValue = (int)((float)m_cameraImage.Height * gridSize * currentPartition);
                }

                labelGraphics.DrawString(intLabelValue.ToString(), m_textFont, Brushes.Black, x, y);
            }
        }

        /// <summary>
        /// Draws the labels for the histogram tab. The left axis shows percentages of pixels, up to
        /// the max-percent value; the bottom axis shows pixel values from 0 to the maximum.
        /// </summary>
        private void DrawHistogramLabelsOnGraphics(Graphics labelGraphics)
        {
            // Height of one grid step as a fraction. Example: max percent 50 gives 0.05.
            float gridSize = (float)((Convert.ToDouble(m_maxPercentUpDown.Value) / 100d) / NUM_OF_GRID_PARTITIONS);

            for (int currentPartition = 1; currentPartition < NUM_OF_GRID_PARTITIONS; currentPartition++)
            {
                float x = 10;

                float gridHeight = m_labelsBitmap.Height * (100f / Convert.ToInt32(m_maxPercentUpDown.Value)) * DIAGRAM_IMAGE_SCALE;

                // Example with max percent 50: gridHeight = 500 × 2 × 0.9 = 900, and 35 × 50 / 100
                // is integer maths giving 17. So y = 45p + 17, and the label is drawn at 500 - y.
                float y = (gridHeight * gridSize * currentPartition) + 35 * Convert.ToInt32(m_maxPercentUpDown.Value)/100;

                float gridStringValue = (float)(Convert.ToDouble(m_maxPercentUpDown.Value) / 100d / NUM_OF_GRID_PARTITIONS * currentPartition);
                // The "%" format multiplies by 100, so 0.05 prints as "5%". Only the interior
                // partitions 1 to 9 get labels.
                labelGraphics.DrawString(String.Format("{0:0.#%}", gridStringValue), m_textFont, Brushes.Black, x, (m_labelsBitmap.Height - y));
            }

            gridSize = 0.1f;
            for (int currentPartition = 0; currentPartition <= NUM_OF_GRID_PARTITIONS; currentPartition++)
            {
                float gridWidth = m_labelsBitmap.Width * DIAGRAM_IMAGE_SCALE;

                float x = (gridWidth * currentPartition * gridSize) + 40;
                float y = m_labelsBitmap.Height - HORIZONTAL_LABEL_PADDED_BOTTOM;

                // 11 labels spaced 90 pixels apart from x = 40. Example for 256, truncated: 0, 25,
                // 51, 76, and so on up to 256.
                int stringValue = (int)((float)m_currentMaxPixelValue * gridSize * currentPartition);
                labelGraphics.DrawString(stringValue.ToString(), m_textFont, Brushes.Black, x, y);
            }

            // Wakes the worker so the histogram is redrawn at the new scale. Skipped during load,
            // when no frame has been handled yet.
            if (!_controlIsLoading)
            {
                _ImageReadyEvent.Set();
            }
        }

        /// <summary>
        /// Draws one line per checked histogram channel and records its peak percentage in a fixed
        /// slot of _maxValues. Slots of unchecked channels keep their previous value.
        /// </summary>
        private void UpdateGraphicsForHistogramStates()
        {
            if (m_greyHistogramCheckBox.Checked)
            {
                _maxValues[0] = DrawLineForHistogramStates(StatisticsChannel.Grey, Color.Gray);
            }
            if (m_redHistogramCheckBox.Checked)
            {
                _maxValues[1] = DrawLineForHistogramStates(StatisticsChannel.Red, Color.Red);
            }
            if (m_greenHistogramCheckBox.Checked)
            {
                _maxValues[2] = DrawLineForHistogramStates(StatisticsChannel.Green, Color.LawnGreen);
            }
            if (m_blueHistogramCheckBox.Checked)
            {
                _maxValues[3] = DrawLineForHistogramStates(StatisticsChannel.Blue, Color.Blue);
            }
            if (m_hueHistogramCheckBox.Checked)
            {
                _maxValues[4] = DrawLineForHistogramStates(StatisticsChannel.Hue, Color.Orange);
            }
            if (m_saturationHistogramCheckBox.Checked)
            {
                _maxValues[5] = DrawLineForHistogramStates(StatisticsChannel.Saturation, Color.Cyan);
            }
            if (m_lightnessHistogramCheckBox.Checked)
            {
                _maxValues[6] = DrawLineForHistogramStates(StatisticsChannel.Lightness, Color.Violet);
            }

            if (_autoScalingEnabled)
            {
                // After this loop, maxOfMaxValues holds the largest entry of _maxValues.
                int maxOfMaxValues = _maxValues[0];
                for (int i = 0; i < _maxValues.Length; i++)
                {
                    if (maxOfMaxValues < _maxValues[i])
                    {
                        int temp = maxOfMaxValues;
                        maxOfMaxValues = _maxValues[i];
                        _maxValues[i] = maxOfMaxValues;
                    }
                }

                // Sets the vertical scale to the tallest peak plus 5 points, capped at 100.
                // Example: a 12% peak sets 17. The ValueChanged handler then redraws labels and
                // signals the worker, so the next pass uses the new scale.
                if (maxOfMaxValues + 5 > 100)
                {
                    m_maxPercentUpDown.Value = 100;
                }
                else
                {
                    m_maxPercentUpDown.Value = maxOfMaxValues + 5;
                }
            }
        }

        /// <summary>
        /// Refreshes the numeric table for all seven channels. Each helper skips disabled channels
        /// so their "N/A" text stays.
        /// </summary>
        private void UpdateHistogramChannelLabels()
        {
            UpdateGreyChannelHistogramLabels();
            UpdateRedChannelHistogramLabels();
            UpdateGreenChannelHistogramLabels();
            UpdateBlueChannelHistogramLabels();
            UpdateHueChannelHistogramLabels();
            UpdateSaturationChannelHistogramLabels();
            UpdateLightnessChannelHistogramLabels();
        }

        /// <summary>
        /// The same pattern is used for every channel: disabled leaves the text alone, checked
        /// shows the computed values, and unchecked resets to zero.
        /// </summary>
        private void UpdateLightnessChannelHistogramLabels()
        {
            if (m_lightnessHistogramCheckBox.Enabled)
            {
                if (m_lightnessHistogramCheckBox.Checked)
                {
                    UpdateLabelsForHistogramStates(
                        StatisticsChannel.Lightness,
                        m_lightnessRangeValue,
                        m_lightnessMeanValue,
                        m_lightnessMaxValue,
                        m_lightnessMinValue);
                }
                else
                {
                    ResetLabelsForHistogramStates(m_lightnessRangeValue, m_lightnessMeanValue, m_lightnessMaxValue, m_lightnessMinValue);
                }
            }
        }

        private void UpdateSaturationChannelHistogramLabels()
        {
            if (m_saturationHistogramCheckBox.Enabled)
            {
                if (m_saturationHistogramCheckBox.Checked)
                {
                    UpdateLabelsForHistogramStates(
                        StatisticsChannel.Saturation,
                        m_saturationRangeValue,
                        m_saturationMeanValue,
                        m_saturationMaxValue,
                        m_saturationMinValue);
                }
                else
                {
                    ResetLabelsForHistogramStates(m_saturationRangeValue, m_saturationMeanValue, m_saturationMaxValue, m_saturationMinValue);
                }
            }
        }

        private void UpdateHueChannelHistogramLabels()
        {
            if (m_hueHistogramCheckBox.Enabled)
            {
                if (m_hueHistogramCheckBox.Checked)
                {
                    UpdateLabelsForHistogramStates(
                        StatisticsChannel.Hue,
                        m_hueRangeValue,
                        m_hueMeanValue,
                        m_hueMaxValue,
                        m_hueMinValue);
                }
                else
                {
                    ResetLabelsForHistogramStates(m_hueRangeValue, m_hueMeanValue, m_hueMaxValue, m_hueMinValue);
                }
            }
        }

        private void UpdateBlueChannelHistogramLabels()
        {
            if (m_blueHistogramCheckBox.Enabled)
            {
                if (m_blueHistogramCheckBox.Checked)
                {
                    UpdateLabelsForHistogramStates(
                        StatisticsChannel.Blue,
                        m_blueRangeValue,
                        m_blueMeanValue,
                        m_blueMaxValue,
                        m_blueMinValue);
                }
                else
                {
                    ResetLabelsForHistogramStates(m_blueRangeValue, m_blueMeanValue, m_blueMaxValue, m_blueMinValue);
                }
            }
        }

        private void UpdateGreenChannelHistogramLabels()
        {
            if (m_greenHistogramCheckBox.Enabled)
            {
                if (m_greenHistogramCheckBox.Checked)
                {
                    UpdateLabelsForHistogramStates(
                        StatisticsChannel.Green,
                        m_greenRangeValue,
                        m_greenMeanValue,
                        m_greenMaxValue,
                        m_greenMinValue);
                }
                else
                {
                    ResetLabelsForHistogramStates(m_greenRangeValue, m_greenMeanValue, m_greenMaxValue, m_greenMinValue);
                }
            }
        }

        private void UpdateRedChannelHistogramLabels()
        {
            if (m_redHistogramCheckBox.Enabled)
            {
                if (m_redHistogramCheckBox.Checked)
                {
                    UpdateLabelsForHistogramStates(
                        StatisticsChannel.Red,
                        m_redRangeValue,
                        m_redMeanValue,
                        m_redMaxValue,
                        m_redMinValue);
                }
                else
                {
                    ResetLabelsForHistogramStates(m_redRangeValue, m_redMeanValue, m_redMaxValue, m_redMinValue);
                }
            }
        }

        private void UpdateGreyChannelHistogramLabels()
        {
            if (m_greyHistogramCheckBox.Enabled)
            {
                if (m_greyHistogramCheckBox.Checked)
                {
                    UpdateLabelsForHistogramStates(
                        StatisticsChannel.Grey,
                        m_greyRangeValue,
                        m_greyMeanValue,
                        m_greyMaxValue,
                        m_greyMinValue);
                }
                else
                {
                    ResetLabelsForHistogramStates(m_greyRangeValue, m_greyMeanValue, m_greyMaxValue, m_greyMinValue);
                }
            }
        }

        private void UpdateLabelsForHistogramStates(StatisticsChannel channel, Label rangeLabel, Label meanLabel, Label maxLabel, Label minLabel)
        {
            // All four values and the mean start at zero, so if the statistics calls leave them
            // untouched, the labels show zeros.
            UInt32 maxOfRange = 0, minOfRange = 0, maxValue = 0, minValue = 0;
            float mean = 0;

            // Fills the range column, shown as "min - max" from GetRange.
            m_imageStatistics.GetRange(channel, ref minOfRange, ref maxOfRange);
            // The minimum and maximum columns come from GetPixelValueRange.
            m_imageStatistics.GetPixelValueRange(channel, ref minValue, ref maxValue);
            m_imageStatistics.GetMean(channel, ref mean);

            rangeLabel.Text = String.Format("{0} - {1}", minOfRange, maxOfRange);
            // Mean is shown with up to two decimals. The whole-number values print without
            // decimals despite the same pattern.
            meanLabel.Text = String.Format("{0:0.##}", mean);
            maxLabel.Text = String.Format("{0:0.##}", maxValue);
            minLabel.Text = String.Format("{0:0.##}", minValue);
        }

        /// <summary>
        /// Draws only channels the statistics object has enabled. Others return 0, which never
        /// raises the auto-scale peak above a real channel's value.
        /// </summary>
        private int DrawLineForHistogramStates(StatisticsChannel channel, Color lineColor)
        {
            if (m_imageStatistics.GetChannelStatus(channel))
            {
                int[] histogramData = GetHistogramData(channel);
                return DrawHistogramLine(lineColor, histogramData);
            }
            return 0;
        }

        /// <summary>
        /// Asks for the bin count first, sizes the array to it, then has the statistics object fill
        /// it.
        /// </summary>
        private int[] GetHistogramData(StatisticsChannel channel)
        {
            UInt32 numOfHistogram = 0;
            m_imageStatistics.GetNumPixelValues(channel, ref numOfHistogram);

            int[] histogramData = new int[numOfHistogram];
            m_imageStatistics.GetHistogram(channel, histogramData);

            return histogramData;
        }

        /// <summary>
        /// Draws the histogram as one line strip and returns the peak bin as a whole percentage of
        /// all pixels. Under AdjustCanvasToCurrentPercentage, the max-percent value becomes the top
        /// of the diagram.
        /// </summary>
        private int DrawHistogramLine(Color lineColor, int[] histogram)
        {
            uint imageWidth = m_cameraImage.Width;
            uint imageHeight = m_cameraImage.Height;

            // Set to 1% as the keep the function from dividing by 0
            float maxPercentValue = 1;

            GL.Color3(lineColor);
            GL.LineWidth(DIAGRAM_LINE_WIDTH);
            GL.Begin(PrimitiveType.LineStrip);

            for (int index = 0; index < histogram.Length; index++)
            {
                // x = bin / binCount × 0.9 and y = (1 - count / (W × H)) × 0.9. Example: 640×480
                // (307200 pixels), bin 128 of 256 holding 30720 pixels gives x = 0.45 and y =
                // 0.81.
                GL.Vertex2(index * (1f / histogram.Length) * DIAGRAM_IMAGE_SCALE, (1 - (histogram[index] * (1f / (imageWidth * imageHeight)))) * DIAGRAM_IMAGE_SCALE);
            }
            GL.End();

            float percentValue = 0;
            // The peak is tracked only while auto-scale is on; otherwise this returns 1. Example:
            // a peak fraction of 0.123 gives 12.3, truncated to 12.
            for (int index = 0; index < histogram.Length; index++)
            {
                percentValue = histogram[index] * (1f / (imageWidth * imageHeight));
                if (percentValue != 0 && _autoScalingEnabled && (percentValue*100) > maxPercentValue)
                {
                    maxPercentValue = percentValue * 100;
                }
            }

            return (int)maxPercentValue;
        }

        // Resets label with default value
        private void ResetLabelsForHistogramStates(Label rangeLabel, Label meanLabel, Label maxLabel, Label minLabel)
        {
            // These are the same zero texts the constructor sets for every channel, so "0" means
            // no data yet rather than unsupported.
            rangeLabel.Text = "0 - 0";
            meanLabel.Text = "0";
            maxLabel.Text = "0";
            minLabel.Text = "0";
        }

        // Resets label with N/A
        private void DisableLabelsForHistogramStates(Label rangeLabel, Label meanLabel, Label maxLabel, Label minLabel)
        {
            // Marks the channel as unsupported for the current pixel format.
            rangeLabel.Text = "N/A";
            meanLabel.Text = "N/A";
            maxLabel.Text = "N/A";
            minLabel.Text = "N/A";
        }

        /// <summary>
        /// Adds one pixel value to a running record of min, max and total. The total is later
        /// divided by the pixel count to get the mean.
        /// </summary>
        private void UpdateChannelRecord(SingleChannelRecord valueStates, float value)
        {
            if (value < valueStates.min)
            {
                valueStates.min = value;
            }

            if (value > valueStates.max)
            {
                valueStates.max = value;
            }

            valueStates.total += value;
        }

        /// <summary>
        /// The checkbox states are read here on the UI thread when drawing, separately from the
        /// flags the worker used to build the result.
        /// </summary>
        private void DrawDiagramForRowColStats(RowColStats result)
        {
            if (m_greyCheckBox.Checked)
            {
                DrawLineForRowColStats(result.Grey, Color.Gray);
            }
            if (m_redCheckBox.Checked)
            {
                DrawLineForRowColStats(result.Red, Color.Red);
            }
            if (m_greenCheckBox.Checked)
            {
                DrawLineForRowColStats(result.Green, Color.LawnGreen);
            }
            if (m_blueCheckBox.Checked)
            {
                DrawLineForRowColStats(result.Blue, Color.Blue);
            }
        }

        /// <summary>
        /// Adds one column's or row's summary to each list. The mean is total / count as a float;
        /// example: 480 pixels totalling 61440 gives 128.
        /// </summary>
        private void AddRecordToChannelStats(RowColChannelStats singleChannelStats, SingleChannelRecord channelRecord, uint totalNumOfPixelCompared)
        {
            singleChannelStats.min.Add(channelRecord.min);
            singleChannelStats.max.Add(channelRecord.max);
            singleChannelStats.mean.Add(channelRecord.total / totalNumOfPixelCompared);
        }

        /// <summary>
        /// Max, min and mean are drawn as three separate strips so they are not joined to each
        /// other. An unchecked function leaves an empty Begin/End pair, which draws nothing.
        /// </summary>
        private void DrawLineForRowColStats(RowColChannelStats singleChannelStats, Color lineColor)
        {
            GL.Color3(lineColor);
            GL.LineWidth(1f);

            GL.Begin(PrimitiveType.LineStrip);
            if (m_maxCheckBox.Checked)
            {
                for (int i = 0; i < singleChannelStats.max.Count; i++)
                {
                    DrawCurrentValueOnTheCanvas(singleChannelStats.max, i);
                }
            }
            GL.End();

            GL.Begin(PrimitiveType.LineStrip);
            if (m_minCheckBox.Checked)
            {
                for (int i = 0; i < singleChannelStats.min.Count; i++)
                {
                    DrawCurrentValueOnTheCanvas(singleChannelStats.min, i);
                }
            }
            GL.End();

            GL.Begin(PrimitiveType.LineStrip);
            if (m_meanCheckBox.Checked)
            {
                for (int i = 0; i < singleChannelStats.mean.Count; i++)
                {
                    DrawCurrentValueOnTheCanvas(singleChannelStats.mean, i);
                }
            }
            GL.End();
        }

        /// <summary>
        /// Covers the whole viewport with the label texture. Modelview is reset first so the
        /// texture ignores the diagram's centring and scaling.
        /// </summary>
        private void DrawLabels()
        {
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.Ortho(0, 1, 1, 0, 0, 1);

            // The white vertex colour keeps the texture's own colours. Texture v = 0 maps to the
            // top (y = 0), so the first bitmap row, the top of the image, is drawn at the top.
            GL.Enable(EnableCap.Texture2D);
            GL.Begin(PrimitiveType.Quads);
            GL.Color3(Color.White);
            GL.TexCoord2(0, 1);
            GL.Vertex2(0, 1);
            GL.TexCoord2(1, 1);
            GL.Vertex2(1, 1);
            GL.TexCoord2(1, 0);
            GL.Vertex2(1, 0);
            GL.TexCoord2(0, 0);
            GL.Vertex2(0, 0);
            GL.End();
        }

        /// <summary>
        /// Sets up the modelview used for the rest of the pass, then draws the grid. Texturing is
        /// turned off so the grid lines are solid colour.
        /// </summary>
        private void DrawBackgroundGrid()
        {
            GL.Disable(EnableCap.Texture2D);
            CenterCurrentCanvas();

            // On the histogram tab the percentage scaling is applied before the grid. Because the
            // matrix stays in effect, the histogram lines drawn later get the same scaling.
            if (m_tabPageControl.SelectedTab == m_histogramPage)
            {
                AdjustCanvasToCurrentPercentage();
            }

            DrawVerticalLines(Color.LightGray);
            DrawHorizontalLines(Color.LightGray);
            DrawBottomLine(Color.DarkGray);
        }

        private void AdjustCanvasToCurrentPercentage()
        {
            // Stretches y by 100 / maxPercent and shifts up, so the max-percent value reaches the
            // top while zero stays at the bottom. Example with 50: scale 2 and shift -0.45; a 50%
            // bin at y = 0.45 maps to 0, and a 0% bin at 0.9 maps back to 0.9.
            GL.Scale(1, 100 / Convert.ToDouble(m_maxPercentUpDown.Value), 1);
            GL.Translate(0, (-1 * Convert.ToDouble(100 - m_maxPercentUpDown.Value) * DIAGRAM_IMAGE_SCALE) / 100, 0);
        }

        /// <summary>
        /// Adds its vertices to the Lines primitive opened by DrawVerticalLines and ends it, so it
        /// must be called right after that method. It gives 9 lines on the row/column tab and 3 on
        /// the histogram tab, at quarter heights.
        /// </summary>
        private void DrawHorizontalLines(Color lineColor)
        {
            GL.Color3(lineColor);
            GL.LineWidth(.5f);

            int partitionNum = 0;
            if (m_tabPageControl.SelectedTab == m_rowColPlotPage)
            {
                partitionNum = 10;
            }
            else
            {
                partitionNum = 4;
            }

            for (int i = 1; i < partitionNum; i++)
            {
                float gridSize = 1f / partitionNum;

                GL.Vertex2(0, i * gridSize * DIAGRAM_IMAGE_SCALE);
                GL.Vertex2(DIAGRAM_IMAGE_SCALE, i * gridSize * DIAGRAM_IMAGE_SCALE);
            }
            GL.End();
        }

        private void HistogramWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }

        private void HistogramDrawingControl_Resize(object sender, EventArgs e) {}

        /// <summary>
        /// Only the axis labels change here (width versus height). The recalculation itself comes
        /// from the shared CheckedChanged handler.
        /// </summary>
        private void ColumnRadioButton_Click(object sender, EventArgs e)
        {
            UpdateLabels();
        }

        private void RowRadioButton_Click(object sender, EventArgs e)
        {
            UpdateLabels();
        }

        /// <summary>
        /// A tab switch changes both the label layout and the viewport. The calculation flags
        /// change on the next pass or checkbox change.
        /// </summary>
        private void TabPageControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateLabels();
            AdjustViewport();
        }

        /// <summary>
        /// Makes the GL context current, then sets the viewport. On the histogram tab it is raised
        /// by 2% of the height and made 102% tall. Example: a 262-pixel control gives offset 5 and
        /// height 267.
        /// </summary>
        private void AdjustViewport()
        {
            if (m_tabPageControl.SelectedTab == m_histogramPage)
            {
                m_histogramDrawingControl.MakeCurrent();
                GL.Viewport(0, Convert.ToInt32(m_histogramDrawingControl.Height * 0.02),
                    m_histogramDrawingControl.Width, Convert.ToInt32(m_histogramDrawingControl.Height * 1.02));
            }
            else
            {
                m_histogramDrawingControl.MakeCurrent();
                GL.Viewport(0, 0, m_histogramDrawingControl.Width, m_histogramDrawingControl.Height);
            }
        }

        /// <summary>
        /// Also fires when auto-scale sets the value. Redrawing the labels signals the worker, so
        /// the plot follows the new scale.
        /// </summary>
        private void MaxPercentUpDown_ValueChanged(object sender, EventArgs e)
        {
            UpdateLabels();
        }

        /// <summary>
        /// Uses Click, not CheckedChanged, so setting Checked in code would not update the cached
        /// flag.
        /// </summary>
        private void m_AutoScaleCheckBox_Click(object sender, EventArgs e)
        {
            _autoScalingEnabled = m_AutoScaleCheckBox.Checked;
        }

        /// <summary>
        /// A format is processed if it falls in any one of the four groups below; anything else is
        /// logged and skipped by the worker.
        /// </summary>
        private bool IsSupportedPixelFormat(PixelFormatEnums format)
        {
            if (IsSupportedColorFormat(format) || IsSupportedMonoFormat(format) || IsSupportedBayerFormat(format) || IsSupportedYUVFormat(format))
            {
                return true;
            }
            return false;
        }

        // Currently, supported color formats are : BGR8, BGRa8, RGBa8, RGB8, RGB16, BGR16
        private bool IsSupportedColorFormat(PixelFormatEnums format)
        {
            // Membership here also makes UpdateCurrentMaxPixelValue divide bits per pixel by
            // channel count, and lets statistics run on the image without conversion.
            switch (format)
            {
                case PixelFormatEnums.BGR8:
                case PixelFormatEnums.BGRa8:
                case PixelFormatEnums.RGBa8:
                case PixelFormatEnums.RGB8:
                case PixelFormatEnums.RGB16:
                case PixelFormatEnums.BGR16:
                    return true;
                default:
                    return false;
            }
        }

        // Currently, supported mono formats are : Mono8, Mono16
        private bool IsSupportedMonoFormat(PixelFormatEnums format)
        {
            // Mono formats switch the checkboxes and statistics to grey only.
            switch (format)
            {
                case PixelFormatEnums.Mono8:
                case PixelFormatEnums.Mono16:
                    return true;
                default:
                    return false;
            }
        }

        // Currently, supported bayer formats are the GR, RG and BG variants of
        // 8, 16, 12Packed, 12p, 10Packed, 10p, 10 and 12 bit.
        private bool IsSupportedBayerFormat(PixelFormatEnums format)
        {
            // Bayer frames get every channel enabled, and the worker converts them to RGBa8 before
            // computing histogram statistics.
            switch (format)
            {
                case PixelFormatEnums.BayerGR8:
                case PixelFormatEnums.BayerRG8:
                case PixelFormatEnums.BayerBG8:
                case PixelFormatEnums.BayerGR16:
                case PixelFormatEnums.BayerRG16:
                case PixelFormatEnums.BayerBG16:
                case PixelFormatEnums.BayerGR12Packed:
                case PixelFormatEnums.BayerRG12Packed:
                case PixelFormatEnums.BayerBG12Packed:
                case PixelFormatEnums.BayerGR12p:
                case PixelFormatEnums.BayerRG12p:
                case PixelFormatEnums.BayerBG12p:
                case PixelFormatEnums.BayerGR10Packed:
                case PixelFormatEnums.BayerRG10Packed:
                case PixelFormatEnums.BayerBG10Packed:
                case PixelFormatEnums.BayerGR10p:
                case PixelFormatEnums.BayerRG10p:
                case PixelFormatEnums.BayerBG10p:
                case PixelFormatEnums.BayerBG10:
                case PixelFormatEnums.BayerBG12:
                case PixelFormatEnums.BayerGR10:
                case PixelFormatEnums.BayerGR12:
                case PixelFormatEnums.BayerRG10:
                case PixelFormatEnums.BayerRG12:
                    return true;
                default:
                    return false;
            }
        }

        // Currently, supported yuv formats are : YUV411Packed, YUV422Packed, YUV411_8_UYYVYY, YUV422_8
        private bool IsSupportedYUVFormat(PixelFormatEnums format)
        {
            // Like Bayer, YUV frames are converted to RGBa8 before statistics and get every
            // channel enabled.
            switch (format)
            {
                case PixelFormatEnums.YUV411Packed:
                case PixelFormatEnums.YUV422Packed:
                case PixelFormatEnums.YUV411_8_UYYVYY:
                case PixelFormatEnums.YUV422_8:
                    return true;
                default:
                    return false;
            }
        }
    }
}
