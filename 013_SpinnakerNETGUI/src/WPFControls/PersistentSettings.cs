using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using log4net;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Singleton class to hold persistent state across the GUI and swapping of cameras.
    /// </summary>
    [Serializable]
    public class PersistentSettings
    {
        /// <summary>
        /// File name of settings storage.
        /// </summary>
        private const String K_SettingsFileName = "SpinnakerNetGui.xml";

        /// <summary>
        /// Guards shared access to this singleton class.
        /// </summary>
        private System.Threading.Mutex _FileIOGuard;

        /// <summary>
        /// Static instance of singleton class (accessed via Instance).
        /// </summary>
        static private PersistentSettings instance;

        /// <summary>
        /// Settings specific to camera selection control
        /// </summary>
        private CameraSelectionControlSettings _cameraSelectionControlSettings;

        /// <summary>
        /// Settings specific to the property tree (in PropertyGrid)
        /// </summary>
        private PropertyTreeViewSettings _propertyTreeViewSettings;

        /// <summary>
        /// Settings specific to the ImageDrawingWindow
        /// </summary>
        private ImageDrawingWindowSettings _imageDrawingWindowSettings;

        /// <summary>
        /// Settings specific to LogView Window
        /// </summary>
        private LogViewSettings _logViewSettings;

        /// <summary>
        /// Settings generic to Spinnaker/SpinViewWPF GUI
        /// </summary>
        private GeneralSettings _generalSettings;

        /// <summary>
        /// One logger for the type; load failures are logged as warnings and save failures as
        /// errors.
        /// </summary>
        private readonly log4net.ILog log = LogManager.GetLogger(typeof(PersistentSettings));

        /// <summary>
        /// The current settings version to keep track of version
        /// </summary>
        private float _version = 1.0f;

        /// <summary>
        /// Persistent Settings
        /// </summary>
        [XmlAttribute("XMLVersion")]
        public float Version
        {
            // The file's XMLVersion attribute is written from this value, so every save records
            // the running settings version.
            get
            {
                return this._version;
            }
            set
            {
                // XmlSerializer only writes properties that have a public setter, so the setter
                // must exist. It discards the incoming value, so loading a file never overwrites
                // the version of the running code.
                return; // Version readonly
            }
        }

        #region properties

        /// <summary>
        /// Settings specific to camera selection control.
        /// Do not forgot to add classes in LoadPersistentSettings
        /// </summary>
        [XmlElement("CameraSelectionControl")]
        public CameraSelectionControlSettings CameraSelectionControlPersistentSettings { get => _cameraSelectionControlSettings; set => _cameraSelectionControlSettings = value; }

        /// <summary>
        /// Settings specific to the property tree (in PropertyGrid).
        /// Do not forgot to add classes in LoadPersistentSettings
        /// </summary>
        [XmlElement("PropertyTreeview")]
        public PropertyTreeViewSettings PropertyTreeViewPersistentSettings { get => _propertyTreeViewSettings; set => _propertyTreeViewSettings = value; }

        /// <summary>
        /// Settings specific to the ImageDrawingWindow.
        /// Do not forgot to add classes in LoadPersistentSettings
        /// </summary>
        [XmlElement("ImageDrawingWindow")]
        public ImageDrawingWindowSettings ImageDrawingWindowPersistentSettings { get => _imageDrawingWindowSettings; set => _imageDrawingWindowSettings = value; }

        /// <summary>
        /// Settings specific to LogViewWindow.
        /// Do not forgot to add classes in LoadPersistentSettings
        /// </summary>
        [XmlElement("LogViewWindow")]
        public LogViewSettings LogViewWindowPersistentSettings { get => _logViewSettings; set => _logViewSettings = value; }

        /// <summary>
        /// Settings generic to Spinnaker/SpinViewWPF GUI.
        /// Do not forgot to add classes in LoadPersistentSettings
        /// </summary>
        [XmlElement("General")]
        public GeneralSettings GeneralPersistentSettings { get => _generalSettings; set => _generalSettings = value; }
        #endregion

        #region Instance, Constructor
        /// <summary>
        /// Private constructor.
        /// </summary>
        private PersistentSettings()
        {
            // Initialize mutex for settings file I/O.
            _FileIOGuard = new System.Threading.Mutex();

            // Instantiate individual settings classes
            CameraSelectionControlPersistentSettings = new CameraSelectionControlSettings();
            // Every section starts with defaults, so a missing settings file or a failed load
            // still leaves usable, non-null sections.
            PropertyTreeViewPersistentSettings = new PropertyTreeViewSettings();
            ImageDrawingWindowPersistentSettings = new ImageDrawingWindowSettings();
            LogViewWindowPersistentSettings = new LogViewSettings();
            GeneralPersistentSettings = new GeneralSettings();
        }

        /// <summary>
        /// Instance property.
        /// </summary>
        public static PersistentSettings Instance
        {
            get
            {
                // Instantiate singleton instance if it hasn't been already.
                if (instance == null)
                {
                    // Created lazily on first access; later calls return the same object, so all
                    // controls share one set of settings.
                    instance = new PersistentSettings();
                }
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Return the filesystem path to the settings store.
        /// </summary>
        private static String GetSettingsFilePath()
        {
            // CommonApplicationData is machine-wide, so every user and every GUI instance on the
            // machine reads and writes the same file.
            String szPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            szPath = szPath + "\\Spinnaker\\Shared\\" + K_SettingsFileName;
            return szPath;
        }

        #region Settings I/O
        /// <summary>
        /// Load persistent settings from file, if available.
        /// </summary>
        public void LoadPersistentSettings()
        {
            // Blocks until the guard is free. The guard is released in finally, so an exception
            // during the read cannot leave it held.
            _FileIOGuard.WaitOne();
            FileStream reader = null;
            try
            {
                // The serializer builds a fresh instance through the private constructor. Only its
                // sections are copied across, so the Instance reference that other code holds
                // stays valid.
                PersistentSettings settings = null;

                // Instantiate file stream with permission to open.
                reader = new System.IO.FileStream(GetSettingsFilePath(), FileMode.Open);

                // Create a new xml serializer with permission to deserialize pertinent file.
                XmlSerializer deserializer = new XmlSerializer(typeof(PersistentSettings));

                // Deserialize previously-persisted settings file.
                settings = (PersistentSettings)deserializer.Deserialize(System.Xml.XmlReader.Create(reader, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Ignore }));

                // Load settings variables.
                CopySettings(settings);
            }
            catch (FileNotFoundException)
            {
                // No settings to retrieve. Initial settings will be used.
            }
            catch (Exception ex)
            {
                // A corrupt or incompatible file only logs a warning. The current values, which
                // are the defaults on first load, stay in effect.
                log.Warn("Problem loading settings from file.", ex);
            }
            finally
            {
                if (reader != null)
                {
                    // Closing here, rather than waiting for collection, releases the file before
                    // the guard is released, so a save that follows can reopen it.
                    reader.Close();
                }
                _FileIOGuard.ReleaseMutex();
            }
        }

        /// <summary>
        /// Save persistent settings to file.
        /// </summary>
        public void SavePersistentSettings()
        {
            // Holds the same guard as the load, so a save and a load on this instance cannot
            // overlap.
            _FileIOGuard.WaitOne();
            FileStream writer = null;
            try
            {
                // Instantiate the stream writer.
                writer = new System.IO.FileStream(GetSettingsFilePath(), FileMode.Create);

                // Instantiate an XML Serializer variable.
                XmlSerializer serializer = new XmlSerializer(typeof(PersistentSettings));

                // Serialize XML settings document.
                serializer.Serialize(writer, this);
            }
            catch (Exception ex)
            {
                // A failed save is logged and swallowed, so callers never see the exception.
                // Because FileMode.Create truncates first, a failure partway through can leave a
                // partial file that the next load will reject.
                log.Error("Problem saving settings to file.", ex);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                _FileIOGuard.ReleaseMutex();
            }
        }

        /// <summary>
        /// Copies styles from a PersistentSettings to design elements
        /// </summary>
        private void CopySettings(PersistentSettings settings)
        {
            // Each section is replaced by reference, not merged field by field. A section that is
            // missing from the file arrives from the serializer with the defaults its constructor
            // sets.
            CameraSelectionControlPersistentSettings = settings.CameraSelectionControlPersistentSettings;
            ImageDrawingWindowPersistentSettings = settings.ImageDrawingWindowPersistentSettings;
            PropertyTreeViewPersistentSettings = settings.PropertyTreeViewPersistentSettings;
            LogViewWindowPersistentSettings = settings.LogViewWindowPersistentSettings;
            GeneralPersistentSettings = settings.GeneralPersistentSettings;
        }
        #endregion

        /// <summary>
        /// Settings specific to camera selection control.
        /// </summary>
        [Serializable]
        public class CameraSelectionControlSettings
        {
            #region variables
            /// <summary>
            /// Indicate whether to show all adapters including those not supported by current Spinnaker package
            /// </summary>
            private bool _showAllAdapters = false;

            /// <summary>
            /// Indicate whether to show information panel/link speed warning when selecting cameras
            /// and whether to show information when selecting software triggering.
            /// </summary>
            private bool _showOryxInfo = true;

            /// <summary>
            /// Indicate whether to show corresponding panel informing limitation of Oryx FPS at USB2 speed.
            /// </summary>
            private bool _showLinkSpeedWarning = true;

            /// <summary>
            /// Indicate whether to show FireflyDL important information
            /// </summary>
            private bool _showFireflyDLInfo = true;
            #endregion

            /// <summary>
            /// Indicate whether to show all adapters including those not supported by current Spinnaker package
            /// </summary>
            [XmlElement]
            public bool ShowAllAdapters { get => _showAllAdapters; set => _showAllAdapters = value; }

            /// <summary>
            /// Indicate whether to show information panel/link speed warning when selecting cameras
            /// and whether to show information when selecting software triggering.
            /// </summary>
            [XmlElement]
            public bool ShowOryxInfo { get => _showOryxInfo; set => _showOryxInfo = value; }

            /// <summary>
            /// Indicate whether to show corresponding panel informing limitation of Oryx FPS at USB2 speed.
            /// </summary>
            [XmlElement]
            public bool ShowLinkSpeedWarning { get => _showLinkSpeedWarning; set => _showLinkSpeedWarning = value; }

            /// <summary>
            /// Indicate whether to show FireflyDL important information and warnings
            /// </summary>
            [XmlElement]
            public bool ShowFireflyDLInfo { get => _showFireflyDLInfo; set => _showFireflyDLInfo = value; }
        }

        /// <summary>
        /// Settings specific to the property tree (in PropertyGrid).
        /// </summary>
        [Serializable]
        public class PropertyTreeViewSettings
        {
            #region variables
            /// <summary>
            /// PropertyGrid displays features in this configuration
            /// </summary>
            private SortMethods _treeViewSortMethod = SortMethods.XML;

            /// <summary>
            /// Indicates whether PropertyGrid should poll feature values.
            /// </summary>
            private bool _pollingEnabled = true;

            /// <summary>
            /// visibility of features in propertygrid
            /// </summary>
            private Visibility _visibility = Visibility.Guru;

            /// <summary>
            /// Frequency interval in millisecond between displaying RefreshView
            /// </summary>
            private int _pollingFrequency = 5000;
            #endregion

            /// <summary>
            /// PropertyGrid displays features in this configuration
            /// </summary>
            [XmlElement]
            public SortMethods TreeViewSortMethod { get => _treeViewSortMethod; set => _treeViewSortMethod = value; }

            /// <summary>
            /// Indicates whether PropertyGrid should poll feature values.
            /// </summary>
            [XmlElement]
            public bool PollingEnabled { get => _pollingEnabled; set => _pollingEnabled = value; }

            /// <summary>
            /// Frequency interval in millisecond between displaying RefreshView
            /// Can set to 0 at maximum frame speed.
            /// </summary>
            [XmlElement]
            public int PollingFrequency { get => _pollingFrequency; set => _pollingFrequency = value; }

            /// <summary>
            /// Sets the maximum feature visibility shown in the grid. The default Guru shows
            /// everything except Invisible features.
            /// </summary>
            [XmlElement]
            public Visibility TreeViewVisibility { get => _visibility; set => _visibility = value; }
        }

        /// <summary>
        /// Settings specific to the ImageDrawingWindow.
        /// </summary>
        [Serializable]
        public class ImageDrawingWindowSettings
        {
            #region Variables
            /// <summary>
            /// Holds last image drawn when subsequent images are not available.
            /// </summary>
            private bool _holdLastImage = true;

            /// <summary>
            /// Method used to debyer images.
            /// </summary>
            private ColorProcessingAlgorithm _colorProcessingMethod = ColorProcessingAlgorithm.EDGE_SENSING;

            /// <summary>
            /// The fields below hold the defaults used when the file has no matching element.
            /// </summary>
            private bool _stretchToFit = false;

            private bool _enableDrawImage = true;

            private bool _enableCrosshair = false;

            private int _crosshairOffsetX = 0;

            private int _crosshairOffsetY = 0;

            private uint _crosshairLineLength = 100;

            /// <summary>
            /// Stored in hundredths of a pixel, per the property comment, so 35 is a 0.35-pixel
            /// stroke.
            /// </summary>
            private uint _crosshairStrokeThickness = 35;

            private uint _heatMapLowerColor = 1;

            private uint _heatMapUpperColor = 7;

            private uint _heatMapLowerROI = 0;

            /// <summary>
            /// Lower and upper ROI bounds are percentages in the range 0 to 100, and the upper
            /// bound should be at least the lower one.
            /// </summary>
            private uint _heatMapUpperROI = 100;

            private double _loupeZoomRatio = 0.3;

            private double _loupeWidth = 400.0;

            private double _loupeHeight = 400.0;

            private RotationAngle _rotationAngle = RotationAngle._0;

            /// <summary>
            /// XmlSerializer fills this list from repeated SelectedItems elements, one element per
            /// string.
            /// </summary>
            private List<String> _selectedItems = new List<string>();

            private bool _showInferenceLabel = false;

            private String _inferenceLabelFilePath = "";

            private double _inferenceLabelMinConfidence = 90.0;

            private double _inferenceLabelFontSize = 20.0;

            private String _inferenceLabelFontFamily = "Global Sans Serif";

            private String _inferenceLabelFontColor = "Green";

            private String _inferenceLabelBorderColor = "Black";

            private bool _saveImageAsDisplayed = false;
            #endregion

            /// <summary>
            /// List of selected additional displaying node
            /// </summary>
            [XmlElement]
            public List<String> SelectedItems { get => _selectedItems; set => _selectedItems = value; }

            /// <summary>
            /// Holds last image drawn when subsequent images are not available.
            /// </summary>
            [XmlElement]
            public bool HoldLastImage { get => _holdLastImage; set => _holdLastImage = value; }

            /// <summary>
            /// Method used to debyer images.
            /// </summary>
            [XmlElement]
            public ColorProcessingAlgorithm ColorProcessingAlgorithm { get => _colorProcessingMethod; set => _colorProcessingMethod = value; }

            /// <summary>
            /// Whether to fit the height of the image drawn to the height of the control
            /// </summary>
            [XmlElement]
            public bool StretchToFit { get => _stretchToFit; set => _stretchToFit = value; }

            /// <summary>
            /// Whether to display images from the camera.
            /// </summary>
            [XmlElement]
            public bool EnableDrawImage { get => _enableDrawImage; set => _enableDrawImage = value; }

            /// <summary>
            /// Whether to show cross hair when display images from the camera.
            /// </summary>
            [XmlElement]
            public bool EnableCrosshair { get => _enableCrosshair; set => _enableCrosshair = value; }

            /// <summary>
            /// Crosshair offset in X-direction from the center of image, can be negative
            /// </summary>
            [XmlElement]
            public int CrosshairOffsetX { get => _crosshairOffsetX; set => _crosshairOffsetX = value; }

            /// <summary>
            /// Crosshair offset in Y-direction from the center of image, can be negative
            /// </summary>
            [XmlElement]
            public int CrosshairOffsetY { get => _crosshairOffsetY; set => _crosshairOffsetY = value; }

            /// <summary>
            /// Crosshair line length from the center.
            /// </summary>
            [XmlElement]
            public uint CrosshairLineLength { get => _crosshairLineLength; set => _crosshairLineLength = value; }

            /// <summary>
            /// Crosshair line thickness in 0.01 pixel.
            /// </summary>
            [XmlElement]
            public uint CrosshairStrokeThickness { get => _crosshairStrokeThickness; set => _crosshairStrokeThickness = value; }

            /// <summary>
            /// Lower color of the heatmap, should be a value in the range representing corresponding color.
            /// </summary>
            [XmlElement]
            public uint HeatmapLowerColor { get => _heatMapLowerColor; set => _heatMapLowerColor = value; }

            /// <summary>
            /// Upper color of the heatmap, should be a value in the range representing corresponding color.
            /// </summary>
            [XmlElement]
            public uint HeatmapUpperColor { get => _heatMapUpperColor; set => _heatMapUpperColor = value; }

            /// <summary>
            /// Region of interest of the heatmap, lower bound, 0-100
            /// </summary>
            [XmlElement]
            public uint HeatmapLowerROI { get => _heatMapLowerROI; set => _heatMapLowerROI = value; }

            /// <summary>
            /// Region of interest of the heatmap, upper bound, 0-100
            /// Should be greather or equal to lower bound
            /// </summary>
            [XmlElement]
            public uint HeatmapUpperROI { get => _heatMapUpperROI; set => _heatMapUpperROI = value; }

            /// <summary>
            /// Ratio of the loupe region to displayed images
            /// </summary>
            [XmlElement]
            public double LoupeHeight { get => _loupeHeight; set => _loupeHeight = value; }

            /// <summary>
            /// Width of the loupe. The default is 400, the same as the height.
            /// </summary>
            [XmlElement]
            public double LoupeWidth { get => _loupeWidth; set => _loupeWidth = value; }

            /// <summary>
            /// The default ratio is 0.3.
            /// </summary>
            [XmlElement]
            public double LoupeZoomRatio { get => _loupeZoomRatio; set => _loupeZoomRatio = value; }
            
            /// <summary>
            /// Stored in the file as the enum member name.
            /// </summary>
            [XmlElement]
            public RotationAngle RotationAngle { get => _rotationAngle; set => _rotationAngle = value; }

            /// <summary>
            /// These properties have no XmlElement attribute. XmlSerializer still writes public
            /// read/write properties, as elements named after the property.
            /// </summary>
            public bool ShowInferenceLabel { get => _showInferenceLabel; set => _showInferenceLabel = value; }
            public string InferenceLabelFilePath { get => _inferenceLabelFilePath; set => _inferenceLabelFilePath = value; }
            public double InferenceLabelMinConfidence { get => _inferenceLabelMinConfidence; set => _inferenceLabelMinConfidence = value; }
            public double InferenceLabelFontSize { get => _inferenceLabelFontSize; set => _inferenceLabelFontSize = value; }
            public string InferenceLabelFontFamily { get => _inferenceLabelFontFamily; set => _inferenceLabelFontFamily = value; }
            public string InferenceLabelFontColor { get => _inferenceLabelFontColor; set => _inferenceLabelFontColor = value; }
            public string InferenceLabelBorderColor { get => _inferenceLabelBorderColor; set => _inferenceLabelBorderColor = value; }

            /// <summary>
            /// Whether saved images are written as they are displayed.
            /// </summary>
            [XmlElement]
            public bool SaveImageAsDisplayed { get => _saveImageAsDisplayed; set => _saveImageAsDisplayed = value; }
        }

        /// <summary>
        /// Settings specific to LogViewWindow.
        /// </summary>
        [Serializable]
        public class LogViewSettings
        {
            #region variables
            /// <summary>
            /// Defaults are used when the file has no matching element. Library logs start hidden
            /// and GUI logs start shown.
            /// </summary>
            private bool _showLibraryLog = false;

            private bool _showGUILog = true;

            private ManagedLoggingLevel _filterByPriority = ManagedLoggingLevel.DEFAULT;

            private MessageSortMethod _messageSortMethod = MessageSortMethod.Timestamp;

            private bool _columnPriorityVisible = true;

            private bool _columnTimestampVisible = true;

            private bool _columnLoggerVisible = true;

            private bool _columnComponentVisible = true;

            private bool _columnMessageVisible = true;

            private bool _columnDetailsVisible = true;

            private bool _displayRowDetails = false;

            private bool _alternativeRowBackground = false;

            private bool _showStatusBar = true;

            /// <summary>
            /// The default caps the displayed list at 1000 messages.
            /// </summary>
            private int _maximumNumberOfMessagesToDisplay = 1000;

            /// <summary>
            /// Refresh interval. Zero means refresh as fast as possible.
            /// </summary>
            private int _refreshInterval = 1000;
            #endregion

            /// <summary>
            /// Flag indicates whether viewing library logs
            /// </summary>
            [XmlElement]
            public bool ShowLibraryLog { get => _showLibraryLog; set => _showLibraryLog = value; }

            /// <summary>
            /// Flag indicates whether viewing GUI logs
            /// </summary>
            [XmlElement]
            public bool ShowGUILog { get => _showGUILog; set => _showGUILog = value; }

            /// <summary>
            /// Minimum priority of the logs to view
            /// </summary>
            [XmlElement]
            public ManagedLoggingLevel MinimumPriority { get => _filterByPriority; set => _filterByPriority = value; }

            /// <summary>
            /// Sorting method of logs
            /// </summary>
            [XmlElement]
            public MessageSortMethod SortMethod { get => _messageSortMethod; set => _messageSortMethod = value; }

            /// <summary>
            /// Whether column priority should be visible
            /// </summary>
            [XmlElement]
            public bool ColumnPriorityVisible { get => _columnPriorityVisible; set => _columnPriorityVisible = value; }

            /// <summary>
            /// Whether column timestamp should be visible
            /// </summary>
            [XmlElement]
            public bool ColumnTimestampVisible { get => _columnTimestampVisible; set => _columnTimestampVisible = value; }

            /// <summary>
            /// Whether column logger should be visible
            /// </summary>
            [XmlElement]
            public bool ColumnLoggerVisible { get => _columnLoggerVisible; set => _columnLoggerVisible = value; }

            /// <summary>
            /// Whether column Component should be visible
            /// </summary>
            [XmlElement]
            public bool ColumnComponentVisible { get => _columnComponentVisible; set => _columnComponentVisible = value; }

            /// <summary>
            /// Whether column Message should be visible
            /// </summary>
            [XmlElement]
            public bool ColumnMessageVisible { get => _columnMessageVisible; set => _columnMessageVisible = value; }

            /// <summary>
            /// Whether column details should be visible
            /// </summary>
            [XmlElement]
            public bool ColumnDetailsVisible { get => _columnDetailsVisible; set => _columnDetailsVisible = value; }

            /// <summary>
            /// Whether row details should be shown.
            /// </summary>
            [XmlElement]
            public bool DisplayRowDetails { get => _displayRowDetails; set => _displayRowDetails = value; }

            /// <summary>
            /// Whether use alternative row background.
            /// </summary>
            [XmlElement]
            public bool AlternativeRowBackground { get => _alternativeRowBackground; set => _alternativeRowBackground = value; }

            /// <summary>
            /// Whether show statusbar.
            /// </summary>
            [XmlElement]
            public bool ShowStatusBar { get => _showStatusBar; set => _showStatusBar = value; }

            /// <summary>
            /// Maximum number of message to display.
            /// </summary>
            [XmlElement]
            public int MessageDisplayCapacity { get => _maximumNumberOfMessagesToDisplay; set => _maximumNumberOfMessagesToDisplay = value; }

            /// <summary>
            /// Refresh interval of logs
            /// Could set zero for maximum speed.
            /// </summary>
            [XmlElement]
            public int RefreshInterval { get => _refreshInterval; set => _refreshInterval = value; }
        }

        /// <summary>
        /// Settings generic to Spinnaker/SpinViewWPF GUI.
        /// </summary>
        [Serializable]
        public class GeneralSettings
        {
            #region variables
            /// <summary>
            /// Off by default, because GPU rendering may not work on some GPUs.
            /// </summary>
            private bool _enableGPURendering = false;
            #endregion

            /// <summary>
            /// Enable using GPU for image rendering.
            /// Should display images width correct orientation
            /// note that this might not work with some GPU
            /// </summary>
            [XmlElement]
            public bool EnableGPURendering { get => _enableGPURendering; set => _enableGPURendering = value; }
        }
    }
}
