/*
 * Builds one window around a single camera and wires the library controls to it. The constructor
 * fills a property bag with a few nodes and hooks its get and set events so the grid reads and
 * writes those nodes live through the node map. It also connects the IP control to the camera and
 * points the driver control at a USB3 Vision camera, then lays everything out. OnLoad starts the
 * histogram's acquisition, and OnFormClosed stops it and disconnects the IP control before the
 * form's own close handling runs.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using SpinnakerNET.GUI.Tools;
using SpinnakerNET.GUI.WinFormControls;
using SpinnakerNET.GUI.WPFControls;
using SpinSwitchLibrary;
using NodeType = SpinnakerNET.GUI.WinFormControls.PropertySpec.NodeType;

namespace GUIExample
{
    /// <summary>
    /// The GUI library's WinForms controls on one camera: the histogram of its stream, a property
    /// grid of some of its nodes with the node information of the one selected, its IP
    /// configuration, and beside them the driver switch of the sample PC's camera on a
    /// third-party driver.
    /// </summary>
    internal class ExampleWindow : Form
    {
        private readonly INodeMap _nodeMap;
        private readonly CameraHistogram _histogram;
        private readonly PropertyBag _bag = new PropertyBag();
        private readonly NodeInformationControl _nodeInformation = new NodeInformationControl();
        private readonly MELREMEXDeviceControl _ipControl = new MELREMEXDeviceControl();

        public ExampleWindow(IManagedCamera camera)
        {
            _nodeMap = camera.GetNodeMap();
            Text = "GUI library example: " + new DeviceInformation(camera.GetTLDeviceNodeMap()).DeviceDisplayName;
            _histogram = new CameraHistogram(camera);

            // A float and a command node, edited through the library's ValueEditor, and the trigger
            // settings that make the command available.
            foreach (string name in new[] { "Gain", "TriggerSource", "TriggerMode", "TriggerSoftware" })
            {
                // The bag keeps the order of these calls, so the grid lists Gain, TriggerSource,
                // TriggerMode, TriggerSoftware in that order.
                AddNode(name);
            }
            // The bag stores no values itself: every time the grid shows or edits a row, these
            // handlers go to the node map.
            _bag.GetValue += Bag_GetValue;
            _bag.SetValue += Bag_SetValue;
            // NoSort keeps the order in which the rows were added instead of sorting them
            // alphabetically.
            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, PropertySort = PropertySort.NoSort, ToolbarVisible = false, SelectedObject = _bag };
            grid.SelectedGridItemChanged += Grid_SelectedGridItemChanged;
            _nodeInformation.Dock = DockStyle.Fill;

            _ipControl.Connect(camera);

            DeviceDriverControl driverControl = new DeviceDriverControl(InterfaceType.USB3Vision);
            driverControl.PopulateControls();
            // First() throws if no USB3 Vision camera with a third-party driver is found, so the
            // window needs at least one.
            driverControl.SetDeviceElement(driverControl.FindU3VCamerasWith3rdPartyDriver().Values.First());

            TableLayoutPanel nodes = new TableLayoutPanel { Dock = DockStyle.Fill, RowCount = 2 };
            nodes.RowStyles.Add(new RowStyle(SizeType.Percent, 35));
            nodes.RowStyles.Add(new RowStyle(SizeType.Percent, 65));
            nodes.Controls.Add(grid, 0, 0);
            nodes.Controls.Add(_nodeInformation, 0, 1);
            FlowLayoutPanel devices = new FlowLayoutPanel { AutoSize = true };
            devices.Controls.Add(_ipControl);
            devices.Controls.Add(driverControl);

            TableLayoutPanel root = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            // With the 1260 by 840 client size, the histogram cell is 746 by 606, the node column
            // gets the remaining width of about 514, and the device row below spans both columns
            // at its content's height.
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 746));
            root.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            root.RowStyles.Add(new RowStyle(SizeType.Absolute, 606));
            root.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _histogram.Control.Dock = DockStyle.Fill;
            root.Controls.Add(_histogram.Control, 0, 0);
            root.Controls.Add(nodes, 1, 0);
            root.Controls.Add(devices, 0, 1);
            root.SetColumnSpan(devices, 2);
            Controls.Add(root);
            ClientSize = new Size(1260, 840);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The information panel shows Gain from the start, before the user picks any row in
            // the grid.
            _nodeInformation.UpdateNodeInformation(_nodeMap.GetNode<IValue>("Gain"));
            _histogram.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Acquisition ends and the handler is removed before the IP control lets go of the
            // camera.
            _histogram.Stop();
            _ipControl.Disconnect();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Lists a node as the library's property grid does: a float or a command with the
        /// ValueEditor, an enumeration with its entries.
        /// </summary>
        private void AddNode(string name)
        {
            IValue node = _nodeMap.GetNode<IValue>(name);
            // An enumeration becomes a combo-box row whose choices are its entries' symbolic
            // names.
            IEnum enumeration = node as IEnum;
            if (enumeration != null)
            {
                PropertySpecOptions options = new PropertySpecOptions(node.DisplayName, name, NodeType.IEnum, node.Visibility, null,
                    node.Description, typeof(ComboBoxConverter), _nodeMap);
                options.ValuesList.AddRange(enumeration.Symbolics);
                _bag.Properties.Add(options);
            }
            else
            {
                // Any node that is neither an enumeration nor a command is listed as a float; Gain
                // is the only such name passed in.
                bool command = node is ICommand;
                _bag.Properties.Add(new PropertySpec(node.DisplayName, name, command ? NodeType.ICommand : NodeType.IFloat, node.Visibility,
                    command ? typeof(string) : typeof(float), null, node.Description, null, typeof(ValueEditor), "", false, _nodeMap));
            }
        }

        /// <summary>
        /// Reads a node for the grid, with whether it can be edited now.
        /// </summary>
        private void Bag_GetValue(object sender, PropertySpecEventArgs e)
        {
            IValue node = _nodeMap.GetNode<IValue>(e.Property.InternalName);
            // Writability is checked again on every read, so a row can lock or unlock after
            // another setting changes, as TriggerSoftware can with the trigger settings.
            e.Property.IsReadOnly = !node.IsWritable;
            if (e.Property.InterfaceType == NodeType.ICommand)
            {
                // A command has no value to read, so its row shows fixed text.
                e.Value = "Execute...";
            }
            else if (node.IsReadable)
            {
                // The double value is cast to float to match the float type the row was declared
                // with; enumerations show the node's string form, and an unreadable node leaves
                // the value unset.
                e.Value = e.Property.InterfaceType == NodeType.IFloat ? (object)(float)((IFloat)node).Value : node.ToString();
            }
        }

        /// <summary>
        /// Writes an edited value to its node, or runs the command.
        /// </summary>
        private void Bag_SetValue(object sender, PropertySpecEventArgs e)
        {
            IValue node = _nodeMap.GetNode<IValue>(e.Property.InternalName);
            try
            {
                if (e.Property.InterfaceType == NodeType.ICommand)
                {
                    ((ICommand)node).Execute();
                }
                else
                {
                    // The invariant culture keeps a float such as 1.5 written as "1.5", not "1,5",
                    // whatever the user's locale is.
                    node.FromString(Convert.ToString(e.Value, CultureInfo.InvariantCulture));
                }
            }
            catch (SpinnakerException ex)
            {
                // A node error is shown in a message box titled with the node's name instead of
                // escaping from the grid's edit.
                MessageBox.Show(ex.Message, node.DisplayName);
            }
        }

        private void Grid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            // Category rows and an empty selection carry no bag descriptor and are ignored;
            // InternalName is the node name that AddNode was given.
            PropertyBag.PropertySpecDescriptor descriptor = e.NewSelection?.PropertyDescriptor as PropertyBag.PropertySpecDescriptor;
            if (descriptor != null)
            {
                _nodeInformation.UpdateNodeInformation(_nodeMap.GetNode<IValue>(descriptor.GetItem().InternalName));
            }
        }
    }
}
