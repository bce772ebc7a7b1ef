/*
 * Serves as the view model for one row of a tree-shaped property grid. Each row holds a node's
 * names, tooltip, enumeration entries and node type, its child rows and the editor control for the
 * row, and raises PropertyChanged so WPF bindings refresh. IsVisible combines a text search,
 * driven by the keywords and options on the shared FeatureModel, with a filter by visibility
 * level, and it recurses into child rows so a parent stays shown when any descendant matches.
 * Setting KeyWord, IsVisible or CurrentGridVisibility only raises notifications, which makes
 * bindings re-read the computed getters. Model must be set before KeyWord, FullKeyWords, IsVisible
 * or the search keyword properties are read, because they all read through it.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using SpinnakerNET.GenApi;
using Visibility = SpinnakerNET.GenApi.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// The data / MVVM model for an entry in the PropertyGridView
    /// </summary>
    class PropertyGridFeature : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property and does nothing when no one has
        /// subscribed. The name must match the bound property's name exactly, such as "IsVisible",
        /// or the view will not re-read that property.
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Data fields
        /// </summary>
        #region variables
        private FeatureModel _model;

        private bool _isSelectorNode = false; // used for displaying IsSelector tags
        /// <summary>
        /// Stored and exposed by CurrentGridVisibility, whose setter raises the IsVisible
        /// notification. The level check inside IsVisible reads the model's CurrentGridVisibility,
        /// not this field.
        /// </summary>
        private SpinnakerNET.GenApi.Visibility _currentGridVisibility = SpinnakerNET.GenApi.Visibility.Guru;

        private IValue _node;
        private string _featureDisplayName = String.Empty;
        private string _featureName = String.Empty;
        /// <summary>
        /// The node's own visibility level, compared with the grid level in IsVisible. It defaults
        /// to Guru, so a row never given a level appears only when the grid is at Guru or
        /// Invisible.
        /// </summary>
        private SpinnakerNET.GenApi.Visibility _visibility = SpinnakerNET.GenApi.Visibility.Guru;
        private UserControl _control;
        private bool _isExpanded = false;
        private ObservableCollection<PropertyGridFeature> _childFeatures;
        private string _tooltip;
        /// <summary>
        /// Created lazily by the EnumEntries getter. SearchEnumerationEntries reads this field
        /// directly, so a null here simply means no entries are searched.
        /// </summary>
        private List<string> _entries;

        /// <summary>
        /// device-level type of the corresponding node in INodeMap
        /// </summary>
        private Type _nodeType;
        #endregion

        /// <summary>
        /// Falls back to the tooltip when no node is attached, so a description search still has
        /// text to test for such rows.
        /// </summary>
        public string NodeDescriptionString
        {
            get
            {
                if (_node != null)
                {
                    return _node.Description;
                }
                else return this.ToolTipString;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public PropertyGridFeature()
        {
            _featureDisplayName = "";
            _tooltip = "";
            _control = null;
            // Created here so NameFontWeight, IsVisible and GetAllChildren can iterate without a
            // null check, unless a caller later assigns null through ChildFeatures.
            _childFeatures = new ObservableCollection<PropertyGridFeature>();
        }

        public Type NodeType { get => _nodeType; set => this._nodeType = value; }
        public List<string> EnumEntries
        {
            get
            {
                // Reading EnumEntries never returns null, so callers can Add to it directly. The
                // list is allocated on first read.
                if (_entries == null)
                {
                    _entries = new List<string>();
                }
                return _entries;
            }
            set => _entries = value;
        }
        /// <summary>
        /// Whether to add special display tag to this node
        /// </summary>
        public bool IsSelectorNode
        {
            get => _isSelectorNode; set
            {
                _isSelectorNode = value;
                NotifyPropertyChanged("IsSelectorNode");
            }
        }

        public FontWeight NameFontWeight
        {
            get
            {
                // Rows that have children are shown in bold, which sets group headers apart from
                // leaf features.
                if (ChildFeatures != null && ChildFeatures.Count > 0)
                {
                    return FontWeights.Bold;
                }
                else
                {
                    return FontWeights.Normal;
                }
            }
        }
        public bool IsExpanded
        {
            get => _isExpanded; set
            {
                _isExpanded = value;
                NotifyPropertyChanged("IsExpanded");
            }
        }


        public String FullKeyWords
        {
            get
            {
                // Joins the main and alternative terms with one space. For example, keywords "pf"
                // and alternative "PixelFormat" give "pf PixelFormat".
                if (String.IsNullOrEmpty(AlternativeSearchKeyWords))
                {
                    return KeyWord;
                }
                else
                {
                    return KeyWord + " " + AlternativeSearchKeyWords;
                }
            }
        }

        public String KeyWord
        {
            get => SearchKeyWords;
            // The assigned value is discarded, and the getter always returns the model's search
            // text. Assigning anything only tells bindings to re-read that text.
            set
            {
                NotifyPropertyChanged("KeyWord");
            }
        }
        /// <summary>
        /// Both properties read through _model, so reading them before Model is set throws a
        /// NullReferenceException.
        /// </summary>
        internal String AlternativeSearchKeyWords { get => _model.AlternativeKeywords; }
        internal String SearchKeyWords { get => _model.KeyWords; }

        public FeatureModel Model { get => _model; set => _model = value; }

        public SpinnakerNET.GenApi.Visibility CurrentGridVisibility
        {
            get => _currentGridVisibility; set
            {
                _currentGridVisibility = value;
                // Raises the notification for "IsVisible" rather than for this property, so bound
                // rows re-run their filter when the level changes.
                NotifyPropertyChanged("IsVisible");
            }
        }
        /// <summary>
        /// Checks the user-entered search terms and whether this feature matches that term.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // Records whether any search test passed. The level switch below decides whether
                // this result is returned or the row is hidden.
                bool _keyMatch = false;

                // Is a search term to check against, check it.
                if (SearchKeyWords != null && SearchKeyWords.Length > 0)
                {
                    // check against display name and name
                    if (!Model.SearchWholeWords)
                    {
                        // Split search items seperated by space in a node.
                        string[] _searchKeys = SearchKeyWords.Trim().Split(' ');
                        // In split-word mode the words are ORed, so one matching word is enough.
                        // For example, "gain auto" matches "ExposureAuto" through "auto". Two
                        // spaces in a row produce an empty word, and every string contains the
                        // empty string, so such input matches every row.
                        foreach (string keyWord in _searchKeys)
                        {
                            if (Model.MatchCase)
                            {
                                // Tests run in a fixed order: display name or feature name, then
                                // enumeration entries, then the description, which is searched
                                // only when Model.SearchDescriptionArea is set.
                                if (this.FeatureDisplayName.Contains(keyWord) ||
                                    this.FeatureName.Contains(keyWord))
                                {
                                    _keyMatch = true;
                                    break;
                                }
                                // Convert all nodes to string with type Enumeration
                                else if (this.SearchEnumerationEntries(keyWord, true))
                                {
                                    _keyMatch = true;
                                    break;
                                }
                                else if (Model.SearchDescriptionArea)
                                {
                                    if (
                                        NodeDescriptionString != null &&
                                        NodeDescriptionString.Length > 0 &&
                                        NodeDescriptionString.Contains(keyWord))
                                    {
                                        _keyMatch = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Case is ignored by lowering both sides before the substring
                                // test.
                                if (this.FeatureDisplayName.ToLower().Contains(keyWord.ToLower()) ||
                                     this.FeatureName.ToLower().Contains(keyWord.ToLower()))
                                {
                                    _keyMatch = true;
                                    break;
                                }
                                // Convert all nodes to string with type Enumeration
                                else if (this.SearchEnumerationEntries(keyWord))
                                {
                                    _keyMatch = true;
                                    break;
                                }
                                else if (Model.SearchDescriptionArea)
                                {
                                    if (
                                        NodeDescriptionString != null &&
                                        NodeDescriptionString.Length > 0 &&
                                        NodeDescriptionString.ToLower().Contains(keyWord.ToLower()))
                                    {
                                        _keyMatch = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else // search whole words, not the separate words, only for exact term matching
                    {
                        // In whole-phrase mode the untrimmed search text, spaces included, must
                        // appear as one substring. For example, "Pixel Format" matches the display
                        // name "Pixel Format" but not the name "PixelFormat".
                        if (Model.MatchCase)
                        {
                            if (this.FeatureDisplayName.Contains(SearchKeyWords) ||
                                this.FeatureName.Contains(SearchKeyWords))
                            {
                                _keyMatch = true;
                            }
                            // Convert all nodes to string with type Enumneration
                            else if (this.SearchEnumerationEntries(SearchKeyWords, matchCase: true))
                            {
                                _keyMatch = true;
                            }
                            else if (Model.SearchDescriptionArea)
                            {
                                if (
                                    NodeDescriptionString != null &&
                                    NodeDescriptionString.Length > 0 &&
                                    NodeDescriptionString.Contains(SearchKeyWords))
                                {
                                    _keyMatch = true;
                                }
                            }
                        }
                        else
                        {
                            if (this.FeatureDisplayName.ToLower().Contains(SearchKeyWords.ToLower()) ||
                                this.FeatureName.ToLower().Contains(SearchKeyWords.ToLower()))
                            {
                                _keyMatch = true;
                            }
                            // Convert all nodes to string with type Enumneration
                            else if (this.SearchEnumerationEntries(SearchKeyWords))
                            {
                                _keyMatch = true;
                            }
                            else if (Model.SearchDescriptionArea)
                            {
                                if (
                                    NodeDescriptionString != null &&
                                    NodeDescriptionString.Length > 0 &&
                                    NodeDescriptionString.ToLower().Contains(SearchKeyWords.ToLower()))
                                {
                                    _keyMatch = true;
                                }
                            }
                        }
                    }

                    // Check with the other search string, which is a synonym of the main search string
                    if (!string.IsNullOrEmpty(AlternativeSearchKeyWords))
                    {
                        // The alternative term is always tested case-insensitively as one phrase,
                        // whatever MatchCase and SearchWholeWords say. It can only turn _keyMatch
                        // on, never off.
                        if (this.FeatureDisplayName.ToLower().Contains(AlternativeSearchKeyWords.ToLower()) ||
                            this.FeatureName.ToLower().Contains(AlternativeSearchKeyWords.ToLower()))
                        {
                            _keyMatch = true;
                        }
                        // Convert all nodes to string with type Enumneration
                        else if (this.SearchEnumerationEntries(AlternativeSearchKeyWords))
                        {
                            _keyMatch = true;
                        }
                        else if (Model.SearchDescriptionArea)
                        {
                            if (
                                NodeDescriptionString != null &&
                                NodeDescriptionString.Length > 0 &&
                                NodeDescriptionString.ToLower().Contains(AlternativeSearchKeyWords.ToLower()))
                            {
                                _keyMatch = true;
                            }
                        }
                    }

                    // A parent counts as matching when any child is visible. Each child applies
                    // its own search and level check recursively, which keeps the path to a
                    // matching descendant shown. This check runs only when there is search text.
                    if (ChildFeatures != null && ChildFeatures.Count > 0)
                    {
                        foreach (var item in ChildFeatures)
                        {
                            if (item.IsVisible == true)
                            {
                                _keyMatch = true;
                                break;
                            }
                        }
                    }
                }
                else // no keywords entered into search field, show all entres
                {
                    // With an empty search, every row passes the text test and only the level
                    // filter below can hide it.
                    _keyMatch = true;
                }

                // check against current visibility
                switch (_model.CurrentGridVisibility)
                {
                    // The grid levels nest: Beginner shows only Beginner rows, Expert adds Expert
                    // rows, Guru adds Guru rows, and Invisible shows everything. For example, an
                    // Expert row with a Beginner grid breaks out of the switch and ends at return
                    // false.
                    case Visibility.Beginner:
                        // only show beginner features if grid view is beginner
                        if (_visibility == Visibility.Beginner)
                        {
                            return _keyMatch;
                        }
                        break;
                    case Visibility.Expert:
                        // only show beginner and expert features if user is expert
                        if (_visibility == Visibility.Expert || _visibility == Visibility.Beginner)
                        {
                            return _keyMatch;
                        }
                        break;
                    case Visibility.Guru:
                        // show everything but invisible features if user is guru
                        if (_visibility == Visibility.Guru || _visibility == Visibility.Expert || _visibility == Visibility.Beginner)
                        {
                            return _keyMatch;
                        }
                        break;
                    case Visibility.Invisible:
                        // show all features if user is god mode
                        return _keyMatch;
                    // A level value outside the four known ones hides the row.
                    default:
                        // default case should never happen, but just in case show nothing.
                        return false;
                }

                // Reached when a case breaks because the node's level is above the grid level, so
                // the row is hidden whatever the search result.
                return false;
            }
            set
            {
                // The assigned value is ignored. Setting it only tells bindings to re-evaluate the
                // getter.
                NotifyPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Only "Node" is raised here. Bindings to NodeDescriptionString, which depends on the
        /// node, are not notified.
        /// </summary>
        public IValue Node { get => _node; set { _node = value; NotifyPropertyChanged("Node"); } }

        /// <summary>
        /// This setter raises no notification, so a changed level shows in bound views only after
        /// something else raises IsVisible.
        /// </summary>
        public SpinnakerNET.GenApi.Visibility NodeVisibility { get => _visibility; set => _visibility = value; }
        /// <summary>
        /// Node name
        /// </summary>
        public String FeatureName
        {
            get => this._featureName;
            set
            {
                this._featureName = value;
                NotifyPropertyChanged("FeatureName");
            }
        }
        /// <summary>
        /// Node displayed name
        /// </summary>
        public String FeatureDisplayName { get => this._featureDisplayName; set { this._featureDisplayName = value; NotifyPropertyChanged("FeatureDisplayName"); } }
        /// <summary>
        /// Tooltip string
        /// </summary>
        public String ToolTipString { get => this._tooltip; set { this._tooltip = value; NotifyPropertyChanged("ToolTipString"); } }
        /// <summary>
        /// List of child nodes
        /// </summary>
        public ObservableCollection<PropertyGridFeature> ChildFeatures
        {
            get { return _childFeatures; }
            set
            {
                _childFeatures = value;
                NotifyPropertyChanged("ChildFeatures");
            }
        }

        public UserControl MELREMEXNodeControl { get { return _control; } set { _control = value; NotifyPropertyChanged("MELREMEXNodeControl"); } }
        /// <summary>
        /// Recursively get all children
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PropertyGridFeature> GetAllChildren()
        {
            // Builds a fresh depth-first, pre-order list on each call, with each child followed by
            // its descendants. For example, A with children B (which has child C) and D yields B,
            // C, D. OfType skips null entries in the collection.
            List<PropertyGridFeature> children = new List<PropertyGridFeature>();
            foreach (var item in this.ChildFeatures.OfType<PropertyGridFeature>())
            {
                children.Add(item);
                children.AddRange(item.GetAllChildren());
            }
            return children;
        }

        /// <summary>
        /// Default matching ignores case; pass matchCase true for exact-case substring tests.
        /// Returns true as soon as any entry contains the keyword.
        /// </summary>
        private bool SearchEnumerationEntries(string keyword, bool matchCase = false)
        {
            bool _result = true; // set to true by default
            // Applies only when the node type equals Enumeration exactly and at least one entry
            // exists. The field is read directly, so no list is allocated.
            if (_nodeType == typeof(SpinnakerNET.GenApi.Enumeration) && _entries != null && _entries.Count > 0)
            {
                foreach (var entry in _entries)
                {
                    if (!matchCase)
                    {
                        if (entry.ToLower().Contains(keyword.ToLower()))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (_result == true)
                        {
                            if (entry.Contains(keyword))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // Reached for other node types, for missing or empty entries, or when no entry
            // contains the keyword.
            return false;
        }
    }
}
