/*
 * Models the installer's feature-selection tree as nested nodes with tri-state check boxes and
 * expansion flags. InitTree builds the fixed tree, always with a Visual Studio 2015 branch and, in
 * legacy mode, 2010 and 2013 branches too, then links each child to its parent. Checking a node
 * pushes the value down to every descendant and asks its parent to recompute, so a parent reads
 * true, false or null (mixed) from its children. Static helpers walk the tree depth-first to list
 * checked feature names, restore checks from a name list, clear everything or apply a default
 * profile. SetTree relies on the ignore list InitTree fills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SpinnakerInstaller.Model
{
    public class FeatureTreeModel : INotifyPropertyChanged
    {
        /// <summary>
        /// These are FeatureName values, which GetTree emits and SetTree and SetTreeItem match by
        /// ordinal, case-sensitive comparison; Name is the display text, which for the headings and
        /// Visual Studio version nodes is the same string.
        /// </summary>
        public const string Feature_TopLevel_Name = "Spinnaker SDK Feature List";

        public const string Feature_Documentation = "Documentation";

        public const string Feature_APIDocs = "APIDocs";

        public const string Feature_DriversHeading = "DriversHeading";

        public const string Feature_USBDrivers = "USBDrivers";

        public const string Feature_USBDriversLegacy = "USBDriversLegacy";

        public const string Feature_PGRLWFDrivers = "PGRLWFDrivers";

        public const string Feature_VisualStudioHeading = "VisualStudioHeading";

        public const string Feature_VisualStudio2010 = "Visual Studio 2010";

        public const string Feature_Runtimes2010 = "Runtimes_v100";

        public const string Feature_VCRedist2010 = "VCRedist_v100";

        public const string Feature_GenTL2010 = "GenTL_v100";

        public const string Feature_SpinView2010 = "SpinView_v100";

        public const string Feature_Utilities2010 = "Utilities_v100";

        public const string Feature_DevelopmentFiles2010 = "SourceCode_v100";

        public const string Feature_CSharpSrc2010 = "CSharpSrc_v100";

        public const string Feature_CPPSrc2010 = "CPPSrc_v100";

        public const string Feature_CSrc2010 = "CSrc_v100";

        public const string Feature_VBSrc2010 = "VBSrc_v100";

        public const string Feature_SpinVideo2010 = "SpinVideo_v100";

        public const string Feature_VisualStudio2013 = "Visual Studio 2013";

        public const string Feature_Runtimes2013 = "Runtimes_v120";

        public const string Feature_VCRedist2013 = "VCRedist_v120";

        public const string Feature_GenTL2013 = "GenTL_v120";

        public const string Feature_SpinView2013 = "SpinView_v120";

        public const string Feature_Utilities2013 = "Utilities_v120";

        public const string Feature_DevelopmentFiles2013 = "SourceCode_v120";

        public const string Feature_CSharpSrc2013 = "CSharpSrc_v120";

        public const string Feature_CPPSrc2013 = "CPPSrc_v120";

        public const string Feature_CSrc2013 = "CSrc_v120";

        public const string Feature_VBSrc2013 = "VBSrc_v120";

        public const string Feature_SpinVideo2013 = "SpinVideo_v120";

        public const string Feature_VisualStudio2015 = "Visual Studio 2015";

        public const string Feature_Runtimes2015 = "Runtimes_v140";

        public const string Feature_VCRedist2015 = "VCRedist_v140";

        public const string Feature_GenTL2015 = "GenTL_v140";

        public const string Feature_SpinView2015 = "SpinView_v140";

        public const string Feature_Utilities2015 = "Utilities_v140";

        public const string Feature_DevelopmentFiles2015 = "SourceCode_v140";

        public const string Feature_CSharpSrc2015 = "CSharpSrc_v140";

        public const string Feature_CPPSrc2015 = "CPPSrc_v140";

        public const string Feature_CSrc2015 = "CSrc_v140";

        public const string Feature_VBSrc2015 = "VBSrc_v140";

        public const string Feature_SpinVideo2015 = "SpinVideo_v140";

        public const string Feature_ThirdPartyHeading2010 = "ThirdParty_2010";

        public const string Feature_ThirdPartyHeading2013 = "ThirdParty_2013";

        public const string Feature_ThirdPartyHeading2015 = "ThirdParty_2015";

        public const string Feature_AIK2015 = "SpinnakerAIK_v140";

        public const string Feature_AIK2013 = "SpinnakerAIK_v120";

        public const string Feature_AIK2010 = "SpinnakerAIK_v100";

        public const string Feature_DirectShow2015 = "SpinDirectShow_v140";

        public const string Feature_DirectShow2013 = "SpinDirectShow_v120";

        public const string Feature_DirectShow2010 = "SpinDirectShow_v100";

        /// <summary>
        /// Null for the root; only Initialize sets it, so until Initialize runs no check change
        /// reaches a parent.
        /// </summary>
        private FeatureTreeModel _parent;

        /// <summary>
        /// Null means the children disagree, shown as a mixed check box.
        /// </summary>
        private bool? _isChecked = false;

        private bool? _isExpanded = false;

        /// <summary>
        /// Static, so shared across trees: the names of grouping headings that SetTree never
        /// assigns directly. InitTree replaces it on each call, and SetTree needs it filled first
        /// because it calls Contains on it.
        /// </summary>
        private static List<string> featureIgnoreList;

        /// <summary>
        /// Initial states go straight into the fields, so no cascade, parent recomputation or
        /// notification happens; a heading can therefore start checked while a child starts
        /// unchecked, as Drivers does with the GigE driver.
        /// </summary>
        private FeatureTreeModel(string name, string featureName, bool isChecked, bool isExpanded)
        {
            this.Name = name;
            this.FeatureName = featureName;
            this.Children = new List<FeatureTreeModel>();
            this._isChecked = isChecked;
            this._isExpanded = isExpanded;
        }

        public string Name { get; private set; }

        public string FeatureName { get; private set; }

        public List<FeatureTreeModel> Children { get; private set; }

        public bool IsInitiallySelected { get; private set; }

        public bool? IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // Assignment cascades to descendants and recomputes ancestors through
                // SetIsChecked.
                SetIsChecked(value, true, true);
            }
        }

        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            // Besides stopping the recursion between a node and its parent, this means assigning
            // the value a node already holds does nothing, not even to children whose state
            // differs from it.
            if (value == _isChecked)
            {
                return;
            }

            _isChecked = value;

            // A null value is never pushed down, because mixed describes the children rather than
            // a setting to give them.
            if (updateChildren && _isChecked.HasValue)
            {
                // Children get updateParent false so none of them makes this node re-verify in the
                // middle of its own cascade.
                Children.ForEach((c) => c.SetIsChecked(_isChecked, true, false));
            }

            // The parent is recomputed only after the whole branch has changed, so it sees the
            // final child states.
            if (updateParent && _parent != null)
            {
                _parent.VerifyCheckedState();
            }

            NotifyPropertyChanged("IsChecked");
        }

        /// <summary>
        /// Derives this node's state from its children: the first child's value if all agree,
        /// otherwise null. For example, children true, true give true, and true, false give null.
        /// Only nodes with children become parents, so the loop always has input. The result is set
        /// without cascading down, which would overwrite the states it came from, but with
        /// updateParent true so the change climbs to the root.
        /// </summary>
        private void VerifyCheckedState()
        {
            bool? state = null;
            for (int index = 0; index < Children.Count; ++index)
            {
                var current = Children[index].IsChecked;
                if (index == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }
            SetIsChecked(state, false, true);
        }

        public bool? IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                // Expansion cascades down to every descendant; ancestors are never touched.
                SetIsExpanded(value, true, true);
            }
        }

        private void SetIsExpanded(bool? value, bool updateChildren, bool updateParent)
        {
            // Same early return as SetIsChecked: re-assigning the current value does not expand or
            // collapse any descendant.
            if (value == _isExpanded)
            {
                return;
            }

            _isExpanded = value;

            if (updateChildren && _isExpanded.HasValue)
            {
                Children.ForEach((c) => c.SetIsExpanded(_isExpanded, true, false));
            }

            NotifyPropertyChanged("IsExpanded");
        }

        /// <summary>
        /// Links every descendant to its parent recursively; it has to run after the whole tree is
        /// built, since a child added later has no parent to recompute.
        /// </summary>
        private void Initialize()
        {
            foreach (FeatureTreeModel subFeature in Children)
            {
                subFeature._parent = this;
                subFeature.Initialize();
            }
        }

        /// <summary>
        /// Returns a one-element list holding the root. The ignore list gets the root,
        /// Documentation, Drivers and the Visual Studio heading; the version nodes and their Third
        /// Party nodes stay out of it, so SetTree treats those as features.
        /// </summary>
        public static List<FeatureTreeModel> InitTree(bool usingLegacyVs)
        {
            //Create list of all of the subfeatures types, creates a filter used in the SetTree method
            List<FeatureTreeModel> featureTree = new List<FeatureTreeModel>();
            
            FeatureTreeModel parent = new FeatureTreeModel(Feature_TopLevel_Name, Feature_TopLevel_Name, true, true);
            featureIgnoreList = new List<string>();
            featureIgnoreList.Add(Feature_TopLevel_Name);
            featureTree.Add(parent);

            FeatureTreeModel documentation = new FeatureTreeModel(Feature_Documentation, Feature_Documentation, true, false);
            featureIgnoreList.Add(Feature_Documentation);
            parent.Children.Add(documentation);
            documentation.Children.Add(new FeatureTreeModel("API Documentation", Feature_APIDocs, true, false));

            FeatureTreeModel drivers = new FeatureTreeModel("Drivers", Feature_DriversHeading, true, false);
            featureIgnoreList.Add(Feature_DriversHeading);
            parent.Children.Add(drivers);
            drivers.Children.Add(new FeatureTreeModel("GigE Driver", Feature_PGRLWFDrivers, false, false));
            drivers.Children.Add(new FeatureTreeModel("USB Driver", Feature_USBDrivers, true, false));
            drivers.Children.Add(new FeatureTreeModel("USB Driver Legacy", Feature_USBDriversLegacy, true, false));

            FeatureTreeModel vsInstances = new FeatureTreeModel("Visual Studio Version", Feature_VisualStudioHeading, false, false);
            featureIgnoreList.Add(Feature_VisualStudioHeading);

            // Legacy mode adds the 2010 and 2013 branches ahead of 2015, giving the Visual Studio
            // heading three children instead of one.
            if(usingLegacyVs)
            {
                FeatureTreeModel vs2010Instance = new FeatureTreeModel(Feature_VisualStudio2010, Feature_VisualStudio2010, false, false);
                FeatureTreeModel vs2013Instance = new FeatureTreeModel(Feature_VisualStudio2013, Feature_VisualStudio2013, false, false);

                FeatureTreeModel vs3rdParty2010 = new FeatureTreeModel("Third Party", Feature_ThirdPartyHeading2010, false, false);
                FeatureTreeModel vs3rdParty2013 = new FeatureTreeModel("Third Party", Feature_ThirdPartyHeading2013, false, false);

                vs2010Instance.Children.Add(new FeatureTreeModel("Runtime Files", Feature_Runtimes2010, false, false));
                vs2010Instance.Children.Add(new FeatureTreeModel("Utilities", Feature_Utilities2010, false, false));
                vs2010Instance.Children.Add(new FeatureTreeModel("SpinView", Feature_SpinView2010, false, false));
                vs2010Instance.Children.Add(new FeatureTreeModel("SpinVideo", Feature_SpinVideo2010, false, false));
                vs2010Instance.Children.Add(new FeatureTreeModel("C# Source", Feature_CSharpSrc2010, false, false));
                vs2010Instance.Children.Add(new FeatureTreeModel("C++ Source", Feature_CPPSrc2010, false, false));
                vs2010Instance.Children.Add(new FeatureTreeModel("C Source", Feature_CSrc2010, false, false));
                vs2010Instance.Children.Add(new FeatureTreeModel("VB Source", Feature_VBSrc2010, false, false));
                vs3rdParty2010.Children.Add(new FeatureTreeModel("SpinnakerAIK", Feature_AIK2010, false, false));
                vs3rdParty2010.Children.Add(new FeatureTreeModel("SpinnakerDirectShow", Feature_DirectShow2010, false, false));
                vs2010Instance.Children.Add(vs3rdParty2010);
                vsInstances.Children.Add(vs2010Instance);

                vs2013Instance.Children.Add(new FeatureTreeModel("Runtime Files", Feature_Runtimes2013, false, false));
                vs2013Instance.Children.Add(new FeatureTreeModel("Utilities", Feature_Utilities2013, false, false));
                vs2013Instance.Children.Add(new FeatureTreeModel("SpinView", Feature_SpinView2013, false, false));
                vs2013Instance.Children.Add(new FeatureTreeModel("SpinVideo", Feature_SpinVideo2013, false, false));
                vs2013Instance.Children.Add(new FeatureTreeModel("C# Source", Feature_CSharpSrc2013, false, false));
                vs2013Instance.Children.Add(new FeatureTreeModel("C++ Source", Feature_CPPSrc2013, false, false));
                vs2013Instance.Children.Add(new FeatureTreeModel("C Source", Feature_CSrc2013, false, false));
                vs2013Instance.Children.Add(new FeatureTreeModel("VB Source", Feature_VBSrc2013, false, false));
                vs3rdParty2013.Children.Add(new FeatureTreeModel("SpinnakerAIK", Feature_AIK2013, false, false));
                vs3rdParty2013.Children.Add(new FeatureTreeModel("SpinnakerDirectShow", Feature_DirectShow2013, false, false));
                vs2013Instance.Children.Add(vs3rdParty2013);
                vsInstances.Children.Add(vs2013Instance);
            }

            // Always built; like the legacy branches it holds eight leaves followed by a Third
            // Party node with two leaves.
            FeatureTreeModel vs2015Instance = new FeatureTreeModel(Feature_VisualStudio2015, Feature_VisualStudio2015, false, false);
            FeatureTreeModel vs3rdParty2015 = new FeatureTreeModel("Third Party", Feature_ThirdPartyHeading2015, false, false);

            vs2015Instance.Children.Add(new FeatureTreeModel("Runtime Files", Feature_Runtimes2015, false, false));
            vs2015Instance.Children.Add(new FeatureTreeModel("Utilities", Feature_Utilities2015, false, false));
            vs2015Instance.Children.Add(new FeatureTreeModel("SpinView", Feature_SpinView2015, false, false));
            vs2015Instance.Children.Add(new FeatureTreeModel("SpinVideo", Feature_SpinVideo2015, false, false));
            vs2015Instance.Children.Add(new FeatureTreeModel("C# Source", Feature_CSharpSrc2015, false, false));
            vs2015Instance.Children.Add(new FeatureTreeModel("C++ Source", Feature_CPPSrc2015, false, false));
            vs2015Instance.Children.Add(new FeatureTreeModel("C Source", Feature_CSrc2015, false, false));
            vs2015Instance.Children.Add(new FeatureTreeModel("VB Source", Feature_VBSrc2015, false, false));
            vs3rdParty2015.Children.Add(new FeatureTreeModel("SpinnakerAIK", Feature_AIK2015, false, false));
            vs3rdParty2015.Children.Add(new FeatureTreeModel("SpinnakerDirectShow", Feature_DirectShow2015, false, false));
            vs2015Instance.Children.Add(vs3rdParty2015);
            vsInstances.Children.Add(vs2015Instance);

            parent.Children.Add(vsInstances);

            //Wire up parent-child relationships
            parent.Initialize();

            return featureTree;
        }

        /// <summary>
        /// Post-order walk that appends the FeatureName of each node checked true; null counts as
        /// false, so mixed parents are left out, while headings are included whatever the ignore
        /// list says. Children come before their parent, so a fully checked 2015 branch yields its
        /// eight leaf names, SpinnakerAIK_v140, SpinDirectShow_v140, ThirdParty_2015, then Visual
        /// Studio 2015.
        /// </summary>
        public static void GetTree(FeatureTreeModel tree, List<string> featureNames)
        {
            if(tree.Children.Count == 0)
            {
                if (tree.IsChecked.GetValueOrDefault() == true)
                {
                    featureNames.Add(tree.FeatureName);
                }
                return;
            }

            foreach (var type in tree.Children)
            {
                GetTree(type, featureNames);
            }

            if(tree.IsChecked.GetValueOrDefault() == true)
            {
                featureNames.Add(tree.FeatureName);
            }
        }

        /// <summary>
        /// Leaves are set by membership. Then each parent outside the ignore list is set by its own
        /// membership. This must come after its children, because setting a parent cascades to
        /// every child. Its own entry in featureNames therefore decides the whole branch, except
        /// that an unlisted parent left mixed by its children keeps that state. Ignored
        /// headings keep the state their children produce.
        /// </summary>
        public static void SetTree(FeatureTreeModel tree, List<string> featureNames)
        {
            //if it at the last level, set it( via recursion)
            if (tree.Children.Count == 0)
            {
                // When a leaf's value changes, its ancestors are recomputed at once, so headings
                // pick up their state from the leaves as the walk proceeds.
                tree.IsChecked = featureNames.Contains(tree.FeatureName);
                return;
            }

            //descend the tree
            foreach(var type in tree.Children)
            {
                SetTree(type, featureNames);
            }

            //after processing at child level do parent if not ignored
            if (!featureIgnoreList.Contains(tree.FeatureName) &&
                (tree.IsChecked.HasValue || featureNames.Contains(tree.FeatureName)))
            {
                // A parent left mixed and not listed is skipped and stays mixed. With only
                // Runtimes_v140 listed, the 2015 node comes out mixed and is left alone. With all
                // its leaves listed but not Visual Studio 2015 itself, it comes out true, is then
                // set false, and that cascade unchecks every leaf in the branch.
                tree.IsChecked = featureNames.Contains(tree.FeatureName);
            }
        }

        /// <summary>
        /// Checks each node whose FeatureName equals featureName and leaves every other node as it
        /// is. A matching parent is checked after its children, and its cascade checks the whole
        /// branch. If no node matches, nothing changes.
        /// </summary>
        public static void SetTreeItem(FeatureTreeModel tree, string featureName)
        {
            //if it at the last child, set it( via recursion)
            if (tree.Children.Count == 0)
            {
                if (tree.FeatureName.Equals(featureName))
                {
                    tree.IsChecked = true;
                }
                return;
            }

            //descend the tree
            foreach (var type in tree.Children)
            {
                SetTreeItem(type, featureName);
            }

            //after processing child, process parent (note we don't check for ignore list)
            if (tree.FeatureName.Equals(featureName))
            {
                tree.IsChecked = true;
            }
        }

        /// <summary>
        /// Unchecks every node, leaves first. Each change climbs to the ancestors, and the final
        /// assignment to each parent also covers the ignored headings.
        /// </summary>
        public static void ClearTreeSelections(FeatureTreeModel tree)
        {
            //if it at the last child, set it( via recursion)
            if (tree.Children.Count == 0)
            {

                tree.IsChecked = false;
                return;
            }

            //descend the tree
            foreach (var type in tree.Children)
            {
                ClearTreeSelections(type);
            }

            //after processing child, process parent (note we don't check for ignore list)
            tree.IsChecked = false;
        }

        /// <summary>
        /// Applies the default selection: Documentation checked and collapsed, all three drivers
        /// checked and expanded, only the 2015 branch partly checked, every other branch unchecked
        /// and collapsed. isUserProfileDeveloper decides only the C# and C++ source leaves of 2015.
        /// </summary>
        public static void SetUserProfileTreeSelection(bool isUserProfileDeveloper, FeatureTreeModel tree)
        {
            // The root already starts expanded from InitTree, so on a fresh tree this line expands
            // no descendants.
            tree.IsExpanded = true;
            tree.IsChecked = true;
            foreach (FeatureTreeModel item in tree.Children)
            {
                if (item.FeatureName.Equals(FeatureTreeModel.Feature_Documentation))
                {
                    item.IsChecked = true;
                    item.IsExpanded = false;
                    continue;
                }
                else if (item.FeatureName.Equals(FeatureTreeModel.Feature_DriversHeading))
                {
                    item.IsChecked = true;
                    item.IsExpanded = true;
                    foreach (FeatureTreeModel childItem in item.Children)
                    {
                        childItem.IsExpanded = true;
                        if (childItem.FeatureName.Equals(FeatureTreeModel.Feature_USBDrivers) ||
                            childItem.FeatureName.Equals(FeatureTreeModel.Feature_PGRLWFDrivers) ||
                            childItem.FeatureName.Equals(FeatureTreeModel.Feature_USBDriversLegacy))
                        {
                            childItem.IsChecked = true;
                        }
                        else
                        {
                            // None of the children InitTree adds under Drivers reach this branch;
                            // any other child here would be unchecked.
                            childItem.IsChecked = false;
                        }
                    }
                    continue;
                }
                else if (item.FeatureName.Equals(FeatureTreeModel.Feature_VisualStudioHeading))
                {
                    item.IsExpanded = true;
                    // Unchecking the heading first clears every version branch before 2015 is
                    // checked again below.
                    item.IsChecked = false;
                    foreach (FeatureTreeModel childItem in item.Children)
                    {
                        if (childItem.FeatureName.Equals(FeatureTreeModel.Feature_VisualStudio2015))
                        {
                            // Checking 2015 cascades true to all its children; the loop then sets
                            // each one, and each change recomputes 2015 and the heading, which end
                            // mixed. Without the developer profile, Runtime Files, Utilities,
                            // SpinView and SpinVideo end checked while the source leaves and Third
                            // Party end unchecked.
                            childItem.IsChecked = true;
                            childItem.IsExpanded = true;
                            foreach(FeatureTreeModel grandchildItem in childItem.Children)
                            {
                                if (grandchildItem.FeatureName.Equals(FeatureTreeModel.Feature_Runtimes2015) ||
                                    grandchildItem.FeatureName.Equals(FeatureTreeModel.Feature_Utilities2015) ||
                                    grandchildItem.FeatureName.Equals(FeatureTreeModel.Feature_SpinView2015) ||
                                    grandchildItem.FeatureName.Equals(FeatureTreeModel.Feature_SpinVideo2015))
                                {
                                    grandchildItem.IsChecked = true;
                                }
                                // third party should never be set by default
                                else if (grandchildItem.FeatureName.Equals(FeatureTreeModel.Feature_ThirdPartyHeading2015) ||
                                    grandchildItem.FeatureName.Equals(FeatureTreeModel.Feature_VBSrc2015) ||
                                    grandchildItem.FeatureName.Equals(FeatureTreeModel.Feature_CSrc2015))
                                {
                                    // Unchecking Third Party also unchecks its two leaves through
                                    // the cascade.
                                    grandchildItem.IsChecked = false;
                                }
                                else
                                {
                                    // In the tree InitTree builds, only the C# and C++ source
                                    // leaves reach this branch.
                                    grandchildItem.IsChecked = isUserProfileDeveloper;
                                }
                            }
                        }
                        else
                        {
                            // Legacy 2010 and 2013 branches, when present, end unchecked and
                            // collapsed.
                            childItem.IsChecked = false;
                            childItem.IsExpanded = false;
                        }
                    }
                }
                else
                {
                    // Any other top-level item is unchecked and collapsed.
                    item.IsChecked = false;
                    item.IsExpanded = false;
                }
            }
        }

        private void NotifyPropertyChanged(string info)
        {
            // Nothing is raised when no handler is attached, such as before a view binds to the
            // node.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
