namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Orders of the features in the property grid.
    /// </summary>
    public enum SortMethods
    {
        /// <summary>The order of the camera's (or the GUI XML's) categories.</summary>
        XML,
        /// <summary>Categories with the nodes a selector selects grouped under it.</summary>
        SelectorBased,
        /// <summary>One flat list by name.</summary>
        Alphabetical
    }

    /// <summary>
    /// Clockwise rotations of the displayed image.
    /// </summary>
    public enum RotationAngle
    {
        _0,
        _90,
        _180,
        _270
    }

    /// <summary>
    /// How the LUT curve between its key points is drawn: by hand, by straight lines or by a
    /// spline.
    /// </summary>
    enum LineStyle
    {
        Free,
        Linear,
        Spline
    }

    /// <summary>
    /// Columns the log viewer sorts its messages by.
    /// </summary>
    public enum MessageSortMethod
    {
        Timestamp,
        Priority,
        Logger,
        Component,
        Message,
        Exception
    }

    /// <summary>
    /// Where a status bar item of the GUI XML takes its value from: a node of the camera
    /// (genicam), of its transport layer device (gentl) or stream (stream), or the viewer itself.
    /// Names are lower case, as the parser reads them.
    /// </summary>
    public enum UINameSpace
    {
        undefined,
        genicam,
        gentl,
        stream,
        viewerctrl
    }

    /// <summary>
    /// The viewer's own status bar items. Names are lower case, as the parser reads them.
    /// </summary>
    public enum DynamicStatusBarItemTypes
    {
        undefined,
        bpp,
        cameraleaderfps,
        compressionratio,
        cursorposition,
        displayfps,
        displaysize,
        frameid,
        height,
        millisecond,
        pixelformat,
        pixelvalue,
        processedfps,
        receivedfps,
        seconds,
        timestamp,
        width,
        zoomlevel
    }

    /// <summary>
    /// What a NodeStatus reads of a node. It reads every part, and its third argument is the
    /// decimal places of a float's text: All gives the default two.
    /// </summary>
    static class NodeStatusFlags
    {
        public const int All = 2;
    }
}
