using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using SpinnakerNET.GenApi;
using System.Xml.Linq;
using SpinnakerNET.GUI.WPFControls;
using SpinnakerNET.GUI.WPFControls.Components;
using System.IO;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Cursors = System.Windows.Input.Cursors;
using MessageBox = System.Windows.MessageBox;
using Visibility = SpinnakerNET.GenApi.Visibility;
using SpinnakerNET.GUI;

namespace SpinnakerNET.GUI.WPFControls
{   
    /// <summary>
    /// Contains the propertygridfeature tree used for populating the control.
    /// </summary>
    class FeatureModel : IHierarchicalDataModel
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(PropertyGridControl));
        PropertyGridFeature _rootFeature;  // This is the root feature.

        /// <summary>
        /// Running count of the features processed while building the trees.
        /// </summary>
        public static int count = 0;

        /// <summary>
        /// Gets the device serial number with formatting for use with debug logs.
        /// </summary>
        internal string FormattedSerialNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(_serialNumber))
                {
                    return string.Format("[SN:{0}] ", _serialNumber);
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets a list of all of the available controls.
        /// </summary>
        public List<ICameraControl> AllControls
        {
            get { return _allCameraControlObjects; }
        }

        /// <summary>
        /// Gets or sets the GUI XML defining the UI style.
        /// </summary>
        public string GuiXml
        {
            get { return _guiXml; }
            set { _guiXml = value; }
        }


        /// <summary>
        /// Gets or sets whether to search in the description area.
        /// </summary>
        public bool SearchDescriptionArea
        {
            get { return _searchDescriptionArea; }
            set { _searchDescriptionArea = value; }
        }

        /// <summary>
        /// Gets or sets whether to search for whole words.
        /// </summary>
        public bool SearchWholeWords
        {
            get { return _searchWholeWords; }
            set { _searchWholeWords = value; }
        }

        /// <summary>
        /// Gets or sets whether the search is case-sensitive.
        /// </summary>
        public bool MatchCase
        {
            get { return _matchCase; }
            set { _matchCase = value; }
        }

        /// <summary>
        /// Gets the root class in the feature tree.
        /// </summary>
        public PropertyGridFeature RootFeature
        {
            get { return _rootFeature; }
        }

        /// <summary>
        /// Gets the key-words to filter the UI with (Display name and alternative key-words).
        /// </summary>
        public string FullKeyWords
        {
            // Alternative keywords are appended after a space only when present, for example
            // "Gain" plus "amplify" gives "Gain amplify".
            get { return string.IsNullOrEmpty(AlternativeKeywords) ? KeyWords : KeyWords + " " + AlternativeKeywords; }
        }

        /// <summary>
        /// Gets or sets the display name key-words to filter. Used for searching in the GUI.
        /// </summary>
        public string KeyWords
        {
            get { return _keyWords; }
            set { _keyWords = value; }
        }

        /// <summary>
        /// Gets or sets the 'description' key-words to filter. Used for searching in the GUI.
        /// </summary>
        public string AlternativeKeywords
        {
            get { return _alternativeKeywords; }
            set { _alternativeKeywords = value; }
        }

        /// <summary>
        /// Gets or sets the visibility level of the nodes to display in this model.
        /// </summary>
        public Visibility CurrentGridVisibility
        {
            get { return _visibility; }
            set { _visibility = value; }
        }

        //Key var assignments.
        private string _guiXml = string.Empty;

        //Debug/decimalplaces etc.
        int _level = 0;
        string _keyWords = string.Empty;
        string _alternativeKeywords = string.Empty;

        // Search check flags.
        private bool _searchDescriptionArea = false;
        private bool _searchWholeWords = false;
        private bool _matchCase = false;

        // Flagging
        bool _debugModeActive = false;
        int _decimalPlaces = 2;

        // To allow processing while adding new controls, this holds all possible choices
        List<ICameraControl> _allCameraControlObjects;

        // To allow processing while adding new controls, we record whether it's been previously utilised
        List<string> _matchedExistingControls;

        // Selector control search node names that are tied together. Prevent them from being duplicated.
        List<string> _knownNodeNames;

        //Nodemap used for initial un-grouped model.
        INodeMap _nodeMap;

        //Nodemap's used for the multi-grouped models.
        List<INodeMap> _nodeMaps;

        // The mapper to use for ensuring the right ControlType is set for each node name.
        Mapper _mapper;

        // As part of the debug-mode, display the serial number in any log messages from this model.
        internal string _serialNumber = "";

        /// <summary>
        /// Gets the default constructor.
        /// </summary>
        public FeatureModel()
        {
            _rootFeature = new PropertyGridFeature();
        }

        /// <summary>
        /// Constructor that seeds the controls from a previously existing namespace full of controls.
        /// </summary>
        /// <param name="model"></param>
        public FeatureModel(FeatureModel model)
        {
            _rootFeature = model.RootFeature;
            _allCameraControlObjects = model.AllControls;
        }

        //Visibility level used to filter nodes from the nodemaps.
        Visibility _visibility = Visibility.Beginner;

        /// <summary>
        /// Creates the model using <see cref="GenApi.NodeMap"/> with no groupings.
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public bool CreateModel(INodeMap map, Visibility visibility)
        {
            _nodeMap = map;
            _visibility = visibility;

            XElement _xmlRoot = null;
            _xmlRoot = LoadGUIXML(_xmlRoot);

            // Check the debug flag and either show missing elements or skip.
            _debugModeActive = XMLParser.CheckDebugFlag(_xmlRoot);

            // Check the decimal places parameter to determine designated decimal places.
            _decimalPlaces = XMLParser.CheckDecimalPlaces(_xmlRoot);

            _mapper = new Mapper(_xmlRoot, _nodeMap);

            //determine the root node feature.
            ICategory rootCategory = (ICategory)map["Root"];

            _rootFeature = new PropertyGridFeature();
            _rootFeature.FeatureDisplayName = "root";
            _rootFeature.FeatureName = "root";
            _rootFeature.NodeVisibility = Visibility.Beginner;

            CreateFeatureTreeModel(rootCategory, _rootFeature, map, _mapper);

            return true;
        }

        /// <summary>
        /// Creates the model using the <see cref="NodeMap"/> arguments shared over multiple lists.
        /// </summary>
        /// <param name="maps"></param>
        /// <returns></returns>
        public bool CreateModel(List<INodeMap> maps, Visibility visibility, List<string> categoryStrings = null)
        {
            _nodeMaps = maps;
            _visibility = visibility;

            XElement _xmlRoot = null;
            _xmlRoot = LoadGUIXML(_xmlRoot);

            _debugModeActive = XMLParser.CheckDebugFlag(_xmlRoot); ;
            _decimalPlaces = XMLParser.CheckDecimalPlaces(_xmlRoot);

            // The actual root - but - we split it into subcategories under here.
            _rootFeature = new PropertyGridFeature();
            _rootFeature.FeatureDisplayName = "root";
            _rootFeature.FeatureName = "root";
            _rootFeature.NodeVisibility = Visibility.Beginner;

            for (int currentNodeMap = 0; currentNodeMap < maps.Count; currentNodeMap++)
            {
                // Each map gets its own Mapper, so control types are resolved against that
                // camera's node map.
                Mapper mapper = new Mapper(_xmlRoot, maps[currentNodeMap]);

                //determine the root node feature.
                ICategory rootCategory = (ICategory)maps[currentNodeMap]["Root"];

                if (categoryStrings != null)
                {
                    PropertyGridFeature subRoot = new PropertyGridFeature();

                    subRoot.Model = this;
                    subRoot.FeatureDisplayName = categoryStrings[currentNodeMap];
                    subRoot.FeatureName = subRoot.FeatureDisplayName;
                    subRoot.Node = rootCategory;
                    subRoot.NodeVisibility = Visibility.Beginner;
                    subRoot.ToolTipString = string.IsNullOrEmpty(rootCategory.ToolTip) ? subRoot.FeatureDisplayName : rootCategory.ToolTip;

                    CreateFeatureTreeModel(rootCategory, subRoot, maps[currentNodeMap], mapper);
                    _rootFeature.ChildFeatures.Add(subRoot);
                }
                else
                {
                    CreateFeatureTreeModel(rootCategory, _rootFeature, maps[currentNodeMap], mapper);
                }
            }
            return true;
        }

        /// <summary>
        /// Creates our feature <see cref="PropertyGridFeature"/> tree based on a selector model.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool CreateSelectorModel(INodeMap map, Visibility visibility)
        {
            _nodeMap = map;
            _visibility = visibility;

            XElement _xmlRoot = null;

            // Resetting the list here starts selector deduplication fresh on every build.
            _knownNodeNames = null;
            //determine the root node feature.
            ICategory rootCategory = (ICategory)map["Root"];
            _xmlRoot = LoadGUIXML(_xmlRoot);

            _debugModeActive = XMLParser.CheckDebugFlag(_xmlRoot);
            _decimalPlaces = XMLParser.CheckDecimalPlaces(_xmlRoot);

            _mapper = new Mapper(_xmlRoot, _nodeMap);

            _rootFeature = new PropertyGridFeature();
            _rootFeature.FeatureDisplayName = "root";
            _rootFeature.FeatureName = "root";
            _rootFeature.NodeVisibility = Visibility.Beginner;

            CreateSelectorBasedFeatureTreeModel(rootCategory, _rootFeature, map, _mapper);

            return true;
        }

        /// <summary>
        /// Creates the feature tree treeview model from a selector based __list__ of camera maps, each potentially with multiple input maps and groupings.
        /// </summary>
        /// <param name="maps"></param>
        /// <param name="visibility"></param>
        /// <param name="categoryStrings"></param>
        /// <returns></returns>
        public bool CreateSelectorModel(List<INodeMap> maps, Visibility visibility, List<string> categoryStrings = null)
        {
            _nodeMaps = maps;
            _visibility = visibility;
            XElement _xmlRoot = null;

            // To prevent selectors from being populated more than once.
            _knownNodeNames = null;
            _xmlRoot = LoadGUIXML(_xmlRoot);

            // Check the debug flag and either show missing elements or skip.
            _debugModeActive = XMLParser.CheckDebugFlag(_xmlRoot); ;

            // Check the decimal places parameter to determine designated decimal places.
            _decimalPlaces = XMLParser.CheckDecimalPlaces(_xmlRoot);

            // The actual root - but - we split it into subcategories under here.
            _rootFeature = new PropertyGridFeature();
            _rootFeature.FeatureDisplayName = "root";
            _rootFeature.FeatureName = "root";

            for (int currentNodeMap = 0; currentNodeMap < maps.Count; currentNodeMap++)
            {
                _knownNodeNames = null;
                Mapper mapper = new Mapper(_xmlRoot, maps[currentNodeMap]);

                //determine the root node feature.
                ICategory rootCategory = (ICategory)maps[currentNodeMap]["Root"];

                if (categoryStrings != null)
                {
                    PropertyGridFeature subRoot = new PropertyGridFeature();

                    subRoot.Model = this;
                    subRoot.FeatureDisplayName = categoryStrings[currentNodeMap];
                    subRoot.FeatureName = subRoot.FeatureDisplayName;
                    subRoot.NodeVisibility = Visibility.Beginner;
                    subRoot.Node = rootCategory;
                    subRoot.ToolTipString = string.IsNullOrEmpty(rootCategory.ToolTip) ? subRoot.FeatureDisplayName : rootCategory.ToolTip;

                    CreateSelectorBasedFeatureTreeModel(rootCategory, subRoot, maps[currentNodeMap], mapper);
                    _rootFeature.ChildFeatures.Add(subRoot);
                }
                else
                {
                    CreateSelectorBasedFeatureTreeModel(rootCategory, _rootFeature, maps[currentNodeMap], mapper);
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the XML from the resource memory block or creates a default.
        /// </summary>
        /// <param name="_xmlRoot"></param>
        /// <returns></returns>
        private XElement LoadGUIXML(XElement _xmlRoot)
        {
            // Load the definition file, if available.
            if (string.IsNullOrEmpty(_guiXml))
            {
                if (File.Exists("Input.XML"))
                {
                    bool b = true;
                    try
                    {
                        _xmlRoot = XElement.Load("Input.XML");
                        log.Debug(string.Format("{1}GUI_XML_PATH = {0}.", System.Environment.CurrentDirectory.ToString(), FormattedSerialNumber));
                    }
                    catch (Exception)
                    {
                        log.Debug(string.Format("Host-side GUI XML not found."));
                        b = false;
                    }

                    if (!b)
                    {
                        _xmlRoot = XElement.Parse(Properties.Resources.DefaultInput);
                        log.Debug(string.Format("{0}GUI_XML_PATH = default.", FormattedSerialNumber));
                    }
                }
                else
                {
                    _xmlRoot = XElement.Parse(Properties.Resources.DefaultInput);
                    log.Debug(string.Format("{0}GUI_XML_PATH = default.", FormattedSerialNumber));
                }
            }
            else
            {
                // we are loading the xml from the camera;
                log.Debug(string.Format("{0}GUI_XML_PATH = device.", FormattedSerialNumber));
                // A malformed device XML throws here, because there is no fallback on this path.
                _xmlRoot = XElement.Parse(_guiXml);
            }
            return _xmlRoot;
        }

        /// <summary>
        /// Gets an enumerable containing all children.
        /// </summary>
        /// <returns></returns>
        internal IEnumerable<PropertyGridFeature> GetAllChildren()
        {
            List<PropertyGridFeature> children = new List<PropertyGridFeature>();
            foreach (PropertyGridFeature child in _rootFeature.ChildFeatures.OfType<PropertyGridFeature>())
            {
                children.Add(child);
                children.AddRange(child.GetAllChildren());
            }
            return children;
        }

        /// <summary>
        /// Creates the feature tree model that lives behind the UI (as ItemsSource). Recursive function.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="parentFeature"></param>
        /// <param name="map"></param>
        private void CreateFeatureTreeModel(ICategory category, PropertyGridFeature parentFeature, INodeMap map, Mapper mapper)
        {
            // Record current depth.
            _level++;

            // Define empty nodes.
            IValue value = null;
            PropertyGridFeature gridFeature = null;
            Exception exLog = null;
            PropertyGridFeature drillDown = null;
            string currentNode = "undefined";
            ControlType controlTypeToCreate;

            // Give some indentation.
            string ind = new string(' ', 2);

            IValue[] features = category.Features;

            foreach (var nodeNum in features)
            {
                value = nodeNum;
                //Process categories.
                if (value is ICategory)
                {
                    // Check if the node is implemented before proceeding with it.
                    try
                    {
                        if (!value.IsImplemented)
                        {
                            log.Debug(string.Format("{1}\"{0}\" feature not implemented.", value.Name, FormattedSerialNumber));
                            // Unimplemented nodes are still built when the GUI XML debug flag is
                            // set, so that missing features show up in the grid.
                            if (!_debugModeActive)
                            {
                                log.Debug(string.Format("{1}Skipping \"{0}\" node in PropertyGrid [Debug_Flag = false].", value.Name, FormattedSerialNumber));
                                continue;
                            }
                        }

                        // count is static, so it keeps growing across every model and every build
                        // and is never reset here.
                        count++;

                        // Count whether we are in a sub-category or not - top-level categories only.
                        if (_level <= 1)
                        {
                            try
                            {
                                gridFeature = new PropertyGridFeature();
                                gridFeature.FeatureDisplayName = value.DisplayName;
                                gridFeature.FeatureName = value.Name;
                                gridFeature.MELREMEXNodeControl = null;
                                gridFeature.NodeVisibility = value.Visibility;
                                gridFeature.Model = this;
                                gridFeature.Node = value;
                                gridFeature.NodeType = typeof(GenApi.Category);
                                gridFeature.ToolTipString = value.ToolTip;

                                // Recursive call.
                                CreateFeatureTreeModel((ICategory)value, gridFeature, map, mapper);

                                // Add to parent.
                                parentFeature.ChildFeatures.Add(gridFeature);
                            }
                            catch (Exception exc)
                            {
                                exLog = exc;
                                log.Debug("Problem creating feature.", exLog);
                            }
                        }
                        else
                        {
                            try
                            {
                                drillDown = new PropertyGridFeature();
                                drillDown.Node = value;
                                drillDown.FeatureDisplayName = value.DisplayName;
                                drillDown.FeatureName = value.Name;
                                drillDown.NodeVisibility = value.Visibility;
                                drillDown.Model = this;
                                drillDown.Node = value;
                                drillDown.NodeType = typeof(GenApi.Category);
                                drillDown.ToolTipString = value.ToolTip;

                                // Recursive call.
                                CreateFeatureTreeModel((ICategory)value, drillDown, map, mapper);

                                // Only add to parent if there's a feature available.
                                if (drillDown.ChildFeatures.Count > 0)
                                {
                                    parentFeature.ChildFeatures.Add(drillDown);
                                }
                            }
                            catch (Exception ex)
                            {
                                exLog = ex;
                                log.Debug("Problem creating feature.", exLog);
                            }
                        }
                    }
                    catch (Exception er)
                    {
                        exLog = er;
                        log.Debug("Problem creating feature.", exLog);
                    }
                }
                else
                {
                    // This is an important name for debugging this tree in case it throws errors somewhere. Can see feature name in log.
                    currentNode = "undefined";
                    try
                    {
                        if (!value.IsImplemented)
                        {
                            log.Debug(string.Format("{1}\"{0}\" feature not implemented.", value.Name, FormattedSerialNumber));
                            if (!_debugModeActive)
                            {
                                log.Debug(string.Format("{1}Skipping \"{0}\" node in PropertyGrid [Debug_Flag = false].", value.Name, FormattedSerialNumber));
                                continue;
                            }
                        }

                        currentNode = value.Name;

                        // Determine the control type.
                        controlTypeToCreate = mapper.DetermineControlTypeFromNodeName(value.Name);

                        count++;
                        gridFeature = new PropertyGridFeature();

                        // Specific type known.
                        gridFeature = CreateControlForFeature(value, map, mapper, controlTypeToCreate);

                        gridFeature.ToolTipString = value.ToolTip;
                        gridFeature.NodeVisibility = value.Visibility;
                        gridFeature.Model = this;
                        gridFeature.Node = value;
                        gridFeature.NodeType = value.GetType();

                        // Enumeration nodes
                        if (value.GetType() == typeof(Enumeration))
                        {
                            IEnum enumValue = value as IEnum;

                            if (enumValue != null)
                            {
                                foreach (var entry in enumValue.Entries)
                                {
                                    gridFeature.EnumEntries.Add(entry.DisplayName);
                                }
                            }
                        }

                        // If the model value is higher than currently set visibility, don't add the node.
                        if (!(gridFeature.NodeVisibility > _visibility))
                        {
                            // Add the feature to the parent list.
                            parentFeature.ChildFeatures.Add(gridFeature);
                        }
                    }
                    catch (Exception ex)
                    {
                        exLog = ex;
                        log.Error($"{FormattedSerialNumber}There was a problem populating propertygrid. Feature name: {currentNode}. Error: {exLog.Message}", exLog);
                    }
                }// End element else
            }

            // Remove a place level.
            _level--;
        }

        /// <summary>
        /// Creates our feature <see cref="PropertyGridFeature"/> tree based on a __list__ of selector based camera maps.
        /// Recursive function.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        internal void CreateSelectorBasedFeatureTreeModel(ICategory category, PropertyGridFeature parentFeature, INodeMap map, Mapper mapper)
        {
            // Record current depth.
            _level++;

            // Define empty nodes.
            IValue value = null;
            PropertyGridFeature gridFeature = null;
            PropertyGridFeature drillDown = null;
            string currentNode = "undefined";
            Exception ex = null;

            // Give some indentation.
            string ind = new string(' ', 2);

            IValue[] features = category.Features;

            foreach (var nodeNum in features)
            {
                value = nodeNum;
                //Process categories.
                if (value is ICategory)
                {
                    // Check if the node is implemented before proceeding with it.
                    if (!value.IsImplemented)
                    {
                        log.Debug(string.Format("{1}\"{0}\" feature not implemented.", value.Name, FormattedSerialNumber));
                        if (!_debugModeActive)
                        {
                            log.Debug(string.Format("{1}Skipping \"{0}\" node in PropertyGrid [Debug_Flag = false].", value.Name, FormattedSerialNumber));
                            continue;
                        }
                    }

                    count++;

                    // Count whether we are in a sub-category or not - top-level categories only.
                    if (_level <= 1)
                    {
                        gridFeature = new PropertyGridFeature();
                        gridFeature.FeatureDisplayName = value.DisplayName;
                        gridFeature.FeatureName = value.Name;
                        gridFeature.MELREMEXNodeControl = null;
                        gridFeature.NodeVisibility = value.Visibility;
                        gridFeature.Model = this;
                        gridFeature.Node = value;
                        gridFeature.ToolTipString = value.ToolTip;

                        // Recursive call.
                        CreateSelectorBasedFeatureTreeModel((ICategory)value, gridFeature, map, mapper);
                        parentFeature.ChildFeatures.Add(gridFeature);
                    }
                    else
                    {
                        drillDown = new PropertyGridFeature();
                        drillDown.Node = value;
                        drillDown.FeatureDisplayName = value.DisplayName;
                        drillDown.FeatureName = value.Name;
                        drillDown.NodeVisibility = value.Visibility;
                        drillDown.Model = this;
                        drillDown.Node = value;
                        drillDown.ToolTipString = value.ToolTip;

                        // Recursive call.
                        CreateSelectorBasedFeatureTreeModel((ICategory)value, drillDown, map, mapper);

                        // Only add to parent if there's a feature available.
                        if (drillDown.ChildFeatures.Count > 0)
                        {
                            parentFeature.ChildFeatures.Add(drillDown);
                        }
                    }
                }
                else
                {
                    // Check if the node is implemented before proceeding with it.
                    if (!value.IsImplemented)
                    {
                        log.Debug(string.Format("{1}\"{0}\" feature not implemented.", value.Name, FormattedSerialNumber));
                        if (!_debugModeActive)
                        {
                            log.Debug(string.Format("{1}Skipping \"{0}\" node in PropertyGrid [Debug_Flag = false].", value.Name, FormattedSerialNumber));
                            continue;
                        }
                    }

                    // The list is reset to null by CreateSelectorModel, so the first non-category
                    // node starts a fresh list for each build. With several maps, the list is
                    // reset for each map.
                    if (_knownNodeNames == null)
                    {
                        _knownNodeNames = new List<string>();
                    }

                    // In selector models a name already placed under some selector is skipped
                    // here. This is why linked selector settings appear once, even when the
                    // category tree lists them again.
                    if (_knownNodeNames.Contains(value.Name))
                    {
                        continue;
                    }

                    // Determine the control type.
                    ControlType controlTypeToCreate = DetermineControlType(map, mapper, value);

                    count++;

                    currentNode = "undefined";

                    // If it's a selector node, we need to search through it all the way down.
                    if (value.IsSelector)
                    {
                        try
                        {
                            currentNode = value.Name;
                            CreateSelectorNodes(parentFeature, map, mapper, value, controlTypeToCreate);
                        }
                        catch (Exception exc)
                        {
                            ex = exc;
                            log.Error($"{FormattedSerialNumber}There was a problem populating propertygrid. Feature name: {currentNode}. Error: {ex.Message}", ex);
                        }
                    }
                    else
                    {
                        try
                        {
                            currentNode = value.Name;
                            gridFeature = new PropertyGridFeature();

                            // Specific type known.
                            gridFeature = CreateControlForFeature(value, map, mapper, controlTypeToCreate, true);

                            gridFeature.ToolTipString = value.ToolTip;
                            gridFeature.NodeVisibility = value.Visibility;
                            gridFeature.Model = this;
                            gridFeature.Node = value;
                            gridFeature.NodeType = value.GetType();

                            // Enumeration nodes
                            if (value.GetType() == typeof(Enumeration))
                            {
                                IEnum enumValue = value as IEnum;

                                if (enumValue != null)
                                {
                                    foreach (var entry in enumValue.Entries)
                                    {
                                        gridFeature.EnumEntries.Add(entry.DisplayName);
                                    }
                                }
                            }

                            // If the model value is higher than currently set visibility, don't add the node.
                            if (!(gridFeature.NodeVisibility > _visibility))
                            {
                                // Add the feature to the parent list.
                                parentFeature.ChildFeatures.Add(gridFeature);
                            }
                        }
                        catch (Exception exc)
                        {
                            ex = exc;
                            log.Error($"{FormattedSerialNumber}There was a problem populating propertygrid. Feature name: {currentNode}. Error: {ex.Message}", ex);
                        }
                    }

                } // End element else
            }

            // Remove a place level.
            _level--;
        }

        /// <summary>
        /// This function very quickly searches through all the nodes and pretends to create them but records the node names in an 
        /// NSMap dictionary so that we don't end up with multiple selector-based, __duplicate__ nodes.
        /// </summary>
        private void CreateSelectorNodes(PropertyGridFeature parentFeature, INodeMap map, Mapper mapper, IValue value, ControlType controlType)
        {
            try
            {
                ISelector selectorValue = value as ISelector;

                if (selectorValue != null)
                {
                    PropertyGridFeature gridFeature = new PropertyGridFeature();

                    gridFeature = CreateControlForFeature(value, map, mapper, controlType, true);

                    gridFeature.ToolTipString = value.ToolTip;
                    gridFeature.NodeVisibility = value.Visibility;
                    gridFeature.Model = this;
                    gridFeature.Node = value;
                    gridFeature.IsSelectorNode = true;
                    gridFeature.NodeType = value.GetType();

                    // Enumeration nodes
                    if (value.GetType() == typeof(Enumeration))
                    {
                        IEnum enumValue = value as IEnum;

                        if (enumValue != null)
                        {
                            foreach (var entry in enumValue.Entries)
                            {
                                gridFeature.EnumEntries.Add(entry.DisplayName);
                            }
                        }
                    }

                    foreach (var nodeNum in selectorValue.SelectedFeatures)
                    {
                        IValue _value = nodeNum;
                        try
                        {

                            // _knownNodeNames is always non-null here, because the caller created
                            // it before calling in.
                            if (_knownNodeNames.Contains(_value.Name))
                            {
                                continue;
                            }

                            if (!_value.IsImplemented)
                            {
                                continue;
                            }

                            if (_value.IsSelector)
                            {
                                ControlType controlTypeToCreate = DetermineControlType(map, mapper, _value);
                                // Nested selectors recurse, and their features hang under this
                                // selector's feature rather than under the category.
                                CreateSelectorNodes(gridFeature, map, mapper, _value, controlTypeToCreate);
                            }
                            else
                            {
                                ControlType controlTypeToCreate = DetermineControlType(map, mapper, _value);
                                PropertyGridFeature gridFeature2 = new PropertyGridFeature();

                                gridFeature2 = CreateControlForFeature(_value, map, mapper, controlTypeToCreate, true);

                                gridFeature2.ToolTipString = _value.ToolTip;
                                gridFeature2.NodeVisibility = _value.Visibility;
                                gridFeature2.Model = this;
                                gridFeature2.Node = _value;
                                gridFeature2.NodeType = _value.GetType();

                                // Enumeration nodes
                                if (_value.GetType() == typeof(Enumeration))
                                {
                                    IEnum enumValue = _value as IEnum;

                                    if (enumValue != null)
                                    {
                                        foreach (var entry in enumValue.Entries)
                                        {
                                            gridFeature2.EnumEntries.Add(entry.DisplayName);
                                        }
                                    }
                                }
                                gridFeature.ChildFeatures.Add(gridFeature2);
                            }
                            // The name is recorded only after its control was built, so a node
                            // that throws is left unrecorded and can still appear elsewhere.
                            // Unimplemented and already known nodes are skipped before this point,
                            // so they are never recorded here.
                            _knownNodeNames.Add(_value.Name);
                        }
                        catch
                        {
                        }
                    }

                    // The selector itself is recorded last, after its selected features.
                    // Visibility is not checked on this path, so selector features are added
                    // whatever _visibility is.
                    _knownNodeNames.Add(value.Name);
                    parentFeature.ChildFeatures.Add(gridFeature);
                }
            }
            catch (Exception ex)
            {
                log.Warn($"There was a problem creating selector feature \"{value.Name}\"", ex);
            }
        }

        /// <summary>
        /// Determines which control type to use for the given node.
        /// </summary>
        private ControlType DetermineControlType(INodeMap map, Mapper mapper, IValue value)
        {
            ControlType controlType = mapper.DetermineControlTypeFromNodeName(value.Name);
            return controlType;
        }

        /// <summary>
        /// Creates the feature holding the UI control for a node, reusing an existing control for selector models where possible.
        /// </summary>
        private PropertyGridFeature CreateControlForFeature(IValue value, INodeMap map, Mapper mapper, ControlType controlType, bool IsSelectorModel = false)
        {
            PropertyGridFeature feature = new PropertyGridFeature();
            ICameraControl control = null;
            bool reusedControl = false;

            // Look for a previously created control with the same id.
            if (_allCameraControlObjects != null && IsSelectorModel)
            {
                foreach (ICameraControl existing in _allCameraControlObjects)
                {
                    if (existing.GetControlID().ToLower() == value.Name.ToLower())
                    {
                        // A control that was already reused once is not handed out again in this
                        // model, so the loop stops and a new control is created for this node.
                        if (_matchedExistingControls != null && _matchedExistingControls.Contains(value.Name))
                        {
                            break;
                        }

                        // Only controls derived from BaseClass are reused; other matches leave the
                        // search running and may end with a new control.
                        if (existing is BaseClass)
                        {
                            reusedControl = true;
                            control = existing;
                            break;
                        }
                    }
                }
            }

            if (control == null)
            {
                switch (controlType)
                {
                    case ControlType.checkbox:
                        CheckboxControl checkbox = new CheckboxControl();
                        checkbox.SetControlID(value.Name);
                        checkbox.SetMapper(mapper);
                        checkbox.Connect(map, value.Name, "");
                        control = checkbox;
                        break;
                    case ControlType.combobox:
                        ComboBoxControl comboBox = new ComboBoxControl();
                        comboBox.SetControlID(value.Name);
                        comboBox.SetMapper(mapper);
                        comboBox.Connect(map, value.Name, "");
                        control = comboBox;
                        break;
                    case ControlType.editbox:
                        EditBoxControl editBox = new EditBoxControl();
                        editBox.SetControlID(value.Name);
                        editBox.SetMapper(mapper);
                        editBox.Connect(map, value.Name, "");
                        control = editBox;
                        break;
                    case ControlType.label:
                        LabelControl label = new LabelControl();
                        label.SetControlID(value.Name);
                        label.SetMapper(mapper);
                        label.Connect(map, value.Name, "");
                        control = label;
                        break;
                    case ControlType.slider:
                        SliderControl slider = new SliderControl();
                        slider.SetControlID(value.Name);
                        slider.SetMapper(mapper);
                        slider.Connect(map, value.Name, "");
                        // Hide the unit label when there is no unit.
                        if (slider.Unit == "")
                        {
                            slider.UnitLabelVisibility = System.Windows.Visibility.Collapsed;
                        }
                        control = slider;
                        break;
                    case ControlType.logslider:
                        LogarithmicSliderControl logSlider = new LogarithmicSliderControl();
                        logSlider.SetControlID(value.Name);
                        logSlider.SetMapper(mapper);
                        logSlider.Connect(map, value.Name, "");
                        if (logSlider.Unit == "")
                        {
                            logSlider.UnitLabelVisibility = System.Windows.Visibility.Collapsed;
                        }
                        control = logSlider;
                        break;
                    case ControlType.button:
                        ButtonControl button = new ButtonControl();
                        button.SetControlID(value.Name);
                        button.SetMapper(mapper);
                        button.Connect(map, value.Name, "");
                        control = button;
                        break;
                    case ControlType.radiobutton:
                        RadioButtonControl radioButton = new RadioButtonControl();
                        radioButton.SetControlID(value.Name);
                        radioButton.SetMapper(mapper);
                        radioButton.Connect(map, value.Name, "");
                        control = radioButton;
                        break;
                    default:
                        // Unknown types fall back to an edit box.
                        EditBoxControl fallback = new EditBoxControl();
                        fallback.SetControlID(value.Name);
                        fallback.SetMapper(mapper);
                        fallback.Connect(map, value.Name, "");
                        control = fallback;
                        break;
                }

                // Common styling for controls placed in the grid.
                control.SetNameLabelVisibility(System.Windows.Visibility.Collapsed);
                control.SetMargin(new Thickness(3, 0, 3, 0));
                ((UserControl)control).FontSize = 12;
                control.SetDecimalPlaces(_decimalPlaces);

                // SliderControl is tested before EditBoxControl, so if one derives from the other
                // the slider styling still wins.
                if (control is SliderControl)
                {
                    SliderControl sliderControl = (SliderControl)control;
                    sliderControl.EditBoxWidth = 65;
                    sliderControl.editbox.FontSize = 11;
                    sliderControl.SliderAppearRight();
                }
                else if (control is EditBoxControl)
                {
                    EditBoxControl editBoxControl = (EditBoxControl)control;
                    editBoxControl.editbox.FontSize = 11;
                    editBoxControl.editbox.MinWidth = 105;
                    editBoxControl.editbox.Margin = new Thickness(0);
                }
                else if (control is LogarithmicSliderControl)
                {
                    LogarithmicSliderControl logSliderControl = (LogarithmicSliderControl)control;
                    logSliderControl.EditBoxWidth = 65;
                    logSliderControl.editbox.FontSize = 11;
                    logSliderControl.SliderAppearRight();
                }
            }

            // A reused control keeps its earlier connection, mapper and styling; only the new
            // feature wrapper gets fresh display and feature names.
            feature.MELREMEXNodeControl = (UserControl)control;
            feature.FeatureDisplayName = value.DisplayName;
            feature.FeatureName = value.Name;

            // Both lists are created lazily here. The first CreateControlForFeature call in a
            // fresh model therefore skips the reuse search, because the list is still null at that
            // point.
            if (_allCameraControlObjects == null)
            {
                _allCameraControlObjects = new List<ICameraControl>();
            }

            if (_matchedExistingControls == null)
            {
                _matchedExistingControls = new List<string>();
            }

            // Record new controls, or note that an existing one has been reused.
            if (!reusedControl)
            {
                _allCameraControlObjects.Add(control);
            }
            else
            {
                _matchedExistingControls.Add(control.GetControlID());
            }

            return feature;
        }

        /// <summary>
        /// Gets the children of the given feature, or of the root when none is given.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            if (parent == null)
            {
                parent = _rootFeature;
            }
            return (parent as PropertyGridFeature).ChildFeatures;
        }

        /// <summary>
        /// Gets whether the given feature has any children.
        /// </summary>
        public bool HasChildren(object parent)
        {
            // A parent that is not a PropertyGridFeature makes the cast yield null and this
            // throws.
            return (parent as PropertyGridFeature).ChildFeatures.Count > 0;
        }

    }
}
