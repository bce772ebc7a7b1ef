/*
 * Turns an XML description of a status bar into a WPF WrapPanel of text blocks and a matching
 * ContextMenu whose check marks show or hide those blocks, binding each entry to a camera feature
 * through a node map. ParserUI starts a BackgroundWorker. Its DoWork reads global settings,
 * prepares the camera node map and mapper, and parses every Category element into a tree of
 * StatusbarHierarchicalModel objects that hold DynamicStatusBarViewModel items. The model list is
 * reported at 50 percent to ProgressChanged, which runs through the synchronization context
 * captured by ParserUI and calls BindToViewModel to build controls and menus recursively.
 * RunWorkerCompleted then hands the panel to UICreationCompletedEventCallback, and Cleanup
 * disconnects every model.
 */
using SpinnakerNET.GenApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using System.Xml.Linq;
using log4net;



namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// This class parses the XML tree and populates the associated WPF controls with this data.
    /// WPF controls must exist beforehand! INodeMaps must exist beforehand!
    /// This class does not create new nodemaps!
    /// </summary>
    internal class ViewerParser
    {
        #region definitions
        /// <summary>
        /// Holds one parsed category: its name and tooltip, the view models for the items directly
        /// under it, nested subcategory models, and the per-item decimal places. DoWork builds one
        /// for each Category element and BindToViewModel reads it afterwards. ParseElements must
        /// run before Children is read, because only ParseElements creates that list.
        /// </summary>
        internal class StatusbarHierarchicalModel
        {
            /// <summary>
            /// Log4Net logging object
            /// </summary>
            private static readonly ILog log = LogManager.GetLogger(typeof(StatusbarHierarchicalModel));

            /// <summary>
            /// Null until ParseElements creates it. BindToViewModel iterates over it without a null
            /// check, so every model passed there must have been parsed first.
            /// </summary>
            private List<DynamicStatusBarViewModel> _children;
            /// <summary>
            /// Created by ParseElements, even when the element has no SubCategory children, so
            /// after parsing it is an empty list rather than null.
            /// </summary>
            private List<StatusbarHierarchicalModel> _subModels;
            private string _categoryName;
            /// <summary>
            /// The source XML node. ParseElements throws if it is null.
            /// </summary>
            private XElement _element;
            private string _tooltip;
            /// <summary>
            /// Maps an item Name to the DecimalPlaces value read from XML. Items missing from it
            /// fall back to DefaultDecimalPlaces in BindToViewModel. Because it is keyed by name,
            /// two items with the same Name that both give DecimalPlaces make Dictionary.Add throw
            /// an ArgumentException, which aborts parsing.
            /// </summary>
            private Dictionary<string, int> _decimalPlaces;
            /// <summary>
            /// Gives "[SN:1234] " for serial 1234, and an empty string when no serial is set, ready
            /// to prefix a log line.
            /// </summary>
            internal string FormattedSerialNumber
            {
                get
                {
                    if (!string.IsNullOrEmpty(_serialNumber))
                        return string.Format("[SN:{0}] ", _serialNumber);
                    else
                        return "";
                }
            }

            public string CategoryName {
                get { return _categoryName; }
                set { _categoryName = value; }
            }
            public List<DynamicStatusBarViewModel> Children
            {
                get { return _children; }
            }
            public List<StatusbarHierarchicalModel> SubModels
            {
                get { return _subModels; }
            }
            public string ToolTip {
                get { return _tooltip; }
                set { _tooltip = value;  }
            }
            /// <summary>
            /// Starts at 2. DoWork overwrites it on top-level categories with the value from
            /// XMLParser.CheckDecimalPlaces. Subcategory models created inside ParseElements are
            /// not given that value, so they keep 2.
            /// </summary>
            public int DefaultDecimalPlaces
            {
                get { return _defaultDecimalPlaces; }
                set { _defaultDecimalPlaces = value; }
            }
            public Dictionary<string, int> DecimalPlaces
            {
                get { return _decimalPlaces; }
            }

            private int _defaultDecimalPlaces = 2;
            /// <summary>
            /// Set by DoWork on top-level models only. Nested models built in ParseElements keep
            /// the empty string, so their log lines carry no serial.
            /// </summary>
            internal string _serialNumber = "";

            /// <summary>
            /// Only stores the element and the name. Nothing is read from the XML until
            /// ParseElements is called.
            /// </summary>
            public StatusbarHierarchicalModel(XElement element, string categoryName)
            {
                _element = element;
                _categoryName = categoryName;
                _decimalPlaces = new Dictionary<string, int>();
            }

            /// <summary>
            /// Reads this element recursively in three steps: its tooltip, then each SubCategory
            /// parsed depth-first into a child model, then each Item into a view model. Every Item
            /// setting is looked up first as an attribute and, only if that is absent, as a child
            /// element of the same name, so the attribute wins when both exist.
            /// </summary>
            internal void ParseElements()
            {
                if(_element == null)
                {
                    log.Error(string.Format("{0}XElement is null. Aborting!", _serialNumber));
                    throw new Exception( string.Format("{0}XElement is null. Aborting!", _serialNumber) );
                }

                //Category tooltip?
                XAttribute tooltipAttribute = _element.Attribute("Tooltip");
                // The attribute takes precedence over the child element. If neither exists, any
                // tooltip the caller set beforehand through ToolTip is kept.
                if (tooltipAttribute != null)
                {
                    _tooltip = tooltipAttribute.Value;
                }
                else
                {
                    XElement tooltipElement = _element.Element("Tooltip");
                    if (tooltipElement != null)
                    {
                        _tooltip = tooltipElement.Value;
                    }
                }


                //Subcategories
                if (_element.Elements("SubCategory") != null)
                {
                    // Elements() returns an empty sequence, never null, so the surrounding checks
                    // always pass and _subModels is created even when there are no SubCategory
                    // elements.
                    if (SubModels == null)
                        _subModels = new List<StatusbarHierarchicalModel>();
                    var models = _element.Elements("SubCategory");
                    if (models != null)
                    {
                        //Parse SubCategories
                        foreach (var subitem in models)
                        {
                            // A SubCategory without a Name attribute gets an empty menu header.
                            // The child-element form is not checked here.
                            string itemCategoryName = "";

                            XAttribute categoryNameAttribute = subitem.Attribute("Name");
                            if (categoryNameAttribute != null)
                            {
                                itemCategoryName = categoryNameAttribute.Value;
                            }
                            string itemTooltip = "";
                            XAttribute tooltipAttribute2 = subitem.Attribute("Tooltip");
                            if (tooltipAttribute2 != null)
                            {
                                itemTooltip = tooltipAttribute2.Value;
                            }

                            // The recursive call parses the whole subtree before the next sibling,
                            // so SubCategory elements can be nested to any depth.
                            StatusbarHierarchicalModel model = new StatusbarHierarchicalModel(subitem, itemCategoryName);
                            model.ToolTip = itemTooltip;
                            model.ParseElements();
                            _subModels.Add(model);
                        }
                    }
                }

                //Main Items in this SubCategories -
                if (_element.Elements("Item") != null)
                {
                    var models = _element.Elements("Item");

                    if (models != null)
                    {
                        // Created even when there are no Item elements, which keeps Children
                        // non-null for BindToViewModel.
                        if (_children == null)
                            _children = new List<DynamicStatusBarViewModel>();

                        foreach (var item in models)
                        {
                            var itemModel = new DynamicStatusBarViewModel();

                            var items = item.Attribute("Namespace");
                            if (items != null)
                            {
                                try
                                {
                                    // Enum.Parse is case-sensitive here, so the value is
                                    // lowercased first. For example, "GenTL" becomes "gentl" and
                                    // matches UINameSpace.gentl. An unknown value logs a warning,
                                    // and the continue drops the whole item before its Name is
                                    // read.
                                    var nameSpace = (UINameSpace)Enum.Parse(typeof(UINameSpace), items.Value.ToLower());
                                    itemModel.UINamespace = nameSpace;
                                }
                                catch (Exception)
                                {
                                    log.Warn(string.Format("{1}Unknown control namespace: \"{0}\" found.", items, _serialNumber));
                                    Debug.WriteLine(string.Format("{1}Unknown control namespace: \"{0}\" found.", items, _serialNumber));
                                    continue;
                                }
                            }
                            else
                            {
                                // This branch is reached only when there is no Namespace
                                // attribute. When neither form is present, UINamespace keeps the
                                // view model's initial value.
                                XElement nameSpaceElement = item.Element("Namespace");
                                if (nameSpaceElement != null)
                                {
                                    try
                                    {
                                        var nameSpace = (UINameSpace)Enum.Parse(typeof(UINameSpace), nameSpaceElement.Value.ToLower());
                                        itemModel.UINamespace = nameSpace;
                                    }
                                    catch (Exception)
                                    {
                                        log.Warn(string.Format("{1}Unknown control namespace: \"{0}\" found.", nameSpaceElement, _serialNumber));
                                        Debug.WriteLine(string.Format("{1}Unknown control namespace: \"{0}\" found.", nameSpaceElement, _serialNumber));
                                        continue;
                                    }
                                }
                            }


                            // Name is the only required setting. If it is missing in both forms,
                            // the exception ends ParseElements. DoWork does not catch that
                            // exception, so the whole worker run stops before the models are
                            // reported.
                            var itemName = item.Attribute("Name");
                            if (itemName != null)
                            {
                                itemModel.Name = itemName.Value;
                            }
                            else
                            {
                                XElement nameElement = item.Element("Name");
                                if(nameElement != null)
                                {
                                    itemModel.Name = nameElement.Value;
                                }
                                else
                                {
                                    log.Fatal(string.Format("{1}XML error: Name attribute not found in {0}.", item.Value, _serialNumber));
                                    throw new Exception(string.Format("{1}XML error: Name attribute not found in {0}.", item.Value, _serialNumber));
                                }
                            }
                                

                            var itemType = item.Attribute("Type");
                            if (itemType != null)
                            {
                                try
                                {
                                    // Type is optional. An unknown value only logs a warning and
                                    // leaves ItemType unchanged, and the item is still added.
                                    itemModel.ItemType = (DynamicStatusBarItemTypes)Enum.Parse(typeof(DynamicStatusBarItemTypes), itemType.Value.ToLower());
                                }
                                catch (Exception)
                                {
                                    log.Warn(string.Format("{1}Unknown control type attribute: \"{0}\" found.", itemType.Value, _serialNumber));
                                    Debug.WriteLine(string.Format("{1}Unknown control type: \"{0}\" found.", itemType.Value, _serialNumber));
                                }
                            }
                            else
                            {
                                XElement itemTypeElement = item.Element("Type");
                                if (itemTypeElement != null)
                                {
                                    try
                                    {
                                        itemModel.ItemType = (DynamicStatusBarItemTypes)Enum.Parse(typeof(DynamicStatusBarItemTypes), itemTypeElement.Value.ToLower());
                                    }
                                    catch (Exception)
                                    {
                                        log.Warn(string.Format("{1}Unknown control type Element: \"{0}\" found.", itemTypeElement.Value, _serialNumber));
                                        Debug.WriteLine(string.Format("{1}Unknown control type: \"{0}\" found.", itemTypeElement.Value, _serialNumber));
                                    }
                                }

                            }
                            //Check Decimal places
                            var decimalPlacesAttribute = item.Attribute("DecimalPlaces");
                            if (decimalPlacesAttribute != null)
                            {
                                // A non-numeric value such as "two" makes TryParse fail and set
                                // decimalPlaces to 0, so it is reset to 2 explicitly. A value of
                                // "4" is stored as 4 under the item's Name.
                                int decimalPlaces = 2;
                                if (!int.TryParse(decimalPlacesAttribute.Value, out decimalPlaces))
                                {
                                    decimalPlaces = 2;
                                }
                                _decimalPlaces.Add(itemModel.Name, decimalPlaces);
                            }
                            else
                            {
                                XElement decimalPlacesElement = item.Element("DecimalPlaces");
                                if (decimalPlacesElement != null)
                                {
                                    int decimalPlaces = 2;
                                    if (!int.TryParse(decimalPlacesElement.Value, out decimalPlaces))
                                    {
                                        decimalPlaces = 2;
                                    }
                                    _decimalPlaces.Add(itemModel.Name, decimalPlaces);
                                }

                            }

                            var itemOnoffFlag = item.Attribute("Onoff");
                            if (itemOnoffFlag != null)
                            {
                                try
                                {
                                    // bool.TryParse accepts "true" or "false" in any letter case.
                                    // Any other text, such as "1" or "yes", leaves flag false, so
                                    // the item starts hidden. Without an Onoff setting, IsVisible
                                    // keeps the view model's initial value.
                                    bool flag = false;
                                    bool.TryParse(itemOnoffFlag.Value, out flag);
                                    itemModel.IsVisible = flag;
                                }
                                catch (Exception)
                                {
                                    log.Warn( string.Format("{1}Unknown On/off flag attribute: \"{0}\" found.",itemOnoffFlag.Value,_serialNumber));
                                }
                            }
                            else
                            {
                                XElement itemOnoffFlagElement = item.Element("Onoff");
                                if (itemOnoffFlagElement != null)
                                {
                                    try
                                    {
                                        bool flag = false;
                                        bool.TryParse(itemOnoffFlagElement.Value, out flag);
                                        itemModel.IsVisible = flag;

                                    }
                                    catch (Exception)
                                    {
                                        log.Warn(string.Format("{1}Unknown Onoff flag Element: \"{0}\" found.", itemOnoffFlag.Value, _serialNumber));
                                        Debug.WriteLine(string.Format("{1}Unknown Onoff flag: \"{0}\" found.", itemOnoffFlagElement.Value, _serialNumber));
                                    }
                                }
                            }

                            //Tooltip
                            var itemToolTipFlag = item.Attribute("Tooltip");
                            if (itemToolTipFlag != null)
                            {
                                try
                                {
                                    // An XML tooltip set here later takes precedence over the
                                    // feature tooltip from the label control in BindToViewModel.
                                    itemModel.ToolTip = itemToolTipFlag.Value;

                                }
                                catch (Exception)
                                {
                                    log.Warn(string.Format("{1}Unknown ToolTip text attribute: \"{0}\" found.", itemOnoffFlag.Value, _serialNumber));
                                    Debug.WriteLine(string.Format("{1}Unknown Tooltip text: \"{0}\" found.", itemToolTipFlag.Value, _serialNumber));
                                }
                            }
                            else
                            {
                                XElement itemToolTipElement = item.Element("Tooltip");
                                if (itemToolTipElement != null)
                                {
                                    try
                                    {
                                        itemModel.ToolTip = itemToolTipElement.Value;
                                    }
                                    catch (Exception)
                                    {
                                        log.Warn(string.Format("{1}Unknown ToolTip text Element: \"{0}\" found.", itemToolTipElement.Value, _serialNumber));
                                        Debug.WriteLine(string.Format("{1}Unknown Tooltip text: \"{0}\" found.", itemToolTipElement.Value, _serialNumber));
                                    }
                                }

                            }

                            // Items are added in document order, which becomes the order of their
                            // text blocks and menu entries.
                            _children.Add(itemModel);
                        }
                    }
                }

            }//Method
            
            /// <summary>
            /// Tears down depth-first: first each item's own Disconnect, then each subcategory
            /// recursively. The null checks let it run on a model that was never parsed.
            /// </summary>
            public void Disconnect()
            {
                if (this.Children != null)
                {
                    foreach (var item in Children)
                    {
                        item.Disconnect();
                    }
                }

                if(_subModels != null)
                {
                    foreach (var item in _subModels)
                    {
                        item.Disconnect();
                    }
                }
            }//Method
        }//class
        #endregion

        /// <summary>
        /// Log4Net logging object
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ViewerParser));

        /// <summary>Delegate with arguments</summary>
        public delegate void StatusbarCreationCompleted(WrapPanel panel);
        /// <summary>
        /// Raised from RunWorkerCompleted with the panel built in ProgressChanged. The panel is
        /// null if the run failed before reporting progress, for example on an Item without a Name.
        /// </summary>
        public event StatusbarCreationCompleted UICreationCompletedEventCallback;
        /// <summary>
        /// Used only to fetch node maps that were not passed to the constructor.
        /// </summary>
        private IManagedCamera _camera;
        private BackgroundWorker _worker;
        private XElement _xmlRoot;
        /// <summary>
        /// Like the stream and camera maps, this may be null at construction. The camera map is
        /// fetched from _camera in DoWork, and again in BindToViewModel if still null. The gentl
        /// and stream maps are fetched only in BindToViewModel.
        /// </summary>
        private INodeMap _gentlNodeMap;
        private INodeMap _streamNodeMap;
        private INodeMap _camNodeMap;
        /// <summary>
        /// Top-level category models filled by DoWork. This same list is reported to
        /// ProgressChanged, so Cleanup disconnects the very objects the controls are bound to. Each
        /// run appends to it.
        /// </summary>
        private List<StatusbarHierarchicalModel> _models;
        /// <summary>
        /// Created lazily in ProgressChanged. Like _menu, it stays null until the worker has
        /// reported progress.
        /// </summary>
        private WrapPanel _panel;
        private ContextMenu _menu;
        /// <summary>
        /// When true, items whose feature is missing or unavailable still get a placeholder label
        /// instead of being dropped. It is read from the XML in DoWork.
        /// </summary>
        private bool _debugModeActive = false;
        /// <summary>
        /// Built for the camera node map in DoWork. The gentl and stream mappers below are built on
        /// first use in BindToViewModel and then shared by all items of that namespace.
        /// </summary>
        private Mapper _mapper;
        private Mapper _genTLMapper;
        private Mapper _streamMapper;
        /// <summary>
        /// Stays 2 until DoWork reads the XML setting, then is given to each top-level category as
        /// its DefaultDecimalPlaces.
        /// </summary>
        private int _decimalPlaces = 2;
        private string _serialNumber = "";

        /// <summary>
        /// False before the worker exists. Lets callers avoid calling ParserUI during a run,
        /// because RunWorkerAsync throws InvalidOperationException while busy.
        /// </summary>
        internal bool IsBusy
        {
            get { return (_worker == null ? false : _worker.IsBusy); }
        }

        internal string FormattedSerialNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(_serialNumber))
                    return string.Format("[SN:{0}] ", _serialNumber);
                else
                    return "";
            }
        }

        public WrapPanel Panel
        {
            get { return _panel; }
        }
        public ContextMenu Menu
        {
            get { return _menu; }
        }

        public List<StatusbarHierarchicalModel> Models
        {
            get { return _models; }
        }


        /// <summary>
        /// Any node map may be null. The serial number is read only when the camera node map is
        /// supplied here. Otherwise it stays empty for the life of the parser, even if DoWork
        /// fetches that map later.
        /// </summary>
        public ViewerParser(IManagedCamera camera, INodeMap genicamNodeMap, INodeMap streamNodeMap, INodeMap genTLNodemap, XElement xmlRoot)
        {
            _xmlRoot = xmlRoot;
            _camera = camera;
            _gentlNodeMap = genTLNodemap;
            _streamNodeMap = streamNodeMap;
            _camNodeMap = genicamNodeMap;
            if(_camNodeMap != null)
            {
                _serialNumber = BaseClass.RetrieveSerialNumber(_camNodeMap);

            }
            _models = new List<StatusbarHierarchicalModel>();
            _worker = new BackgroundWorker();
            // ReportProgress, which DoWork uses to hand over the models, throws unless this is
            // set.
            _worker.WorkerReportsProgress = true;
            _worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            _worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);

        }//c'tor

        /// <summary>
        /// Returns at once. Must be called on the thread that is to own the WPF controls, because
        /// ProgressChanged and RunWorkerCompleted are raised through the synchronization context
        /// captured by this call.
        /// </summary>
        public void ParserUI()
        {
            _worker.RunWorkerAsync(_xmlRoot);
        }//Method

        /// <summary>
        /// Disconnects every category tree recursively. The panel and menu are left in place.
        /// </summary>
        public void Cleanup()
        {
            if(_models != null)
            {
                foreach (var item in _models)
                {
                    item.Disconnect();
                }
            }
        }//Method


        /// <summary>
        /// Lets a text block's width only grow. If a block widens from 60 to 80, MinWidth becomes
        /// 80. If its text later needs only 50, MinWidth keeps it at 80, so the panel does not
        /// reflow on every shorter value.
        /// </summary>
        private void Textblock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width > e.PreviousSize.Width)
            {
                try
                {
                    var tb = (TextBlock)sender;
                    if(tb != null)
                    {
                        tb.MinWidth = e.NewSize.Width;
                        e.Handled = true;
                    }

                }
                catch(Exception)
                {
                    //IGNORE
                }

            }
            else
            {
                e.Handled = true;
            }

        }//Event

        /// <summary>
        /// Unchecks every checkable sibling of the clicked item, found through its parent
        /// ContextMenu or MenuItem. Because each entry's IsChecked is bound two-way to IsVisible,
        /// this hides the matching text blocks. Only items at the same menu level are affected, and
        /// nested submenus are not entered.
        /// </summary>
        private void contextmenu_uncheck_Click(object sender, RoutedEventArgs e)
        {
            if (typeof(MenuItem) == sender.GetType())
            {
                IEnumerable<MenuItem> items = null;
                MenuItem mInt = (MenuItem)sender;
                if (typeof(ContextMenu) == mInt.Parent.GetType()) items = ((ContextMenu)mInt.Parent).Items.OfType<MenuItem>();
                if (typeof(MenuItem) == mInt.Parent.GetType()) items = ((MenuItem)mInt.Parent).Items.OfType<MenuItem>();

                if (items != null)
                {
                    foreach (MenuItem mi in items)
                    {
                        if (mi.IsCheckable && mi != mInt) mi.IsChecked = false;
                    }
                }
            }

        }//Event

        /// <summary>
        /// Mirror of the uncheck handler: it checks every checkable sibling, which through the
        /// two-way binding makes each matching item visible.
        /// </summary>
        private void contextmenu_check_Click(object sender, RoutedEventArgs e)
        {
            if (typeof(MenuItem) == sender.GetType())
            {
                IEnumerable<MenuItem> items = null;
                MenuItem mInt = (MenuItem)sender;
                if (typeof(ContextMenu) == mInt.Parent.GetType()) items = ((ContextMenu)mInt.Parent).Items.OfType<MenuItem>();
                if (typeof(MenuItem) == mInt.Parent.GetType()) items = ((MenuItem)mInt.Parent).Items.OfType<MenuItem>();

                if (items != null)
                {
                    foreach (MenuItem mi in items)
                    {
                        if (mi.IsCheckable && mi != mInt) mi.IsChecked = true;
                    }
                }
            }
        }//Event

        /// <summary>
        /// RunWorkerCompleted is raised after the progress report, so by then _panel holds the
        /// built text blocks unless DoWork threw first.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (UICreationCompletedEventCallback != null)
            {
                UICreationCompletedEventCallback(_panel);
            }

        }//Event

        /// <summary>
        /// Only DoWork's 50 percent report is handled, and it carries the model list. The menu and
        /// panel are created here rather than in DoWork so that they belong to the thread that
        /// started the worker.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (50 == e.ProgressPercentage)
            {
                var models = e.UserState as List<StatusbarHierarchicalModel>;

                if (null == _menu)
                {
                    _menu = new ContextMenu();
                }

                if (null == _panel)
                {
                    _panel = new WrapPanel();
                }

                BindToViewModel(null, models);

            }
        }//Event


        /// <summary>
        /// For each model, builds a MenuItem for the category and recurses into its subcategories
        /// so their menus nest beneath it. For each item it then connects a LabelControl to the
        /// matching node map, adds a bound TextBlock to _panel, and adds a checkable entry to the
        /// category menu. Finally it appends Check All and Uncheck All and attaches the category to
        /// parentMenu, or to _menu when parentMenu is null.
        /// </summary>
        private void BindToViewModel(MenuItem parentMenu, List<StatusbarHierarchicalModel> models)
        {
            foreach (var dynItem in models)
            {
                MenuItem menuItemSubCat = new MenuItem();
                menuItemSubCat.Header = dynItem.CategoryName;
                if (!string.IsNullOrEmpty(dynItem.ToolTip))
                {
                    menuItemSubCat.ToolTip = dynItem.ToolTip;
                }

                //Handle SubCategories
                if (dynItem.SubModels != null && dynItem.SubModels.Count > 0)
                {
                    foreach (var parsedSubModel in dynItem.SubModels)
                    {
                        // Each subcategory is passed alone in a new list with menuItemSubCat as
                        // its parent, so its menu nests one level down and comes before this
                        // category's own items.
                        List<StatusbarHierarchicalModel> sublist = new List<StatusbarHierarchicalModel>();
                        sublist.Add(parsedSubModel);

                        BindToViewModel(menuItemSubCat, sublist);

                    }
                }


                // Cleared by any viewerctrl item. When cleared, the category is always kept in the
                // menu even if none of its items has a label control.
                bool includeMenuSelectAll = true;

                foreach (var item in dynItem.Children)
                {
                    DynamicStatusBarViewModel itemSubCat = item;

                    //Create labels and initalize GenApi..
                    // if GenApi + Control could be found
                    // construct ContextItem Add Framework...
                    switch (itemSubCat.UINamespace)
                    {
                        case UINameSpace.genicam:
                            // Normally set in DoWork. It is fetched again here if that failed. A
                            // second failure is ignored, and Connect then treats the item as not
                            // found.
                            if (_camNodeMap == null)
                            {
#pragma warning disable
                                try
                                {
                                    _camNodeMap = ((IManagedCameraBase)_camera).GetNodeMap();
                                }
                                catch
                                {
                                    //IGNORE
                                }
#pragma warning restore
                            }
                            LabelControl lc0 = new LabelControl();
                            // This is the mapper built in DoWork. It is null if DoWork failed
                            // before creating it.
                            lc0.SetMapper(_mapper);
                            lc0._serialNumber = _serialNumber;
                            try
                            {
                                // A throw from Connect is taken to mean the feature was not found.
                                // Outside debug mode the item is skipped entirely, with no label,
                                // text block or menu entry.
                                lc0.Connect(_camNodeMap, itemSubCat.Name, "");
                            }
                            catch
                            {
                                log.Debug(string.Format("{1}Feature {0} not found.", itemSubCat.Name, FormattedSerialNumber));
                                if (_debugModeActive)
                                {
                                    lc0.ControlNameLabel = itemSubCat.Name;
                                    lc0.ContentLabel = "<Feature not found>";
                                    log.Debug(string.Format("{1}Creating dummy label for {0} feature", itemSubCat.Name, FormattedSerialNumber));
                                }
                                else
                                {
                                    lc0 = null;
                                    continue;
                                }
                            }

                            //Add Control Binding
                            itemSubCat.GeniCamLabelControl = lc0;
                            // A feature can exist yet be unavailable. Outside debug mode the label
                            // is disconnected and the item is dropped just like a missing one. In
                            // debug mode it stays as a placeholder.
                            if (lc0.GetFeatureAvailability() == false)
                            {
                                if (_debugModeActive == false)
                                {
                                    try
                                    {
                                        lc0.Disconnect();
                                    }
                                    catch
                                    {
                                        //IGNORE
                                    }
                                    itemSubCat.GeniCamLabelControl = null;
                                    continue;
                                }
                                else
                                {
                                    lc0.ControlNameLabel = itemSubCat.Name;
                                    lc0.ContentLabel = "<Feature not implemented>";
                                    log.Debug(string.Format("{1}Creating dummy label for {0} feature", itemSubCat.Name, FormattedSerialNumber));
                                }

                            }

                            break;
                        case UINameSpace.gentl:
                            if (_gentlNodeMap == null)
                            {
#pragma warning disable
                                try
                                {
                                    _gentlNodeMap = ((IManagedCameraBase)_camera).GetTLDeviceNodeMap();
                                }
                                catch
                                {
                                    //IGNORE
                                }
#pragma warning restore
                            }
                            // Created once and shared by all gentl items in every category. If the
                            // gentl map could not be fetched, it is built with a null map.
                            if (_genTLMapper == null)
                            {
                                _genTLMapper = new Mapper(_xmlRoot, _gentlNodeMap);
                            }
                            LabelControl lc1 = new LabelControl();
                            lc1.SetMapper(_genTLMapper);
                            lc1._serialNumber = _serialNumber;
                            try
                            {
                                lc1.Connect(_gentlNodeMap, itemSubCat.Name, "");
                            }
                            catch
                            {
                                if (_debugModeActive)
                                {
                                    lc1.ControlNameLabel = itemSubCat.Name;
                                    lc1.ContentLabel = "<Feature not found>";
                                    log.Debug(string.Format("{1}Creating dummy label for {0} feature", itemSubCat.Name, FormattedSerialNumber));
                                }
                                else
                                {
                                    lc1 = null;
                                    continue;
                                }
                            }

                            //Add Control Binding
                            itemSubCat.GeniCamLabelControl = lc1;
                            // Handled the same way as the genicam case: unavailable features are
                            // dropped unless debug mode is on.
                            if (lc1.GetFeatureAvailability() == false)
                            {
                                if (_debugModeActive == false)
                                {
                                    try
                                    {
                                        lc1.Disconnect();
                                    }
                                    catch
                                    {
                                        //IGNORE
                                    }
                                    itemSubCat.GeniCamLabelControl = null;
                                    continue;
                                }
                                else
                                {
                                    lc1.ControlNameLabel = itemSubCat.Name;
                                    lc1.ContentLabel = "<Feature not implemented>";
                                    log.Debug(string.Format("{1}Creating dummy label for {0} feature", itemSubCat.Name, FormattedSerialNumber));
                                }

                            }

                            break;
                        case UINameSpace.stream:
                            if (_streamNodeMap == null)
                            {
                                // As in the other namespaces, a failed fetch is ignored and
                                // Connect below handles the item as not found.
#pragma warning disable
                                try
                                {
                                    _streamNodeMap = ((IManagedCameraBase)_camera).GetTLStreamNodeMap();
                                }
                                catch
                                {
                                    //IGNORE
                                }
#pragma warning restore
                            }
                            if (_streamMapper == null)
                            {
                                _streamMapper = new Mapper(_xmlRoot, _streamNodeMap);
                            }
                            LabelControl lc2 = new LabelControl();
                            lc2.SetMapper(_streamMapper);
                            lc2._serialNumber = _serialNumber;
                            try
                            {
                                lc2.Connect(_streamNodeMap, itemSubCat.Name, "");
                            }
                            catch
                            {
                                if (_debugModeActive)
                                {
                                    lc2.ControlNameLabel = itemSubCat.Name;
                                    lc2.ContentLabel = "<Feature not found>";
                                    log.Debug(string.Format("{1}Creating dummy label for {0} feature", itemSubCat.Name, FormattedSerialNumber));
                                }
                                else
                                {
                                    lc2 = null;
                                    continue;
                                }
                            }

                            //Add Control Binding
                            itemSubCat.GeniCamLabelControl = lc2;
                            if (lc2.GetFeatureAvailability() == false)
                            {
                                if (_debugModeActive == false)
                                {
                                    try
                                    {
                                        lc2.Disconnect();
                                    }
                                    catch
                                    {
                                        //IGNORE
                                    }
                                    itemSubCat.GeniCamLabelControl = null;
                                    continue;
                                }
                                else
                                {
                                    lc2.ControlNameLabel = itemSubCat.Name;
                                    lc2.ContentLabel = "<Feature not implemented>";
                                    log.Debug(string.Format("creating dummy label for {0} feature", itemSubCat.Name));
                                }

                            }

                            break;
                        // No label control is created for viewerctrl items, yet they still get a
                        // text block and menu entry below, driven only by the view model.
                        case UINameSpace.viewerctrl:
                            includeMenuSelectAll = false;
                            break;
                        // Undefined and unknown namespaces also fall through without a label
                        // control and still get a text block and menu entry.
                        case UINameSpace.undefined:
                            break;
                        default:
                            break;

                    }

                    //Retrieve Decimal Places
                    if (itemSubCat.GeniCamLabelControl != null)
                    {
                        // An item given DecimalPlaces="3" gets 3. An item without that setting
                        // gets the category default, which is 2 unless the XML set another value.
                        // Items without a label control are skipped here.
                        int decPlaces = 2;
                        if(dynItem.DecimalPlaces.TryGetValue(itemSubCat.Name, out decPlaces))
                        {
                            itemSubCat.GeniCamLabelControl.DecimalPlaces = decPlaces;
                        }
                        else
                        {
                            itemSubCat.GeniCamLabelControl.DecimalPlaces = dynItem.DefaultDecimalPlaces;
                        }
                    }

                    //Construct statusbar...
                    //**********************
                    var tb = new TextBlock();
                    // The block's text and visibility follow the view model's Text and
                    // TextVisibility properties through data binding. The block is never removed,
                    // only shown or hidden.
                    var myBinding = new Binding("Text");
                    myBinding.Source = itemSubCat;

                    var myVisibilityBinding = new Binding("TextVisibility");
                    myVisibilityBinding.Source = itemSubCat;

                    tb.SetBinding(TextBlock.TextProperty, myBinding);
                    tb.SetBinding(TextBlock.VisibilityProperty, myVisibilityBinding);
                    tb.Margin = new Thickness(8.0, 0.0, 8.0, 0.0);
                    tb.TextTrimming = TextTrimming.CharacterEllipsis;
                    tb.FontWeight = FontWeights.DemiBold;
                    tb.FontSize = 11.5;
                    // Hooks the grow-only width rule so that changing values do not make the panel
                    // reflow back and forth.
                    tb.SizeChanged += new SizeChangedEventHandler(Textblock_SizeChanged);

                    // Blocks are added in binding order across all categories. The panel order is
                    // therefore a depth-first walk in which subcategory items come before their
                    // parent's items.
                    _panel.Children.Add(tb);

                    //Construct ContextMenu...
                    //************************
                    MenuItem menuItem = new MenuItem();
                    // Checkable entries are the ones the Check All and Uncheck All handlers
                    // toggle. Their header shows the same Text as the status bar block.
                    menuItem.IsCheckable = true;
                    // This initial state is replaced by the two-way IsVisible binding below, which
                    // keeps the check mark and the view model in step in both directions.
                    menuItem.IsChecked = itemSubCat.IsVisible;
                    var myBindingMenu = new Binding("Text");
                    myBindingMenu.Source = itemSubCat;
                    var myVisibilityBindingMenu = new Binding("IsVisible");
                    myVisibilityBindingMenu.Source = itemSubCat;
                    //Add Twoway binding mode to update both instances..
                    myVisibilityBindingMenu.Mode = BindingMode.TwoWay;
                    menuItem.SetBinding(MenuItem.HeaderProperty, myBindingMenu);
                    menuItem.SetBinding(MenuItem.IsCheckedProperty, myVisibilityBindingMenu);

                    // A tooltip from the XML takes precedence. The feature's own tooltip from the
                    // label control is used only when the XML gives none, and an item with neither
                    // gets no tooltip.
                    if ((string.IsNullOrEmpty(itemSubCat.ToolTip)) && (itemSubCat.GeniCamLabelControl != null))
                    {
                        menuItem.ToolTip = itemSubCat.GeniCamLabelControl.GetToolTip();
                        tb.ToolTip = itemSubCat.GeniCamLabelControl.GetToolTip();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(itemSubCat.ToolTip))
                        {
                            menuItem.ToolTip = itemSubCat.ToolTip;
                            tb.ToolTip = itemSubCat.ToolTip;
                        }
                    }

                    menuItemSubCat.Items.Add(menuItem);

                }
                // When the flag was cleared by a viewerctrl item, the emptiness check is skipped
                // and the category always reaches the menu.
                if(includeMenuSelectAll == true)
                {
                    //Add seperator and helper methods
                    var isThereAnyController = false;
                    // If no item in the category could be bound to a feature and it holds no built
                    // subcategory, the category is left out of the menu, through the continue below.
                    foreach (var item in dynItem.Children)
                    {
                        // Items dropped earlier had their GeniCamLabelControl cleared or never
                        // set, so this finds only items that were actually bound.
                        DynamicStatusBarViewModel itemSubCat = item;
                        //if At least one contains controller abort menu seperator creation...
                        if (itemSubCat.GeniCamLabelControl != null)
                        {
                            isThereAnyController = true;
                            break;
                        }
                    }
                    //All items have no labelController, Abort menu seperator creation...
                    if (isThereAnyController == false && !menuItemSubCat.Items.OfType<MenuItem>().Any(m => m.HasItems))
                    {
                        // This skips adding menuItemSubCat to its parent.
                        continue;
                    }
                }


                // Reached by every category that is kept. The Separator is not a MenuItem, so
                // OfType<MenuItem> in the click handlers skips it.
                menuItemSubCat.Items.Add(new Separator());


                MenuItem selectAllItem = new MenuItem();
                selectAllItem.IsCheckable = false;
                selectAllItem.Header = "Check All";
                selectAllItem.ToolTip = "Select all items";
                // The click handlers find their targets through Parent, so these two items must be
                // added to the same menuItemSubCat as the entries they control.
                selectAllItem.Click += new RoutedEventHandler(contextmenu_check_Click); ;

                MenuItem unSelectAllItem = new MenuItem();
                unSelectAllItem.IsCheckable = false;
                unSelectAllItem.Header = "Uncheck All";
                unSelectAllItem.ToolTip = "Un-select all items";
                unSelectAllItem.Click += new RoutedEventHandler(contextmenu_uncheck_Click);

                menuItemSubCat.Items.Add(selectAllItem);
                menuItemSubCat.Items.Add(unSelectAllItem);

                // Make this submenu the "current" menu.

                if (parentMenu == null)
                    _menu.Items.Add(menuItemSubCat);
                else
                    parentMenu.Items.Add(menuItemSubCat);
            }
        }//Method

        /// <summary>
        /// Runs on a thread-pool thread and builds no WPF objects. The settings and camera map are
        /// read inside a try whose failures are swallowed. A failure there leaves debug mode off,
        /// decimal places at 2, and possibly a null mapper. Category parsing is outside that try,
        /// so an exception there ends the run before ReportProgress.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // The argument is the _xmlRoot passed in by ParserUI.
            XElement root = (XElement)e.Argument;

            try
            {
                // Order matters: if a later step in this try throws, the values already read are
                // kept and the remaining ones stay at their defaults.
                _debugModeActive = XMLParser.CheckDebugFlag(_xmlRoot);
                _decimalPlaces = XMLParser.CheckDecimalPlaces(_xmlRoot);
                if (_camNodeMap == null)
                {
                    _camNodeMap = ((IManagedCameraBase)_camera).GetNodeMap();

                }
                _mapper = new Mapper(_xmlRoot, _camNodeMap);
            }
            catch
            {
                //Swallow
            }


            // Descendants finds Category elements at any depth. A Category nested inside another
            // therefore becomes a top-level model of its own, while SubCategory elements are
            // handled inside ParseElements.
            var catItems = root.Descendants("Category").Select(item => item);
            int catCount = catItems.Count();

            foreach (XElement element in catItems)
            {
                //Get Category name
                string catName = "";
                // A Category without a Name attribute gets an empty menu header.
                XAttribute catNameAttr = element.Attribute("Name");
                if (catNameAttr != null)
                {
                    catName = catNameAttr.Value;
                }

                //Category tooltip?
                string catTooltip = "";
                XAttribute tooltipAttribute = element.Attribute("Tooltip");
                if (tooltipAttribute != null)
                {
                    catTooltip = tooltipAttribute.Value;
                }

                // Settings that ParseElements does not read are copied onto the model before
                // parsing, so its log lines already carry the serial.
                StatusbarHierarchicalModel parsest = new StatusbarHierarchicalModel(element, catName);
                parsest.ToolTip = catTooltip;
                // Only top-level models receive the XML default here. Subcategories keep 2.
                parsest.DefaultDecimalPlaces = _decimalPlaces;
                parsest._serialNumber = _serialNumber;
                //Recursivly parse via SubCategories
                parsest.ParseElements();

                _models.Add(parsest);
            }

            // Hands the models to ProgressChanged. The value 50 is the one that handler checks
            // for, and any other value would be ignored.
            worker.ReportProgress(50, _models);

        }//Method

    }
}
