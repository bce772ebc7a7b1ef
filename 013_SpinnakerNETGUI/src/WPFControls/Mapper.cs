/*
 * Chooses which WPF control type to build for a GenICam node, and converts node values to and from
 * display strings, using rules read from an XML map section. The constructor fills two lookup
 * tables. RepresentationTypeMap rules tie a node name to a representation hint. ControlTypeMap
 * rules tie a node type and representation pair to a control type. Later lookups find the node in
 * the node map and check its runtime type, then consult those tables, falling back to the node's
 * own Representation and to per-type defaults. Disconnect drops the tables and the node map, so it
 * must be the last call made on an instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.Xml.XPath;
using System.ComponentModel;
using SpinnakerNET;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WPFControls
{
    //enum to constrain the possible control types that are creatable by the NodeMapTreeView
    enum ControlType { editbox, combobox, slider, checkbox, button, logslider, label, tab, table, stackpanel, lut, radiobutton, customimage, selector, rangeslider, console, fileaccess, undefined };

    /// <summary>
    /// Sealed implementation of IMapper; every lookup goes through the node map and the tables
    /// filled at construction.
    /// </summary>
    internal sealed class Mapper : IMapper
    {
        /// <summary>
        /// Element that holds the "Maps" child; both parse methods read from it, so it must be set
        /// before they run.
        /// </summary>
        XElement _xmlRoot = null;
        /// <summary>
        /// Node map that every node lookup by name in this class is resolved against.
        /// </summary>
        INodeMap _nodeMap = null;
        /// <summary>
        /// Node name lowercased, mapped to the Representation text exactly as written in the XML;
        /// the format methods compare that text case-sensitively against "IPV4Address",
        /// "MACAddress" and "Binary".
        /// </summary>
        Dictionary<string, string> _representationTypeTable = new Dictionary<string, string>();
        /// <summary>
        /// Filled nowhere in this class; Disconnect only nulls it.
        /// </summary>
        Dictionary<string, ControlType> _controlTypeNodeRuleTable = new Dictionary<string, ControlType>();
        /// <summary>
        /// Key is the lowercased (node type, representation) pair and the value is the control
        /// type; GetControlType looks it up with both parts lowercased as well.
        /// </summary>
        MultikeyDictionary<string, string, ControlType> _controlTypeManifestTable = new MultikeyDictionary<string, string, ControlType>();

        /// <summary>
        /// With a null section or map the constructor returns at once, leaving both references null
        /// and the tables empty.
        /// </summary>
        public Mapper(XElement mapSection, INodeMap map)
        {
            // Returning early skips parsing, so a later call that reaches _nodeMap or _xmlRoot
            // would find null.
            if (mapSection == null || map == null) { return; }
            _xmlRoot = mapSection;
            _nodeMap = map;
            // Representation rules are parsed before control rules; the two tables are
            // independent, so this order affects only which error surfaces first.
            ParseRepresentationTypeMap();
            ParseControlTypeMap();
        }

        /// <summary>
        /// Nulls every reference, so any later call that reaches a table or the node map throws
        /// NullReferenceException.
        /// </summary>
        public void Disconnect()
        {
            _xmlRoot = null;
            _nodeMap = null;
            _controlTypeNodeRuleTable = null;
            _representationTypeTable = null;
            _controlTypeManifestTable = null;
        }

        //the following part assumes that the map section is already parsed from the xml, and the node map has been successfully builty
        internal void ParseRepresentationTypeMap()
        {
            // Expects Maps/RepresentationTypeMap to exist; only a missing Rules element is treated
            // as "no rules".
            XElement maps = _xmlRoot.Element("Maps");
            XElement map = maps.Element("RepresentationTypeMap");
            XElement manifestTable = map.Element("Rules");
            // No Rules element means an empty table, not an error.
            if (manifestTable == null) { return; }
            var rules = manifestTable.Elements("Rule");

            // The count is taken once, and ElementAt walks the sequence again on every access, so
            // each rule is found by position.
            for (int x = rules.Count(), i = 0; i < x; i++)
            {
                //grab the rule
                string node = string.Empty;
                string representation = string.Empty;
                // A rule without NodeName or Representation fails the whole parse with
                // InvalidOperationException.
                try { node = rules.ElementAt(i).Attribute("NodeName").Value; }
                catch (Exception) { throw new InvalidOperationException("Problem parsing NodeName attribute within RepresentationTypeMap"); }
                try { representation = rules.ElementAt(i).Attribute("Representation").Value; }
                catch (Exception) { throw new InvalidOperationException("Problem parsing Representation attribute within RepresentationTypeMap"); }

                //validate and add the rule to the control manifest
                try { if (representation != string.Empty && node != string.Empty) { _representationTypeTable.Add(node.ToLower(), representation); } }
                catch (Exception ex) { throw new InvalidOperationException(string.Format("Problem parsing RepresentationTypeMap section. {0}", ex.Message)); }
            }
        }

        /// <summary>
        /// Reads Maps/ControlTypeMap rules; NodeType and Representation are each optional, but at
        /// least one of them must be given.
        /// </summary>
        internal void ParseControlTypeMap()
        {
            XElement maps = _xmlRoot.Element("Maps");
            XElement map = maps.Element("ControlTypeMap");
            XElement manifestTable = map.Element("Rules");
            if (manifestTable == null) { return; }
            var rules = manifestTable.Elements("Rule");

            for (int x = rules.Count(), i = 0; i < x; i++)
            {
                //grab the rule
                string node = string.Empty;
                string representation = string.Empty;
                string control = string.Empty;
                ControlType controlType = ControlType.undefined;
                // Missing NodeType or Representation attributes are swallowed here and leave an
                // empty string, which then becomes that half of the key.
                try { node = rules.ElementAt(i).Attribute("NodeType").Value; }
                catch (Exception) { }
                try { representation = rules.ElementAt(i).Attribute("Representation").Value; }
                catch (Exception) { }
                // A rule with neither attribute is rejected with ArgumentException; a rule with
                // only one gets an empty string for the other half of the key.
                if (node == string.Empty && representation == string.Empty)
                { throw new ArgumentException(string.Format("Missing ControlType and Representation at {0}", rules.ElementAt(i).ToString())); }
                try { control = rules.ElementAt(i).Attribute("ControlType").Value; }
                catch (Exception) { throw new ArgumentException(string.Format("Missing ControlType attribute in rule # {0}", i)); }
                // Parsing the lowercased text means "LogSlider" becomes logslider; text that is
                // not an enum name raises "Unknown control type".
                try { controlType = (ControlType)Enum.Parse(typeof(ControlType), control.ToLower()); }
                catch (Exception) { throw new ArgumentException(string.Format("Unknown control type in rule # {0}", i)); }
                
                //validate and add the rule to the control manifest
                try { if (_controlTypeManifestTable.ContainsKey(new KeyValuePair<string, string>(node.ToLower(), representation.ToLower())) == false) { _controlTypeManifestTable.Add(node.ToLower(), representation.ToLower(), controlType); } }
                catch (Exception ex) { throw new InvalidOperationException(string.Format("Problem parsing RepresentationRule section. {0}", ex.Message)); }
            }
        }

        /// <summary>
        /// Maps the node's exact runtime type to the type word used as the first half of a
        /// ControlTypeMap key. Because GetType() is compared exactly, FloatReg, IntReg and
        /// StringNode all yield null.
        /// </summary>
        internal string GetNodeTypeStringFromGenICamNode(IValue node)
        {
            // Rules must use these words ("Enum", "Bool" and so on) as NodeType; they are
            // lowercased before lookup.
            if (node.GetType() == typeof(StringReg)) { return "StringReg"; }
            else if (node.GetType() == typeof(Enumeration)) { return "Enum"; }
            else if (node.GetType() == typeof(Float)) { return "Float"; }
            else if (node.GetType() == typeof(Integer)) { return "Integer"; }
            else if (node.GetType() == typeof(BoolNode)) { return "Bool"; }
            else if (node.GetType() == typeof(Command)) { return "Command"; }
            else { return null; }
        }

        /// <summary>
        /// Reads the device-side Representation of Float and Integer nodes as lowercase text; any
        /// other node type, or a read failure, gives an empty string.
        /// </summary>
        internal string GetRepresentationStringFromNode(string nodename)
        {
            string representation = string.Empty;
            IValue node = _nodeMap.GetNode<IValue>(nodename);
            // The node is fetched again through its own NodeMap as IFloat or IInteger, because the
            // Representation property is not on IValue.
            if (node.GetType() == typeof(Float))
            {
                try
                {
                    IFloat n = node.NodeMap.GetNode<IFloat>(node.Name);
                    representation = n.Representation.ToString().ToLower();
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(Integer))
            {
                try
                {
                    IInteger n = node.NodeMap.GetNode<IInteger>(node.Name);
                    representation = n.Representation.ToString().ToLower();
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            return representation;
        }

        /// <summary>
        /// Returns the XML hint for a node name, matched without regard to case; when there is no
        /// rule, TryGetValue leaves representation null, not empty.
        /// </summary>
        internal string FindExplicitlyDefinedRepresentationByNodeName(string nodename)
        {
            string representation = string.Empty;
            _representationTypeTable.TryGetValue(nodename.ToLower(), out representation);
            return representation;
        }

        /// <summary>
        /// A null node type (one with no type word) yields undefined, and so does a missing pair;
        /// only an exact match of both lowercased parts returns a rule's control type.
        /// </summary>
        internal ControlType GetControlType(string nodeType, string representationType)
        {
            // Guards the ToLower call below; representationType is not checked, so callers pass an
            // empty string rather than null.
            if (nodeType == null) { return ControlType.undefined; }
            ControlType controlType = ControlType.undefined;

            //first try to find a specific match using the rule
            if (_controlTypeManifestTable.TryGetValue(new KeyValuePair<string, string>(nodeType.ToLower(), representationType.ToLower()), out controlType))
            { return controlType; }
            else
            {
                return ControlType.undefined;
            }
        }
        
        //method that scans the xml config document for special instructions or maps to create a particular control type given a value node
        //By default, the node type is used to create the editbox, combobox, slider, boolean, and command
        //further specialization can be done on particular node types using the xml mappings
        public ControlType DetermineControlTypeFromNodeName(string nodename)
        {
            // Resolution order: an XML name hint overrides the device Representation, then (type
            // word, representation) is looked up in the control rules, and otherwise a default is
            // chosen from the exact node type. For example, a Float node with no rules whose
            // representation contains "logarithmic" gets logslider; a FloatReg node has no type
            // word and no Float match, so it falls through to editbox.
            string representationType = string.Empty;
            string nodeStringType = string.Empty;
            ControlType controlType = ControlType.undefined;
            IValue node = null;

            try { node = _nodeMap.GetNode<IValue>(nodename); }
            catch (Exception) { return ControlType.undefined; }
            if (node == null) { return ControlType.undefined; }

            nodeStringType = GetNodeTypeStringFromGenICamNode(node);

            // An XML representation hint for this name wins; only when there is none is the node's
            // own Representation read.
            if (!_representationTypeTable.TryGetValue(nodename.ToLower(), out representationType))
            { representationType = GetRepresentationStringFromNode(nodename); }

            // For a node type outside the six known ones, nodeStringType is null and the result
            // here is undefined, so the defaults below decide.
            controlType = GetControlType(nodeStringType, representationType);
            // Defaults apply only when no XML rule matched; an explicit rule can give any control,
            // including one that disagrees with the node type.
            if (controlType == ControlType.undefined)
            {
                //default control type assignment based on node type
                if (node.GetType() == typeof(StringReg)) { controlType = ControlType.editbox; }
                else if (node.GetType() == typeof(Enumeration)) { controlType = ControlType.combobox; }
                else if (node.GetType() == typeof(Float))
                {
                    //if floating point node has logarithmic representation, bind it to the logarithmic slider
                    if (representationType.ToLower().Contains("logarithmic")) { controlType = ControlType.logslider; }
                    else { controlType = ControlType.slider; }
                }
                else if (node.GetType() == typeof(Integer))
                {
                    //if integer node has logarithmic representation, bind it to the logarithmic slider
                    if (representationType.ToLower().Contains("logarithmic")) { controlType = ControlType.logslider; }
                    else { controlType = ControlType.slider; }
                }
                else if (node.GetType() == typeof(BoolNode)) { controlType = ControlType.checkbox; }
                else if (node.GetType() == typeof(Command)) { controlType = ControlType.button; }
                else { controlType = ControlType.editbox; }
            }
            return controlType;
        }

        /// <summary>
        /// True exactly when the XML gives this node name a representation hint, and that is the
        /// case in which the format methods use the hint instead of the device Representation.
        /// </summary>
        public bool IsFormatConversionRequired(string nodeName)
        {
            string representation = string.Empty;
            return _representationTypeTable.TryGetValue(nodeName.ToLower(), out representation);
        }

        #region convert node value to string
        /// <summary>
        /// Formats the value of a node whose type the caller supplies, reading through the caller's
        /// node map rather than _nodeMap. For Enumeration it returns the symbolic at enumIndex
        /// instead of the current value, so a caller can format each entry of a list by index.
        /// </summary>
        public string FormatNodeValueToString(string nodeName, Type nodeType, INodeMap nodeMap, string representation = "", int enumIndex = 0, int decimalPlaces = 2)
        {
            bool useSpecificType = false;
            string type = string.Empty;
            string formatted = string.Empty;
            // The hint is looked up by lowercased name, and the value it returns keeps its XML
            // casing for the exact comparisons below.
            useSpecificType = _representationTypeTable.TryGetValue(nodeName.ToLower(), out type);
            
            // typeof(string) is accepted as a synonym for StringReg, so callers holding a .NET
            // type still reach the string branch.
            if (nodeType == typeof(StringReg) || nodeType == typeof(string))
            {
                try
                {
                    nodeType = typeof(StringReg);
                    IString casted = nodeMap.GetNode<IString>(nodeName);
                    formatted = casted.Value;
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", nodeName); }
            }
            else if (nodeType == typeof(Enumeration))
            {
                try
                {
                    nodeType = typeof(Enumeration);
                    IEnum casted = nodeMap.GetNode<IEnum>(nodeName);
                    // An index outside Symbolics throws, and the catch leaves formatted empty.
                    formatted = casted.Symbolics[enumIndex];  //select by index, as formatNodeValue passes a list of enums from the node and then select by index
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", nodeName); }
            }
            else if (nodeType == typeof(Float) || nodeType == typeof(FloatReg))
            {
                try
                {
                    IFloat casted = nodeMap.GetNode<IFloat>(nodeName);
                    // With a hint, the double is truncated to long before IP, MAC or binary
                    // formatting, so 3.9 is formatted as 3; a hint with any other text falls back
                    // to numeric formatting with decimalPlaces.
                    if (useSpecificType)
                    {
                        if (type == "IPV4Address") { formatted = UtilityClass.LongToIPV4String((long)casted.Value); }
                        else if (type == "MACAddress") { formatted = UtilityClass.LongToMacAddressString((long)casted.Value); }
                        else if (type == "Binary") { formatted = UtilityClass.IntegerToBinaryString((long)casted.Value); }
                        else { formatted = NumericFormatter.FormatNumericToString(casted.Value, decimalPlaces); }
                    }
                    else
                    {
                        // Without a hint, the device Representation decides between the hex form
                        // and the numeric form.
                        type = casted.Representation.ToString();

                        if (type.ToLower().Contains("hex"))
                        { formatted = "0x" + casted.Value.ToString("X"); }
                        else
                        { formatted = NumericFormatter.FormatNumericToString(casted.Value, decimalPlaces); }
                    }
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", nodeName); }
            }
            else if (nodeType == typeof(Integer) || nodeType == typeof(IntReg))
            {
                try
                {
                    IInteger casted = nodeMap.GetNode<IInteger>(nodeName);
                    // Integer values are passed to the IP, MAC and binary helpers unchanged; a
                    // hint with any other text gives the plain decimal ToString.
                    if (useSpecificType)
                    {
                        if (type == "IPV4Address") { formatted = UtilityClass.LongToIPV4String(casted.Value); }
                        else if (type == "MACAddress") { formatted = UtilityClass.LongToMacAddressString(casted.Value); }
                        else if (type == "Binary") { formatted = UtilityClass.IntegerToBinaryString(casted.Value); }
                        else { formatted = casted.Value.ToString(); }
                    }
                    else
                    {
                        // Without a hint, the device Representation picks the format: a name
                        // containing "hex" turns 255 into "0xFF", IP and MAC representations use
                        // the helpers, and anything else is decimal.
                        type = casted.Representation.ToString();

                        if (type.ToLower().Contains("hex"))
                        { formatted = "0x" + casted.Value.ToString("X"); }
                        else if (type.ToLower().Contains("ipv4address"))
                        { formatted = UtilityClass.LongToIPV4String(casted.Value); }
                        else if (type.ToLower().Contains("macaddress"))
                        { formatted = UtilityClass.LongToMacAddressString(casted.Value); }
                        else
                        { formatted = casted.Value.ToString(); }
                    }
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", nodeName); }
            }
            else if (nodeType == typeof(BoolNode))
            {
                try
                {
                    IBool casted = nodeMap.GetNode<IBool>(nodeName);
                    formatted = casted.Value.ToString();
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", nodeName); }
            }
            else if (nodeType == typeof(Command))
            {
                try
                {
                    ICommand casted = nodeMap.GetNode<ICommand>(nodeName);
                    // Commands carry no value, so their display name is shown instead; a failed
                    // read leaves an empty string and logs nothing.
                    formatted = casted.DisplayName;
                }
                catch (Exception) { }
            }
            else
            {
                throw new Exception("Unsupported node detected in FormatNodeValueToString()");
            }

            return formatted;
        }

        /// <summary>
        /// Formats the current value of the named node from _nodeMap, choosing the branch from the
        /// node's runtime type. A missing or unreadable node gives an empty string instead of an
        /// exception.
        /// </summary>
        public string FormatNodeValueToString(string nodeName, string representation = "", int decimalPlaces = 2)
        {
            bool useSpecificType = false;
            string specificTypeHint = string.Empty;
            string formatted = string.Empty;
            IValue node;

            // GetNode failures and a null result both mean "nothing to show", so the UI gets an
            // empty string.
            try
            { node = _nodeMap.GetNode<IValue>(nodeName); }
            catch (Exception) { return string.Empty; }//if a node does not exist, or is not implemented, return blank string for formatted
            if (node == null) { return string.Empty; }

            // Same hint lookup as the other overload: the name is lowercased and the hint text
            // keeps its XML casing.
            useSpecificType = _representationTypeTable.TryGetValue(nodeName.ToLower(), out specificTypeHint);

            // Unlike the other overload, StringNode is accepted as well as StringReg.
            if (node.GetType() == typeof(StringReg) || node.GetType() == typeof(StringNode))
            {
                try
                {
                    Type t = typeof(StringReg);
                    IString casted = node.NodeMap.GetNode<IString>(node.Name);
                    formatted = casted.Value;
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(Enumeration))
            {
                try
                {
                    Type t = typeof(Enumeration);
                    IEnum casted = node.NodeMap.GetNode<IEnum>(node.Name);
                    // Shows the current entry's symbolic name, not an entry chosen by index as in
                    // the typed overload.
                    formatted = casted.Value.String;
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(Float) || node.GetType() == typeof(FloatReg))
            {
                try
                {
                    IFloat casted = node.NodeMap.GetNode<IFloat>(node.Name);
                    // Same Float rules as the typed overload: a hint truncates the value to long
                    // for the IP, MAC and binary helpers, and otherwise the value is formatted
                    // numerically with decimalPlaces.
                    if (useSpecificType)
                    {
                        if (specificTypeHint == "IPV4Address") { formatted = UtilityClass.LongToIPV4String((long)casted.Value); }
                        else if (specificTypeHint == "MACAddress") { formatted = UtilityClass.LongToMacAddressString((long)casted.Value); }
                        else if (specificTypeHint == "Binary") { formatted = UtilityClass.IntegerToBinaryString((long)casted.Value); }
                        else { formatted = NumericFormatter.FormatNumericToString(casted.Value, decimalPlaces); }
                    }
                    else
                    {
                        specificTypeHint = casted.Representation.ToString();

                        if (specificTypeHint.ToLower().Contains("hex"))
                        { formatted = "0x" + casted.Value.ToString("X"); }
                        else
                        { formatted = NumericFormatter.FormatNumericToString(casted.Value, decimalPlaces); }
                    }
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(Integer) || node.GetType() == typeof(IntReg))
            {
                try
                {
                    IInteger casted = node.NodeMap.GetNode<IInteger>(node.Name);
                    if (useSpecificType)
                    {
                        if (specificTypeHint == "IPV4Address") { formatted = UtilityClass.LongToIPV4String(casted.Value); }
                        else if (specificTypeHint == "MACAddress") { formatted = UtilityClass.LongToMacAddressString(casted.Value); }
                        else if (specificTypeHint == "Binary") { formatted = UtilityClass.IntegerToBinaryString(casted.Value); }
                        else { formatted = casted.Value.ToString(); }
                    }
                    else
                    {
                        // Unlike the typed overload, an integer without a hint has only two cases:
                        // hex gets the "0x" prefix and everything else is decimal.
                        specificTypeHint = casted.Representation.ToString();

                        // For example, a value of 26 with a hex representation becomes "0x1A".
                        if (specificTypeHint.ToLower().Contains("hex"))
                        { formatted = "0x" + casted.Value.ToString("X"); }
                        else
                        { formatted = casted.Value.ToString(); }
                    }
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(BoolNode))
            {
                try
                {
                    IBool casted = node.NodeMap.GetNode<IBool>(node.Name);
                    formatted = casted.Value.ToString();
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(Command))
            {
                try
                {
                    ICommand casted = node.NodeMap.GetNode<ICommand>(node.Name);
                    formatted = casted.DisplayName;
                }
                catch (Exception) { }
            }
            else
            {
                throw new Exception("Unsupported node detected in FormatNodeValueToString()");
            }

            return formatted;
        }
        #endregion

        //method that formats the given string for setting to the node based on the xml file instructions
        public string ConvertStringToNodeFormat(string nodeName, string input)
        {
            bool useSpecificType = false;
            string specificTypeHint = string.Empty;
            string formatted = string.Empty;
            IValue node;

            // The hint is read before the node lookup, so a name that is not in the node map still
            // returns an empty string just below.
            useSpecificType = _representationTypeTable.TryGetValue(nodeName.ToLower(), out specificTypeHint);

            try
            { node = _nodeMap.GetNode<IValue>(nodeName); }
            catch (Exception) { return string.Empty; }//if a node does not exist, or is not implemented, return blank string for formatted
            if (node == null) { return string.Empty; }

            // Strings, enumerations, booleans and commands pass through unchanged; only Float and
            // Integer inputs are rewritten.
            if (node.GetType() == typeof(StringReg))
            {
                try
                {
                    formatted = input;
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(Enumeration))
            {
                try
                {
                    Type t = typeof(Enumeration);
                    formatted = input;
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(Float) || node.GetType() == typeof(FloatReg))
            {
                try
                {
                    IFloat casted = node.NodeMap.GetNode<IFloat>(node.Name);
                    if (useSpecificType)
                    {
                        // A text that does not parse as an address, or parses as a non-IPv4
                        // address, yields the node's current value, so writing the result leaves
                        // the node as it was.
                        if (specificTypeHint == "IPV4Address")
                        {
                            IPAddress address;
                            if (IPAddress.TryParse(input, out address))
                            {
                                if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                    formatted = UtilityClass.IPV4ToLongString(input).ToString();
                                else
                                    formatted = casted.Value.ToString();
                            }
                            else
                                formatted = casted.Value.ToString();
                        }
                        else if (specificTypeHint == "MACAddress") { formatted = UtilityClass.MacAddressToLongString(input); }
                        else if (specificTypeHint == "Binary") { formatted = UtilityClass.BinaryToIntegerString(input); }
                        else if (specificTypeHint == "Linear" || specificTypeHint == "PureNumber") { formatted = input; }
                        else { formatted = input; }
                    }
                    else
                    {
                        specificTypeHint = casted.Representation.ToString();

                        // Contains("0x") matches anywhere in the text, not only at the start.
                        if (specificTypeHint.ToLower().Contains("hex"))
                        {
                            // Input without the 0x prefix is parsed as hex and returned as decimal.
                            // For example, "1F" becomes "31". Input with the prefix passes through
                            // unchanged.
                            if (!input.ToLower().Contains("0x"))
                            {
                                // Non-hex text such as "G1" makes Convert.ToInt64 throw; the catch
                                // below leaves formatted empty, so an empty string is returned.
                                formatted = Convert.ToInt64(input, 16).ToString();
                            }
                            else
                            { formatted = input; }
                        }
                        else
                            formatted = input;
                    }
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(Integer) || node.GetType() == typeof(IntReg))
            {
                try
                {
                    IInteger casted = node.NodeMap.GetNode<IInteger>(node.Name);
                    if (useSpecificType)
                    {
                        // Integer nodes follow the same IPv4 rule as Float nodes: valid IPv4 text
                        // goes through IPV4ToLongString, and anything else yields the current
                        // value as a string.
                        if (specificTypeHint == "IPV4Address")
                        {
                            IPAddress address;
                            if (IPAddress.TryParse(input, out address))
                            {
                                if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                    formatted = UtilityClass.IPV4ToLongString(input);
                                else
                                    formatted = casted.Value.ToString();
                            }
                            else
                                formatted = casted.Value.ToString();
                        }
                        else if (specificTypeHint == "MACAddress") { formatted = UtilityClass.MacAddressToLongString(input); }
                        else if (specificTypeHint == "Binary") { formatted = UtilityClass.BinaryToIntegerString(input); }
                        else if (specificTypeHint == "Linear" || specificTypeHint == "PureNumber") { formatted = input; }
                        else { formatted = input; }
                    }
                    else
                    {
                        specificTypeHint = casted.Representation.ToString();

                        if (specificTypeHint.ToLower().Contains("hex"))
                        {
                            // Same prefix test as the Float branch: "FF" becomes "255" and "0xFF"
                            // passes through unchanged.
                            if (!input.ToLower().Contains("0x"))
                            {
                                formatted = Convert.ToInt64(input, 16).ToString();
                            }
                            else
                            { formatted = input; }
                        }
                        else
                            formatted = input;
                    }
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(BoolNode))
            {
                try
                {
                    IBool casted = node.NodeMap.GetNode<IBool>(node.Name);
                    formatted = input;
                }
                catch (Exception) { Debug.WriteLine("<Error Reading {0}>!", node.Name); }
            }
            else if (node.GetType() == typeof(Command))
            {
                try
                {
                    ICommand casted = node.NodeMap.GetNode<ICommand>(node.Name);
                    formatted = input;
                }
                catch (Exception) { }
            }
            else
            {
                throw new Exception("Unsupported node detected in FormatNodeValueToString()");
            }

            return formatted;
        }
    }

    /// <summary>
    /// Dictionary keyed by a (K1, K2) pair; the pair struct compares both parts, so ("float",
    /// "linear") and ("float", "") are separate keys.
    /// </summary>
    class MultikeyDictionary<K1, K2, V> : Dictionary<KeyValuePair<K1, K2>, V>
    {
        /// <summary>
        /// Indexer that wraps the two keys into one pair; get throws KeyNotFoundException for a
        /// missing pair, as the base indexer does.
        /// </summary>
        public V this[K1 index1, K2 index2]
        {
            get
            {
                return base[new KeyValuePair<K1, K2>(index1, index2)];
            }
            set
            {
                base[new KeyValuePair<K1, K2>(index1, index2)] = value;
            }
        }
        public bool Remove(K1 index1, K2 index2)
        {
            return base.Remove(new KeyValuePair<K1, K2>(index1, index2));
        }

        /// <summary>
        /// Throws ArgumentException for a pair already present; ParseControlTypeMap checks
        /// ContainsKey first, so for a repeated pair the first rule is kept.
        /// </summary>
        public void Add(K1 index1, K2 index2, V value)
        {
            base.Add(new KeyValuePair<K1, K2>(index1, index2), value);
        }
    }
}
