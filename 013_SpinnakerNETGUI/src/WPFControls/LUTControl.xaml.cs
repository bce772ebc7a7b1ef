/*
 * Edits a camera look-up table as a graph. The device's entries are read in one bulk register read
 * and published as a Points collection of (index, value) pairs. They can be edited by free-hand
 * drawing or by dragging key points that are turned into linear or spline curves, then written
 * back one entry at a time through an index node and a value node. Connect must run first: it
 * resolves the nodes, sizes the graph from their ranges, loads the table when the LUT is enabled
 * and registers node callbacks. The m_lutEntries array is the state every path reads or rewrites,
 * and UpdatePointsOnUI is called after each change to rebuild the plotted points and markers.
 * Entries can also be saved to and loaded from text files of "index,value" lines.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using SpinnakerNET.GenApi;
using log4net;
using Visibility = System.Windows.Visibility;


namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaktionslogik für LUTControl.xaml
    /// </summary>
    public sealed partial class LUTControl : BaseClass
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LUTControl));

        // Minimum range between points where we're defining a valid range
        // since we dont allow for equal min and max x values
        private const float MinPointRange = 10f;

        // Get the number of partitions to split grid into
        private const uint NumGridPartitions = 4;        

        /// <summary>
        /// Selects which table entry the value node refers to, so it must be set before each value
        /// read or write.
        /// </summary>
        private IInteger m_indexNode;
        /// <summary>
        /// Reads or writes the single table entry chosen by m_indexNode; its Updated event feeds
        /// m_valueNode_Updated.
        /// </summary>
        private IInteger m_valueNode;

        /// <summary>
        /// Boolean LUTEnable node; its absence is how Connect decides the device has no LUT at all.
        /// </summary>
        private IBool m_enableNode;

        /// <summary>
        /// Register holding the whole table as raw bytes, four per entry, read in one call by
        /// OnLoadFromCamera.
        /// </summary>
        private IRegister m_lutValueAll;

        /// <summary>
        /// Mirrors the device's LUTEnable value; set from the node in Connect and
        /// enableNode_Updated, not from the UI.
        /// </summary>
        private bool _LUTEnabled;
        public bool LUTEnabled
        {
            get { return _LUTEnabled; }
            set
            {
                _LUTEnabled = value;
                NotifyPropertyChanged("LUTEnabled");
            }
        }

        private OpenFileDialog m_openFileDialog;
        private SaveFileDialog m_saveFileDialog;

        /// <summary>
        /// Working copy of the table, one entry per graph column; its length is _width when filled
        /// by SetLutEntries or ResetLUTEntries.
        /// </summary>
        private uint[] m_lutEntries = null;

        /// <summary>
        /// Key points as boxed Point values, kept in ascending X order by the insertion logic in
        /// the mouse handlers; each Y is stored as _height minus the LUT output.
        /// </summary>
        private ArrayList m_keyPoints = new ArrayList();
        /// <summary>
        /// In free drawing this holds the X of the last mouse position; in key-point mode it is the
        /// point being placed or dragged.
        /// </summary>
        private Point m_currentSelectedPoint = new Point();
        /// <summary>
        /// True while the mouse is within MinPointRange of an existing key point, so the next
        /// button press picks that point up instead of adding a new one.
        /// </summary>
        private bool m_isCurrentlyMovingPoint;

        // Allow for index location for keypoints                
        private LineStyle _lineStyle;        
        /// <summary>
        /// Insertion index of the point being placed, or -1 when no placement is in progress; set
        /// on button down and reset to -1 on button up.
        /// </summary>
        private int m_currentSelectedPointPosition = -1;

        // Ranges for x values of key points
        private float m_pointRangeMax = 0f;
        /// <summary>
        /// These bounds are set on button down to the X values of the neighbouring key points; a
        /// placed point is only committed while its X stays inside them.
        /// </summary>
        private float m_pointRangeMin = 0f;

        // Flag indicating if we should stop updating the lut entries
        // due to the mouse leaving the visual area
        private bool m_stopUpdateEntries = false;

        /// <summary>
        /// Ellipses added to the canvas by DrawKeyPoints, kept so ClearKeyPoints can remove exactly
        /// those and leave the axes alone.
        /// </summary>
        private List<Ellipse> _paintedKeyPoints;

        private bool _disposed = false;

        /// <summary>
        /// Re-entrancy guard: node callbacks return at once while it is set, so writes made by this
        /// control do not loop back through its own handlers.
        /// </summary>
        private bool _skipCallBack;

        /// <summary>
        /// Default graph size of 2048 by 512 until Connect replaces it with the index and value
        /// node ranges.
        /// </summary>
        private int _width = 2048;
        private int _height = 512;


        // screen dimensions
        private int _xStart;
        private int _xMiddle;
        private int _xEnd;

        private int _yMiddle;
        private int _yEnd;

        private ObservableCollection<Point> _points = new ObservableCollection<Point>();

        /// <summary>
        /// Builds a usable graph before any device is attached: default axis labels, a
        /// straight-line table and its plotted points.
        /// </summary>
        public LUTControl()
            : base()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this control's
            // own properties, such as Points and GraphWidth.
            this.DataContext = this;

            InitializeComponent();

            _paintedKeyPoints = new List<Ellipse>();
           
            SetupAxisLabels();
            // Must precede UpdatePointsOnUI, which returns without drawing while m_lutEntries is
            // still null.
            ResetLUTEntries();
            UpdatePointsOnUI();

            m_openFileDialog = new OpenFileDialog();
            // The open dialog starts with a default file name, and both dialogs show only .lut
            // files.
            m_openFileDialog.FileName = "lutdata";
            m_openFileDialog.Filter = "Look up table data files (*.lut)|*.lut";

            m_saveFileDialog = new SaveFileDialog();
            m_saveFileDialog.Filter = "Look up table data files (*.lut)|*.lut";
        }

        /// <summary>
        /// Releases the node callbacks if the control was never disposed; Disconnect does nothing
        /// when no callbacks were registered.
        /// </summary>
        ~LUTControl()
        {
            Disconnect();
        }

        //
        // Summary:
        //  Copy contstructor. Creates a copy of passed LUTControl.
        //
        // Parameters:
        //  originalControl:
        //      Control that is to be copied.
        //
        internal LUTControl(LUTControl originalControl)
            : this()
        {
            // Connects to the same node map and node as the original first, then copies the
            // display settings on top.
            SetMapper(originalControl.GetMapper());
            Connect(originalControl.NodeMap, originalControl.GetNodeToControl(), originalControl.GetControlNameLabel());
            SetNameLabelBoldness(originalControl.NameLabelBoldness);
            SetVisibility(originalControl.Visibility);
            SetControlID(originalControl.ControlID);

            SetMin(originalControl.GetMin());
            SetMax(originalControl.GetMax());

            SetControlNameLabel(originalControl.ControlNameLabel);
            SetNameLabelVisibility(originalControl.GetNameLabelVisibility());
            SetNameLabelBoldness(originalControl.GetNameLabelBoldness());

            //exception thrown here cannot be tolerated
            try
            {
                // Any exception while copying the tooltip is swallowed so the remaining settings
                // are still copied.
                SetToolTip(originalControl.GetToolTip());
            }
            catch
            {
            }

            SetMaximumControlSize(originalControl.GetMaximumControlSize());
            SetMinimumControlSize(originalControl.GetMinimumControlSize());

            SetControlHeight(originalControl.GetControlHeight());
            SetControlWidth(originalControl.GetControlWidth());

            SetRefreshTime(originalControl.GetRefreshTime());

            SetMargin(originalControl.GetMargin());
        }
        /// <summary>
        /// Disconnect runs only on the first call, whatever the disposing flag, and the base
        /// Dispose runs every time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                }

                // Unregister callbacks
                Disconnect();

                _disposed = true;
            }

            // Call base class version
            base.Dispose(disposing);
        }

        /// <summary>
        /// Throws when nodemap is null. Without a LUTEnable node it only disables the control and
        /// returns without throwing. For any other missing LUT node or unavailable feature it logs
        /// and then throws after recording serial number and model name.
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            if (nodemap == null)
            {
                throw new Exception("NodeMap is null.");
            }

            try
            {
                // Stored first because DetermineDeviceEndianness and the endianness check during
                // loading read _nodeMap.
                _nodeMap = nodemap;

                // Get the nodes                                
                m_enableNode = nodemap.GetNode<IBool>("LUTEnable");

                // If no node is present then this is not a compatible camera
                if (m_enableNode == null)
                {
                    IsEnabled = false;
                    _featureAvailable = false;
                    // This return leaves the whole method, so serial number, model name and
                    // interface events are not set up for such a device.
                    return;
                }

                // Read before the other nodes so the initial load below can be skipped when the
                // LUT is off.
                LUTEnabled =  m_enableNode.Value;

                m_indexNode = nodemap.GetNode<IInteger>("LUTIndex");
                m_valueNode = nodemap.GetNode<IInteger>("LUTValue");
                m_lutValueAll = nodemap.GetNode<IRegister>("LUTValueAll");

                // The embedded checkbox and selector bind to their own nodes; LUTSelector
                // presumably chooses which table the other LUT nodes address.
                chkEnableLUT.Connect(nodemap, "LUTEnable", "");

                cboLUTBanks.Connect(nodemap, "LUTSelector", "");

                // Any of these failures jumps to the catch block below, which marks the feature
                // unavailable and leads to the exception at the end of the method.
                if ((m_enableNode == null)
                    || (m_indexNode == null)
                    || (m_valueNode == null)
                    || (m_lutValueAll == null)
                    || (!m_enableNode.IsImplemented)
                    || (!m_enableNode.IsAvailable))
                {
                    throw new Exception(string.Format("LUT is not supported by current device"));
                }

                // Check to see if the min max function is available
                // for both the index and the value. Then use this
                // information to set the size of the UI.
                if (m_indexNode.IsAvailable && m_valueNode.IsAvailable)
                {
                    // The graph gets one pixel per possible value and index; for example, an index
                    // range of 0 to 1023 gives GraphWidth 1024, which also becomes the length of
                    // m_lutEntries on the next load.
                    GraphHeight = (int)m_valueNode.Max - (int)m_valueNode.Min + 1;
                    GraphWidth = (int)m_indexNode.Max - (int)m_indexNode.Min + 1;
                    SetupAxisLabels();
                }

                // Initialize values
                if (LUTEnabled)
                {
                    // Loading happens before callbacks are registered, so value node events are
                    // not yet attached while the table is read.
                    OnLoadFromCamera();
                } 
                
                // Registering the callbacks sets _callbackRegistered; the assignment after the
                // catch block sets it again only on the success path.
                RegisterGeniCamCallbacks();

                _featureAvailable = true;
            }
            catch (Exception e)
            {
                // Logged at debug level because this is the normal result for cameras without a
                // LUT; the user-facing error is thrown below.
                log.Debug("LUT feature is not available.", e);
                _featureAvailable = false;
            }

            // retrieve and save device model name and serial number

            if (string.IsNullOrWhiteSpace(_serialNumber))
            {
                // Each is fetched once and kept across reconnects; FormattedSerialNumber in the
                // message below uses the stored serial number.
                _serialNumber = RetrieveSerialNumber(nodemap);
            }

            if (string.IsNullOrWhiteSpace(_deviceModelName))
            {
                _deviceModelName = RetrieveModelName(nodemap);
            }

            // The serial number and model name are already stored when this exception is thrown.
            if (!_featureAvailable)
            {
                log.Debug(string.Format("{0}LUT is not supported by current device.", FormattedSerialNumber));
                throw new Exception(string.Format("{0}LUT is not supported by current device.", FormattedSerialNumber));
            }
            _callbackRegistered = true;

            // Reached only when the LUT feature was found, so interface events are never hooked
            // for an unsupported device.
            RegisterInterfaceEvents();
        }

        /// <summary>
        /// Guarded by _callbackRegistered, so calling it twice, or before a successful Connect,
        /// does nothing.
        /// </summary>
        public override void Disconnect()
        {
            if (_callbackRegistered)
            {
                UnregisterGeniCamCallbacks();

                chkEnableLUT.Disconnect();
                cboLUTBanks.Disconnect();

                base.Disconnect();
            }
        }

        /// <summary>
        /// Each subscription is skipped when its node is null, so this can be called after a
        /// partial Connect.
        /// </summary>
        private void RegisterGeniCamCallbacks()
        {
            if (m_enableNode != null)
            {
                m_enableNode.Updated += enableNode_Updated;
            }

            if (m_valueNode != null)
            {
                m_valueNode.Updated += m_valueNode_Updated;
            }

            _callbackRegistered = true;
        }

        /// <summary>
        /// The flag guard keeps repeated calls from trying to remove handlers that were never
        /// added.
        /// </summary>
        private void UnregisterGeniCamCallbacks()
        {
            if (_callbackRegistered)
            {
                if (m_enableNode != null)
                {
                    m_enableNode.Updated -= enableNode_Updated;
                }

                if (m_valueNode != null)
                {
                    m_valueNode.Updated -= m_valueNode_Updated;
                }

                _callbackRegistered = false;
            }
        }

        /// <summary>
        /// Called when the device reports a value change; it copies that single entry into the
        /// local table using the current index.
        /// </summary>
        private void m_valueNode_Updated(INode node)
        {
            if (_skipCallBack) return;

            try
            {
                // Set before reading the nodes so that updates caused while the handler runs
                // return at once.
                _skipCallBack = true;

                int index = 0;
                int value = 0;

                if (m_indexNode != null && m_indexNode.IsReadable)
                {
                    index = (int)m_indexNode.Value;
                }

                if (m_valueNode != null && m_valueNode.IsReadable)
                {
                    value = (int)m_valueNode.Value;
                }

                // If either node is unreadable its value stays 0, so entry 0 or a value of 0 is
                // written; an out-of-range index throws and is swallowed by the empty catch.
                UpdateLutEntries(index, value);

            }
            catch (Exception) { }
            finally
            {
                _skipCallBack = false;
            }
        }

        private void selectorNode_Updated(INode node)
        {
            if (_skipCallBack) return;

            try
            {
                _skipCallBack = true;

                OnLoadFromCamera();
            }
            catch (Exception e)
            {
                log.Debug(e);
            }
            finally
            {
                _skipCallBack = false;
            }
        }

        //
        // Summary:
        //  Node callback for when the Enable node is updated
        //
        // Parameters:
        //  node:
        //      Node that was updated
        //
        private void enableNode_Updated(INode node)
        {
            // When the device toggles the LUT, the graph is resized to the node ranges and the
            // whole table is reloaded.
            if (_skipCallBack) return;

            try
            {
                _skipCallBack = true;

                if ((m_enableNode != null)
                    && (m_enableNode.IsReadable))
                {
                    LUTEnabled = m_enableNode.Value;

                    // Check to see if the min max function is available
                    // for both the index and the value. Then use this
                    // information to set the size of the UI.
                    if (m_indexNode.IsAvailable && m_valueNode.IsAvailable)
                    {
                        // Same sizing rule as in Connect: the maximum minus the minimum plus one,
                        // for both axes.
                        GraphHeight = (int)m_valueNode.Max - (int)m_valueNode.Min + 1;
                        GraphWidth = (int)m_indexNode.Max - (int)m_indexNode.Min + 1;
                        SetupAxisLabels();

                        OnLoadFromCamera();
                    }
                }
            }
            catch (Exception e)
            {
                log.Debug(e);
            }
            finally
            {
                _skipCallBack = false;
            }
        }

        /// <summary>
        /// Returns true for little-endian registers, first by probing one capability node and then
        /// by reading DeviceRegistersEndianness; throws SpinnakerException when neither lookup
        /// completes.
        /// </summary>
        private bool DetermineDeviceEndianness()
        {
            bool isLittleEndian = true; // assume little endian
            bool isSet = false;

            try
            {
                // check for U3V device capability node
                Integer node = _nodeMap.GetNode<Integer> ("U3VCPCapability");
                // A non-null result from this lookup alone makes the device count as big-endian.
                if (node != null)
                {
                    isLittleEndian = false;
                }

                // Reached whenever the lookup did not throw, even when it returned null, so the
                // enumeration check below only runs after an exception here.
                isSet = true;
            }
            catch (Exception e1)
            {
                log.Debug(e1);
            }

            if (isSet) return isLittleEndian;
            
            // check DeviceRegistersEndianness
            try
            {
                Enumeration node = _nodeMap.GetNode<Enumeration>("DeviceRegistersEndianness");

                long standard = 0;

                // Picks the value of the entry whose display name contains "standard", compared
                // case-insensitively; if none matches, standard stays 0.
                foreach (var entry in node.Entries)
                {
                    if (entry.DisplayName.ToLower().Contains("standard"))
                    {
                        standard = entry.Value;
                    }
                }

                // The device counts as little-endian only when the current setting equals that
                // value.
                if (node.Value == standard)
                {
                    isLittleEndian = true;
                }
                else
                {
                    isLittleEndian = false;
                }

                isSet = true;
            }
            catch (Exception e2)
            {
                log.Debug(e2);
            }

            if (isSet) return isLittleEndian;

            // Reached only when both lookups threw.
            throw new SpinnakerException("Cannot determine device endianness.");
        }

        /// <summary>
        /// Returns silently when the nodes are unreadable; any failure during the read or decode is
        /// logged as an error rather than thrown.
        /// </summary>
        private void OnLoadFromCamera()
        {
            try
            {
                if ((m_valueNode == null)
                    || (!m_valueNode.IsReadable)
                    || (!m_indexNode.IsReadable)
                )
                {
                    return;
                }

                // Four bytes per entry, so a 4096-byte register gives 1024 entries; any trailing
                // bytes beyond a multiple of four are ignored.
                byte [] buffer = new byte[m_lutValueAll.Length];
                uint [] result = new uint[buffer.Length / 4];

                // Read fills the buffer through an out parameter, so the array allocated above may
                // be replaced by the one the call returns.
                m_lutValueAll.Read(out buffer);

                // endianness fix;
                bool deviceIsLittleEndian = DetermineDeviceEndianness();
                // When the check reports little-endian registers, each four-byte word is
                // byte-reversed before BitConverter decodes it in the host's byte order.
                if (deviceIsLittleEndian)
                {
                    SwapSingles(buffer);
                }

                // Decodes one unsigned entry per four bytes; entry k comes from bytes 4k to 4k+3.
                for (int i = 0; i < buffer.Length; i += 4)
                {
                    result[i / 4] = BitConverter.ToUInt32(buffer, i);
                }

                // Only the first _width decoded entries are kept; if the register holds fewer, the
                // copy throws and the catch below logs the error.
                SetLutEntries(result);

                UpdatePointsOnUI();

                log4net.Core.ILogger lw = log.Logger;
                lw.Log(null, log4net.Core.Level.Notice, "LUT data loaded from device", null);
            }
            catch (Exception e1)
            {
                log.Error("There was a problem loading LUT data from device.", e1);
            }
            
        }

        // Swap single item from big-endian to little-endian bytes
        private static unsafe void SwapSingles(byte [] data)
        {
            // Reverses each whole four-byte group in place, so bytes b0 b1 b2 b3 become b3 b2 b1
            // b0; leftover bytes past the last full group are left untouched.
            int intCount = data.Length / 4;

            fixed (byte* d = data)
            {
                byte* p = d;
                // Each pass swaps the two middle bytes, then swaps the outer pair, leaving p on
                // the first byte of the next group.
                while (intCount-- > 0)
                {
                    byte temp = *p;
                    ++p;
                    byte temp2 = *p;

                    *p = *(p + 1);
                    ++p;
                    *p = temp2;
                    ++p;

                    *(p - 3) = *p;
                    *p = temp;

                    // Moves p past the fourth byte to the start of the next group.
                    ++p;
                }
            }
        }

        /// <summary>
        /// Only an exception from the lookup disables the control; a null result leaves IsEnabled
        /// unchanged.
        /// </summary>
        internal void UpdateControlStatus()
        {
            try
            {
                IValue valNode = _nodeMap.GetNode<IBool>("LUTEnable");
            }
            catch (System.Exception)
            {
                IsEnabled = false;
            }
        }

        public override void SetToolTip(String tooltip)
        {
            ToolTip = tooltip;
        }

        public override void SetControlNameLabel(String nameLabel)
        {
            // Not Implemented
        }

        public override void SetNameLabelVisibility(Visibility visibility)
        {
            // Not Implemented.
        }

        public override void SetRefreshTime(int seconds)
        {
            // Not Implemented
        }

        public override void Refresh()
        {
            // Not Implemented.
        }

        public override string GetToolTip()
        {
            // Throws when ToolTip is null; the copy constructor wraps its call to this method in a
            // catch block.
            return ToolTip.ToString();
        }

        public override string GetControlNameLabel()
        {
            return string.Empty; // Not Implemented.
        }

        public override Visibility GetNameLabelVisibility()
        {
            // Returns the control's own visibility, since there is no separate name label.
            return Visibility; // Not Implemented.
        }

        /// <summary>
        /// Setting this does not resize m_lutEntries by itself; the next SetLutEntries or
        /// ResetLUTEntries allocates the new length.
        /// </summary>
        public int GraphWidth
        {
            get { return _width; }
            set
            {
                _width = value;
                NotifyPropertyChanged("GraphWidth");
            }
        }

        public int GraphHeight
        {
            get { return _height; }
            set
            {
                _height = value;
                NotifyPropertyChanged("GraphHeight");
            }
        }

        public int XStart
        {
            get { return _xStart; }
            set
            {
                _xStart = value;
                NotifyPropertyChanged("XStart");
            }
        }

        public int XMiddle
        {
            get { return _xMiddle; }
            set
            {
                _xMiddle = value;
                NotifyPropertyChanged("XMiddle");
            }
        }

        public int XEnd
        {
            get { return _xEnd; }
            set
            {
                _xEnd = value;
                NotifyPropertyChanged("XEnd");
            }
        }

        public int YMiddle
        {
            get { return _yMiddle; }
            set
            {
                _yMiddle = value;
                NotifyPropertyChanged("YMiddle");
            }
        }

        public int YEnd
        {
            get { return _yEnd; }
            set
            {
                _yEnd = value;
                NotifyPropertyChanged("YEnd");
            }
        }

        public ObservableCollection<Point> Points
        {
            get { return _points; }
            set
            {
                _points = value;
                NotifyPropertyChanged("Points");
            }
        }

        #region internal functions

        // Setup the position of axis labels
        private void SetupAxisLabels()
        {
            // Label positions for a width of 1024 and a height of 256 come out as XMiddle 511,
            // XEnd 1023, YMiddle 127 and YEnd 255, so the ends land on the last valid index and
            // value.
            XStart = 0;
            XMiddle = GraphWidth / 2 - 1;
            XEnd = GraphWidth - 1;
            YMiddle = GraphHeight / 2 - 1;
            YEnd = GraphHeight - 1;
        }

        // Set entries based on an array
        private void SetLutEntries(uint[] entries)
        {
            // Always allocates a fresh array of _width entries and copies the first _width values;
            // the source must be at least that long.
            m_lutEntries = new uint[_width];
            for (uint i = 0; i < m_lutEntries.Length; i++)
            {
                m_lutEntries[i] = entries[i];
            }

            // Loaded data is arbitrary, so the control switches to free drawing, and
            // UpdatePointsOnUI then clears any key-point markers.
            _lineStyle = LineStyle.Free;
        }

        // Reset LUT entries to default
        private void ResetLUTEntries()
        {
            // Guards the division below; the old table is left in place.
            if (_width == 0)
            {
                log.Debug("Problem resetting LUT entries. Width is zero.");
                return;
            }

            // Builds a straight ramp from 0 up to about _height; with 2048 by 512, entry i is i *
            // 0.25 truncated, so entry 2047 becomes 511.
            float ratio = (float)_height / _width;

            m_lutEntries = new uint[_width];
            for (int i = 0; i < m_lutEntries.Length; i++)
            {
                uint height = (uint)(i * ratio);
                if (height < 0) height = 0;
                // The upper clamp keeps the ramp within _height; the lower check cannot trigger
                // for an unsigned value.
                if (height > _height) height = (uint)_height;

                m_lutEntries[i] = (uint)height;
            }
        }

        // Update the the UI given the current lut entries
        private void UpdatePointsOnUI()
        {
            // Null only if the table was never initialised, for example when ResetLUTEntries
            // returned early on zero width.
            if (null == m_lutEntries)
            {
                return;
            }

            // Using the LUT data we get a list of points
            // which can be understood by the WPF drawing
            // system.

            // create a new set of points
            ObservableCollection<Point> points = new ObservableCollection<Point>();

            // convert LUT entries to a format understood by WPF
            for (int i = 0; i < m_lutEntries.Length; i++)
            {
                // Each entry becomes one point, with the table index as X and the stored value as
                // Y.
                points.Add(new Point(i, (double)m_lutEntries[i]));}

            // Assigning a new collection raises a single Points change instead of one notification
            // per added point.
            Points = points;

            // Markers are shown only in linear or spline mode; free mode removes any left from a
            // previous mode.
            if (_lineStyle != LineStyle.Free)
            {
                DrawKeyPoints();
            }
            else
            {
                ClearKeyPoints();
            }
        }

        #endregion

        #region GUI

        /// <summary>
        /// Draws a horizontal line along the top edge and a vertical line along the left edge of
        /// the canvas as axes.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            double top = canGraph.Width - 10;
            double left = canGraph.Height - 10;

            GeometryGroup geometry_x_axis_drawer = new GeometryGroup();
            geometry_x_axis_drawer.Children.Add(new LineGeometry(new Point(0, 0), new Point(canGraph.Width, 0)));

            System.Windows.Shapes.Path myPath_x_axis = new System.Windows.Shapes.Path();
            myPath_x_axis.StrokeThickness = 1;
            myPath_x_axis.Stroke = Brushes.Black;
            myPath_x_axis.Data = geometry_x_axis_drawer;
                        
            canGraph.Children.Add(myPath_x_axis);



            GeometryGroup geometry_y_axis_drawer = new GeometryGroup();
            geometry_y_axis_drawer.Children.Add(new LineGeometry(new Point(0, 0), new Point(0, canGraph.Height)));

            System.Windows.Shapes.Path myPath_y_axis = new System.Windows.Shapes.Path();
            myPath_y_axis.StrokeThickness = 1;
            myPath_y_axis.Stroke = Brushes.Black;
            myPath_y_axis.Data = geometry_y_axis_drawer;

            canGraph.Children.Add(myPath_y_axis);
        }

        private void ClearKeyPoints()
        {
            foreach (Ellipse ell in _paintedKeyPoints)
            {
                try
                {
                    // Removal failures are ignored so the list is still cleared below.
                    canGraph.Children.Remove(ell);
                }
                catch
                {
                    // This control is most likely not currently being displayed
                }
            }

            _paintedKeyPoints.Clear();
        }

        private void DrawKeyPoints()
        {
            // Old markers are removed first so repeated redraws never stack duplicates on the
            // canvas.
            ClearKeyPoints();

            // Create as ellipse for each key point
            foreach (Point pt in m_keyPoints)
            {
                // set-up a circle
                Ellipse ell = new Ellipse();
                ell.Fill = Brushes.Red;
                ell.StrokeThickness = 2;
                ell.Stroke = Brushes.Red;
                ell.Width = 10;
                ell.Height = 10;
                // Each marker is centred on its point by offsetting half its 10-pixel size; the
                // vertical position is _height minus the stored Y, turning it back into the LUT
                // output.
                Canvas.SetTop(ell, _height - pt.Y - (ell.Height / 2));
                Canvas.SetLeft(ell, pt.X - (ell.Width / 2));
                canGraph.Children.Add(ell);

                // Save our classes so we can clear them later
                _paintedKeyPoints.Add(ell);
            }
        }

        /// <summary>
        /// Replaces the key points with numOfKeyPoints evenly spaced samples of the current table.
        /// With 9 points and 2048 entries, sample 1 reads entry 2047 / 8 = 255 and gets X 255. Y is
        /// _height minus the sampled output, since outputMax equals _height. A count of 0 just
        /// clears the list.
        /// </summary>
        private void UpdateKeyPoints(uint numOfKeyPoints)
        {
            // remove any old key points
            m_keyPoints.Clear();

            // Because outputMax equals _height, output * _height / outputMax reduces to the output
            // itself.
            float outputMax = _height;

            // Get number of key points
            for (int i = 0; i < numOfKeyPoints; i++)
            {
                // Find output for key point
                var output = (float)m_lutEntries[((m_lutEntries.Length - 1) * i) / (numOfKeyPoints - 1)];

                // Skips the point when the count minus one or the height is zero; this check runs
                // after the sample index above has been computed.
                if (((numOfKeyPoints - 1) == 0) || (outputMax == 0))
                {
                    log.Debug(string.Format("Invalid data for new key point. numOfkeypoints == {0}, outputMax == {1}", numOfKeyPoints, outputMax));
                    continue;
                }

                // Find location of output in the graph
                m_keyPoints.Add(new Point((i * (_width - 1)) / (numOfKeyPoints - 1), _height - ((output * _height) / outputMax)));
            }
        }

        /// <summary>
        /// Linear scan by X distance only. It returns 0 for an empty or single-point list, and on a
        /// tie the earlier point wins.
        /// </summary>
        private int FindClosestPoint(float x)
        {
            int closestPoint = 0;

            for (int i = 1; i < m_keyPoints.Count; i++)
            {
                float newDiff = (float)Math.Abs(((Point)m_keyPoints[i]).X - x);
                float oldDiff = (float)Math.Abs(((Point)m_keyPoints[closestPoint]).X - x);

                if (newDiff < oldDiff)
                {
                    closestPoint = i;
                }
            }

            return closestPoint;
        }

        /// <summary>
        /// Applies one device-reported entry change; callers must pass an index within the table,
        /// otherwise the write throws.
        /// </summary>
        private void UpdateLutEntries(int index, int value)
        {
            if (null == m_lutEntries)
            {
                return;
            }

            // The cast keeps the bit pattern, so a negative value becomes a large unsigned entry.
            m_lutEntries[index] = (uint)value;
            UpdatePointsOnUI();
        }

        /** Update lut entries using key points and draw mode */
        private void UpdateLutEntries()
        {
            // No lut enties does nothing. Not enough keypoints to continue.
            if (2 > m_keyPoints.Count)
            {
                // With fewer than two key points no curve can be built, so the method returns
                // without interpolating.
                if ( m_lutEntries != null)
                {
                    m_lutEntries.Initialize();
                }

                return;
            }

            // Each table column is mapped back to graph X, which equals the column when the table
            // length equals _width. Columns before the first key point or after the last become 0.
            // Columns in between are interpolated between the surrounding pair of key points.
            if (LineStyle.Linear == _lineStyle)
            {
                int start = 0;
         
                // Start at first 2 points
                Point keyPoint1 = (Point)m_keyPoints[start];
                Point keyPoint2 = (Point)m_keyPoints[start + 1];
                // The pair advances by at most one step per column, which is enough when key
                // points are at least one column apart.
                for (int i = 0; i <= m_lutEntries.Length - 1; i++)
                {
                    // Get the current x value based on the ratio between
                    // width and numberoflutenties
                    var currentXValue = i * _width / m_lutEntries.Length;

                    // out of bounds, equal to 0
                    if (currentXValue < keyPoint1.X)
                    {
                        m_lutEntries[i] = 0;
                        continue;
                    }
                    
                    // past the second key point, move on to the next pair
                    if (currentXValue > keyPoint2.X)
                    {
                        // Moving past the second point of the current pair switches to the next
                        // pair; after the last pair the rest of the table is zeroed.
                        start++;

                        // Check if we still have keypoints to process
                        if (start < (m_keyPoints.Count - 1))
                        {
                            // Move our key points to next ones on our list
                            keyPoint1 = (Point)m_keyPoints[start];
                            keyPoint2 = (Point)m_keyPoints[start + 1];
                        }
                        else
                        {
                            // No more points left to process. Set lutentry to 0.
                            m_lutEntries[i] = 0;
                            continue;        
                        }
                    }

                    // Only need to compute for any x values
                    // that are between the x's of our 2 key points
                    var slope = (float)-(keyPoint1.Y - keyPoint2.Y);
                    
                    // Avoid divide by zero
                    if (keyPoint1.X - keyPoint2.X == 0)
                    {
                        // Two key points at the same X would divide by zero, so the whole update
                        // stops here and columns after this one keep their old values.
                        log.Debug("startKeyPoint.X == endKeyPoint.X! Abortn updating LUT Entries.");
                        return;
                    }

                    // Since stored Y is _height minus output, this works out to out1 + (x - x1) *
                    // (out2 - out1) / (x2 - x1). For example, points (0, out 0) and (255, out 63)
                    // give 128 * 63 / 255, about 31, at x = 128.
                    var slopeXValue = (float)(currentXValue - keyPoint1.X) * slope / (float)(keyPoint1.X - keyPoint2.X);
                    // Adding _height minus the first point's Y turns the stored Y back into the
                    // first point's output before the offset is applied.
                    m_lutEntries[i] = (uint)((int)slopeXValue + _height - (int)keyPoint1.Y);
                }
            }
            else if (LineStyle.Spline == _lineStyle)
            {
                // create splines based on the points we have.
                int numPoints = m_keyPoints.Count;
                // Copies the boxed key points into parallel X and Y arrays for MathUtilities.
                float[] X = new float[numPoints];
                float[] Y = new float[numPoints];

                for (int i = 0; i < numPoints; i++)
                {
                    X[i] = (float)((Point)m_keyPoints[i]).X;
                    Y[i] = (float)((Point)m_keyPoints[i]).Y;
                }

                // Tangents are computed from the Y values only, then shared by every spline
                // evaluation below.
                float[] tangents = MathUtilities.GetTangentPoints(Y, numPoints);

                // Samples the curve at every whole step from the first key point's X to the last;
                // Convert.ToInt32 rounds each sample position to the nearest index.
                for (float i = X[0]; i <= X[numPoints - 1]; i += 1f)
                {
                    var index = Convert.ToInt32(i);

                    float sol = MathUtilities.SplineFunction(X, Y, tangents, i, numPoints);
                    // The spline runs in stored-Y space, so _height minus it gives the output; a
                    // negative difference converts to a very large uint, which the clamp below
                    // then lowers to _height.
                    m_lutEntries[index] = (uint)(_height - (int)sol);
                }

                // The second pass zeroes every column outside the first and last key points and
                // caps the rest at _height.
                Point keyPoint1 = (Point)m_keyPoints[0];
                Point keyPoint2 = (Point)m_keyPoints[m_keyPoints.Count - 1];

                for (int i = 0; i < m_lutEntries.Length; i++)
                {
                    // Same column-to-graph X mapping as in the linear branch.
                    var scaledFactor = i * _width / m_lutEntries.Length;

                    if ((scaledFactor < keyPoint1.X) ||
                        (scaledFactor > keyPoint2.X))
                    {
                        m_lutEntries[i] = 0;
                    }
                    else if (m_lutEntries[i] < 0)
                    {
                        m_lutEntries[i] = 0;
                    }
                    else if (m_lutEntries[i] > _height)
                    {
                        // Caps entries at the graph height; unsigned entries cannot fall below
                        // zero, so that branch never changes anything.
                        m_lutEntries[i] = (uint)_height;
                    }
                }
            }
            else
            {
                log.Error(string.Format("{0}. Unexpected drawing mode.", _lineStyle));
            }
        }

        /// <summary>
        /// In key-point mode, works out where the new or moved point will be inserted and the X
        /// bounds it must stay inside while being dragged.
        /// </summary>
        private void canGraph_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            float mouseX = (float)e.GetPosition(canGraph).X;
            float mouseY = (float)e.GetPosition(canGraph).Y;

            // Free drawing uses only MouseMove, so a press just redraws.
            if (_lineStyle == LineStyle.Free)
            {
                UpdatePointsOnUI();
                return;
            }
            
            // Since were moving just remove this key point
            // and add it back when we release the mouse click
            // again
            if (m_isCurrentlyMovingPoint)
            {
                // A press near an existing point takes it out of the list; MouseLeftButtonUp
                // inserts it again at its new place.
                var closestPoint = FindClosestPoint(mouseX);
                m_keyPoints.RemoveAt(closestPoint);
            }

            // Compare each key point's x value to the new x and find one
            // that this point will go in front of. Set its position.
            int currentSelectedPointPosition;
            // Stops at the first key point whose X is greater than the mouse X, so the new point
            // keeps the list sorted; if none is greater, the position equals Count.
            for (currentSelectedPointPosition = 0; currentSelectedPointPosition < m_keyPoints.Count;
                currentSelectedPointPosition++)
            {
                var keyX = ((Point)m_keyPoints[currentSelectedPointPosition]).X;
                if (keyX > mouseX)
                {
                    break;
                }
            }

            // Setting this to a real index starts the drag preview in MouseMove, which runs only
            // while it is not -1.
            m_currentSelectedPointPosition = currentSelectedPointPosition;

            // A point before all others may range from 0 up to the first point's X.
            if (currentSelectedPointPosition == 0)
            {
                m_pointRangeMin = 0;
                m_pointRangeMax = (float)((Point)m_keyPoints[0]).X;
            }
            else if (currentSelectedPointPosition > m_keyPoints.Count - 1)
            {
                // A point after all others may range from the last point's X up to _width.
                m_pointRangeMax = _width;
                m_pointRangeMin = (float)((Point)m_keyPoints[currentSelectedPointPosition - 1]).X;
            }
            else
            {
                // Otherwise the point is confined between its left and right neighbours, for
                // example between X 255 and X 511.
                m_pointRangeMax = (float)((Point)m_keyPoints[currentSelectedPointPosition]).X;
                m_pointRangeMin = (float)((Point)m_keyPoints[currentSelectedPointPosition - 1]).X;
            }

            // Redraws so the markers reflect the removed point while it is being dragged.
            UpdatePointsOnUI();
        }

        /// <summary>
        /// Clamps the mouse to the graph. In free mode a drag paints entries directly; in key-point
        /// mode it updates the cursor and previews the curve with the dragged point in place.
        /// </summary>
        private void canGraph_MouseMove(object sender, MouseEventArgs e)
        {
            float mouseX = (float)e.GetPosition(canGraph).X;
            float mouseY = (float)e.GetPosition(canGraph).Y;

            // Both coordinates are clamped to [0, _width] and [0, _height] before use.
            if (mouseX > _width)
            {
                mouseX = _width;
            }
            else if(mouseX < 0)
            {
                mouseX = 0;
            }

            if (mouseY > _height)
            {
                mouseY = _height;
            }
            else if (mouseY < 0)
            {
                mouseY = 0;
            }

            // The earlier cursor is cleared so free drawing always uses the default cursor.
            if (_lineStyle == LineStyle.Free)
            {
                Mouse.OverrideCursor = null;

                // Only draw when the mouse is pressed
                if (e.LeftButton == MouseButtonState.Pressed
                    && !m_stopUpdateEntries)
                {
                    // Cast mouse to int
                    int intMouseX = (int)mouseX;

                    // If the mouse moved more than one pixel, we still want to draw a line.
                    // We'll fill in the skipped pixels with a simple linear line
                    for (int i = (int)m_currentSelectedPoint.X; i != intMouseX; )
                    {
                        // Walks from the previous X toward the current X, one entry per step,
                        // giving each the current Y; the entry at the current X is written on the
                        // next move.
                        try
                        {
                            m_lutEntries[i] = (uint)mouseY;

                            if (i > intMouseX)
                                i--;
                            else
                                i++;
                        }
                        catch (Exception ex) 
                        {
                            // If X was clamped to _width, the step onto that index is outside the
                            // table; the handler returns without updating the stored X.
                            log.Debug(ex);
                            // Dont leave the application
                            return;
                        }
                    }

                    // Set current position
                    m_currentSelectedPoint.X = mouseX;

                    // Update changes onto UI
                    UpdatePointsOnUI();
                }
                else
                {
                    // With the button up, only the position is tracked, so the next drag starts
                    // from here instead of drawing a long line from a stale point.
                    m_currentSelectedPoint.X = mouseX;
                    // The file dialogs set this flag; it stays set until the mouse moves with the
                    // button up, so drags are ignored until then.
                    m_stopUpdateEntries = false;
                }
            }
            else // DRAW MODE / key points
            {
                // Cannot do anything without key points
                if (0 == m_keyPoints.Count)
                {
                    log.Debug("Key points count == 0");
                    return;
                }

                // Check if we're close enough to a point so that we can
                // move it
                float diffNewFromOld = (float)Math.Abs(((Point)m_keyPoints[FindClosestPoint(mouseX)]).X - mouseX);
                // Being within MinPointRange pixels in X of the nearest point switches to the move
                // cursor and marks the next press as picking that point up.
                if (diffNewFromOld < MinPointRange)
                {
                    m_isCurrentlyMovingPoint = true;
                    Mouse.OverrideCursor = Cursors.SizeAll;
                }
                else
                {
                    m_isCurrentlyMovingPoint = false;
                    Mouse.OverrideCursor = Cursors.Cross;
                }

                // Check whether we have a currently selected key point
                if (m_currentSelectedPointPosition != -1)
                {
                    // After clamping, X lies in [0, _width], so an X equal to _width is pulled
                    // back to the last column, _width - 1.
                    if (mouseX == -1)
                    {
                        m_currentSelectedPoint.X = 0;
                    }
                    else if (mouseX == _width)
                    {
                        m_currentSelectedPoint.X = _width - 1;
                    }
                    else
                    {
                        m_currentSelectedPoint.X = mouseX;
                    }

                    // Invert Y since we're looking at a cartesian plane
                    m_currentSelectedPoint.Y = _height - mouseY;

                    // Make sure our mouse remains in the in the proper range
                    // to avoid slopes that are too narrow.
                    if (m_currentSelectedPoint.X <= m_pointRangeMax
                        && m_currentSelectedPoint.X >= m_pointRangeMin)
                    {
                        // Preview: the point is inserted only long enough to rebuild the table,
                        // then removed, so the committed list is unchanged until the button is
                        // released.
                        m_keyPoints.Insert(m_currentSelectedPointPosition, m_currentSelectedPoint);
                        Mouse.OverrideCursor = Cursors.SizeAll;
                        UpdateLutEntries();
                        m_keyPoints.Remove(m_currentSelectedPoint);
                        UpdatePointsOnUI();
                    }
                    else
                    {
                        // Outside the allowed range the table is rebuilt from the existing points
                        // only, so the preview falls back to the curve without the dragged point.
                        UpdateLutEntries();
                        UpdatePointsOnUI();
                    }
                }
            }
        }

        /// <summary>
        /// Commits the dragged point if it is still within range, clears the placement state, and
        /// rebuilds the table from the final key points.
        /// </summary>
        private void canGraph_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Free drawing has no points to commit; it only restores the cursor and redraws.
            if (_lineStyle == LineStyle.Free)
            {
                Mouse.OverrideCursor = null;
                UpdatePointsOnUI();
                return;
            }

            // Check if we have a point currently that is being created/moved
            if (m_currentSelectedPointPosition != -1 && // Check if we're in a place to move a point
                m_currentSelectedPoint.X <= m_pointRangeMax &&
                m_currentSelectedPoint.X >= m_pointRangeMin)
            {
                // ensure key point is within our boundaries
                if (m_currentSelectedPoint.Y < 0)
                {
                    // The stored Y is clamped to [0, _height] before the point joins the list for
                    // good.
                    m_currentSelectedPoint.Y = 0;
                }
                else if (m_currentSelectedPoint.Y > _height)
                {
                    m_currentSelectedPoint.Y = _height;
                }

                // Re-add our point to its position
                m_keyPoints.Insert(m_currentSelectedPointPosition, m_currentSelectedPoint);
            }

            // We've finished the currently selected point
            m_currentSelectedPointPosition = -1;

            // Make sure we have at least 2 key points to make a lut
            if (m_keyPoints.Count < 2)
            {
                // If the edit left fewer than two points, two are resampled from the table ends so
                // interpolation stays possible.
                UpdateKeyPoints(2);
            }

            // recompute new lut entries now that were done editing the points
            UpdateLutEntries();

            // Clears whatever cursor MouseMove set for moving or adding points.
            Mouse.OverrideCursor = null;

            UpdatePointsOnUI();
        }

        /** Set mouse outside of canvas to a normal cursor */
        private void canGraph_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }
        #endregion

        #region Control Events

        /// <summary>
        /// Index 0 selects free drawing and drops all key points. Indexes 1 and 2 sample 9 key
        /// points from the current table and immediately rebuild it as a linear or spline curve
        /// through them.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            switch (cb.SelectedIndex)
            {
                case 0:
                    _lineStyle = LineStyle.Free;
                    // An empty key-point list means the redraw below removes all markers.
                    UpdateKeyPoints(0);
                    break;
                case 1:
                    _lineStyle = LineStyle.Linear;
                    // Sampling uses the table as it is now, so switching styles reshapes the
                    // current curve instead of starting over.
                    UpdateKeyPoints(9);
                    UpdateLutEntries();
                    break;
                case 2:
                    _lineStyle = LineStyle.Spline;
                    // Same 9 sample points as the linear case, but passed through the spline fit.
                    UpdateKeyPoints(9);
                    UpdateLutEntries();
                    break;
            }
            UpdatePointsOnUI();
        }

        /// <summary>
        /// Restores the straight ramp and then returns the style selector to free drawing; index 0
        /// is the Free case in ComboBox_SelectionChanged.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            ResetLUTEntries();
            UpdatePointsOnUI();

            // Reset our key points back to initial values
            cbo_linestyle.SelectedIndex = 0;
        }

        /// <summary>
        /// Writes one "index,value" line per table entry, for example "5,1200" for entry 5, which
        /// is the format LoadFromFile_Click expects.
        /// </summary>
        private void SaveToFile_Click(object sender, RoutedEventArgs e)
        {
            // add in the extension for the file
            string baseFilename = "TempLUT";
            // The save dialog is pre-filled with the same default name on every save.
            m_saveFileDialog.FileName = baseFilename + ".lut";
            
            if (m_saveFileDialog.ShowDialog() == true)
            {
                // must set this so that we don't update keypoints as we're saving lut entries
                m_stopUpdateEntries = true;

                StreamWriter outStream;
                try
                {
                    // Each failure to open the file shows a message box and returns before
                    // anything is written.
                    outStream = new StreamWriter(m_saveFileDialog.FileName);
                }
                catch (UnauthorizedAccessException)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot open the file. The access is unauthorized. Please contact administrator for more information.\n", "Error Opening File", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                catch (System.Security.SecurityException)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot open the file due to security policy.\n", "SecurityException", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                catch (ArgumentException)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot open the file. Invalid file name or mode.\n", "ArgumentException", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                catch (IOException)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot open the file. Read file data failed.\n", "IOException", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }

                // With no table to write, an error is shown, and the file just created is left
                // open.
                if (m_lutEntries == null)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot Read LUT Entry file. Read file data failed\n", "Read Data Fail", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                else
                {
                    for (uint i = 0; i < m_lutEntries.Length; i++)
                    {
                        try
                        {
                            // Lines go out in index order starting at 0, which lets the loader
                            // check that each line's index matches its row.
                            String str = String.Format("{0},{1}", i, m_lutEntries[i]);

                            outStream.WriteLine(str);
                        }
                        catch (FormatException formatException)
                        {
                            Debug.WriteLine(formatException.Message);
                            Debug.WriteLine(formatException.StackTrace);
                            outStream.Close();
                            System.Windows.Forms.MessageBox.Show("There was an argument which does not meet the parameter specifications. Aborting file write.", "FormatException", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            break;
                        }
                        catch (IOException ioException)
                        {
                            Debug.WriteLine(ioException.Message);
                            Debug.WriteLine(ioException.StackTrace);
                            outStream.Close();
                            System.Windows.Forms.MessageBox.Show("Error writing the current string to file. Aborting file write.", "IOException", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            break;
                        }
                        catch (ArgumentNullException argException)
                        {
                            Debug.WriteLine(argException.Message);
                            Debug.WriteLine(argException.StackTrace);
                            outStream.Close();
                            System.Windows.Forms.MessageBox.Show("Error writing to file. The current string is null. Aborting file write", "ArgumentNullException", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            break;
                        }
                    }

                    // Close also flushes the buffered lines to disk.
                    outStream.Close();
                }
            }
        }

        /// <summary>
        /// Reads at most one line per table entry. Missing or unparsable lines zero that entry, and
        /// a line without exactly one comma aborts the load. An index that does not match its row
        /// lets the user choose between aborting and zeroing that entry.
        /// </summary>
        private void LoadFromFile_Click(object sender, RoutedEventArgs e)
        {
            if (m_openFileDialog.ShowDialog() == true)
            {
                // must set this so that we don't update keypoints as we're loading lut entries
                m_stopUpdateEntries = true;

                StreamReader inStream;
                try
                {
                    // The same four open failures as when saving are reported and return before
                    // the table is touched.
                    inStream = new StreamReader(m_openFileDialog.FileName);
                }
                catch (UnauthorizedAccessException)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot open the file. The access is unauthorized.\n Please contact administrator for more information.\n", "UnauthorizedAccessException", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                catch (System.Security.SecurityException)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot open the file due to security policy\n", "SecurityException", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                catch (ArgumentException)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot open the file. Invalid file name or mode\n", "ArgumentException", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                catch (IOException)
                {
                    System.Windows.Forms.MessageBox.Show("Cannot open the file. Read file data failed\n", "IOException", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
                
                // The loop length comes from the current table, so extra lines in the file are
                // ignored and a short file leaves the tail zeroed.
                for (uint i = 0; i < m_lutEntries.Length; i++)
                {
                    uint index = 0;
                    uint entry = 0;
                    String line = inStream.ReadLine();
                    // A null line means the end of the file was reached before the table was full.
                    if ( line == null )
                    {
                        m_lutEntries[i] = 0;
                        continue;
                    }
                    String[] str = line.Split(new char[] { ',' });
                    
                    // A line such as "7,100,3" has three fields and stops the load, leaving the
                    // entries already read in place.
                    if (str.Length != 2)
                    {
                        System.Windows.Forms.MessageBox.Show("Required format not found. Aborting file load.", "Error reading LUT data from file", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        inStream.Close();
                        return;
                    }

                    try
                    {
                        // Convert.ToUInt32 rejects negative numbers and text, which lands in the
                        // catch below and zeroes the entry.
                        index = Convert.ToUInt32(str[0]);
                        entry = Convert.ToUInt32(str[1]);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debug.WriteLine("Invalid LUT data detected. {1}", ex.Message);
                        m_lutEntries[i] = 0;
                        continue;
                    }

                    // Row i must carry index i; for example, the third line reading "7,100" fails
                    // this check.
                    if (index < 0 || index >= m_lutEntries.Length || index != i)
                    {
                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("LUT data appears to be invalid\r\n. Do you wish to abort file load.",
                            "Invalid LUT data detected", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Error);

                        // Answering No keeps loading with this entry set to 0.
                        if (result == System.Windows.Forms.DialogResult.No)
                        {
                            m_lutEntries[i] = 0;
                            continue;
                        }

                        // Any other answer aborts; entries read before this line keep their new
                        // values and no redraw happens.
                        inStream.Close();
                        return;
                    }
                    
                    // Values are stored as read, without a range check against the graph height.
                    m_lutEntries[i] = entry;
                }

                // A load that finishes redraws the graph and switches back to free drawing.
                inStream.Close();
                UpdatePointsOnUI();

                // Reset our draw mode to free draw since we just loaded an entirely new set of data
                cbo_linestyle.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Reloads the whole table from the device, discarding local edits.
        /// </summary>
        private void LoadFromCamera_Click(object sender, RoutedEventArgs e)
        {
            OnLoadFromCamera();
        }

        /// <summary>
        /// Writes every entry to the device by setting the index node and then the value node, in
        /// that order, since the index selects which entry the value write changes.
        /// </summary>
        private void SaveToCamera_Click(object sender, RoutedEventArgs e)
        {
            if (m_lutEntries == null)
            {
                return;
            }

            // Both the flag and the unregistered callbacks keep the value writes below from
            // echoing back through m_valueNode_Updated.
            _skipCallBack = true;

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Unregistering may clear _callbackRegistered; the finally block registers the
                // callbacks again either way.
                UnregisterGeniCamCallbacks();

                // Set the mapping between each entry and store them

                for (uint i = 0; i < m_lutEntries.Length; i++)
                {
                    // set the index in the camera
                    m_indexNode.Value = i;

                    // write out the proper value
                    m_valueNode.Value = m_lutEntries[i];

                }

                // Logged at Notice level only when every entry was written without an exception.
                log4net.Core.ILogger lw = log.Logger;
                lw.Log(null, log4net.Core.Level.Notice, "LUT data has been saved to device", null);
            }
            catch (SpinnakerException se)
            {
                log.Error("Problem setting LUT Value.", se);
            }
            catch (Exception exception)
            {
                log.Error("Problem setting LUT Value.", exception);
            }
            finally
            {
                // Runs after success or failure, so callbacks are always attached again and the
                // wait cursor is always cleared.
                RegisterGeniCamCallbacks();                                
                Mouse.OverrideCursor = null;
            }

            // Cleared only after the callbacks are back in place.
            _skipCallBack = false;
        }
        #endregion
    }
}
