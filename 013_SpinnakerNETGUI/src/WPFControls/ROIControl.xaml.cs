/*
 * Shows a camera's region of interest as a rectangle over a drawing area the size of the sensor's
 * maximum image, and lets the user edit it with the mouse. Connect reads the Width, Height,
 * OffsetX, OffsetY, WidthMax and HeightMax integer nodes, draws the rectangle, tells the parent
 * the text and button states through events, and then subscribes to node updates. A left drag on
 * an edge resizes, a left drag elsewhere draws a new rectangle, and a right drag inside moves it;
 * each step writes clamped values back to the nodes. Node_Updated redraws through the dispatcher,
 * and _skipCallBack and m_initializing silence it while the control writes nodes or initializes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using SpinnakerNET;
using System.ComponentModel;
using SpinnakerNET.GenApi;
using SpinnakerNET.GUI;
using log4net;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for ROIControl.xaml
    /// </summary>
    internal partial class ROIControl :UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Logger used by Node_Updated to record each callback's feature name and, when readable,
        /// its value at debug level.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CustomImageControl));
        /// <summary>
        /// Raised by UpdateTextInCanvas with a start/end position string and a dimensions string
        /// for the parent to display.
        /// </summary>
        internal delegate void UpdateImageTextInformation(string position,string dimension);
        internal event UpdateImageTextInformation OnUpdateImageTextInformation;
        /// <summary>
        /// Raised with true only when both the width and height nodes exist and are writable, so
        /// the parent can enable its maximum-size action.
        /// </summary>
        internal delegate void UpdateMaxImageSizeButton(bool status);
        internal event UpdateMaxImageSizeButton OnUpdateMaxImageSizeButton;
        /// <summary>
        /// Raised with true only when both offset nodes exist and are writable, so the parent can
        /// enable its centering action.
        /// </summary>
        internal delegate void UpdateCenterROIButton(bool status);
        internal event UpdateCenterROIButton OnUpdateCenterROIButton;
        // Fields
        bool _isLeftButtonDraggingRectEdge = false;
        /// <summary>
        /// Drag-mode flags are set in imgCamera_MouseDown, read in imgCamera_MouseMove and cleared
        /// in imgCamera_MouseUp.
        /// </summary>
        bool _isLeftButtonDraggingNewRect = false;
        bool _isRightButtonDraggingNewRectPosition = false;
        /// <summary>
        /// The rectangle in drawing-area units, which match the node values. The mouse handlers
        /// sometimes write these backing fields directly, without raising PropertyChanged, and
        /// publish them later through the properties.
        /// </summary>
        private int _leftoffset = 0;
        int _topoffset = 0;
        int _width = 0;
        int _height = 0;
        /// <summary>
        /// Cached WidthMax and HeightMax values. They size imgCamera and bound the edge drags.
        /// </summary>
        int _maxImageWidth = 0;
        int _maxImageHeight = 0;
        /// <summary>
        /// True only inside InitializePage, so node callbacks fired by the initial reads are
        /// ignored.
        /// </summary>
        bool m_initializing = false;
        /// <summary>
        /// Set while this control writes nodes or handles a callback. Node_Updated returns at once
        /// while it is set, so the control's own writes do not come back as redraws.
        /// </summary>
        bool _skipCallBack = false;
        /// <summary>
        /// Backing value for MaxViewboxHeight, 400 until a caller sets it.
        /// </summary>
        int _maxHeight = 400;
        //
        //Binding viewbox property
        public int MaxViewboxHeight
        {
            get
            {
                return _maxHeight;
            }
            set
            {
                _maxHeight = value;
                NotifyPropertyChanged("MaxViewboxHeight");
            }
        }
        /// <summary>
        /// Each of the four rectangle setters also raises notifications for BottomYOffset and
        /// BottomXOffset, because those are computed from the backing fields and would otherwise
        /// show stale values in bindings.
        /// </summary>
        public int Leftoffset
        {
            get
            {
                return _leftoffset;
            }
            set
            {
                _leftoffset = value;
                NotifyPropertyChanged("Leftoffset");
                NotifyPropertyChanged("BottomYOffset");
                NotifyPropertyChanged("BottomXOffset");
            }
        }
        public int Topoffset
        {
            get
            {
                return _topoffset;
            }
            set
            {
                _topoffset = value;
                NotifyPropertyChanged("Topoffset");
                NotifyPropertyChanged("BottomYOffset");
                NotifyPropertyChanged("BottomXOffset");
            }
        }
        public int RectWidth
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                NotifyPropertyChanged("RectWidth");
                NotifyPropertyChanged("BottomYOffset");
                NotifyPropertyChanged("BottomXOffset");
            }
        }
        public int RectHeight
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                NotifyPropertyChanged("RectHeight");
                NotifyPropertyChanged("BottomYOffset");
                NotifyPropertyChanged("BottomXOffset");
            }
        }

        /// <summary>
        /// Bottom edge in drawing-area units: Topoffset 100 with RectHeight 200 gives 300.
        /// </summary>
        public int BottomYOffset{
            get
            {
                return _topoffset + _height;
            }
        }
        /// <summary>
        /// Right edge in drawing-area units: Leftoffset 50 with RectWidth 640 gives 690.
        /// </summary>
        public int BottomXOffset
        {
            get
            {
                return _leftoffset + _width;
            }
        }

        // This method is called by the set block of each property 
        protected void NotifyPropertyChanged(string propertyName)
        {
            // No handler is attached until something binds or subscribes, so the event may be
            // null.
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    
       /// <summary>
       /// DataContext is the control itself, so the XAML bindings resolve to the properties above.
       /// No node is read until Connect.
       /// </summary>
       public ROIControl(INodeMap map)
       {
            InitializeComponent();
            nodeMap = map;
            this.DataContext = this;
        }
        /// <summary>
        /// Returns false when any required node is missing, because InitializeGenICamNodes throws
        /// and the exception is caught here. In that case no callbacks are registered. With a null
        /// node map nothing is read, both buttons are reported disabled, and the method still
        /// returns true.
        /// </summary>
        internal bool Connect()
        {
            try
            {
                InitializePage();
                UpdateParentMaxROIButton();
                UpdateParentCenterROIButton();
            }
            catch (Exception x)
            {
                Debug.WriteLine(x.Message);
                return false;
            }
            // Registration comes after the initial reads, so those reads cannot trigger redraws.
            RegisterNodeCallbacks();
            return true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
        // Go through the necessary steps to take care of initializing page values
        private void InitializePage()
        {
            // Without a map the node fields stay as they are and nothing is drawn.
            if (nodeMap == null)
                return;
            // Suppresses Node_Updated for the duration of the reads below.
            m_initializing = true;
            InitializeGenICamNodes();
            InitializeCaptureAreaDrawingArea();
            UpdateTextInCanvas();
            m_initializing = false;
        }
        // Initialize Integer values from the device
        private void InitializeGenICamNodes()
        {
            imageWidthNode = nodeMap.GetNode<Integer>("Width");
            imageHeightNode = nodeMap.GetNode<Integer>("Height");
            offsetXNode = nodeMap.GetNode<Integer>("OffsetX");
            offsetYNode = nodeMap.GetNode<Integer>("OffsetY");
            maxImageWidthNode = nodeMap.GetNode<Integer>("WidthMax");
            maxImageHeightNode = nodeMap.GetNode<Integer>("HeightMax");
            // Make sure all were found
            if (imageWidthNode == null || imageHeightNode == null || offsetXNode == null || offsetYNode == null ||
                 maxImageHeightNode == null || maxImageWidthNode == null)
            {
                // Caught by Connect, which turns it into a false result.
                throw new Exception("One or more features were not found");
            }
            // Node values are 64-bit and are narrowed to int for drawing.
            _maxImageWidth = (int)maxImageWidthNode.Value;
            _maxImageHeight = (int)maxImageHeightNode.Value;
        }
        /// <summary>
        /// Sizes imgCamera to the full sensor, so positions taken relative to it are in the same
        /// units as the offset and size nodes, and then copies the current region into the
        /// rectangle.
        /// </summary>
        private void InitializeCaptureAreaDrawingArea()
        {
            imgCamera.Height = _maxImageHeight;
            imgCamera.Width = _maxImageWidth;
                UpdateCaptureAreaRectangle();
            }
        /// <summary>
        /// Redraws from the current node values and the cached maximum sizes, without re-reading
        /// WidthMax or HeightMax.
        /// </summary>
        internal void Refresh()
        {
            InitializeCaptureAreaDrawingArea();
            UpdateTextInCanvas();
        }
        /// <summary>
        /// Attaches Node_Updated to each node that was found. Any exception here is swallowed, so a
        /// failed subscription leaves Connect still returning true.
        /// </summary>
        private void RegisterNodeCallbacks()
        {
            try
            {
                if (imageWidthNode != null)
                    imageWidthNode.Updated += Node_Updated;

                if (imageHeightNode != null)
                    imageHeightNode.Updated += Node_Updated;

                if (offsetXNode != null)
                    offsetXNode.Updated += Node_Updated;

                if (offsetYNode != null)
                    offsetYNode.Updated += Node_Updated;

                if (maxImageWidthNode != null)
                    maxImageWidthNode.Updated += Node_Updated;

                if (maxImageHeightNode != null)
                    maxImageHeightNode.Updated += Node_Updated;

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reads the maximum sizes on the calling thread, then queues all UI work through the
        /// Dispatcher so the elements are touched on the control's thread. The drawing area is
        /// resized only when a maximum actually changed. The rectangle, text and both parent
        /// buttons are refreshed on every accepted callback.
        /// </summary>
        private void Node_Updated(INode node)
        {
            if (_skipCallBack || m_initializing)
                return;

            try
            {
                // Blocks re-entry while this callback runs. The queued work runs later, after the
                // finally below has cleared the flag.
                _skipCallBack = true;

                try
                {
                    int maxImageHeight = (int)(maxImageHeightNode.Value);
                    int maxImageWidth = (int)(maxImageWidthNode.Value);

                    // BeginInvoke returns at once. The max values captured above are compared
                    // against the cached ones when the action runs.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (_maxImageHeight != maxImageHeight || _maxImageWidth != maxImageWidth)
                        {
                            _maxImageHeight = maxImageHeight;
                            _maxImageWidth = maxImageWidth;
                            InitializeCaptureAreaDrawingArea();
                        }
                        UpdateCaptureAreaRectangle();
                        UpdateTextInCanvas();
                        UpdateParentMaxROIButton();
                        UpdateParentCenterROIButton();
                    }));
                
                    // Logging runs in its own try block so that any failure while building the
                    // message does not affect the queued redraw.
                    try
                    {
                        //We can only get integer nodes so we don't need to handle the other types
                        IInteger intNode = node as IInteger;
                        String msg = String.Format("Spinnaker Callback: Feature=\"{0}\"", node.Name);

                        if (node != null)
                        {
                            if (node.IsAvailable && node.IsReadable)
                                msg += String.Format(", Value=\"{0}\"", intNode.Value);
                        }

                        log.Debug(msg);
                    }
                    catch (Exception) { }
                }
                catch (Exception) { }
            }
            finally
            {
                _skipCallBack = false;
            }
        }
        /// <summary>
        /// Does nothing when no parent has subscribed.
        /// </summary>
        private void UpdateParentMaxROIButton()
        {
            if (OnUpdateMaxImageSizeButton != null)
            {
                if (imageWidthNode != null &&  imageHeightNode != null &&imageHeightNode.IsWritable && imageWidthNode.IsWritable)
                    OnUpdateMaxImageSizeButton(true);
                else
                    OnUpdateMaxImageSizeButton(false);
            }
        }


        private void UpdateParentCenterROIButton()
        {
            if (OnUpdateCenterROIButton != null)
            {
                if (offsetXNode != null && offsetYNode != null && offsetXNode.IsWritable && offsetYNode.IsWritable)
                    OnUpdateCenterROIButton(true);
                else
                    OnUpdateCenterROIButton(false);
            }
        }
        /// <summary>
        /// Copies each readable node value into the bound properties and leaves unreadable ones at
        /// their last value. The stroke is red when both offsets are writable, meaning the
        /// rectangle can be moved, and light gray otherwise.
        /// </summary>
        private void UpdateCaptureAreaRectangle()
        {
            if (offsetXNode != null)
                if (offsetXNode.IsReadable)
                    Leftoffset = (int)(offsetXNode.Value);


            if (offsetYNode != null)
                if (offsetYNode.IsReadable)
                    Topoffset = (int)(offsetYNode.Value);

            if (imageWidthNode != null)
                if (imageWidthNode.IsReadable)
                    RectWidth = (int)(imageWidthNode.Value);

            if (imageHeightNode != null)
                if (imageHeightNode.IsReadable )
                    RectHeight = (int)(imageHeightNode.Value);

            if (offsetXNode != null && offsetYNode != null && offsetXNode.IsWritable && offsetYNode.IsWritable)
                rectSelectArea.Stroke = Brushes.Red;
            else
                rectSelectArea.Stroke = Brushes.LightGray;
        
        }
        /// <summary>
        /// Mirror of RegisterNodeCallbacks, detaching the same handler from the same nodes.
        /// </summary>
        private void UnregisterCallbacks()
        {
            try
            {
                if (imageWidthNode != null)
                    imageWidthNode.Updated -= Node_Updated;

                if (imageHeightNode != null)
                    imageHeightNode.Updated -= Node_Updated;

                if (offsetXNode != null)
                    offsetXNode.Updated -= Node_Updated;

                if (offsetYNode != null)
                    offsetYNode.Updated -= Node_Updated;

                if (maxImageWidthNode != null)
                    maxImageWidthNode.Updated -= Node_Updated;

                if (maxImageHeightNode != null)
                    maxImageHeightNode.Updated -= Node_Updated;

            }
            catch (Exception) { }
        }
        /// <summary>
        /// Detaches callbacks and drops every node reference and the map. A later Connect therefore
        /// finds no map and only reports both buttons as disabled.
        /// </summary>
        internal void UnInitializePage()
        {
            UnregisterCallbacks();
            imageWidthNode = null;
            imageHeightNode = null;
            offsetXNode = null;
            offsetYNode = null;
            maxImageWidthNode = null;
            maxImageHeightNode = null;
            nodeMap = null;
        }
        /// <summary>
        /// Result of the edge hit test. Unknown means the point is not within any edge band.
        /// </summary>
        enum RectangleEdge
        {
            Left,
            Top,
            Right,
            Bottom,
            Unknown
        }

        /// <summary>
        /// Edge grabbed at mouse down. It stays fixed for the whole drag.
        /// </summary>
        RectangleEdge _edge;

        Integer imageWidthNode;
        Integer imageHeightNode;
        Integer offsetXNode;
        Integer offsetYNode;
        Integer maxImageWidthNode;
        Integer maxImageHeightNode;

        /// <summary>
        /// startDrawingPoint is the left-press point, and during edge drags it is replaced by the
        /// latest pointer position so increments can be measured. startDraggingPoint is the last
        /// position of a right drag. rectRightBottom is the bottom-right corner captured when an
        /// edge drag starts; it is held fixed so left and top drags keep the opposite edges in
        /// place.
        /// </summary>
        Point startDrawingPoint;
        Point startDraggingPoint;
        Point rectRightBottom;

        INodeMap nodeMap;
        /// <summary>
        /// Each edge has a band 10 units to either side, limited strictly to the span of that edge,
        /// and the bands are tested in the order Left, Top, Right, Bottom. Example with left 100,
        /// top 50, width 200, height 100: point (95,80) lies in (90,110) by (50,150), so the result
        /// is Left. The exact corner (100,50) fails every strict test and gives Unknown.
        /// </summary>
        private RectangleEdge DetectMouseOnrectangleEdge(Point mouseLocation)
        {
            if (mouseLocation.X < Leftoffset + 10 && mouseLocation.X > (Leftoffset - 10) && mouseLocation.Y < BottomYOffset && mouseLocation.Y > (Topoffset))
                return RectangleEdge.Left;
            else if (mouseLocation.X > Leftoffset && mouseLocation.X < (Leftoffset + RectWidth) && mouseLocation.Y < Topoffset + 10 && mouseLocation.Y > (Topoffset - 10))
                return RectangleEdge.Top;
            else if (mouseLocation.X < Leftoffset + RectWidth + 10 && mouseLocation.X > (Leftoffset + RectWidth - 10) && mouseLocation.Y > Topoffset && mouseLocation.Y < BottomYOffset)
                return RectangleEdge.Right;
            else if (mouseLocation.X > Leftoffset && mouseLocation.X < (Leftoffset + RectWidth) && mouseLocation.Y < BottomYOffset + 10 && mouseLocation.Y > (BottomYOffset - 10))
                return RectangleEdge.Bottom;
            else
                return RectangleEdge.Unknown;
        }

    

        /// <summary>
        /// A left press needs writable width and height. It either starts an edge drag or starts a
        /// new rectangle at the press point with minimum size, writing the offsets at once. A right
        /// press needs writable offsets and starts a move only when it is strictly inside the
        /// rectangle. The mouse is captured so moves and the release still arrive outside the
        /// image.
        /// </summary>
        private void imgCamera_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!imageHeightNode.IsWritable || !imageWidthNode.IsWritable)
                    return;
            
                var b = imgCamera.CaptureMouse();
                this.startDrawingPoint = e.GetPosition(imgCamera);
                this._edge = DetectMouseOnrectangleEdge(this.startDrawingPoint);
                if (this._edge != RectangleEdge.Unknown)
                {
                    this._isLeftButtonDraggingRectEdge = true;
                    this.rectRightBottom = new Point();
                    this.rectRightBottom.X = this.BottomXOffset;
                    this.rectRightBottom.Y = this.BottomYOffset;
                }
                else
                {
                    _isLeftButtonDraggingNewRect = true;
                    Leftoffset = (int)(this.startDrawingPoint.X);
                    Topoffset = (int)(this.startDrawingPoint.Y);
                    RectHeight = (int)(imageHeightNode.Min);
                    RectWidth = (int)(imageWidthNode.Min);
                    // UpdateImageOffsets sets and clears this flag itself, so it is false after
                    // the call either way.
                    _skipCallBack = true;
                    UpdateImageOffsets();
                    _skipCallBack = false;
                }
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                if (!offsetXNode.IsWritable || !offsetYNode.IsWritable)
                    return;

                var b = imgCamera.CaptureMouse();
                this.startDraggingPoint = e.GetPosition(imgCamera);
                if (startDraggingPoint.X > this._leftoffset && startDraggingPoint.X < this.BottomXOffset && startDraggingPoint.Y > this._topoffset && startDraggingPoint.Y < this.BottomYOffset)
                {
                    this._isRightButtonDraggingNewRectPosition = true;
                }
            }
        }
        /// <summary>
        /// Always updates the cursor from the edge hit test, then acts on whichever drag mode is
        /// active and its button is still pressed.
        /// </summary>
        private void imgCamera_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentPoint = e.GetPosition(imgCamera);
            var edge = DetectMouseOnrectangleEdge(currentPoint);
            if (edge == RectangleEdge.Left || edge == RectangleEdge.Right)
            {
                Mouse.OverrideCursor = Cursors.ScrollWE;

            }
            else if (edge == RectangleEdge.Top || edge == RectangleEdge.Bottom)
            {
                Mouse.OverrideCursor = Cursors.ScrollNS;

            }
            else
            {
                Mouse.OverrideCursor = null;
            }

            if (!(this._isLeftButtonDraggingNewRect || this._isLeftButtonDraggingRectEdge || _isRightButtonDraggingNewRectPosition))
                return;

            // Several early returns below leave this set. imgCamera_MouseUp clears it again.
            _skipCallBack = true;

            if (this._isLeftButtonDraggingRectEdge && e.LeftButton == MouseButtonState.Pressed )
            {
                // A start point of (0,0) is treated as unset: this move only records the pointer
                // position.
                if (startDrawingPoint.X == 0 && startDrawingPoint.Y == 0)
                {
                    this.startDrawingPoint = currentPoint;
                    return;
                }
                // The pointer is held inside the drawing area before any increment is computed.
                if (currentPoint.X < 0)
                    currentPoint.X = 0;
                if (currentPoint.X > _maxImageWidth)
                    currentPoint.X = _maxImageWidth;

                if (currentPoint.Y < 0)
                    currentPoint.Y = 0;
                if (currentPoint.Y > _maxImageHeight)
                    currentPoint.Y = _maxImageHeight;
                // Movement since the previous event, used by the Right and Bottom cases: a start X
                // of 300 and a current X of 310 give incX 10.
                int incX = (int)(currentPoint.X - this.startDrawingPoint.X);
                int incY = (int)(currentPoint.Y - this.startDrawingPoint.Y);

                this.startDrawingPoint = currentPoint;

                switch (_edge)
                {
                    // The left edge moves against the fixed right edge in rectRightBottom. With
                    // right at 400 and the pointer at 150, the result is offset 150 and width 250.
                    case RectangleEdge.Left:
                        if (currentPoint.X < 0)
                        {
                            _leftoffset = (int)offsetXNode.Min;
                            return;
                        }
                        if (currentPoint.X - rectRightBottom.X == imageWidthNode.Min)
                        {
                            _leftoffset = (int)rectRightBottom.X + (int)imageWidthNode.Min;
                            return ;
                        }

                        // Pointer at or beyond the fixed right edge: the field is parked one
                        // minimum width to its left, and this move ends without writing the nodes.
                        if (currentPoint.X >= rectRightBottom.X)
                        {
                            _leftoffset = (int)rectRightBottom.X - (int)imageWidthNode.Min;
                            return;
                        }

                        _leftoffset = (int)currentPoint.X;
                        _width = (int)rectRightBottom.X - _leftoffset;
                        // Width is limited by the drawing area, and otherwise raised to at least
                        // the node minimum.
                        if (_leftoffset + _width >= imgCamera.Width)
                        {
                            _width = (int)imgCamera.Width - _leftoffset;
                        }
                        else if (!(_width > imageWidthNode.Min))
                        {
                            _width = (int)imageWidthNode.Min;
                        }
                        // Snaps the offset to the OffsetX increment and range before publishing,
                        // so the drawn rectangle matches a value the node accepts.
                        _leftoffset = ClampValue(_leftoffset, offsetXNode);
                        RectWidth = _width;
                        Leftoffset = _leftoffset;
                        break;
                    // The top edge moves against the fixed bottom edge. The extra bound keeps the
                    // top at least one minimum height above the bottom of the drawing area: with
                    // area height 1024, minimum 8 and pointer Y 1020, the top becomes 1016 and the
                    // move ends.
                    case RectangleEdge.Top:
                        
                        if (currentPoint.Y < 0)
                        {
                            _topoffset = (int)offsetYNode.Min;
                            return;
                        }
                   
                        if (currentPoint.Y > imgCamera.Height - imageHeightNode.Min)
                        {
                            _topoffset = (int)(imgCamera.Height - imageHeightNode.Min);
                            return ;
                        }

                        if (currentPoint.Y >= rectRightBottom.Y)
                        {
                            _topoffset = (int)rectRightBottom.Y - (int)imageHeightNode.Min;
                            return;
                        }
                        // With the bottom fixed at 600 and the pointer at Y 200, the top becomes
                        // 200 and the height 400.
                        _topoffset = (int)currentPoint.Y;
                        _height = (int)rectRightBottom.Y - (int)_topoffset;
                        if (_height + Topoffset > imgCamera.Height)
                        {
                            _height = (int)imgCamera.Height - (int)Topoffset;
                        }
                        else if (!(_height > imageHeightNode.Min))
                        {
                            _height = (int)imageHeightNode.Min;
                        }
                        Topoffset = _topoffset;
                        RectHeight = _height;
                        if (Topoffset + RectHeight != rectRightBottom.Y)
                        {
                            Console.WriteLine("Y error found!");
                        }

                        break;
                    // The right edge grows or shrinks by incX. It is capped so it reaches no
                    // further than WidthMax, and otherwise kept at least at the minimum width.
                    // Example with left 100, width 500, max 1280 and incX 20: the new width is
                    // 520.
                    case RectangleEdge.Right:
                        // Adjust rect width.
                        _width = _width + incX;

                        if (!((Leftoffset + _width) < _maxImageWidth))
                        {
                            _width = _maxImageWidth - (int)Leftoffset;
                        }
                        else if (!(RectWidth > imageWidthNode.Min))
                        {
                            _width = (int)imageWidthNode.Min;
                        }
                        RectWidth = _width ;
                        break;
                    // Same scheme as the right edge, applied to the height with incY and
                    // HeightMax.
                    case RectangleEdge.Bottom:
                        // Adjust rect height.
                       _height = _height + incY;
                       if (!(_height + Topoffset < _maxImageHeight))
                       {
                           _height = _maxImageHeight - (int)Topoffset;
                       }
                       else if (!(_height > this.imageHeightNode.Min))
                       {
                           _height = (int)this.imageHeightNode.Min;
                       }
                       RectHeight = _height;
                       break;
                   
                }
                // Offsets are written before width and height, each clamped to its node, and then
                // the parent text is refreshed.
                UpdateImageOffsets();
                UpdateImageSize();
                UpdateTextInCanvas();
            }
            else if (_isLeftButtonDraggingNewRect && e.LeftButton == MouseButtonState.Pressed)
            {
                // Width and height are the absolute distances from the press point. The quadrant
                // of the pointer decides which corner the press point becomes, and sets the
                // cursor. Press (200,100) with pointer (150,180) gives the SW case: left 150, top
                // 100, width 50, height 80. When the pointer shares an X or Y with the press
                // point, no branch runs: the offsets stay and only the size changes.
                double width = Math.Abs((currentPoint.X - startDrawingPoint.X));
                double height = Math.Abs((currentPoint.Y - startDrawingPoint.Y));
                if (currentPoint.X > startDrawingPoint.X && currentPoint.Y > startDrawingPoint.Y)
                {
                    Mouse.OverrideCursor = Cursors.ScrollSE;
                    if (width + Leftoffset > imgCamera.Width)
                    {
                        width = (int)imgCamera.Width - (int)Leftoffset;
                    }
                    if (height + (int)Topoffset > imgCamera.Height)
                    {
                        height = (int)imgCamera.Height - (int)Topoffset;
                    }
                }
                else if (currentPoint.X < startDrawingPoint.X && currentPoint.Y > startDrawingPoint.Y)
                {
               
                     Leftoffset = (int)currentPoint.X;
                     Topoffset = (int)startDrawingPoint.Y;
                     Mouse.OverrideCursor = Cursors.ScrollSW;
                     if(height + Topoffset > imgCamera.Height)
                     {
                         height = (int)imgCamera.Height - (int)Topoffset;
                     }
                     // A width larger than the press X means the pointer is left of 0, so the
                     // rectangle is pinned to the left edge of the area.
                     if (width > startDrawingPoint.X)
                     {
                           width = startDrawingPoint.X ;
                            Leftoffset = 0;
                         Topoffset = (int)startDrawingPoint.Y;
                     }
                    
                }
                else if (currentPoint.X < startDrawingPoint.X && currentPoint.Y < startDrawingPoint.Y)
                {
                    Leftoffset = (int)currentPoint.X;
                    Topoffset = (int)currentPoint.Y;
                    Mouse.OverrideCursor = Cursors.ScrollNW;
               

                    if (width > startDrawingPoint.X)
                    {
                       width = startDrawingPoint.X ;
                       Leftoffset = 0;
                       Topoffset = (int)currentPoint.Y >= 0 ? (int)currentPoint.Y : 0;
                    }
                    // The same idea on the vertical axis: a pointer above 0 pins the rectangle to
                    // the top.
                    if (height > startDrawingPoint.Y)
                    {
                       height = startDrawingPoint.Y ;
                       Leftoffset = (int)currentPoint.X >= 0 ? (int)currentPoint.X : 0;
                       Topoffset = 0;
                    }
                }
                else if (currentPoint.X > startDrawingPoint.X && currentPoint.Y < startDrawingPoint.Y)
                {
                    Leftoffset = (int)startDrawingPoint.X;
                    Topoffset = (int)currentPoint.Y;
                    Mouse.OverrideCursor = Cursors.ScrollNE;

               
                    if (width + Leftoffset > imgCamera.Width)
                    {
                       width = (int)imgCamera.Width - Leftoffset;
                    }
                   if (height > startDrawingPoint.Y)
                   {
                      height = startDrawingPoint.Y ;
                      Leftoffset = (int)startDrawingPoint.X;
                      Topoffset = 0;
                   }
                }
                
                // Publishing the size before the node writes lets the bindings redraw even if a
                // write fails.
                RectWidth = (int)width;
                RectHeight = (int)height;

                UpdateImageOffsets();
                UpdateImageSize();
                UpdateTextInCanvas();
            }
                    else if (e.RightButton == MouseButtonState.Pressed && _isRightButtonDraggingNewRectPosition)
            {
                // A start point of (0,0) is treated as unset: the first move only records the
                // position.
                if (startDraggingPoint.X == 0 && startDraggingPoint.Y == 0)
                {
                    startDraggingPoint = currentPoint;
                    return;
                }
                // Movement since the last event, limited so the rectangle stays inside the drawing
                // area. Example with area width 1280, width 400, left 850 and incX 50: 1300
                // exceeds 1280, so incX becomes 30 and left becomes 880.
                int incX = (int)(currentPoint.X - this.startDraggingPoint.X);
                int incY = (int)(currentPoint.Y - this.startDraggingPoint.Y);
                if (startDraggingPoint.X + incX < 0)
                    incX = -(int)startDraggingPoint.X;
                if (RectWidth + incX + Leftoffset > imgCamera.Width)
                    incX = (int)(imgCamera.Width - RectWidth - Leftoffset);
                if (startDraggingPoint.Y + incY < 0)
                    incY = -(int)startDraggingPoint.Y;
                if (Topoffset + RectHeight + incY > imgCamera.Height)
                    incY = (int)(imgCamera.Height - RectHeight - Topoffset);

       
                Leftoffset = Leftoffset + incX >= 0 ? Leftoffset + incX : 0 ;
                Topoffset = Topoffset + incY >= 0 ? Topoffset + incY : 0 ;

                this.startDraggingPoint = currentPoint;
                if (startDraggingPoint.X < 0) startDraggingPoint.X = 0;
                if (startDraggingPoint.Y < 0) startDraggingPoint.Y = 0;
           
               // A move changes only the offsets, so the size nodes are not written.
               UpdateImageOffsets();
               UpdateTextInCanvas();
            }
            _skipCallBack = false;
        }

        /// <summary>
        /// Ends every drag mode and releases capture. Nothing is written here, because each move
        /// has already written its values.
        /// </summary>
        private void imgCamera_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _skipCallBack = false;
            if (_isLeftButtonDraggingNewRect)
            {
                _isLeftButtonDraggingNewRect = false;
            }
            if (_isRightButtonDraggingNewRectPosition || _isLeftButtonDraggingRectEdge)
            {
                _isRightButtonDraggingNewRectPosition = false;
                _isLeftButtonDraggingRectEdge = false;
            }
            Mouse.OverrideCursor = null;
            imgCamera.ReleaseMouseCapture();

        }

        /// <summary>
        /// Only the cursor is reset. Mouse capture keeps an active drag going outside the image.
        /// </summary>
        private void imgCamera_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Clamps and writes OffsetX, then OffsetY. An exception on X skips the Y write and is
        /// reported only to debug output.
        /// </summary>
        private void UpdateImageOffsets()
        {
            try
            {
                _skipCallBack = true;
            
                int cXVal = ClampValue(Leftoffset, offsetXNode);
                offsetXNode.Value = cXVal;
                int cYVal = ClampValue(Topoffset, offsetYNode);
                offsetYNode.Value = cYVal;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Problem updating image offsets! {0}", ex.Message);
            }
            finally
            {
                _skipCallBack = false;
            }
        }
        /// <summary>
        /// Width and height are written in separate try blocks, so a rejected width still lets the
        /// height be attempted.
        /// </summary>
        private void UpdateImageSize()
        {
            try
            {
                _skipCallBack = true;

                try
                {
                    int cWidthVal = ClampValue(this.RectWidth, imageWidthNode);
                    imageWidthNode.Value = cWidthVal;
                }
                catch (Exception) { }
                
                try
                {
                    int cHeightVal = ClampValue(this.RectHeight, imageHeightNode);
                    imageHeightNode.Value = cHeightVal;
                }
                catch (Exception)
                {
                    Debug.WriteLine("Problem updating image sizes!");
                }
            }
            catch (Exception) { }
            finally
            {
                _skipCallBack = false;
            }
        }
        /// <summary>
        /// Rounds up to the next multiple of Increment counted from zero, then limits the result to
        /// [Min, Max]. With increment 4, 101 becomes 104; if Max is 100 the result is 100.
        /// </summary>
        private int ClampValue(int inputVal, Integer node)
        {
            int inc = (int)node.Increment;
            while (inputVal % inc != 0)
                inputVal++;

            if (inputVal < node.Min)
                return (int)node.Min;
            else if (inputVal > node.Max)
                return (int)node.Max;
            else
                return inputVal;
        }
        /// <summary>
        /// The end coordinates are BottomXOffset and BottomYOffset, the edges just past the region.
        /// </summary>
        private void UpdateTextInCanvas()
        {
            string pos = string.Format("Start: ({0},{1}) End:({2}.{3})", Leftoffset, Topoffset, this.BottomXOffset, this.BottomYOffset);
            string dim = string.Format("Dimensions: {0} x {1}", RectWidth, RectHeight);
            if (this.OnUpdateImageTextInformation != null)
                this.OnUpdateImageTextInformation(pos,dim);
        }
            /// <summary>
            /// Centers the current size within the drawing area using integer halves: area width
            /// 1280 and width 500 give an offset of 780/2 = 390. An offset is changed only if the
            /// rectangle still fits. After the write, the rectangle is re-read from the nodes, so
            /// it shows the snapped values the camera holds.
            /// </summary>
            internal void SetCenterROI( )
        {


            int width = (int)(imgCamera.Width) - _width;
            int height = (int)(imgCamera.Height) - _height;
            int newXOffset = width / 2;
            if(!(newXOffset + _width > imgCamera.Width))
                    _leftoffset = newXOffset;
            int newYOffset = height / 2;
            if(!(newYOffset + _height > imgCamera.Height))
                _topoffset = newYOffset;
            
             UpdateImageOffsets();
            
            UpdateCaptureAreaRectangle();
            UpdateTextInCanvas();
        }
            /// <summary>
            /// Callbacks are detached so the four writes do not each queue a redraw. The offsets go
            /// to their minimum before width and height go to their maximum, and the rectangle is
            /// then re-read. Callbacks are reattached in the finally, even when a write throws.
            /// </summary>
            internal void SetMaxROI()
            {
                try
                {
                    UnregisterCallbacks();
                    this.offsetXNode.Value = this.offsetXNode.Min;
                    this.offsetYNode.Value = this.offsetYNode.Min;
                    this.imageWidthNode.Value = this.imageWidthNode.Max;
                    this.imageHeightNode.Value = this.imageHeightNode.Max;
                    UpdateCaptureAreaRectangle();
                    UpdateTextInCanvas();
            
                }
                catch (Exception) { }
                finally
                {
                 
                    RegisterNodeCallbacks();
                }
            }
    }
}
