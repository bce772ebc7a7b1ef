/*
 * Connect looks up both limit nodes and hands each to its own Limit, which subscribes to that
 * node's Updated event. The unit, name label and tooltip come from the lower node alone. Each
 * Limit writes to its node when its slider moves or Return is pressed in its box, clamping to the
 * node's current range, and then re-reads the node. Node updates are posted to the dispatcher and
 * re-read the same way. Disconnect unsubscribes both limits before the base class releases the
 * rest.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SpinnakerNET.GenApi;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Edits a range given by two nodes, its lower and its upper limit (such as
    /// AutoExposureTimeLowerLimit and AutoExposureTimeUpperLimit): a slider and a text box for
    /// each, between the name label and the unit.
    /// </summary>
    public sealed class RangeSliderControl : BaseClass
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(RangeSliderControl));

        private readonly StackPanel _root = new StackPanel { Orientation = Orientation.Horizontal };
        private readonly Label _nameLabel = new Label { VerticalAlignment = VerticalAlignment.Center };
        private readonly Label _unitLabel = new Label { VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// The two ends of the range; each owns its slider, text box and node subscription.
        /// </summary>
        private readonly Limit _lower;
        private readonly Limit _upper;
        private bool _nameLabelOnTop;

        public RangeSliderControl()
        {
            _lower = new Limit(this);
            _upper = new Limit(this);
            StackPanel values = new StackPanel();
            values.Children.Add(_lower.Panel);
            values.Children.Add(_upper.Panel);
            _root.Children.Add(_nameLabel);
            _root.Children.Add(values);
            _root.Children.Add(_unitLabel);
            Content = _root;
        }

        public string Unit { get; private set; } = "";

        public Visibility UnitLabelVisibility
        {
            get { return _unitLabel.Visibility; }
            set { _unitLabel.Visibility = value; }
        }

        public override Visibility NameLabelVisibility
        {
            get { return _nameLabel.Visibility; }
            set { _nameLabel.Visibility = value; }
        }

        public double MinLabelWidth
        {
            get { return _nameLabel.MinWidth; }
            set { _nameLabel.MinWidth = value; }
        }

        public double MaxLabelWidth
        {
            get { return _nameLabel.MaxWidth; }
            set { _nameLabel.MaxWidth = value; }
        }

        /// <summary>
        /// The getter reads the lower box only; the setter keeps both boxes the same.
        /// </summary>
        public double MinEditBoxWidth
        {
            get { return _lower.Box.MinWidth; }
            set { _lower.Box.MinWidth = value; _upper.Box.MinWidth = value; }
        }

        public double MaxEditBoxWidth
        {
            get { return _lower.Box.MaxWidth; }
            set { _lower.Box.MaxWidth = value; _upper.Box.MaxWidth = value; }
        }

        /// <summary>
        /// Puts the name label above the values instead of before them.
        /// </summary>
        public bool NameLabelOnTop
        {
            get { return _nameLabelOnTop; }
            set
            {
                _nameLabelOnTop = value;
                // _root stacks the label, the values and the unit, so turning it vertical also
                // moves the unit below the values.
                _root.Orientation = value ? Orientation.Vertical : Orientation.Horizontal;
            }
        }

        public override void SetControlNameLabel(string nameLabel)
        {
            base.SetControlNameLabel(nameLabel);
            _nameLabel.Content = nameLabel;
        }

        /// <summary>
        /// Connects to the two nodes nodename + "LowerLimit" and nodename + "UpperLimit".
        /// </summary>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            Connect(nodemap, nodename + "LowerLimit", nodename + "UpperLimit", namelabel);
        }

        public void Connect(INodeMap nodemap, string lowerLimitNodeName, string upperLimitNodeName, string namelabel)
        {
            _nodeMap = nodemap;
            // The lower node's name is the one the base class keeps for this control.
            _propertyToControl = lowerLimitNodeName;
            // Any exception while connecting either node, reading the unit or name, or refreshing
            // leaves the control disabled with the feature marked unavailable.
            try
            {
                _lower.Connect(nodemap.GetNode<IValue>(lowerLimitNodeName));
                _upper.Connect(nodemap.GetNode<IValue>(upperLimitNodeName));
                // Only a float node has a unit; an integer lower limit leaves the unit label
                // empty.
                IFloat floatNode = _lower.Node as IFloat;
                Unit = floatNode != null ? floatNode.Unit : "";
                _unitLabel.Content = Unit;
                // An empty namelabel falls back to the lower node's display name.
                SetControlNameLabel(namelabel.Length == 0 ? _lower.Node.DisplayName : namelabel);
                SetToolTip(_lower.Node.ToolTip);
                _featureAvailable = true;
                Refresh();
            }
            catch (Exception e)
            {
                log.Debug(String.Format("{0}Problem connecting range {1} - {2}.", FormattedSerialNumber, lowerLimitNodeName, upperLimitNodeName), e);
                _featureAvailable = false;
                IsEnabled = false;
            }
        }

        public override void Refresh()
        {
            _lower.Refresh();
            _upper.Refresh();
        }

        public override void Disconnect()
        {
            _lower.Disconnect();
            _upper.Disconnect();
            base.Disconnect();
        }

        /// <summary>
        /// One end of the range: its node, slider and text box.
        /// </summary>
        private sealed class Limit
        {
            private readonly RangeSliderControl _owner;
            /// <summary>
            /// True while Refresh sets the slider, so the ValueChanged this causes is not written
            /// back to the node.
            /// </summary>
            private bool _updating;

            public Limit(RangeSliderControl owner)
            {
                _owner = owner;
                Slider.Width = 150;
                Slider.VerticalAlignment = VerticalAlignment.Center;
                Box.MinWidth = 60;
                Box.VerticalAlignment = VerticalAlignment.Center;
                Panel.Orientation = Orientation.Horizontal;
                Panel.Children.Add(Slider);
                Panel.Children.Add(Box);
                // Fires on every change of the slider, including each step of a drag, so a drag
                // writes a series of values.
                Slider.ValueChanged += (sender, e) => Write(Slider.Value);
                Box.KeyDown += (sender, e) =>
                {
                    double value;
                    // Only Return with text that parses in the current culture writes a value. In
                    // a culture with a comma separator, "1,5" writes 1.5. Text that fails to parse
                    // is ignored and stays in the box until the next refresh.
                    if (e.Key == Key.Return && double.TryParse(Box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                    {
                        Write(value);
                    }
                };
            }

            public IValue Node { get; private set; }

            public Slider Slider { get; } = new Slider();

            public TextBox Box { get; } = new TextBox();

            public StackPanel Panel { get; } = new StackPanel();

            public void Connect(IValue node)
            {
                Node = node;
                Node.Updated += OnUpdated;
            }

            public void Disconnect()
            {
                if (Node != null)
                {
                    Node.Updated -= OnUpdated;
                    Node = null;
                }
            }

            /// <summary>
            /// Shows the node's range and value.
            /// </summary>
            public void Refresh()
            {
                // An unreadable node leaves the last shown range and value in place.
                if (Node == null || !Node.IsReadable)
                {
                    return;
                }
                _updating = true;
                try
                {
                    IFloat floatNode = Node as IFloat;
                    IInteger integerNode = Node as IInteger;
                    // A node that is not a float is read as an integer.
                    double value = floatNode != null ? floatNode.Value : integerNode.Value;
                    // Setting the range can move the slider's value, which is why the guard is set
                    // before this point.
                    Slider.Minimum = floatNode != null ? floatNode.Min : integerNode.Min;
                    Slider.Maximum = floatNode != null ? floatNode.Max : integerNode.Max;
                    Slider.Value = value;
                    // Floats are formatted with the owner's decimal places, integers in full.
                    Box.Text = floatNode != null ? NumericFormatter.FormatNumericToString(value, _owner.DecimalPlaces) : value.ToString();
                    // Both edit parts follow the node's write access at each refresh.
                    Slider.IsEnabled = Box.IsEnabled = Node.IsWritable;
                }
                finally
                {
                    _updating = false;
                }
            }

            private void Write(double value)
            {
                // Skips the echo of Refresh's own slider changes, and nodes that can't take a
                // value.
                if (_updating || Node == null || !Node.IsWritable)
                {
                    return;
                }
                try
                {
                    IFloat floatNode = Node as IFloat;
                    if (floatNode != null)
                    {
                        // Clamped to the node's present range: with Min 100 and Max 30000,
                        // entering 50000 writes 30000.
                        floatNode.Value = Math.Max(floatNode.Min, Math.Min(floatNode.Max, value));
                    }
                    else
                    {
                        IInteger integerNode = (IInteger)Node;
                        // The cast truncates toward zero, so 12.7 writes 12 to an integer node.
                        integerNode.Value = Math.Max(integerNode.Min, Math.Min(integerNode.Max, (long)value));
                    }
                    // Logs the value that was asked for, not the clamped one.
                    _owner.LogNodeUpdateAction(log, Node, value.ToString());
                }
                catch (Exception e)
                {
                    log.Warn(String.Format("{0}Problem writing {1}.", _owner.FormattedSerialNumber, Node.Name), e);
                }
                // Re-reads the node whether or not the write succeeded, so the slider and box show
                // what the node holds.
                Refresh();
            }

            private void OnUpdated(INode node)
            {
                // BeginInvoke queues Refresh on the control's dispatcher, so the elements are
                // touched only from that thread, whichever thread raises Updated.
                _owner.Dispatcher.BeginInvoke(new Action(Refresh));
            }
        }
    }
}
