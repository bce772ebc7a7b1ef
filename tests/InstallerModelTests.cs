/*
 * Tests the installer's feature tree and its bundle data elements. InitTree builds a fresh tree.
 * ClearTreeSelections, SetTreeItem, SetTree and SetUserProfileTreeSelection change its check
 * marks, and GetTree reads them back. Each test builds its own tree, so no state carries from one
 * test to the next. The last two tests build Feature, Package and MBAPrereqPackage from single XML
 * elements and check which attribute faults throw which exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SpinnakerInstaller.Model;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The installer's Model: the feature tree's rules and the bundle data elements. Only Model
    /// types are touched, so neither WPF nor Burn's engine is loaded.
    /// </summary>
    public class InstallerModelTests
    {
        /// <summary>
        /// Depth-first, pre-order search that returns the first node whose FeatureName equals
        /// featureName, or null when no node in the subtree has that name.
        /// </summary>
        private static FeatureTreeModel Find(FeatureTreeModel tree, string featureName)
        {
            if (tree.FeatureName == featureName)
            {
                return tree;
            }
            // Select is lazy, so FirstOrDefault stops at the first child subtree that yields a
            // match and the later siblings are never searched.
            return tree.Children.Select(c => Find(c, featureName)).FirstOrDefault(n => n != null);
        }

        /// <summary>
        /// The names GetTree appends to the list, in the order it appends them; the tests compare
        /// whole sequences, so that order is part of what they check.
        /// </summary>
        private static List<string> Selected(FeatureTreeModel tree)
        {
            List<string> names = new List<string>();
            FeatureTreeModel.GetTree(tree, names);
            return names;
        }

        [Fact]
        public void InitTreeAddsTheLegacyVisualStudioBranchesOnlyWhenAsked()
        {
            // Passing true asks for the legacy Visual Studio branches; the result is a list
            // holding the single top-level node.
            List<FeatureTreeModel> legacy = FeatureTreeModel.InitTree(true);
            Assert.Single(legacy);
            Assert.Equal(FeatureTreeModel.Feature_TopLevel_Name, legacy[0].FeatureName);
            Assert.Equal(new[] { FeatureTreeModel.Feature_Documentation, FeatureTreeModel.Feature_DriversHeading, FeatureTreeModel.Feature_VisualStudioHeading },
                legacy[0].Children.Select(c => c.FeatureName));
            Assert.Equal(new[] { FeatureTreeModel.Feature_VisualStudio2010, FeatureTreeModel.Feature_VisualStudio2013, FeatureTreeModel.Feature_VisualStudio2015 },
                Find(legacy[0], FeatureTreeModel.Feature_VisualStudioHeading).Children.Select(c => c.FeatureName));

            // With false, only the 2015 branch stays under the Visual Studio heading.
            FeatureTreeModel current = FeatureTreeModel.InitTree(false)[0];
            Assert.Equal(new[] { FeatureTreeModel.Feature_VisualStudio2015 },
                Find(current, FeatureTreeModel.Feature_VisualStudioHeading).Children.Select(c => c.FeatureName));
        }

        [Fact]
        public void ClearThenSetTreeItemOnALeafRecomputesEveryHeadingAboveIt()
        {
            // InitTree starts with some items checked, so the selection is cleared first to give a
            // known empty start.
            FeatureTreeModel tree = FeatureTreeModel.InitTree(false)[0];
            FeatureTreeModel.ClearTreeSelections(tree);
            Assert.Empty(Selected(tree));
            Assert.False(tree.IsChecked);
            FeatureTreeModel drivers = Find(tree, FeatureTreeModel.Feature_DriversHeading);

            FeatureTreeModel.SetTreeItem(tree, FeatureTreeModel.Feature_USBDrivers);
            // IsChecked is a nullable bool: null is the mixed state of a heading with some
            // children checked and some not.
            Assert.Null(drivers.IsChecked);
            Assert.Null(tree.IsChecked);

            FeatureTreeModel.SetTreeItem(tree, FeatureTreeModel.Feature_PGRLWFDrivers);
            FeatureTreeModel.SetTreeItem(tree, FeatureTreeModel.Feature_USBDriversLegacy);
            // Once all three driver leaves are checked, the Drivers heading turns fully checked.
            Assert.True(drivers.IsChecked);

            // An unknown name changes nothing.
            FeatureTreeModel.SetTreeItem(tree, "NoSuchFeature");
            // Each heading is listed after its children, and only when fully checked; the root
            // stays out because its other branches are unchecked.
            Assert.Equal(new[] { FeatureTreeModel.Feature_PGRLWFDrivers, FeatureTreeModel.Feature_USBDrivers, FeatureTreeModel.Feature_USBDriversLegacy, FeatureTreeModel.Feature_DriversHeading },
                Selected(tree));
        }

        [Fact]
        public void SetTreeItemOnAHeadingChecksItsBranchAndGetTreeListsChildrenFirst()
        {
            // The legacy tree is used so that the 2015 branch has unchecked sibling branches.
            FeatureTreeModel tree = FeatureTreeModel.InitTree(true)[0];
            FeatureTreeModel.ClearTreeSelections(tree);

            // Naming a heading checks everything under it.
            FeatureTreeModel.SetTreeItem(tree, FeatureTreeModel.Feature_VisualStudio2015);

            // The 2015 branch, its Third Party heading included, is checked; the Visual Studio
            // heading is mixed beside the unchecked legacy branches, so it is not listed.
            Assert.Null(Find(tree, FeatureTreeModel.Feature_VisualStudioHeading).IsChecked);
            // The 2015 heading comes last, after everything beneath it, which fits GetTree listing
            // children before their heading.
            Assert.Equal(new[]
                {
                    FeatureTreeModel.Feature_Runtimes2015, FeatureTreeModel.Feature_Utilities2015, FeatureTreeModel.Feature_SpinView2015,
                    FeatureTreeModel.Feature_SpinVideo2015, FeatureTreeModel.Feature_CSharpSrc2015, FeatureTreeModel.Feature_CPPSrc2015,
                    FeatureTreeModel.Feature_CSrc2015, FeatureTreeModel.Feature_VBSrc2015, FeatureTreeModel.Feature_AIK2015,
                    FeatureTreeModel.Feature_DirectShow2015, FeatureTreeModel.Feature_ThirdPartyHeading2015, FeatureTreeModel.Feature_VisualStudio2015
                },
                Selected(tree));
        }

        [Fact]
        public void UserProfilesDifferOnlyInTheCAndCppSources()
        {
            // Both profiles start from a fresh legacy tree, without clearing it; the first
            // argument chooses standard (false) or developer (true).
            FeatureTreeModel standard = FeatureTreeModel.InitTree(true)[0];
            FeatureTreeModel.SetUserProfileTreeSelection(false, standard);
            FeatureTreeModel developer = FeatureTreeModel.InitTree(true)[0];
            FeatureTreeModel.SetUserProfileTreeSelection(true, developer);

            // Documentation is listed after APIDocs, so it is fully checked; the 2015 heading is
            // absent because some of its items stay unchecked.
            string[] common =
            {
                FeatureTreeModel.Feature_APIDocs, FeatureTreeModel.Feature_Documentation,
                FeatureTreeModel.Feature_PGRLWFDrivers, FeatureTreeModel.Feature_USBDrivers, FeatureTreeModel.Feature_USBDriversLegacy, FeatureTreeModel.Feature_DriversHeading,
                FeatureTreeModel.Feature_Runtimes2015, FeatureTreeModel.Feature_Utilities2015, FeatureTreeModel.Feature_SpinView2015, FeatureTreeModel.Feature_SpinVideo2015
            };
            Assert.Equal(common, Selected(standard));
            // Developer adds CSharpSrc2015 and CPPSrc2015 at the end of the standard list.
            Assert.Equal(common.Concat(new[] { FeatureTreeModel.Feature_CSharpSrc2015, FeatureTreeModel.Feature_CPPSrc2015 }), Selected(developer));

            // The root ends mixed and the legacy branches and Third Party stay unchecked.
            Assert.Null(developer.IsChecked);
            // The profile also leaves the root expanded.
            Assert.True(developer.IsExpanded);
            Assert.False(Find(developer, FeatureTreeModel.Feature_VisualStudio2010).IsChecked);
            Assert.False(Find(developer, FeatureTreeModel.Feature_ThirdPartyHeading2015).IsChecked);
        }

        [Fact]
        public void SetTreeLetsABranchNameDecideItsBranchAndIgnoredHeadingsFollowTheirChildren()
        {
            FeatureTreeModel tree = FeatureTreeModel.InitTree(false)[0];

            // Leaves alone: the unnamed 2015 branch and the ignored Drivers heading both end mixed
            // from their leaves, which stay checked.
            FeatureTreeModel.SetTree(tree, new List<string> { FeatureTreeModel.Feature_USBDrivers, FeatureTreeModel.Feature_Runtimes2015 });
            // Only the two named leaves are listed, since neither heading above them is complete.
            Assert.Equal(new[] { FeatureTreeModel.Feature_USBDrivers, FeatureTreeModel.Feature_Runtimes2015 }, Selected(tree));
            Assert.Null(Find(tree, FeatureTreeModel.Feature_VisualStudio2015).IsChecked);
            Assert.Null(Find(tree, FeatureTreeModel.Feature_DriversHeading).IsChecked);

            // Naming the branch checks it all, its Third Party heading's children included.
            FeatureTreeModel.SetTree(tree, new List<string> { FeatureTreeModel.Feature_VisualStudio2015, FeatureTreeModel.Feature_ThirdPartyHeading2015 });
            // The Drivers heading is unchecked after this second call, so SetTree replaces the
            // earlier selection rather than adding to it.
            FeatureTreeModel vs2015 = Find(tree, FeatureTreeModel.Feature_VisualStudio2015);
            Assert.True(vs2015.IsChecked);
            Assert.All(Find(tree, FeatureTreeModel.Feature_ThirdPartyHeading2015).Children, c => Assert.True(c.IsChecked));
            // In the non-legacy tree 2015 is the Visual Studio heading's only child, so that
            // heading becomes fully checked.
            Assert.True(Find(tree, FeatureTreeModel.Feature_VisualStudioHeading).IsChecked);
            Assert.False(Find(tree, FeatureTreeModel.Feature_DriversHeading).IsChecked);
        }

        [Fact]
        public void BundleDataElementsReadTheirAttributes()
        {
            // Size is read as an unsigned 32-bit number: 4294967295 is the largest it can hold.
            Feature feature = new Feature(XElement.Parse(
                "<WixPackageFeatureInfo Package='SpinnakerMsi' Feature='APIDocs' Title='API Documentation' Description='Docs' Size='4294967295' />"));
            Assert.Equal("SpinnakerMsi", feature.ParentPkgId);
            Assert.Equal("APIDocs", feature.Name);
            Assert.Equal("API Documentation", feature.Title);
            Assert.Equal("Docs", feature.Description);
            Assert.Equal(uint.MaxValue, feature.Size);

            Package package = new Package(XElement.Parse("<WixPackageProperties Package='SpinnakerMsi' DisplayName='Spinnaker' InstalledSize='12' />"));
            Assert.Equal("SpinnakerMsi", package.Id);
            // A new Package starts with an empty FeatureList.
            Assert.Empty(package.FeatureList);

            Assert.Equal("NetFx48", new MBAPrereqPackage(XElement.Parse("<WixMbaPrereqInformation PackageId='NetFx48' />")).PackageId);
        }

        [Fact]
        public void BundleDataElementsRejectMissingOrMalformedAttributes()
        {
            // Description is missing here, which throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new Feature(XElement.Parse(
                "<WixPackageFeatureInfo Package='P' Feature='F' Title='T' Size='1' />")));
            // Non-numeric Size throws FormatException, and a negative Size overflows the unsigned
            // type.
            Assert.Throws<FormatException>(() => new Feature(XElement.Parse(
                "<WixPackageFeatureInfo Package='P' Feature='F' Title='T' Description='D' Size='big' />")));
            Assert.Throws<OverflowException>(() => new Feature(XElement.Parse(
                "<WixPackageFeatureInfo Package='P' Feature='F' Title='T' Description='D' Size='-1' />")));
            // A missing DisplayName throws NullReferenceException, and an empty InstalledSize
            // throws FormatException.
            Assert.Throws<NullReferenceException>(() => new Package(XElement.Parse("<WixPackageProperties Package='P' InstalledSize='1' />")));
            Assert.Throws<FormatException>(() => new Package(XElement.Parse("<WixPackageProperties Package='P' DisplayName='D' InstalledSize='' />")));
            Assert.Throws<NullReferenceException>(() => new MBAPrereqPackage(XElement.Parse("<WixMbaPrereqInformation />")));
        }
    }
}
