/*
 * Builds a vertical or horizontal stack of camera controls inside a border that can be shown or
 * hidden. The name list, alignments, Parser and RequiredChildren are set first; PopulateStackPanel
 * then looks up each listed name among the given controls by GetControlID and places the matches
 * in list order. It records each placed control both in the visible panel and in _children,
 * through which Refresh and Disconnect reach every placed child.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// A container that stacks its child controls in the order the GUI XML lists them, each
    /// aligned as its Child element says.
    /// </summary>
    public sealed class StackPanelContainer : BaseClass
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(StackPanelContainer));

        private readonly StackPanel _panel = new StackPanel();
        private readonly Border _border = new Border();
        /// <summary>
        /// Holds the same controls as _panel.Children, kept as camera controls so Refresh and
        /// Disconnect can reach them.
        /// </summary>
        private readonly CameraControlCollection _children = new CameraControlCollection();
        /// <summary>
        /// Starts true and is only ever set to false, so once a child has been missing it stays
        /// false for this object's life.
        /// </summary>
        private bool _isComplete = true;

        public StackPanelContainer()
        {
            // The border wraps the whole panel, so ShowBorder draws one frame around all children.
            _border.Child = _panel;
            Content = _border;
            ChildrenStringList = new List<string>();
            CellHorizontalAlignmentStringList = new List<HorizontalAlignment>();
            CellVerticalAlignmentStringList = new List<VerticalAlignment>();
            RequiredChildren = new List<string>();
        }

        /// <summary>
        /// True when every child was found.
        /// </summary>
        public bool IsComplete => _isComplete;

        /// <summary>
        /// The children without which the container is not built (in debug mode they get a
        /// placeholder).
        /// </summary>
        internal List<string> RequiredChildren { get; set; }

        internal XMLParser Parser { get; set; }

        public List<string> ChildrenStringList { get; set; }

        public List<HorizontalAlignment> CellHorizontalAlignmentStringList { get; set; }

        public List<VerticalAlignment> CellVerticalAlignmentStringList { get; set; }

        public bool ShowBorder
        {
            // The setter gives all four sides the same width, so the left side stands for all of
            // them.
            get { return _border.BorderThickness.Left > 0; }
            set
            {
                _border.BorderThickness = new Thickness(value ? 1 : 0);
                _border.BorderBrush = Brushes.Gray;
            }
        }

        public Orientation LayoutOrientation
        {
            get { return _panel.Orientation; }
            set { _panel.Orientation = value; }
        }

        /// <summary>
        /// Places the controls named in ChildrenStringList, taken from childControls. A missing
        /// child makes the container incomplete; in debug mode it gets a placeholder, and
        /// otherwise a missing required child gives up the whole container.
        /// </summary>
        public bool PopulateStackPanel(CameraControlCollection childControls)
        {
            try
            {
                // Both collections are cleared so that a repeated call rebuilds the stack instead
                // of appending to it.
                _panel.Children.Clear();
                _children.Clear();
                // Debug mode needs a Parser, because placeholders come from
                // Parser.CreateDummyControl.
                bool debug = Parser != null && Parser.DebugModeEnabled;
                for (int i = 0; i < ChildrenStringList.Count; i++)
                {
                    string name = ChildrenStringList[i];
                    BaseClass child = null;
                    // The first control with a matching ID wins; later duplicates and null entries
                    // are passed over.
                    foreach (BaseClass candidate in childControls)
                    {
                        if (candidate != null && name.Equals(candidate.GetControlID()))
                        {
                            child = candidate;
                            break;
                        }
                    }
                    if (child == null)
                    {
                        _isComplete = false;
                        bool required = RequiredChildren != null && RequiredChildren.Contains(name);
                        if (debug)
                        {
                            log.Warn(String.Format("{2}Creating dummy child \"{0}\" for \"{1}\" StackPanel container.", name, ControlID, FormattedSerialNumber));
                            // In debug mode even a required child gets a placeholder, and building
                            // goes on.
                            child = Parser.CreateDummyControl(name, required);
                        }
                        else if (required)
                        {
                            log.Warn(String.Format("{2}Essential child \"{0}\" was missing from \"{1}\" StackPanel container.", name, ControlID, FormattedSerialNumber));
                            _featureAvailable = false;
                            // Returns at once, leaving any children already placed in the panel.
                            return false;
                        }
                    }
                    // Outside debug mode, a missing child that is not required is simply left out.
                    if (child == null)
                    {
                        continue;
                    }
                    // Alignments are indexed by position in ChildrenStringList, not in the panel;
                    // with three names and two horizontal alignments, the third child keeps its
                    // own alignment.
                    if (i < CellHorizontalAlignmentStringList.Count)
                    {
                        child.HorizontalAlignment = CellHorizontalAlignmentStringList[i];
                    }
                    if (i < CellVerticalAlignmentStringList.Count)
                    {
                        child.VerticalAlignment = CellVerticalAlignmentStringList[i];
                    }
                    _children.Add(child);
                    _panel.Children.Add(child);
                }
                // With no child placed and debug off, for example when every listed name is
                // missing but none is required, the container reports itself unavailable.
                _featureAvailable = _panel.Children.Count > 0 || debug;
                return _featureAvailable;
            }
            catch (Exception ex)
            {
                log.Error(String.Format("{0}Problem building StackPanel container.", FormattedSerialNumber), ex);
                _featureAvailable = false;
                return false;
            }
        }

        /// <summary>
        /// A container has no node of its own.
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
        }

        public override void Refresh()
        {
            // Only children placed by the last PopulateStackPanel are refreshed.
            foreach (ICameraControl child in _children)
            {
                child.Refresh();
            }
        }

        public override void Disconnect()
        {
            foreach (ICameraControl child in _children)
            {
                // Each child is disconnected in its own try, so one failure does not stop the rest
                // from disconnecting.
                try
                {
                    child.Disconnect();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
