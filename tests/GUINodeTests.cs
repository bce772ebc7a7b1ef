using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using SpinnakerNET.GUI.WPFControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The GUI library's node rules that load under Mono: the Mapper over a simulated camera's
    /// node maps, the GUI XML resources, and the search keyword dictionary. (NodeStatus cannot
    /// load here: its Entries field names ComboBoxControl.Entry, nested in a WPF control.)
    /// </summary>
    [Collection("Simulated cameras")]
    public class GUINodeTests
    {
        /// <summary>
        /// Runs body on the first simulated camera's device and transport layer device node maps,
        /// then puts its gain back to 0.
        /// </summary>
        private static void WithNodeMaps(Action<INodeMap, INodeMap> body)
        {
            ManagedSystem system = new ManagedSystem();
            IManagedCamera camera = system.GetCameras()[0];
            camera.Init();
            try
            {
                body(camera.GetNodeMap(), camera.GetTLDeviceNodeMap());
            }
            finally
            {
                camera.GetNodeMap().GetNode<IFloat>("Gain").Value = 0;
                camera.DeInit();
                camera.Dispose();
                system.Dispose();
            }
        }

        /// <summary>
        /// A Mapper over map with the given RepresentationTypeMap and ControlTypeMap rules.
        /// </summary>
        private static Mapper MapperOf(INodeMap map, string representationRules = "", string controlTypeRules = "")
        {
            return new Mapper(XElement.Parse("<GUI><Maps><RepresentationTypeMap><Rules>" + representationRules
                + "</Rules></RepresentationTypeMap><ControlTypeMap><Rules>" + controlTypeRules
                + "</Rules></ControlTypeMap></Maps></GUI>"), map);
        }

        [Fact]
        public void MapperShowsTheValueOfEachNodeType()
        {
            WithNodeMaps((map, tlMap) =>
            {
                // The default GUI XML is what DevicePropertyWindow and the property grid map with.
                Mapper mapper = new Mapper(XElement.Parse(SpinnakerNET.GUI.Properties.Resources.DefaultInput), map);
                map.GetNode<IFloat>("Gain").Value = 12.75;
                Assert.Equal(12.75.ToString(), mapper.FormatNodeValueToString("Gain", "", 2));
                Assert.Equal(12.8.ToString(), mapper.FormatNodeValueToString("Gain", "", 1));
                Assert.Equal(map.GetNode<IInteger>("Width").Value.ToString(), mapper.FormatNodeValueToString("Width"));
                Assert.Equal("False", mapper.FormatNodeValueToString("AcquisitionFrameRateEnable"));
                Assert.Equal("Mono8", mapper.FormatNodeValueToString("PixelFormat"));
                Assert.Equal(map.GetNode<IEnum>("PixelFormat").Symbolics[1],
                    mapper.FormatNodeValueToString("PixelFormat", typeof(Enumeration), map, "", 1));
                Assert.Equal(map.GetNode<ICommand>("TriggerSoftware").DisplayName, mapper.FormatNodeValueToString("TriggerSoftware"));
                // String nodes and string registers both show their text.
                Assert.Equal(map.GetNode<IString>("DeviceModelName").Value, mapper.FormatNodeValueToString("DeviceModelName"));
                Assert.Equal("20000001", MapperOf(tlMap).FormatNodeValueToString("DeviceSerialNumber"));
                // A name the map does not hold gives empty text both ways.
                Assert.Equal("", mapper.FormatNodeValueToString("NoSuchNode"));
                Assert.Equal("", mapper.ConvertStringToNodeFormat("NoSuchNode", "1"));
                // A category has no value to show or take.
                Assert.Throws<Exception>(() => mapper.FormatNodeValueToString("AcquisitionControl"));
                Assert.Throws<Exception>(() => mapper.ConvertStringToNodeFormat("AcquisitionControl", "x"));
            });
        }

        [Fact]
        public void MapperShowsRepresentationsAndReadsTheEnteredTextBack()
        {
            WithNodeMaps((map, tlMap) =>
            {
                Mapper mapper = MapperOf(map,
                    "<Rule NodeName=\"Height\" Representation=\"Binary\" /><Rule NodeName=\"Width\" Representation=\"MACAddress\" />");
                long height = map.GetNode<IInteger>("Height").Value;
                Assert.Equal(Convert.ToString(height, 2), mapper.FormatNodeValueToString("Height"));
                Assert.Equal("8", mapper.ConvertStringToNodeFormat("Height", "1000"));
                Assert.True(mapper.IsFormatConversionRequired("HEIGHT"));
                Assert.False(mapper.IsFormatConversionRequired("Gain"));
                Assert.Matches("^([0-9A-F]{2}:){5}[0-9A-F]{2}$", mapper.FormatNodeValueToString("Width"));
                Assert.Equal("001A2B", mapper.ConvertStringToNodeFormat("Width", "00::1A::2B"));
                // Without a rule, the entered text goes to the node as it is.
                Assert.Equal("3.5", mapper.ConvertStringToNodeFormat("Gain", "3.5"));

                // DeviceLinkSpeed is 500000000: shown as an address, and read back from one; text
                // that is no IPv4 address leaves the node's value.
                Mapper tlMapper = MapperOf(tlMap, "<Rule NodeName=\"DeviceLinkSpeed\" Representation=\"IPV4Address\" />");
                Assert.Equal("29.205.101.0", tlMapper.FormatNodeValueToString("DeviceLinkSpeed"));
                Assert.Equal("3232235777", tlMapper.ConvertStringToNodeFormat("DeviceLinkSpeed", "192.168.1.1"));
                Assert.Equal("500000000", tlMapper.ConvertStringToNodeFormat("DeviceLinkSpeed", "::1"));
                Assert.Equal("500000000", tlMapper.ConvertStringToNodeFormat("DeviceLinkSpeed", "fast"));
            });
        }

        [Fact]
        public void MapperPicksAControlForEachNodeTypeAndFollowsTheXmlRules()
        {
            WithNodeMaps((map, tlMap) =>
            {
                Mapper mapper = MapperOf(map);
                Assert.Equal(ControlType.slider, mapper.DetermineControlTypeFromNodeName("Gain"));
                Assert.Equal(ControlType.slider, mapper.DetermineControlTypeFromNodeName("Width"));
                Assert.Equal(ControlType.combobox, mapper.DetermineControlTypeFromNodeName("PixelFormat"));
                Assert.Equal(ControlType.checkbox, mapper.DetermineControlTypeFromNodeName("AcquisitionFrameRateEnable"));
                Assert.Equal(ControlType.button, mapper.DetermineControlTypeFromNodeName("TriggerSoftware"));
                Assert.Equal(ControlType.editbox, mapper.DetermineControlTypeFromNodeName("DeviceModelName"));
                Assert.Equal(ControlType.undefined, mapper.DetermineControlTypeFromNodeName("NoSuchNode"));

                Mapper ruled = MapperOf(map, "<Rule NodeName=\"Gain\" Representation=\"Logarithmic\" />",
                    "<Rule NodeType=\"Enum\" ControlType=\"RadioButton\" />");
                Assert.Equal(ControlType.logslider, ruled.DetermineControlTypeFromNodeName("Gain"));
                Assert.Equal(ControlType.radiobutton, ruled.DetermineControlTypeFromNodeName("PixelFormat"));
                Assert.Throws<ArgumentException>(() => MapperOf(map, "", "<Rule NodeType=\"Float\" ControlType=\"Dial\" />"));
            });
        }

        [Fact]
        public void ResourcesHoldTheGuiXmlTheParsersRead()
        {
            XElement input = XElement.Parse(SpinnakerNET.GUI.Properties.Resources.DefaultInput);
            Assert.Equal("2000", input.Attribute("PollingFrequency").Value);
            Assert.NotNull(input.Element("Maps").Element("ControlTypeMap").Element("Rules"));
            // Its dialogs, each by the ControlType of the control or container XMLParser puts in it.
            Assert.Equal(new[] { "table", "lut", "customimage", "console", "fileaccess" }, input.Elements("Dialog").Select(dialog =>
                Enum.Parse(typeof(ControlType), input.Elements().Single(child => (string)child.Attribute("ControlID") == dialog.Attribute("ChildID").Value)
                    .Attribute("ControlType").Value).ToString()));
            XElement statusBar = XElement.Parse(SpinnakerNET.GUI.Properties.Resources.StatusBarXml);
            foreach (XElement item in statusBar.Descendants("Item"))
            {
                Enum.Parse(typeof(UINameSpace), item.Attribute("Namespace").Value);
                if (item.Attribute("Type") != null)
                {
                    Enum.Parse(typeof(DynamicStatusBarItemTypes), item.Attribute("Type").Value);
                }
            }
            Assert.Equal(64, SpinnakerNET.GUI.Properties.Resources.logo.Width);
        }

        [Fact]
        public void KeywordDictionaryFindsAFeatureByAWholeSynonymInAnyCase()
        {
            KeywordDictionary dictionary = new KeywordDictionary();
            dictionary.Path = Path.Combine(Path.GetDirectoryName(typeof(GUINodeTests).Assembly.Location), "keywords.xml");
            dictionary.LoadKeywords();
            Assert.Equal("PixelFormat", dictionary.SearchForKeywords("pf"));
            Assert.Equal("ExposureTime", dictionary.SearchForKeywords("SHUTTER SPEED"));
            Assert.Equal("", dictionary.SearchForKeywords("shut"));
            Assert.Equal("", dictionary.SearchForKeywords(" "));

            // A missing file throws and keeps the keywords already read.
            dictionary.Path = "no-such-keywords.xml";
            Assert.Throws<FileNotFoundException>(() => dictionary.LoadKeywords());
            Assert.Equal("PixelFormat", dictionary.SearchForKeywords("Pixel Format"));
        }
    }
}
