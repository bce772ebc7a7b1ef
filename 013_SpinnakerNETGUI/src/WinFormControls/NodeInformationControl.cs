/*
 * Shows a read-only description of one GenApi node in a PropertyGrid, and builds that description
 * off the UI thread so that choosing a node does not block the window. UpdateNodeInformation
 * stores the node in _node and calls RefreshGrid. RefreshGrid cancels any running build and, once
 * the main worker is idle, clears the shown bag and starts _allFeaturesWorker. That worker
 * describes the node with BuildPropertyBag and then starts _propertiesWorker, which turns the
 * node's Properties dictionary into a nested bag. The two completion handlers install the main bag
 * and append a "Properties" row to it, while the busy flags and the cancel-then-restart path keep
 * the latest selection on screen. A toolbar button copies the grid's entries to the clipboard as
 * indented text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using System.Diagnostics;
using System.Reflection;

namespace SpinnakerNET.GUI.WinFormControls
{
    /// <summary>
    /// Each row's value comes from the value stored in its PropertySpec through GetValue, so the
    /// grid shows a snapshot taken when the bag was built, not live reads of the node.
    /// </summary>
    internal class NodeInformationControl : UserControl
    {
        #region Fields and properties

        /// <summary>
        /// Bag currently shown in the grid. The empty bag made by the constructor is replaced by
        /// each successful build, and RefreshGrid, the completion handlers and the copy button all
        /// use whichever bag is here at that moment.
        /// </summary>
        PropertyBag _bag;
        /// <summary>
        /// Node to describe. The main worker reads this field when it runs, so a build uses
        /// whichever node was set most recently at that point.
        /// </summary>
        IValue _node;
        /// <summary>
        /// Copy button added to the grid's own toolbar by the constructor; it stays null if no
        /// ToolStrip is found among the grid's child controls.
        /// </summary>
        internal ToolStripButton button;
        /// <summary>
        /// Row descriptions keyed by property name, filled once by GenerateToolTips.
        /// BuildPropertyBag looks them up with TryGetValue, so a name without a key gets a null
        /// description.
        /// </summary>
        Dictionary<string, string> _toolTips;
        BackgroundWorker _propertiesWorker, _allFeaturesWorker;
        /// <summary>
        /// Each flag is set at the start of its worker's DoWork and cleared in the matching
        /// completion handler, so it covers the whole span from work start until the result has
        /// been handled. RefreshGrid and the chaining check consult these flags alongside IsBusy.
        /// </summary>
        bool _propertiesWorkerBusy = false, _allFeaturesWorkerBusy = false;

        #endregion

        #region Form functionality

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the designer components container, if one exists, before the base control
        /// disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the PropertyGrid is the only child control and is docked to fill the
        /// whole control.
        /// </summary>
        private void InitializeComponent()
        {
            this._nodeInformationGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // _nodeInformationGrid
            // 
            this._nodeInformationGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._nodeInformationGrid.Location = new System.Drawing.Point(0, 0);
            this._nodeInformationGrid.Name = "_nodeInformationGrid";
            this._nodeInformationGrid.Size = new System.Drawing.Size(246, 326);
            this._nodeInformationGrid.TabIndex = 0;
            // 
            // NodeInformationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._nodeInformationGrid);
            this.Name = "NodeInformationControl";
            this.Size = new System.Drawing.Size(246, 326);
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.PropertyGrid _nodeInformationGrid;

        #endregion

        /// <summary>
        /// The grid is created first, then the bag handlers, the tooltips and both workers, so that
        /// RefreshGrid has everything it needs; the toolbar changes come last.
        /// </summary>
        public NodeInformationControl()
        {
            InitializeComponent();

            // Initialize property bag
            _bag = new PropertyBag();
            // The grid reads each row through GetValue, which returns the value stored in the
            // spec.
            _bag.SetValue += new PropertySpecEventHandler(SetValue);
            _bag.GetValue += new PropertySpecEventHandler(GetValue);

            // Initialize tooltips
            GenerateToolTips();

            #region Delegate slots for asyn update

            // Initialize worker for buiding the properties tree view
            _propertiesWorker = new BackgroundWorker();
            // Cancellation must be enabled because RefreshGrid calls CancelAsync on both workers
            // when a new node arrives; CancelAsync throws on a worker without this setting.
            _propertiesWorker.WorkerSupportsCancellation = true;
            _propertiesWorker.DoWork += new DoWorkEventHandler(PropertiesWorker_DoWork);
            _propertiesWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(PropertiesWorker_RunWorkerCompleted);

            // Initialize background worker for building the entire tree view
            _allFeaturesWorker = new BackgroundWorker();
            _allFeaturesWorker.WorkerSupportsCancellation = true;
            _allFeaturesWorker.DoWork += new DoWorkEventHandler(_allFeaturesWorker_DoWork);
            _allFeaturesWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_allFeaturesWorker_RunWorkerCompleted);

            #endregion

            // Add additional button items to the property grid toolbar
            try
            {
                // The PropertyGrid's toolbar is one of its child controls. Only the first
                // ToolStrip found is changed, and then the loop breaks. Any exception in this
                // block is swallowed, so the control still works with the stock toolbar.
                foreach (Control cntrl in _nodeInformationGrid.Controls)
                {
                    ToolStrip toolStrip = cntrl as ToolStrip;

                    if (toolStrip != null)
                    {
                        // Add a copy button
                        button = new ToolStripButton();
                        button.Text = "Copy to Clipboard";
                        button.ToolTipText = "Copy to clipboard";
                        button.Margin = new Padding(3);
                        button.Click += new EventHandler(button_Click);
                        toolStrip.Items.Add(button);

                        // Hide some existing buttons and separators
                        ToolStripButton btnAlphabetical = null;
                        // Every separator is hidden, and so is each button whose lower-cased text
                        // is "property pages", "categorized" or "alphabetical". The exact-type
                        // comparisons skip subclasses of these item types.
                        foreach (var item in toolStrip.Items)
                        {
                            if (item.GetType() == typeof(ToolStripSeparator))
                            {
                                ToolStripSeparator separator = item as ToolStripSeparator;
                                separator.Visible = false;
                            }
                            else if (item.GetType() == typeof(ToolStripButton))
                            {
                                ToolStripButton btn = item as ToolStripButton;
                                if (btn.Text.ToLower() == "property pages" ||
                                    btn.Text.ToLower() == "categorized" ||
                                    btn.Text.ToLower() == "alphabetical")
                                {
                                    btnAlphabetical = btn;
                                    btnAlphabetical.Visible = false;
                                }
                            }
                        }

                        break;
                    }
                }

            }
            catch { }
        }

        #region Asynchronous tree building

        /// <summary>
        /// BackgroundWorker is finished getting properties. Assign to property grid.
        /// </summary>
        void _allFeaturesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The busy flag must be cleared before RefreshGrid runs, because RefreshGrid returns
            // at once while the flag is true. Example: the user selects A and then B while A is
            // still building. RefreshGrid for B cancels A and returns. A finishes, reports
            // Cancelled, and the call below builds B. An error only clears the flag and leaves the
            // grid as it was.
            if (e.Cancelled || e.Error != null)
            {
                _allFeaturesWorkerBusy = false;
                // A cancelled build was superseded by a newer selection; build that one now.
                if (e.Cancelled)
                {
                    RefreshGrid();
                }
                return;
            }

            // When RefreshGrid was called on the UI thread, this handler runs there too, so the
            // grid can be assigned directly. The flag is cleared only after the new bag is shown.
            _bag = e.Result as PropertyBag;
            _nodeInformationGrid.SelectedObject = _bag;

            _allFeaturesWorkerBusy = false;
        }

        /// <summary>
        /// Build half of the TreeView. Second half constructed by 'propertiesWorker'
        /// </summary>
        void _allFeaturesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The whole main bag is built before cancellation is checked, so a cancel requested
            // mid-build takes effect only once BuildPropertyBag returns.
            BackgroundWorker worker = sender as BackgroundWorker;
            _allFeaturesWorkerBusy = true;

            // Reads the _node field rather than e.Argument, because RefreshGrid starts this worker
            // without an argument.
            PropertyBag bag = BuildPropertyBag(_node);
            // Result is set before the cancel check. On the cancelled path the completion handler
            // returns before reading it.
            e.Result = bag;

            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
            else
            {
                // Start worker for building 'Properties' node
                try
                {
                    // The properties worker is chained only when it is fully idle. If an earlier
                    // run is still working or winding down, this build gets no "Properties" row.
                    // RunWorkerAsync throws when the worker is busy, and the surrounding catch
                    // absorbs that case.
                    if (!_propertiesWorker.IsBusy &&
                        !_propertiesWorker.CancellationPending &&
                        !_propertiesWorkerBusy)
                    {
                        // Check the alLFeaturesWorker and Cancel if set 
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // This worker is started from a background thread, so its completion
                        // handler is not guaranteed to run on the UI thread. For that reason
                        // PropertiesWorker_RunWorkerCompleted marshals its grid work through
                        // Invoke.
                        _propertiesWorker.RunWorkerAsync(_node);
                    }
                }
                catch (Exception)
                {
                }

                // A cancel that arrived while chaining still marks this build as cancelled, so the
                // completion handler starts the newer build instead of showing this bag.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Properties finished loading. Add them to the property grid.
        /// </summary>
        void PropertiesWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled or failed properties build only clears the flag, and the main bag stays
            // on screen without a "Properties" row.
            if (e.Cancelled || e.Error != null)
            {
                _propertiesWorkerBusy = false;
                return;
            }

            // Properties tree built by worker thread
            // Handle invalid cross-threaded operation
            if (_bag != null && _node != null)
            {
                // e.Result is null when the node had no properties, when DoWork returned early or
                // when its body threw. The "Properties" row is then still added, with a null
                // value.
                PropertyBag propertiesBag = e.Result as PropertyBag;
                // The null checks are repeated inside the delegate because it runs later on the UI
                // thread, where _bag or _node may have changed since the outer check.
                ThreadStart appender = delegate
                {
                    if (_bag == null || _node == null)
                    {
                        return;
                    }

                    // The row is added to whatever bag _bag holds when the delegate runs, grouped
                    // under the node's display name. Reassigning SelectedObject makes the grid
                    // show the new row.
                    _bag.Properties.Add(new PropertySpec("Properties", "Properties", PropertySpec.NodeType.IEnum,
                             Visibility.Beginner, typeof(PropertyBag), _node.DisplayName, "Properties for current node",
                             propertiesBag, null, typeof(PropertyBagTypeConverter)));
                    _nodeInformationGrid.SelectedObject = _bag;
                };
                // Invoke blocks this thread until the UI thread has run the delegate, so the flag
                // below is cleared only after the row is in place.
                this.Invoke(appender);
            }

            _propertiesWorkerBusy = false;
        }

        /// <summary>
        /// Thread worker to generate 'Properties'.
        /// </summary>
        void PropertiesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any exception that escapes the body is swallowed. The completion handler therefore
            // never sees an error from here and treats a failed build like a node with no
            // properties.
            try
            {
                // Set before any early return; it is cleared only in
                // PropertiesWorker_RunWorkerCompleted.
                _propertiesWorkerBusy = true;

                IValue node = e.Argument as IValue;
                BackgroundWorker worker = sender as BackgroundWorker;

                if (node == null)
                {
                    // A null or non-IValue argument ends the work with no result. The flag set
                    // above still stays true until the completion handler runs.
                    return;
                }

                // A node whose Properties is null or empty leaves e.Result null.
                if (node.Properties != null && node.Properties.Count > 0)
                {
                    PropertyBag properties = new PropertyBag();
                    properties.GetValue += new PropertySpecEventHandler(GetValue);

                    foreach (KeyValuePair<string, SpinnakerNET.GenApi.Property> subNode in node.Properties)
                    {
                        // Cancellation is checked before each entry, so a cancel stops the loop
                        // between properties. The completion handler then discards the partial
                        // bag.
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }

                        try
                        {
                            // Each row shows only the first element of the property's Values, as
                            // text. An entry whose Values is empty, or whose access throws, is
                            // skipped by the empty catch and the loop goes on.
                            properties.Properties.Add(new PropertySpec(subNode.Key.ToString(), subNode.Key.ToString(), PropertySpec.NodeType.IEnum,
                                Visibility.Beginner, typeof(PropertyBag), "Children", "", subNode.Value.Values[0].ToString(), true));
                        }
                        catch { }
                    }

                    e.Result = properties;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Get all entries in a property grid.
        /// </summary>
        /// <param name="grid">A property grid control.</param>
        /// <returns>A all the entries in the property grid.</returns>
        private GridItemCollection GetAllGridEntries(PropertyGrid grid)
        {
            // Returns null for a null grid. The full entry list of a PropertyGrid is not public,
            // so it is read by reflection: the private field "gridView" is fetched and its
            // non-public GetAllGridEntries method is invoked. If either member is missing under
            // these names, a NullReferenceException or MissingMethodException results, and
            // button_Click's catch reports it.
            if (grid == null) return null;
            object view = grid.GetType().GetField("gridView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(grid);

            return (GridItemCollection)view.GetType().InvokeMember(
                "GetAllGridEntries",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
                null,
                view,
                null);


        }

        /// <summary>
        /// Copy the entire contents of the property grid to the clipboard.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments for the event.</param>
        private void button_Click(object sender, EventArgs e)
        {
            // Nothing is copied until a node has been set and a bag exists.
            if (_bag == null || _node == null)
            {
                return;
            }

            try
            {
                StringBuilder text = new StringBuilder();
                // The text starts with the node's display name in brackets, followed by one "-
                // Label: Value" line per entry. An entry with children gets a label line, and
                // CopyToString writes its children indented one tab per level. Example: a node
                // Width with a Children group holding X = 5 gives "[Width]", then "- Children: ",
                // then "\t- X: 5".
                text.Append("[" + _node.DisplayName + "]");
                text.AppendLine();

                GridItemCollection entries = GetAllGridEntries(_nodeInformationGrid);
                // The loop starts at index 1, so the first entry of the collection is never
                // written.
                for (int i = 1; i < entries.Count; i++)
                {
                    GridItem entry = entries[i];
                    if (entry.GridItems.Count > 0)
                    {
                        text.Append("- " + entry.Label + ": ");
                        text.AppendLine();
                        CopyToString(ref text, entry, "\t");
                    }
                    else
                    {
                        // Value.ToString() throws when a leaf entry has a null value; the catch
                        // below turns that into a message about the clipboard.
                        text.Append("- " + entry.Label + ": ").Append(entry.Value.ToString());
                        text.AppendLine();
                    }
                }

                // The clipboard is set in one call only after every entry has been formatted, so a
                // failure part-way leaves the clipboard unchanged.
                Clipboard.SetText(text.ToString());

            }
            catch (Exception ex)
            {
                // Reports the failure to the user instead of letting it leave the click handler.
                MessageBox.Show(string.Format("Error copying text to clipboard. {0}", ex.Message));
            }
        }

        /// <summary>
        /// Copy a Grid entry to a string builder object.
        /// </summary>
        /// <param name="item">A grid entry to copy.</param>
        /// <param name="indent">Indent to visually signify subitem.</param>
        private void CopyToString(ref StringBuilder sb, GridItem item, string indent = "")
        {
            // Walks the item's children in order and recurses into any child that has children of
            // its own, adding one tab of indent per level. Example: called with "\t", a grandchild
            // line starts with "\t\t- ". Leaf values go through ToString, so a null leaf throws to
            // the caller's catch.
            for (int j = 0; j < item.GridItems.Count; j++)
            {
                GridItem item1 = item.GridItems[j];
                if (item1.GridItems.Count > 0)
                {
                    sb.Append(indent + "- " + item1.Label + ": ");
                    sb.AppendLine();
                    CopyToString(ref sb, item1, indent + "\t");
                }
                else
                {
                    sb.Append(indent + "- " + item1.Label + ": ").Append(item1.Value.ToString());
                    sb.AppendLine();
                }
            }
        }

        #endregion

        #region IGnApi -> tool tips

        /// <summary>
        /// Built once by the constructor. The keys are the names that BuildPropertyBag passes to
        /// TryGetValue, and each key may appear only once because Dictionary.Add throws on a
        /// duplicate.
        /// </summary>
        private void GenerateToolTips()
        {
            _toolTips = new Dictionary<string, string>();
            _toolTips.Add("DisplayName", "Name which is to be displayed in a UI");
            _toolTips.Add("Name", "The short name of this node.");
            _toolTips.Add("NameSpace", "The namespace this node resides in");
            _toolTips.Add("ToolTip", "Tooltip of this node");
            _toolTips.Add("Description", "The descriptive text of this node");
            _toolTips.Add("QualifiedName", "Full name of this node");
            _toolTips.Add("Visibility", "GenICam Visibility setting for this node");
            _toolTips.Add("IsStreamable", "whether this node is intended to be savable or loadable");
            _toolTips.Add("IsCacheable", "whether this node is cacheable");
            _toolTips.Add("CachingMode", "CachingMode of this node");
            _toolTips.Add("PollingTime", "Time when this node should be reread (invalidated)");
            _toolTips.Add("EventID", "Event ID of the event this node is associated with");
            _toolTips.Add("VerifyWrite", "Whether this node should verify the values being written");
            _toolTips.Add("VerifyRead", "Whether this node should verify the values being read");
            _toolTips.Add("IsAvailable", "Whether the node is available");
            _toolTips.Add("IsImplemented", "Whether this node is implemented");
            _toolTips.Add("IsReadable", "Whether this node is readable");
            _toolTips.Add("IsRegister", "If node implements the GenApi::IRegister interface");
            _toolTips.Add("IsWritable", "Whether the node is writable");
            _toolTips.Add("IsSelector", "Whether this node is a selector node");
            _toolTips.Add("Increment", "Increment value of this node");
            _toolTips.Add("Max", "Maximum value of this node");
            _toolTips.Add("Min", "Minimum value of this node");
            _toolTips.Add("Representation", "Desired graphical representation of this node");
            _toolTips.Add("Value", "Value of this node");
            _toolTips.Add("Unit", "Physical unit of this node");
            _toolTips.Add("Address", "Address of this register");
            _toolTips.Add("Length", "Number of bytes this register consists of");
            _toolTips.Add("Type", "GenICam Node type");
            _toolTips.Add("AccessMode", "Current access mode");
            _toolTips.Add("Alias", "Another node which describes the same feature in a different manner");
        }

        #endregion

        #region Property grid update driver

        /// <summary>
        /// A null node only empties the grid: _node keeps the previous node and running workers are
        /// not cancelled.
        /// </summary>
        internal void UpdateNodeInformation(IValue node)
        {
            if (node == null)
            {
                _nodeInformationGrid.SelectedObject = null;
                return;
            }

            _node = node;
            RefreshGrid();
        }

        /// <summary>
        /// Both workers are asked to cancel before the busy check. CancelAsync does not stop a
        /// worker at once, so while the main worker is running this call returns, and the main
        /// worker's completion handler calls RefreshGrid again afterwards. A new build starts here
        /// only when the main worker is idle by both IsBusy and its flag; a busy properties worker
        /// does not block it. The bag on screen is emptied before the new build starts.
        /// </summary>
        private void RefreshGrid()
        {
            if (_propertiesWorker.IsBusy)
            {
                _propertiesWorker.CancelAsync();
            }

            if (_allFeaturesWorker.IsBusy)
            {
                _allFeaturesWorker.CancelAsync();
            }

            // Drop out immediately if busy
            if (_allFeaturesWorker.IsBusy || _allFeaturesWorkerBusy)
            {
                return;
            }

            // Clear properties
            _bag.Properties.Clear();

            // Start BackgroundWorker.
            _allFeaturesWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Creates a dynamic PropertyBag describing a node.
        /// </summary>
        /// <param name="node">The node to describe.</param>
        /// <param name="queryingSubFeatures">True when describing a child or related feature.</param>
        /// <returns>PropertyBag object.</returns>
        private PropertyBag BuildPropertyBag(IValue node, bool queryingSubFeatures = false)
        {
            // Returns null for a null node. Each bag gets the GetValue handler so that the grid
            // shows each spec's stored value. queryingSubFeatures is true only for related nodes,
            // and it stops the recursion: children and selecting or selected features are
            // described without their own related nodes.
            if (node != null)
            {
                PropertyBag bag = new PropertyBag();
                bag.SetValue += new PropertySpecEventHandler(SetValue);
                bag.GetValue += new PropertySpecEventHandler(GetValue);

                // The runtime type feeds both the "Type" row and the exact-type dispatch below, so
                // a subclass of Integer, Enumeration, Float or Register gets none of the
                // type-specific rows.
                Type type = node.GetType();

                // Add type
                try
                {
                    string s1;

                    // TryGetValue leaves the description null when a key is missing; "Type" is one
                    // of the keys added by GenerateToolTips.
                    _toolTips.TryGetValue("Type", out s1);
                    PropertySpec item = new PropertySpec("Type", "Type", PropertySpec.NodeType.IString,
                        Visibility.Beginner, typeof(string), node.DisplayName, s1, type.FullName, true);
                    bag.Properties.Add(item);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message + ex.InnerException.Message);
                }

                #region Node description

                // Add all strings, bools

                Func<PropertyInfo, string> propertyAccessor =
                    (propertyInfo) =>
                    {
                        // Reads one property by invoking its getter through reflection and returns
                        // its text. A getter that throws is reported by its inner exception's
                        // message, because reflection wraps the exception in
                        // TargetInvocationException. A null result throws on ToString and is
                        // reported by that exception's own message, so a failing property still
                        // gets a row whose value is the error text.
                        try
                        {
                            return propertyInfo.GetGetMethod().Invoke(node, null).ToString();
                        }
                        catch (Exception ex)
                        {
                            return (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                        }
                    };

                // Add strings
                foreach (var pi in node.GetType().GetProperties()
                                           .Where(pi => pi.PropertyType == typeof(string) &&
                                                        pi.GetGetMethod() != null)
                                           .Select(pi =>
                                            new
                                            {
                                                Name = pi.Name,
                                                Value = propertyAccessor(pi)
                                            }))
                {
                    // Every public string property with a getter becomes one read-only string row,
                    // named after the property and grouped under the node's display name. Each
                    // getter runs once, as the query is enumerated.
                    string s;

                    _toolTips.TryGetValue(pi.Name, out s);
                    PropertySpec item = new PropertySpec(pi.Name, pi.Name, PropertySpec.NodeType.IString,
                        Visibility.Beginner, typeof(string), node.DisplayName, s, pi.Value, true);
                    bag.Properties.Add(item);
                }

                // Add bools
                foreach (var pi in node.GetType().GetProperties()
                                          .Where(pi => pi.PropertyType == typeof(bool) &&
                                                       pi.GetGetMethod() != null && pi.CanRead)
                                          .Select(pi =>
                                           new
                                           {
                                               Name = pi.Name,
                                               Value = propertyAccessor(pi)
                                           }))
                {
                    // Bool properties whose name contains "disposed", in any letter case, are left
                    // out, so a flag such as IsDisposed gets no row. The value arrives through
                    // propertyAccessor as text.
                    if (pi.Name.ToLower().Contains("disposed")) continue;
                    string s;

                    _toolTips.TryGetValue(pi.Name, out s);
                    PropertySpec item = new PropertySpec(pi.Name, pi.Name, PropertySpec.NodeType.IBool,
                        Visibility.Beginner, typeof(bool), node.DisplayName, s, pi.Value, true);
                    bag.Properties.Add(item);
                }


                // Add access mode
                try
                {
                    // Each fixed row below sits in its own try, so one failing getter drops only
                    // its own row. The access mode is written by its enum name.
                    string s;

                    _toolTips.TryGetValue("AccessMode", out s);
                    PropertySpec item = new PropertySpec("AccessMode", "AccessMode", PropertySpec.NodeType.IString,
                        Visibility.Beginner, typeof(string), node.DisplayName, s, node.AccessMode.ToString(), true);
                    bag.Properties.Add(item);
                }
                catch (Exception) { }

                // Add alias
                try
                {
                    string s;

                    _toolTips.TryGetValue("Alias", out s);
                    // A node without an alias shows "None"; otherwise the row shows the alias
                    // node's display name.
                    PropertySpec item = new PropertySpec("Alias", "Alias", PropertySpec.NodeType.IString,
                        Visibility.Beginner, typeof(string), node.DisplayName, s, node.Alias == null ? "None" : node.Alias.DisplayName, true);
                    bag.Properties.Add(item);
                }
                catch (Exception) { }

                // Add node namespace
                try
                {
                    string s;

                    _toolTips.TryGetValue("NameSpace", out s);
                    PropertySpec item = new PropertySpec("NameSpace", "NameSpace", PropertySpec.NodeType.IString,
                        Visibility.Beginner, typeof(string), node.DisplayName, s, node.NameSpace, true);
                    bag.Properties.Add(item);
                }
                catch (Exception) { }

                // Add visibility
                try
                {
                    string s;

                    _toolTips.TryGetValue("Visibility", out s);
                    PropertySpec item = new PropertySpec("Visibility", "Visibility", PropertySpec.NodeType.IString,
                        Visibility.Beginner, typeof(string), node.DisplayName, s, node.Visibility.ToString(), true);
                    bag.Properties.Add(item);
                }
                catch (Exception) { }

                // Add caching mode
                try
                {
                    string s;

                    _toolTips.TryGetValue("CachingMode", out s);
                    // The row name contains a space but the tooltip key does not, so the lookup
                    // still uses "CachingMode".
                    PropertySpec item = new PropertySpec("Caching Mode", "CachingMode", PropertySpec.NodeType.IString,
                        Visibility.Beginner, typeof(string), node.DisplayName, s, node.CachingMode.ToString(), true);
                    bag.Properties.Add(item);
                }
                catch (Exception) { }

                // Add polling time
                try
                {
                    string s;

                    _toolTips.TryGetValue("PollingTime", out s);
                    // As with the caching mode, the row name "Polling Time" differs from its
                    // tooltip key "PollingTime".
                    PropertySpec item = new PropertySpec("Polling Time", "PollingTime", PropertySpec.NodeType.IString,
                        Visibility.Beginner, typeof(string), node.DisplayName, s, node.PollingTime, true);
                    bag.Properties.Add(item);
                }
                catch (Exception) { }

                #endregion

                #region Node representation

                // Integer, Enumeration, Float and Register nodes are fetched again from their
                // NodeMap by name, as the matching interface, to read their type-specific values.
                if (type == typeof(SpinnakerNET.GenApi.Integer))
                {
                    try
                    {
                        // The whole Integer block shares one try: if any read throws, the rows
                        // already added stay and the rest are skipped. Value is read only when the
                        // node is readable, while Max, Min, Increment and Representation are read
                        // in every case.
                        var integer = node.NodeMap.GetNode<IInteger>(node.Name);

                        string s;

                        // Value
                        if (integer.IsReadable)
                        {
                            _toolTips.TryGetValue("Value", out s);
                            PropertySpec item = new PropertySpec("Value", "Value", PropertySpec.NodeType.IInteger,
                                Visibility.Beginner, typeof(int), node.DisplayName, s, integer.Value, true);
                            bag.Properties.Add(item);
                        }

                        // Max
                        _toolTips.TryGetValue("Max", out s);
                        PropertySpec iMax = new PropertySpec("Max", "Max", PropertySpec.NodeType.IInteger,
                            Visibility.Beginner, typeof(int), node.DisplayName, s, integer.Max, true);
                        bag.Properties.Add(iMax);

                        // Min
                        _toolTips.TryGetValue("Min", out s);
                        PropertySpec iMin = new PropertySpec("Min", "Min", PropertySpec.NodeType.IInteger,
                            Visibility.Beginner, typeof(int), node.DisplayName, s, integer.Min, true);
                        bag.Properties.Add(iMin);

                        // Increment
                        _toolTips.TryGetValue("Increment", out s);
                        PropertySpec iIncr = new PropertySpec("Increment", "Increment", PropertySpec.NodeType.IInteger,
                            Visibility.Beginner, typeof(int), node.DisplayName, s, integer.Increment, true);
                        bag.Properties.Add(iIncr);

                        // Representation
                        _toolTips.TryGetValue("Representation", out s);
                        PropertySpec Rep = new PropertySpec("Representation", "Representation", PropertySpec.NodeType.IString,
                            Visibility.Beginner, typeof(string), node.DisplayName, s, integer.Representation.ToString(), true);
                        bag.Properties.Add(Rep);
                    }
                    catch (Exception) { }
                }
                else if (type == typeof(SpinnakerNET.GenApi.Enumeration))
                {
                    // Unlike the Integer and Float branches, this branch has no surrounding try,
                    // so an exception from GetNode, Entries or Symbolics leaves BuildPropertyBag.
                    // For the main node that becomes the worker's error and no bag is shown. For a
                    // related node, the caller's catch skips that node.
                    var enumeration = node.NodeMap.GetNode<IEnum>(node.Name);

                    if (enumeration.Entries != null)
                    {
                        // Each enum entry becomes a row named by its display name, described by
                        // its tooltip and valued by its Value as text. The rows sit in a nested
                        // bag shown as one expandable "Entries" row through
                        // PropertyBagTypeConverter.
                        PropertyBag b = new PropertyBag();
                        b.GetValue += new PropertySpecEventHandler(GetValue);

                        for (int i = 0; i < enumeration.Entries.Length; i++)
                        {
                            PropertySpec item = new PropertySpec(enumeration.Entries[i].DisplayName, enumeration.Entries[i].DisplayName, PropertySpec.NodeType.IString,
                            Visibility.Beginner, typeof(string), enumeration.Entries[i].DisplayName, enumeration.Entries[i].ToolTip,
                            enumeration.Entries[i].Value.ToString(), true);
                            b.Properties.Add(item);
                        }

                        bag.Properties.Add(new PropertySpec("Entries", "Entries", PropertySpec.NodeType.IEnum,
                        Visibility.Beginner, typeof(PropertyBag), enumeration.DisplayName, "EnumEntry nodes of the enumeration",
                        b, null, typeof(PropertyBagTypeConverter)));
                    }

                    if (enumeration.Symbolics != null)
                    {
                        // Symbolic names get rows with empty values, so only the names are shown.
                        PropertyBag b = new PropertyBag();
                        b.GetValue += new PropertySpecEventHandler(GetValue);

                        for (int i = 0; i < enumeration.Symbolics.Length; i++)
                        {
                            PropertySpec item = new PropertySpec(enumeration.Symbolics[i], enumeration.Symbolics[i], PropertySpec.NodeType.IString,
                            Visibility.Beginner, typeof(string), enumeration.Symbolics[i], "", "", true);
                            b.Properties.Add(item);
                        }

                        bag.Properties.Add(new PropertySpec("Symbolics", "Symbolics", PropertySpec.NodeType.IEnum,
                        Visibility.Beginner, typeof(PropertyBag), enumeration.DisplayName, "The original name of the EnumEntry",
                        b, null, typeof(PropertyBagTypeConverter)));
                    }

                    // The current value is read as its Int, in its own try. A failure goes to
                    // Debug output instead of dropping the bag.
                    if (enumeration.IsReadable)
                    {
                        try
                        {
                            string s;

                            _toolTips.TryGetValue("Value", out s);
                            PropertySpec item = new PropertySpec("Value", "Value", PropertySpec.NodeType.IEnum,
                                Visibility.Beginner, typeof(int), node.DisplayName, s, enumeration.Value.Int, true);
                            bag.Properties.Add(item);
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.Message);
                        }
                    }
                }
                else if (type == typeof(SpinnakerNET.GenApi.Float))
                {
                    try
                    {
                        // Follows the Integer pattern, except that Increment is read last and
                        // typed as float. A failing read ends the block and keeps the earlier
                        // rows.
                        var fl = node.NodeMap.GetNode<IFloat>(node.Name);

                        string s;

                        // Value
                        if (fl.IsReadable)
                        {
                            _toolTips.TryGetValue("Value", out s);
                            PropertySpec item = new PropertySpec("Value", "Value", PropertySpec.NodeType.IInteger,
                                Visibility.Beginner, typeof(int), node.DisplayName, s, fl.Value, true);
                            bag.Properties.Add(item);
                        }

                        // Max
                        _toolTips.TryGetValue("Max", out s);
                        PropertySpec iMax = new PropertySpec("Max", "Max", PropertySpec.NodeType.IInteger,
                            Visibility.Beginner, typeof(int), node.DisplayName, s, fl.Max, true);
                        bag.Properties.Add(iMax);

                        // Min
                        _toolTips.TryGetValue("Min", out s);
                        PropertySpec iMin = new PropertySpec("Min", "Min", PropertySpec.NodeType.IInteger,
                            Visibility.Beginner, typeof(int), node.DisplayName, s, fl.Min, true);
                        bag.Properties.Add(iMin);

                        // Representation
                        _toolTips.TryGetValue("Representation", out s);
                        PropertySpec Rep = new PropertySpec("Representation", "Representation", PropertySpec.NodeType.IString,
                            Visibility.Beginner, typeof(string), node.DisplayName, s, fl.Representation.ToString(), true);
                        bag.Properties.Add(Rep);

                        // Increment
                        _toolTips.TryGetValue("Increment", out s);
                        PropertySpec iIncr = new PropertySpec("Increment", "Increment", PropertySpec.NodeType.IFloat,
                            Visibility.Beginner, typeof(float), node.DisplayName, s, fl.Increment, true);
                        bag.Properties.Add(iIncr);

                    }
                    catch (Exception) { }
                }
                else if (type == typeof(SpinnakerNET.GenApi.Register))
                {
                    // There is no try here, so a failure reading Address or Length leaves
                    // BuildPropertyBag, with the same effects as in the Enumeration branch.
                    var r = node.NodeMap.GetNode<IRegister>(node.Name);
                    string s;

                    // Address
                    _toolTips.TryGetValue("Address", out s);
                    PropertySpec item = new PropertySpec("Address", "Address", PropertySpec.NodeType.IString,
                        Visibility.Beginner, typeof(string), node.DisplayName, s, r.Address, true);
                    bag.Properties.Add(item);

                    // Length
                    _toolTips.TryGetValue("Length", out s);
                    PropertySpec length = new PropertySpec("Length", "Length", PropertySpec.NodeType.IString,
                        Visibility.Beginner, typeof(int), node.DisplayName, s, r.Length, true);
                    bag.Properties.Add(length);
                }

                #endregion

                // Only add subfeatures if the current function call is not from
                // a call to create subfeatures

                // Executes the first time the user opens this form
                if (!queryingSubFeatures)
                {
                    #region Children

                    // Only the top-level call reaches this block. Each child is described by a
                    // recursive call with queryingSubFeatures set to true, so the shown tree is at
                    // most two node levels deep, however deep the node graph goes.
                    try
                    {
                        if (node.Children != null && node.Children.Length > 0)
                        {
                            PropertyBag b = new PropertyBag();
                            b.GetValue += new PropertySpecEventHandler(GetValue);

                            foreach (INode ch in node.Children)
                            {
                                try
                                {
                                    // A child that is not an IValue throws on this cast and is
                                    // skipped by the empty catch, and so is any child whose
                                    // description throws.
                                    IValue sub = (IValue)ch;

                                    b.Properties.Add(new PropertySpec(ch.DisplayName, ch.DisplayName, PropertySpec.NodeType.IEnum,
                                    Visibility.Beginner, typeof(PropertyBag), "Children", ch.ToolTip,
                                        BuildPropertyBag(sub, true), null, typeof(PropertyBagTypeConverter)));
                                }
                                catch { }
                            }

                            // The nested bag is wrapped as one expandable "Children" row. It is
                            // added whenever the node reports at least one child, even if every
                            // child was skipped.
                            bag.Properties.Add(new PropertySpec("Children", "Children", PropertySpec.NodeType.IEnum,
                            Visibility.Beginner, typeof(PropertyBag), node.DisplayName, "Children for current node",
                            b, null, typeof(PropertyBagTypeConverter)));
                        }
                    }
                    catch (Exception) { }

                    #endregion

                    #region Selecting features

                    try
                    {
                        if (node.SelectingFeatures != null && node.SelectingFeatures.Length > 0)
                        {
                            PropertyBag b = new PropertyBag();
                            b.GetValue += new PropertySpecEventHandler(GetValue);

                            foreach (var n in node.SelectingFeatures)
                            {
                                // The "as" cast leaves s null for a feature that is not an IValue.
                                // The next access then throws, and the empty catch skips that
                                // feature.
                                var s = n as IValue;
                                try
                                {
                                    b.Properties.Add(new PropertySpec(s.DisplayName, s.DisplayName, PropertySpec.NodeType.IEnum,
                                        Visibility.Beginner, typeof(PropertyBag), "SelectingFeatures", s.ToolTip,
                                        BuildPropertyBag(s, true), null, typeof(PropertyBagTypeConverter)));
                                }
                                catch { }
                            }

                            // Selecting features, and the selected features below, follow the same
                            // pattern as children: one level of description each, under their own
                            // expandable row.
                            bag.Properties.Add(new PropertySpec("SelectingFeatures", "SelectingFeatures", PropertySpec.NodeType.IEnum,
                            Visibility.Beginner, typeof(PropertyBag), node.DisplayName, "",
                                b, null, typeof(PropertyBagTypeConverter)));
                        }
                    }
                    catch (Exception) { }

                    #endregion

                    #region Selectedfeatures

                    try
                    {
                        if (node.SelectedFeatures != null && node.SelectedFeatures.Length > 0)
                        {
                            PropertyBag b = new PropertyBag();
                            b.GetValue += new PropertySpecEventHandler(GetValue);
                            foreach (var n in node.SelectedFeatures)
                            {
                                var s = n as IValue;
                                try
                                {
                                    b.Properties.Add(new PropertySpec(s.DisplayName, s.DisplayName, PropertySpec.NodeType.IEnum,
                                        Visibility.Beginner, typeof(PropertyBag), "SelectedFeatures", s.ToolTip,
                                        BuildPropertyBag(s, true), null, typeof(PropertyBagTypeConverter)));
                                }
                                catch { }
                            }

                            bag.Properties.Add(new PropertySpec("SelectedFeatures", "SelectedFeatures", PropertySpec.NodeType.IEnum,
                            Visibility.Beginner, typeof(PropertyBag), node.DisplayName, "",
                                b, null, typeof(PropertyBagTypeConverter)));
                        }
                    }
                    catch (Exception) { }

                    #endregion
                }

                return bag;
            }

            return null;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Supplies each row's value from the spec's DefaultValue, which is where every
        /// PropertySpec built here stores its value. A null default leaves e.Value unchanged.
        /// </summary>
        private void GetValue(object sender, PropertySpecEventArgs e)
        {
            if (e.Property.DefaultValue != null)
            {
                e.Value = e.Property.DefaultValue;
            }
        }

        private void SetValue(object sender, PropertySpecEventArgs e)
        {

        }

        /// <summary>
        /// Hides the control and cancels the close only when the user is closing, so a user close
        /// just hides while other close reasons proceed.
        /// </summary>
        private void NodeInfoForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Hide();
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
        }

        #endregion
    }
}
