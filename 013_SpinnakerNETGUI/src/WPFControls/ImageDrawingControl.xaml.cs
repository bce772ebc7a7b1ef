/*
 * Hosts a DirectX image drawing window in a WPF control and drives it from toolbar buttons for
 * acquisition, zoom, loupe, saving and frame-rate optimisation. Connect reads the transport-layer
 * stream nodes to decide whether acquisition may be started. It then hands the camera to the
 * drawing window and starts a ViewerParser that builds the status bar, whose completion callback
 * installs that bar and applies any settings deferred meanwhile. Drawing-window events push
 * stream, cursor and error information into the status bar and the error label. Display settings
 * round-trip through PersistentSettings, with saving suppressed during initialization or while
 * settings are applied, and Disconnect tears everything down on the dispatcher thread.
 */
namespace SpinnakerNET.GUI.WPFControls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Xml.Linq;

    using log4net;

    using SpinnakerNET.GenApi;
    using SpinnakerNET.GUI;
    using SpinnakerNET.GUI.Properties;
    using Visibility = System.Windows.Visibility;

    using MessageBox = System.Windows.MessageBox;

    public partial class ImageDrawingControl : BaseClass, INotifyPropertyChanged, ISettings
    {
        #region Fields

        /// <summary>
        /// Category name passed with every analytics event that the toolbar handlers below log.
        /// </summary>
        private const string AnalyticsEventCategory = "ImageDrawingControl";

        private static readonly ILog log = LogManager.GetLogger(typeof(ImageDrawingControl));

        /// <summary>
        /// A separately named logger that receives the toolbar analytics events, kept apart from
        /// the class logger used for diagnostics.
        /// </summary>
        private static readonly ILog analytics = LogManager.GetLogger("Analytics");

        /// <summary>
        /// The drawing window created in the constructor. Disconnect sets it to null together with
        /// _camera, and the zoom handlers dereference it only when _camera is non-null.
        /// </summary>
        private DXImageDrawingWindow _DXDrawingWindow = null;

        /// <summary>
        /// The same drawing window seen through its IDrawingControl interface. Most forwarding
        /// calls go through this reference and check it for null, so they do nothing after
        /// Disconnect.
        /// </summary>
        private IDrawingControl _drawingControl = null;

        private IManagedCamera _camera = null;

        /// <summary>
        /// Builds the dynamic status bar for the connected camera and stays null until Connect gets
        /// past SetCamera. ApplySettings, FetchSettings and the update handlers skip their
        /// status-bar work while it is null.
        /// </summary>
        private ViewerParser _viewerParser = null;

        /// <summary>
        /// Settings to apply or save. ApplySettings stores them here when it has to defer, and
        /// SaveSettings reloads, fills and saves this same instance.
        /// </summary>
        private PersistentSettings _settings = null;

        /// <summary>
        /// Red label layered over the image, which OnUpdateErrorText shows with text or collapses.
        /// </summary>
        public Label _ErrorTextLabel = null;

        private InferenceTextControl _inferenceTextLabel = null;

        /// <summary>
        /// Set by Connect with BeginAcquisition, by doStart and Start, and cleared by doStop and
        /// Stop; IsStreaming reads it together with the paused flag.
        /// </summary>
        private bool _isGrabbingImages = false;

        private bool _isPaused = false;

        private bool _isConnected = false;

        /// <summary>
        /// Set when the ViewerParser throws during Connect; the parser completion callback then
        /// leaves the status bar content as it was.
        /// </summary>
        private bool _useDefaultStatusBar = false;

        private bool _disposed = false;

        /// <summary>
        /// True while ApplySettings copies values into the UI. SaveSettings returns early during
        /// that time, so change events raised by those assignments do not write half-applied values
        /// back.
        /// </summary>
        private bool _applyingSettings = false;

        /// <summary>
        /// Set when settings arrive before the status bar exists or while the parser is busy. The
        /// parser completion callback applies the stored settings and clears it.
        /// </summary>
        private bool _delayApplyingSettings = false;

        /// <summary>
        /// Serializes Disconnect so two callers cannot both pass its connected check and tear down
        /// twice.
        /// </summary>
        private readonly object _instanceLock = new object();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ImageDrawingControl(bool streamOnlyMode = false)
        {
            // Suppresses SaveSettings, doStart, doStop and the click handlers until the
            // constructor finishes, so applying the stored settings below does not save them
            // straight back.
            _initializing = true;

            this.InitializeComponent();

            // Stream-only mode hides the expander and the status bar, leaving only the image area.
            if (streamOnlyMode)
            {
                myExpander.Visibility = Visibility.Collapsed;
                m_statusbar.Visibility = Visibility.Collapsed;
            }

            if (this._settings == null)
            {
                this._settings = PersistentSettings.Instance;
            }

            // Cleans up the drawing window when the dispatcher shuts down, which covers
            // application exit even when Disconnect has not been called.
            this.Dispatcher.ShutdownStarted += this.Dispatcher_ShutdownStarted;

            if (_DXDrawingWindow == null)
            {
                this._DXDrawingWindow = new DXImageDrawingWindow(this);
                this._DXDrawingWindow.OnSettingsChanged += this.DXDrawingWindow_OnSettingsChanged;
            }

            if (this._ErrorTextLabel == null)
            {
                // Created once and added to the drawing panel below; it starts hidden because
                // DisableControls clears the error text.
                this._ErrorTextLabel = new Label
                                           {
                                               Foreground = Brushes.Red,
                                               FontSize = 20,
                                               VerticalAlignment = VerticalAlignment.Top,
                                               HorizontalAlignment = HorizontalAlignment.Left
                                           };
            }

            if (this._inferenceTextLabel == null)
            {
                // The inference label comes from the drawing window but is placed in this
                // control's panel beside the image.
                _inferenceTextLabel = this._DXDrawingWindow.GetInferenceLabel();
            }

            // Order matters: later children of the panel render above earlier ones, so the error
            // and inference labels appear over the image.
            m_drawingWindow.Children.Add(this._DXDrawingWindow);
            m_drawingWindow.Children.Add(this._ErrorTextLabel);
            m_drawingWindow.Children.Add(this._inferenceTextLabel);

            // Every later call made through the IDrawingControl interface reaches this same
            // window.
            this._drawingControl = this._DXDrawingWindow;

            this._DXDrawingWindow.OnUpdateCursorInformation += this.OnUpdateCursorInformation;
            this._DXDrawingWindow.OnUpdateStreamInformation += this.OnUpdateStreamInformation;
            this._DXDrawingWindow.OnUpdateErrorText += this.OnUpdateErrorText;

            // Starts with every toolbar button disabled. _drawingControl must already be assigned
            // because a checked loupe button is toggled off through it.
            DisableControls();

            // No status bar exists yet, so this applies the display options now and marks the
            // status-bar selection as deferred until the parser finishes.
            this.ApplySettings(_settings);

            _initializing = false;
        }

        #endregion Constructors

        #region Delegates

        public delegate void ImageGrabbedEvent(ref IManagedImage image);

        #endregion Delegates

        #region Public Methods and Operators

        /// <summary>
        /// Has three outcomes: with the parser busy, everything is stored and deferred; with no
        /// parser yet, the display options are applied and only the item selection is deferred;
        /// otherwise both are applied. Status-bar items whose names are not in the stored list keep
        /// their current visibility.
        /// </summary>
        public void ApplySettings(PersistentSettings settings)
        {
            // if the viewer parser is busy
            // wait to apply the settings
            // until it's done setting up

            if (_viewerParser != null && _viewerParser.IsBusy)
            {
                this._delayApplyingSettings = true;
                this._settings = settings;
            }
            else
            {
                // if the display window is
                // null, jump out
                if (this._DXDrawingWindow == null)
                {
                    return;
                }

                this._applyingSettings = true;
                // The IsInitializingContextMenu flag brackets only the property assignments below
                // and is reset before either later exit.
                this._DXDrawingWindow.IsInitializingContextMenu = true;

                this._DXDrawingWindow.HoldImageEnable = settings.ImageDrawingWindowPersistentSettings.HoldLastImage;
                this._DXDrawingWindow.CurrentColorProcessingMethod =
                    settings.ImageDrawingWindowPersistentSettings.ColorProcessingAlgorithm;
                this._DXDrawingWindow.StretchToFitEnable = settings.ImageDrawingWindowPersistentSettings.StretchToFit;
                this._DXDrawingWindow.DrawImageEnable = settings.ImageDrawingWindowPersistentSettings.EnableDrawImage;
                this._DXDrawingWindow.CrosshairDraw = settings.ImageDrawingWindowPersistentSettings.EnableCrosshair;
                this._DXDrawingWindow.CurrentRotationAngle = settings.ImageDrawingWindowPersistentSettings.RotationAngle;
                this._DXDrawingWindow.IsInitializingContextMenu = false;

                // The display options are already applied, but the item selection needs the
                // parser's models, so the settings are kept for
                // parser_UICreationCompletedEventCallback.
                if (this._viewerParser == null)
                {
                    this._delayApplyingSettings = true;
                    this._settings = settings;
                    this._applyingSettings = false;
                    return;
                }

                // Matching is by item Name across the children of every model, so one stored name
                // can make several items visible.
                foreach (ViewerParser.StatusbarHierarchicalModel model in this._viewerParser.Models)
                {
                    foreach (DynamicStatusBarViewModel item in model.Children)
                    {
                        if (settings.ImageDrawingWindowPersistentSettings.SelectedItems.Contains(item.Name))
                        {
                            item.IsVisible = true;
                        }
                    }
                }

                this._applyingSettings = false;
            }
        }

        /// <summary>
        /// The reverse of ApplySettings: it reads the current display options from the drawing
        /// window into settings and, when a status bar exists, rebuilds SelectedItems from the
        /// visible items. Without a parser, the stored selection is left untouched, so a save made
        /// before the status bar is built keeps the previous list.
        /// </summary>
        public void FetchSettings(PersistentSettings settings)
        {
            settings.ImageDrawingWindowPersistentSettings.HoldLastImage = this._DXDrawingWindow.HoldImageEnable;
            settings.ImageDrawingWindowPersistentSettings.ColorProcessingAlgorithm =
                this._DXDrawingWindow.CurrentColorProcessingMethod;
            settings.ImageDrawingWindowPersistentSettings.StretchToFit = this._DXDrawingWindow.StretchToFitEnable;
            settings.ImageDrawingWindowPersistentSettings.EnableDrawImage = this._DXDrawingWindow.DrawImageEnable;
            settings.ImageDrawingWindowPersistentSettings.EnableCrosshair = this._DXDrawingWindow.CrosshairDraw;
            settings.ImageDrawingWindowPersistentSettings.RotationAngle = this._DXDrawingWindow.CurrentRotationAngle;
            settings.ImageDrawingWindowPersistentSettings.ShowInferenceLabel = this._DXDrawingWindow.ShowInferenceLabel;

            if (this._viewerParser == null)
            {
                return;
            }

            // The list is cleared and rebuilt rather than merged, so an item hidden since the last
            // save drops out. The Contains check keeps a name found under two models from being
            // stored twice.
            settings.ImageDrawingWindowPersistentSettings.SelectedItems.Clear();

            foreach (ViewerParser.StatusbarHierarchicalModel model in this._viewerParser.Models)
            {
                foreach (DynamicStatusBarViewModel item in model.Children)
                {
                    if (item.IsVisible
                        && !settings.ImageDrawingWindowPersistentSettings.SelectedItems.Contains(item.Name))
                    {
                        settings.ImageDrawingWindowPersistentSettings.SelectedItems.Add(item.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the stored settings first, so FetchSettings overwrites only the image-window
        /// values and everything else is saved as it was loaded.
        /// </summary>
        public void SaveSettings()
        {
            // Skipped during construction and while ApplySettings runs, since saving then would
            // persist values that are still being applied.
            if (_initializing || _applyingSettings)
            {
                return;
            }

            _settings.LoadPersistentSettings();
            FetchSettings(_settings);
            _settings.SavePersistentSettings();
        }

        /// <summary>
        /// Any settings change reported by the drawing window is saved at once, subject to the
        /// guards in SaveSettings.
        /// </summary>
        private void DXDrawingWindow_OnSettingsChanged()
        {
            SaveSettings();
        }

        /// <summary>
        /// Forwarded to the drawing window; after Disconnect there is none and the call does
        /// nothing.
        /// </summary>
        public void SetZoomPercentage(double zoomPercentage)
        {
            if (_drawingControl != null)
            {
                _drawingControl.SetZoomPercentage(zoomPercentage);
            }
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// Dispose Method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only the disposed flag is kept here; the base disposal runs on every call regardless
            // of the flag.
            if (!this._disposed)
            {
                if (disposing)
                {
                }

                this._disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Makes statusbar controls that are of the types
        /// Gentl, Genicam, and Stream refresh.  All other
        /// statusbar controls get their values from the
        /// stream information according to their item type.
        /// </summary>
        /// <param name="information">Information sent from the DXImageDrawingWindow
        /// that includes information like Display Framerate,
        /// camera framerate, stream type, width, height, size,
        /// etc.  This is an event that updates when the drawing
        /// window has finished drawing an image.</param>
        private void OnUpdateStreamInformation(ImageStreamInformation information)
        {
            if (this._viewerParser != null)
            {
                foreach (ViewerParser.StatusbarHierarchicalModel model in this._viewerParser.Models)
                {
                    foreach (DynamicStatusBarViewModel item in model.Children)
                    {
                        // Items backed by nodes (gentl, genicam, stream) refresh by invalidating
                        // their label control, but only while visible. They then continue to the
                        // next item, skipping the value switch. Viewer-control and other items
                        // fall through and are filled from information by ItemType.
                        switch (item.UINamespace)
                        {
                            case UINameSpace.gentl:
                            case UINameSpace.genicam:
                            case UINameSpace.stream:
                                {
                                    if (item.IsVisible && item.GeniCamLabelControl != null)
                                    {
                                        item.GeniCamLabelControl.InvalidateNode();
                                    }
                                }

                                continue;

                            case UINameSpace.viewerctrl:
                                break;
                            case UINameSpace.undefined:
                                break;
                            default:
                                break;
                        }

                        // Each item type copies one field from the information object; item types
                        // not listed keep their previous value.
                        switch (item.ItemType)
                        {
                            case DynamicStatusBarItemTypes.bpp:
                                item.Value = information.BPP;
                                break;

                            case DynamicStatusBarItemTypes.cursorposition:
                                item.Value = information.CursorPosition;
                                break;

                            case DynamicStatusBarItemTypes.displayfps:
                                item.Value = information.ConvertedDisplayedFPS;
                                break;

                            case DynamicStatusBarItemTypes.displaysize:
                                item.Value = information.DisplaySize;
                                break;

                            case DynamicStatusBarItemTypes.height:
                                item.Value = information.Height;
                                break;

                            case DynamicStatusBarItemTypes.millisecond:
                                item.Value = information.Milliseconds;
                                break;

                            case DynamicStatusBarItemTypes.pixelformat:
                                item.Value = information.PixelFormat;
                                break;

                            case DynamicStatusBarItemTypes.pixelvalue:
                                item.Value = information.PixelValue;
                                break;

                            case DynamicStatusBarItemTypes.processedfps:
                                item.Value = information.ProcessedFPS;
                                break;

                            case DynamicStatusBarItemTypes.receivedfps:
                                item.Value = information.ReceivedFPS;
                                break;
                            case DynamicStatusBarItemTypes.cameraleaderfps:
                                item.Value = information.CameraLeaderFPS;
                                break;

                            case DynamicStatusBarItemTypes.seconds:
                                item.Value = information.Seconds;
                                break;

                            case DynamicStatusBarItemTypes.width:
                                item.Value = information.Width;
                                break;

                            case DynamicStatusBarItemTypes.zoomlevel:
                                item.Value = information.ZoomLevel;
                                break;
                            case DynamicStatusBarItemTypes.frameid:
                                item.Value = information.FrameID;
                                break;
                            case DynamicStatusBarItemTypes.timestamp:
                                item.Value = information.Timestamp;
                                break;
                            case DynamicStatusBarItemTypes.compressionratio:
                                item.Value = information.CompressionRatio;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds statusbar controls that have a type of CursorPosition,
        /// ZoomLevel, or PixelValue.
        /// </summary>
        /// <param name="information"></param>
        private void OnUpdateCursorInformation(ImageStreamInformation information)
        {
            // Only the cursor position, zoom level and pixel value items are updated here, so
            // every other item keeps the value from the last stream update.
            if (this._viewerParser != null)
            {
                foreach (ViewerParser.StatusbarHierarchicalModel model in this._viewerParser.Models)
                {
                    foreach (DynamicStatusBarViewModel item in model.Children)
                    {
                        switch (item.ItemType)
                        {
                            case DynamicStatusBarItemTypes.cursorposition:
                                item.Value = information.CursorPosition;
                                break;
                            case DynamicStatusBarItemTypes.zoomlevel:
                                item.Value = information.ZoomLevel;
                                break;
                            case DynamicStatusBarItemTypes.pixelvalue:
                                item.Value = information.PixelValue;
                                break;
                            case DynamicStatusBarItemTypes.undefined:
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs synchronously on the dispatcher thread, so the drawing window's events may call it
        /// from any thread. An empty string hides the label instead of showing blank red text.
        /// </summary>
        private void OnUpdateErrorText(string errorText)
        {
            this.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new ThreadStart(
                    delegate
                        {
                            if (errorText == String.Empty)
                            {
                                this._ErrorTextLabel.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                this._ErrorTextLabel.Content = errorText;
                                this._ErrorTextLabel.Visibility = Visibility.Visible;
                            }
                        }));
        }

        /// <summary>
        /// Returns the toolbar to its disconnected state. A checked loupe is first toggled off
        /// through the drawing control and unchecked, so the tool and the button stay in step.
        /// </summary>
        private void DisableControls()
        {
            if (btn_loupe_tool.IsChecked.Equals(true))
            {
                this._drawingControl.ToggleLoupeTool();
                this.btn_loupe_tool.IsChecked = false;
            }

            btn_Start.IsEnabled = false;
            btn_Snap.IsEnabled = false;
            btn_Stop.IsEnabled = false;
            btn_zoomin.IsEnabled = false;
            btn_zoomout.IsEnabled = false;
            btn_loupe_tool.IsEnabled = false;
            btn_Save.IsEnabled = false;

            this.btn_OptimizeFrameRate.IsEnabled = false;

            this.OnUpdateErrorText(String.Empty);
        }

        /// <summary>
        /// After Disconnect the reference is null and cleanup is skipped, because Disconnect has
        /// already disconnected the drawing control.
        /// </summary>
        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            if (this._drawingControl != null)
            {
                this._drawingControl.CleanUp();
            }
        }

        /// <summary>
        /// Attaches a camera and reports success. The steps run in order: detect stream
        /// capabilities, reject a second connection, choose the node map, bind the acquisition-mode
        /// combo, record the serial, give the camera to the drawing window, start the status-bar
        /// parser, then set the buttons. It returns false with no drawing control, a failed
        /// SetCamera or a null camera, and throws when already connected or when the parser fails.
        /// </summary>
        public bool Connect(
            IManagedCamera camera,
            INodeMap map = null,
            bool BeginAcquisition = true,
            IManagedInterface parentInterface = null)
        {
            #region Detect Stream Mode

            bool streamingMVA = false;
            bool streamingLWF = false;
            bool gigeStreaming = false;
            bool usb3Streaming = false;

            bool filterDriverNodeTrue = false;

            // The filter driver status comes from the parent interface's transport-layer node map.
            // Without a parent interface, or when the node or its Enabled entry is unreadable, the
            // driver counts as not enabled.
            if (parentInterface != null)
            {
                Enumeration filterDriverStatus = parentInterface.GetTLNodeMap().GetNode<Enumeration>("FilterDriverStatus");

                if (filterDriverStatus != null && filterDriverStatus.IsReadable)
                {
                    IEnumEntry enabled = filterDriverStatus.GetEntryByName("Enabled");

                    if (enabled != null && enabled.IsReadable)
                    {
                        // Compares the enumeration's current integer value with the integer value
                        // of its Enabled entry.
                        filterDriverNodeTrue = filterDriverStatus.Value.Int == enabled.Value;
                    }
                }
            }

            INodeMap TLStreamNodeMap = camera.GetTLStreamNodeMap();

            Enumeration streamMode = TLStreamNodeMap.GetNode<Enumeration>("StreamMode");

            // Stream mode and type are compared by the text their nodes' ToString gives, so any
            // other mode or type leaves both flags of its pair false.
            if (streamMode != null && streamMode.IsReadable)
            {
                if (streamMode.ToString().Equals("LWF"))
                {
                    streamingLWF = true;
                }

                if (streamMode.ToString().Equals("MVA"))
                {
                    streamingMVA = true;
                }
            }

            Enumeration streamType = TLStreamNodeMap.GetNode<Enumeration>("StreamType");

            if (streamType != null && streamType.IsReadable)
            {
                if (streamType.ToString().Equals("USB3Vision"))
                {
                    usb3Streaming = true;
                }

                if (streamType.ToString().Equals("GigEVision"))
                {
                    gigeStreaming = true;
                }
            }

            #endregion Detect Stream Mode

            if (this._isConnected)
            {
                throw new InvalidOperationException("Already connected.");
            }

            if (this._drawingControl != null)
            {
                this._camera = camera;

                // A node map already held is kept; otherwise the supplied map is used, falling
                // back to the camera's own node map.
                if (this._nodeMap == null)
                {
                    if (map != null)
                    {
                        this._nodeMap = map;
                    }
                    else
                    {
                        this._nodeMap = camera.GetNodeMap();
                    }
                }

                // Adding AcqMode Selector Functionality
                try
                {
                    // Binds the combo box to the AcquisitionMode node. If that fails, the combo
                    // and its separator are hidden and connection continues.
                    cboAcqModeSelector.Connect(this._nodeMap, "AcquisitionMode", "");

                    this.cboAcqModeSelector.lockIcon.Visibility = Visibility.Collapsed;
                    this.cboAcqModeSelector.VerticalAlignment = VerticalAlignment.Center;
                    this.cboAcqModeSelector.label.HorizontalAlignment = HorizontalAlignment.Center;
                }
                catch (Exception exA)
                {
                    log.Debug("Problem connecting Acquisition Mode ComboBox control.", exA);

                    cboAcqModeSelector.Visibility = Visibility.Collapsed;
                    cboSeparator.Visibility = Visibility.Collapsed;
                }

                // The serial number is read once from the node map and is later compared in
                // OnDeviceRemoval to recognise removal of this camera.
                if (string.IsNullOrWhiteSpace(this._serialNumber))
                {
                    this._serialNumber = BaseClass.RetrieveSerialNumber(this._nodeMap);
                }

                // A SetCamera failure shows a message, disables the whole control and returns
                // false before any status bar or button state is set up.
                if (!this._drawingControl.SetCamera(this._camera, BeginAcquisition))
                {
                    System.Windows.Forms.MessageBox.Show(
                        "Error setting new camera object!",
                        "ImageDrawingControl Error");

                    this.IsEnabled = false;

                    return false;
                }

                try
                {
                    /* Check For Null Device */
                    if (camera == null)
                    {
                        return false;
                    }
                    // The status bar layout comes from an XML resource. The completion callback is
                    // registered before ParserUI starts, so completion reaches
                    // parser_UICreationCompletedEventCallback.
                    XElement uiXML = XElement.Parse(Properties.Resources.StatusBarXml);
                    log.Debug($"{this.FormattedSerialNumber}Viewer Parser Starting");
                    this._viewerParser = new ViewerParser(camera, this._nodeMap, null, null, uiXML);
                    this._viewerParser.UICreationCompletedEventCallback += this.parser_UICreationCompletedEventCallback;
                    this._viewerParser.ParserUI();
                }
                catch (Exception exB)
                {
                    // A parser failure marks the default status bar for use and rethrows, so
                    // InitializeControls is not run and the control stays flagged as not
                    // connected.
                    log.Error($"{this.FormattedSerialNumber}ImageDrawingControl ViewerParser Exception.", exB);
                    this._useDefaultStatusBar = true;
                    throw;
                }

                // Sets the button states for the chosen mode; Start and Snap are recomputed right
                // after from the stream capabilities.
                this.InitializeControls(BeginAcquisition);

                this._isGrabbingImages = BeginAcquisition;
                this._isConnected = true;

                this.RegisterInterfaceEvents();

                // A stream in MVA mode, or a stream in LWF mode with the filter driver enabled,
                // counts as available. A GigE stream in LWF mode without an enabled driver does
                // not, so Start and Snap stay disabled and both tooltips point to the filter
                // driver. USB3 streams need only that acquisition has not already begun.
                var mvaLWFisAvailable = (filterDriverNodeTrue && streamingLWF) || streamingMVA;

                this.btn_Start.IsEnabled = !BeginAcquisition && (usb3Streaming || (gigeStreaming && mvaLWFisAvailable));
                this.btn_Snap.IsEnabled = this.btn_Start.IsEnabled;

                string tooltip = "Start Device Acquisition";
                string tooltip2 = "Single Image Acquisition";

                if (gigeStreaming && !mvaLWFisAvailable)
                {
                    tooltip = "GigE Filter Driver needs to be installed to stream";
                    tooltip2 = "GigE Filter Driver needs to be installed to stream";
                }


                this.btn_Start.ToolTip = tooltip;
                this.btn_Snap.ToolTip = tooltip2;

                return true;
            }
            else
            {
                this._isConnected = false;

                return false;
            }
        }

        /// <summary>
        /// Checks the first submenu entry whose header equals subMenuItem, under the first
        /// top-level status bar menu entry whose header equals contextMenuItem. A submenu header
        /// that is not a string makes the inner loop throw, and the search moves on to the next
        /// top-level entry.
        /// </summary>
        private void setCheckedEnableContextMenu(string contextMenuItem, string subMenuItem)
        {
            #region Enable Compression Ratio Display

            foreach (MenuItem item in this.m_statusbar.ContextMenu.Items)
            {
                if ((string)item.Header == contextMenuItem)
                {
                    try
                    {
                        foreach (MenuItem subitem in item.Items)
                        {
                            if (subitem.Header != null && (string)subitem.Header == subMenuItem)
                            {
                                subitem.IsChecked = true;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    break;
                }
            }

            #endregion Enable Compression Ratio Display
        }

        /// <summary>
        /// Runs when the parser has built the status bar. Deferred settings are applied first, so
        /// the selected items are already visible when the old content is cleared and the parser's
        /// panel and menu are installed. Closing that menu saves the selection.
        /// </summary>
        private void parser_UICreationCompletedEventCallback(WrapPanel panel)
        {
            if (!this._useDefaultStatusBar)
            {
                if (this._delayApplyingSettings && this._settings != null)
                {
                    this.ApplySettings(this._settings);

                    this._delayApplyingSettings = false;
                }

                this.m_statusbar.Items.Clear();
                this.m_statusbar.ContextMenu = this._viewerParser.Menu;
                this.m_statusbar.Items.Add(this._viewerParser.Panel);
                this.m_statusbar.ContextMenuClosing += this.ContextMenu_ContextMenuClosing;

                // When the drawing window uses compression, the compression ratio entry under the
                // Image Info menu is checked so that value shows in the status bar.
                if (this._DXDrawingWindow != null && this._DXDrawingWindow.UsingCompression)
                {
                    this.setCheckedEnableContextMenu("Image Info", "Compression Ratio: ");
                }
            }

            log.Debug(String.Format("{0}Viewer Parser Finished!", this.FormattedSerialNumber));
        }

        private void ContextMenu_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            this.SaveSettings();
        }

        /// <summary>
        /// Ignored before any node map is held. The numeric serial is compared as decimal text with
        /// the stored serial, and a match queues Disconnect on the dispatcher with BeginInvoke, so
        /// the removal callback returns without waiting.
        /// </summary>
        protected override void OnDeviceRemoval(ulong serialNumber)
        {
            if (this._nodeMap == null)
            {
                return;
            }

            string camSerialNumber = serialNumber.ToString();

            // Check whether the camera removed is the one currently being used
            try
            {
                if (camSerialNumber == this._serialNumber)
                {
                    // Lost the camera
                    // Disconnect the camera in the GUI thread
                    this.Dispatcher.BeginInvoke(new ThreadStart(() => { this.Disconnect(); }));
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// The public entry points reuse the button handlers with null event arguments, so they log
        /// the same analytics as a click. Start marks grabbing only while connected.
        /// </summary>
        public void Start()
        {
            if (this._isConnected)
            {
                this.btn_Start_Click(this, null);
                this._isGrabbingImages = true;
            }
        }

        /// <summary>
        /// Ignored unless the Snap button is enabled, which depends on the stream capabilities
        /// found by Connect and on the snap state.
        /// </summary>
        public void Snap()
        {
            if (this._isConnected && this.btn_Snap.IsEnabled)
            {
                this.btn_Snap_Click(this, null);
            }
        }

        public void Stop()
        {
            if (this._isConnected)
            {
                this.btn_Stop_Click(this, null);
                this._isGrabbingImages = false;
            }
        }

        public bool IsConnected()
        {
            return this._isConnected;
        }

        /// <summary>
        /// Streaming means images are being grabbed and the control is not paused.
        /// </summary>
        public bool IsStreaming()
        {
            return this._isGrabbingImages && this._isPaused == false;
        }

        /// <summary>
        /// Holds the instance lock and runs synchronously on the dispatcher, so teardown is
        /// finished when this returns. The drawing control disconnects first, then the
        /// acquisition-mode combo (failures only logged), then the parser. Buttons are reset while
        /// _drawingControl is still set, since DisableControls may toggle the loupe through it.
        /// Only then are the references dropped, after which Connect finds no drawing control and
        /// returns false.
        /// </summary>
        public override void Disconnect()
        {
            lock (this._instanceLock)
            {
                if (!this._isConnected)
                {
                    return;
                }

                this.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new ThreadStart(
                        delegate
                            {
                                this._drawingControl.Disconnect();

                                try
                                {
                                    this.cboAcqModeSelector.Disconnect();
                                }
                                catch (Exception ex)
                                {
                                    log.Debug(ex);
                                }

                                if (this._viewerParser != null)
                                {
                                    this._viewerParser.Cleanup();
                                }

                                this.DisableControls();

                                this._isConnected = false;
                                this._camera = null;

                                // Removes the drawing window and both labels from the panel before
                                // the references are cleared.
                                m_drawingWindow.Children.Clear();
                                this._drawingControl = null;
                                this._DXDrawingWindow = null;

                                base.Disconnect();
                            }));
            }
        }

        public void SetRenderingMethod(bool GPURenderingEnabled)
        {
            if (this._drawingControl != null)
            {
                this._drawingControl.SetRenderingMethod(GPURenderingEnabled);
            }
        }

        /// <summary>
        /// Example: BeginAcquisition true enables Stop, zoom and loupe and disables Start, Snap and
        /// optimize; Save also needs the drawing control to be holding an image. With false the
        /// enabled states are reversed and Save stays disabled.
        /// </summary>
        private void InitializeControls(bool BeginAcquisition)
        {
            this.btn_Start.IsEnabled = !BeginAcquisition;
            this.btn_Snap.IsEnabled = !BeginAcquisition;
            this.btn_Stop.IsEnabled = BeginAcquisition;
            this.btn_zoomin.IsEnabled = BeginAcquisition;
            this.btn_zoomout.IsEnabled = BeginAcquisition;
            this.btn_loupe_tool.IsEnabled = BeginAcquisition;
            this.btn_Save.IsEnabled = BeginAcquisition && this._drawingControl.GetImageHoldingStatus();

            this.btn_OptimizeFrameRate.IsEnabled = !BeginAcquisition;
        }

        /// <summary>
        /// Starts streaming through the drawing control and does nothing while initializing. On
        /// failure the buttons return to the stopped state. Invalid-buffer and out-of-memory errors
        /// are shown in a message box and swallowed, and any other exception is rethrown.
        /// </summary>
        public void doStart()
        {
            if (!_initializing)
            {
                try
                {
                    this._drawingControl.Start();

                    this._isGrabbingImages = true;

                    this.btn_Snap.IsEnabled = false;
                    this.btn_Start.IsEnabled = false;
                    this.btn_Stop.IsEnabled = true;
                    this.btn_Save.IsEnabled = true;
                    this.btn_zoomin.IsEnabled = true;
                    this.btn_zoomout.IsEnabled = true;
                    this.btn_loupe_tool.IsEnabled = true;
                    this.btn_OptimizeFrameRate.IsEnabled = false;
                }
                catch (Exception ex)
                {
                    this.btn_Snap.IsEnabled = true;
                    this.btn_Start.IsEnabled = true;
                    this.btn_Stop.IsEnabled = false;
                    this.btn_zoomin.IsEnabled = false;
                    this.btn_zoomout.IsEnabled = false;
                    this.btn_loupe_tool.IsEnabled = false;
                    this.btn_Save.IsEnabled = false;
                    this.btn_OptimizeFrameRate.IsEnabled = true;

                    // The exact-type comparison means only a SpinnakerException itself, not a
                    // subclass, reaches the error-code handling; anything else is rethrown.
                    if (ex.GetType() == typeof(SpinnakerException))
                    {
                        SpinnakerException spinEx = (SpinnakerException)ex;

                        if (spinEx.ErrorCode == Error.SPINNAKER_ERR_INVALID_BUFFER)
                        {
                            System.Windows.Forms.MessageBox.Show(
                                ex.Message.ToString(),
                                "Invalid Buffer",
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        else if (spinEx.ErrorCode == Error.SPINNAKER_ERR_OUT_OF_MEMORY)
                        {
                            System.Windows.Forms.MessageBox.Show(
                                ex.Message.ToString(),
                                "Out of Memory",
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        else
                        {
                            throw;
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        private void btn_Start_Click(object sender, RoutedEventArgs e)
        {
            // Each toolbar handler logs an analytics event before acting, carrying the device
            // model name or an empty string when no camera is attached.
            AnalyticsEventLog(
                analytics,
                AnalyticsEventCategory,
                "Play",
                "",
                this._camera == null ? "" : this._camera.DeviceModelName);

            this.doStart();
        }

        /// <summary>
        /// With true, locks the toolbar during a single-image acquisition, leaving only Stop, zoom
        /// and loupe usable. With false, restores the stopped layout with Save enabled and leaves
        /// the zoom buttons as they were.
        /// </summary>
        public void setSnapState(bool isOn)
        {
            if (isOn)
            {
                // Detaching the Checked handler and disabling hit testing keeps a second snap from
                // starting while one is in progress; the handler is reattached when the snap state
                // is turned off.
                this.btn_Snap.Checked -= this.btn_Snap_Click;
                this.btn_Snap.IsHitTestVisible = false;
                this.btn_Snap.IsEnabled = false;
                this.btn_Start.IsEnabled = false;
                this.btn_Stop.IsEnabled = true;
                this.btn_zoomin.IsEnabled = true;
                this.btn_zoomout.IsEnabled = true;
                this.btn_loupe_tool.IsEnabled = true;
                this.btn_Save.IsEnabled = false;
                this.btn_OptimizeFrameRate.IsEnabled = false;
            }
            else
            {
                this.btn_Snap.Checked += this.btn_Snap_Click;
                this.btn_Snap.IsHitTestVisible = true;
                this.btn_Snap.IsEnabled = true;
                // Unchecking raises Unchecked rather than Checked, so the handler just reattached
                // does not fire here.
                this.btn_Snap.IsChecked = false;
                this.btn_Start.IsEnabled = true;
                this.btn_Stop.IsEnabled = false;
                this.btn_Save.IsEnabled = true;
                this.btn_loupe_tool.IsEnabled = true;
                this.btn_OptimizeFrameRate.IsEnabled = true;
            }
        }

        private void btn_Snap_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsEventLog(
                analytics,
                AnalyticsEventCategory,
                "Snap",
                "",
                this._camera == null ? "" : this._camera.DeviceModelName);

            // The snap state is set before Snap, so the toolbar is already locked when the drawing
            // control starts the acquisition.
            if (this.btn_Snap.IsEnabled)
            {
                this.setSnapState(true);
                this._drawingControl.Snap();
            }
        }

        /// <summary>
        /// Stops acquisition on the UI thread, marshalling through a synchronous Invoke when called
        /// from another thread, and does nothing without a camera or while initializing. Errors are
        /// only logged. The finally block always re-enables Snap, Start and optimize and disables
        /// Stop, so the user can restart. Save stays enabled only while the drawing control holds
        /// an image.
        /// </summary>
        public void doStop()
        {
            if (this._camera != null && this._initializing == false)
            {
                if (this.Dispatcher.CheckAccess())
                {
                    try
                    {
                        try
                        {
                            // The flag is cleared before Stop, so IsStreaming reports false even
                            // if stopping throws.
                            this._isGrabbingImages = false;

                            if (this._drawingControl != null)
                            {
                                this._drawingControl.Stop();
                            }

                            this.OnUpdateErrorText(String.Empty);

                            if (this._drawingControl != null && this._drawingControl.GetImageHoldingStatus())
                            {
                                this.btn_Save.IsEnabled = true;
                            }
                            else
                            {
                                this.btn_Save.IsEnabled = false;
                            }

                            if (this.btn_loupe_tool.IsChecked.Equals(true))
                            {
                                this._drawingControl.ToggleLoupeTool();
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Debug($"doStop with dispatch exception: {ex}");
                        }
                    }
                    finally
                    {
                        this.btn_Snap.IsEnabled = true;
                        this.btn_Start.IsEnabled = true;
                        this.btn_Stop.IsEnabled = false;
                        this.btn_OptimizeFrameRate.IsEnabled = true;
                    }
                }
                else
                {
                    this.Dispatcher.Invoke(
                        DispatcherPriority.Normal,
                        new ThreadStart(
                            delegate
                                {
                                    try
                                    {
                                        try
                                        {
                                            this._isGrabbingImages = false;
                                            this._drawingControl.Stop();
                                            this.OnUpdateErrorText(String.Empty);

                                            if (this._drawingControl != null
                                                && this._drawingControl.GetImageHoldingStatus())
                                            {
                                                this.btn_Save.IsEnabled = true;
                                            }
                                            else
                                            {
                                                this.btn_Save.IsEnabled = false;
                                            }

                                            if (this.btn_loupe_tool.IsChecked.Equals(true))
                                            {
                                                this._drawingControl.ToggleLoupeTool();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            log.Debug($"doStop exception, camera not valid: {ex}");
                                        }
                                    }
                                    finally
                                    {
                                        this.btn_Snap.IsEnabled = true;
                                        this.btn_Start.IsEnabled = true;
                                        this.btn_Stop.IsEnabled = false;
                                        this.btn_OptimizeFrameRate.IsEnabled = true;
                                    }
                                }));
                }
            }
        }

        private void btn_Stop_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsEventLog(
                analytics,
                AnalyticsEventCategory,
                "Stop",
                "",
                this._camera == null ? "" : this._camera.DeviceModelName);

            this.doStop();
        }

        private void btn_Histogram_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsEventLog(
                analytics,
                AnalyticsEventCategory,
                "Histogram Toggle",
                "",
                this._camera == null ? "" : this._camera.DeviceModelName);

            // As with the recorder, loupe and save buttons, the histogram acts only with a camera
            // attached and outside initialization.
            if (this._camera != null && this._initializing == false)
            {
                this._drawingControl.ToggleHistogramWindow();
            }
        }

        /// <summary>
        /// After a Yes confirmation, it aborts with a message when there is no camera,
        /// initialization is running, the camera is not initialized or its node map cannot be
        /// fetched. Each node is then set independently, and a failure is logged at debug level
        /// while the rest continue. Exposure time comes last because its loop depends on the frame
        /// rate that the earlier settings produce.
        /// </summary>
        private void btn_OptimizeFrameRate_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsEventLog(
                analytics,
                AnalyticsEventCategory,
                "FPS Optimize",
                "",
                this._camera == null ? "" : this._camera.DeviceModelName);

            MessageBoxResult result = MessageBox.Show(
                string.Format(
                    "This will overwrite these settings of the camera:"
                    + "{0}ADC Bit Depth,{0}Acquisition FrameRate Enable,{0}Exposure Auto,{0}Exposure Mode,{0}Exposure Time,{0}Pixel Format,{0}SCPS Packet Size (if GigE)"
                    + ".{0}Gain Auto,{0}Balance White Auto,{0}{0}Continue?",
                    System.Environment.NewLine),
                "Optimizing Frame Rate",
                MessageBoxButton.YesNo,
                MessageBoxImage.Information);

            if (result == MessageBoxResult.Yes)
            {
                if (this._camera == null || this._initializing == true)
                {
                    MessageBox.Show(
                        "The camera is initiliazing or does not exist.",
                        "Aborting",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }

                if (this._camera.IsInitialized() == false)
                {
                    MessageBox.Show("The camera is not initialized.", "Aborting", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                INodeMap nodeMap;

                try
                {
                    nodeMap = this._camera.GetNodeMap();
                }
                catch
                {
                    MessageBox.Show(
                        "A problem occured while trying to get the node map from the camera",
                        "Failed to Retrieve the NodeMap",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }

                // Template for the debug messages below: {0} is the node name and {1} the value
                // that was intended.
                string errmsgstr = this.FormattedSerialNumber + "Couldn't set {0} node to {1}";

                #region ADC Bit Depth

                // Picks the first symbolic entry in the list the node reports; the logged value
                // stays at its placeholder text if reading that entry throws.
                if (this._camera.AdcBitDepth.IsReadable && this._camera.AdcBitDepth.IsWritable)
                {
                    string[] symbolics = this._camera.AdcBitDepth.Symbolics;
                    string desiredValue = "Unknown value";

                    try
                    {
                        desiredValue = this._camera.AdcBitDepth.GetEntryByName(symbolics[0]).Value.ToString();
                        this._camera.AdcBitDepth.Value = this._camera.AdcBitDepth.GetEntryByName(symbolics[0]).Value;
                    }
                    catch
                    {
                        log.Debug(string.Format(errmsgstr, "AdcBitDepth", desiredValue));
                    }
                }

                #endregion ADC Bit Depth

                #region Set GevSCPSPacketSize

                // Written only where the camera exposes a writable packet size, using the largest
                // size DiscoverMaxPacketSize finds; the log shows 0 when discovery itself failed.
                uint desiredGevPacketSizeValue = 0;

                try
                {
                    if (this._camera.GevSCPSPacketSize.IsWritable)
                    {
                        desiredGevPacketSizeValue = this._camera.DiscoverMaxPacketSize();
                        this._camera.GevSCPSPacketSize.Value = desiredGevPacketSizeValue;
                    }
                }
                catch
                {
                    log.Debug(string.Format(errmsgstr, "GevSCPSPacketSize", desiredGevPacketSizeValue));
                }

                #endregion Set GevSCPSPacketSize

                #region Pixel Format

                if (this._camera.PixelFormat.IsReadable && this._camera.PixelFormat.IsWritable)
                {
                    string[] entries = this._camera.PixelFormat.Symbolics;
                    EnumValue pixelFormatValue;

                    // BayerRG8 is preferred and Mono8 is next. With neither available, an
                    // EnumValue with an empty String marks that no pixel format is written.
                    if (entries.Contains("BayerRG8") == true)
                    {
                        pixelFormatValue = this._camera.PixelFormat.GetEntryByName("BayerRG8").Value;
                        pixelFormatValue.String = "BayerRG8";
                    }
                    else if (entries.Contains("Mono8") == true)
                    {
                        pixelFormatValue = this._camera.PixelFormat.GetEntryByName("Mono8").Value;
                        pixelFormatValue.String = "Mono8";
                    }
                    else
                    {
                        pixelFormatValue = new EnumValue("");
                        log.Debug($"{this.FormattedSerialNumber}BayerRG8 and Mono8 are not available pixel formats");
                    }

                    try
                    {
                        if (pixelFormatValue.String != "")
                        {
                            this._camera.PixelFormat.Value = pixelFormatValue;
                        }
                    }
                    catch
                    {
                        log.Debug(string.Format(errmsgstr, "PixelFormat", pixelFormatValue.String));
                    }
                }

                #endregion Pixel Format

                #region Gain Auto

                // Gain, white balance and exposure automation are switched off where writable, so
                // they cannot change the values this optimisation sets.
                if (this._camera.GainAuto.IsWritable)
                {
                    EnumValue desiredValue = new EnumValue("Off");

                    try
                    {
                        this._camera.GainAuto.Value = desiredValue;
                    }
                    catch
                    {
                        log.Debug(string.Format(errmsgstr, "GainAuto", "Off"));
                    }
                }

                #endregion Gain Auto

                #region Balance White Auto

                if (this._camera.BalanceWhiteAuto.IsWritable)
                {
                    EnumValue desiredValue = new EnumValue("Off");

                    try
                    {
                        this._camera.BalanceWhiteAuto.Value = desiredValue;
                    }
                    catch
                    {
                        log.Debug(string.Format(errmsgstr, "BalanceWhiteAuto", "Off"));
                    }
                }

                #endregion Balance White Auto

                #region Acquisition FR Enable

                // Disabling the frame-rate enable node makes the resulting frame rate follow the
                // other settings instead of a fixed target.
                if (this._camera.AcquisitionFrameRateEnable.IsWritable)
                {
                    try
                    {
                        this._camera.AcquisitionFrameRateEnable.Value = false;
                    }
                    catch
                    {
                        log.Debug(string.Format(errmsgstr, "AcquisitionFrameRateEnable", "false"));
                    }
                }

                #endregion Acquisition FR Enable

                #region Exposure Auto

                if (this._camera.ExposureAuto.IsWritable)
                {
                    EnumValue desiredValue = new EnumValue("Off"); //// default value

                    try
                    {
                        this._camera.ExposureAuto.Value = desiredValue;
                    }
                    catch
                    {
                        log.Debug(string.Format(errmsgstr, "ExposureAuto", "Off"));
                    }
                }

                #endregion Exposure Auto

                #region Exposure Mode

                if (this._camera.ExposureMode.IsWritable)
                {
                    EnumValue desiredValue = new EnumValue("Timed"); //// increase acq FR to U3/GEV limit

                    try
                    {
                        this._camera.ExposureMode.Value = desiredValue;
                    }
                    catch
                    {
                        log.Debug(string.Format(errmsgstr, "ExposureMode", "Timed"));
                    }
                }

                #endregion Exposure Mode

                #region Exposure Time

                // The starting value is one frame period in microseconds: for example, an
                // AcquisitionFrameRate of 50 gives 1000000 / 50 = 20000.
                if (this._camera.ExposureTime.IsWritable && this._camera.AcquisitionFrameRate.IsReadable)
                {
                    int iterationsCount = 0;
                    double desiredValue = 0;

                    try
                    {
                        desiredValue = 1000000 / this._camera.AcquisitionFrameRate.Value;
                        this._camera.ExposureTime.Value = desiredValue;
                    }
                    catch
                    {
                        log.Debug(string.Format(errmsgstr, "ExposureTime", desiredValue));
                    }

                    // While the resulting frame rate differs from AcquisitionFrameRate by 0.01 or
                    // more, the exposure is cut by 4% per pass, for example 20000, 19200, 18432.
                    // After 101 cuts the counter passes 100 and the exposure is set to its
                    // minimum; a failed write ends the loop early.
                    while (Math.Abs(this._camera.AcquisitionFrameRate - this._camera.AcquisitionResultingFrameRate)
                           >= 0.01)
                    {
                        if (iterationsCount > 100)
                        {
                            log.Debug(
                                $"{this.FormattedSerialNumber}Too many iterations to increase Acquisition Resulting Frame Rate");

                            this._camera.ExposureTime.Value = this._camera.ExposureTime.Min;
                            break;
                        }

                        try
                        {
                            desiredValue = 0.96 * this._camera.ExposureTime.Value;
                            this._camera.ExposureTime.Value = desiredValue;
                        }
                        catch
                        {
                            log.Debug(string.Format(errmsgstr, "ExposureTime", desiredValue));
                            break;
                        }

                        iterationsCount = iterationsCount + 1;
                    }
                }

                #endregion Exposure Time
            }
        }

        private void btn_Recorder_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsEventLog(
                analytics,
                AnalyticsEventCategory,
                "Recording Toggle",
                "",
                this._camera == null ? "" : this._camera.DeviceModelName);

            if (this._camera != null && this._initializing == false)
            {
                this._drawingControl.ToggleRecordingWindow();
            }
        }

        private void btn_zoomIn_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsEventLog(
                analytics,
                AnalyticsEventCategory,
                "Zoom In",
                "",
                this._camera == null ? "" : this._camera.DeviceModelName);

            if (this._camera != null && this._initializing == false)
            {
                // With stretch-to-fit on, it is turned off through SetZoomStretchToFit and the
                // stretch menu entry is unchecked before zooming, so an explicit zoom replaces
                // fitting.
                if (this._DXDrawingWindow.StretchToFitEnable)
                {
                    this._DXDrawingWindow.SetZoomStretchToFit(true);
                    this._DXDrawingWindow.m_dp_contextmenu_stretch.IsChecked = false;
                }

                this._drawingControl.ZoomIn();
            }
        }

        private void btn_zoomOut_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsEventLog(
                analytics,
                AnalyticsEventCategory,
                "Zoom Out",
                "",
                this._camera == null ? "" : this._camera.DeviceModelName);

            if (this._camera != null && this._initializing == false)
            {
                // Same stretch-to-fit handling as zoom in, passing false to SetZoomStretchToFit.
                if (this._DXDrawingWindow.StretchToFitEnable)
                {
                    this._DXDrawingWindow.SetZoomStretchToFit(false);
                    this._DXDrawingWindow.m_dp_contextmenu_stretch.IsChecked = false;
                }

                this._drawingControl.ZoomOut();
            }
        }

        private void btn_loupe_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsEventLog(
                analytics,
                AnalyticsEventCategory,
                "Loupe Toggle",
                "",
                this._camera == null ? "" : this._camera.DeviceModelName);

            if (this._camera != null && this._initializing == false)
            {
                this._drawingControl.ToggleLoupeTool();
            }
        }

        /// <summary>
        /// Hides the overflow grid when nothing overflows and gives the main panel an 11-unit right
        /// margin only while items overflow. Template parts are looked up by name, and any that are
        /// missing are skipped.
        /// </summary>
        private void ToolBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;

            if (overflowGrid != null)
            {
                overflowGrid.Visibility = toolBar.HasOverflowItems ? Visibility.Visible : Visibility.Collapsed;
            }

            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;

            if (mainPanelBorder != null)
            {
                Thickness margin = new Thickness(0, 0, 11, 0);
                mainPanelBorder.Margin = toolBar.HasOverflowItems ? margin : new Thickness();
            }
        }

        #endregion Methods

        /// <summary>
        /// This control binds to a camera rather than to a single node, so there is no node name to
        /// report.
        /// </summary>
        public override string GetNodeToControl()
        {
            return String.Empty;
        }

        /// <summary>
        /// The node-map overload from the base class is not supported; callers use the camera-based
        /// Connect above.
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename = "", string namelabel = "")
        {
            throw new NotImplementedException("See \"public bool Connect(ManagedCamera camera, IManagedInterface parentInterface, NodeMap map = null, bool BeginAcquisition = true)\"");
        }

        /// <summary>
        /// The label, tooltip and refresh members of the base contract do nothing here, since this
        /// control has no name label and no periodic refresh.
        /// </summary>
        public override void SetNameLabelBoldness(bool status)
        {
        }

        public override void SetToolTip(string tooltip)
        {
        }

        public override void SetControlNameLabel(string nameLabel)
        {
        }

        public override void SetNameLabelVisibility(Visibility visibility)
        {
        }

        public override void SetRefreshTime(int seconds)
        {
        }

        public override void Refresh()
        {
        }

        public override string GetControlNameLabel()
        {
            return String.Empty;
        }

        /// <summary>
        /// Reports the visibility of the whole control, as it has no separate name label.
        /// </summary>
        public override Visibility GetNameLabelVisibility()
        {
            return this.Visibility;
        }

        /// <summary>
        /// Null before Connect and after Disconnect.
        /// </summary>
        public IManagedCamera GetConnectedDevice()
        {
            return this._camera;
        }

        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsEventLog(
                analytics,
                AnalyticsEventCategory,
                "Save Image",
                "",
                this._camera == null ? "" : this._camera.DeviceModelName);

            // Saving is delegated to the drawing control; the Save button is enabled only when
            // that control reports it is holding an image or after a snap.
            if (this._camera != null && this._initializing == false)
            {
                this._drawingControl.SaveImage();
            }
        }
    }
}
