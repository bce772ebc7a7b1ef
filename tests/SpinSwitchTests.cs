using System;
using System.IO;
using System.Reflection;
using SpinSwitchLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The driver-switch console and the library's rules that need no device tree.
    /// </summary>
    [Collection("SpinSwitchConsole")]
    public class SpinSwitchTests
    {
        /// <summary>
        /// Runs the console's own Main with the given arguments and returns what it printed.
        /// </summary>
        internal static string RunConsole(params string[] args)
        {
            MethodInfo main = Assembly.Load("SpinSwitchConsole").GetType("SpinSwitchConsole.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            TextWriter saved = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(saved);
            }
            return output.ToString();
        }

        [Fact]
        public void WrongArgumentCountPrintsUsage()
        {
            foreach (string[] args in new[] { new string[0], new[] { "/i", "usb", "/d", "camera" } })
            {
                Assert.Contains("Usage: SpinSwitchConsole.exe /i <usb | gige>", RunConsole(args));
            }
        }

        [Fact]
        public void InstallWithMissingInfFilePrintsItsMessage()
        {
            string text = RunConsole("/i", "usb", "/d", "camera", "/f", "no-such-file.inf");
            Assert.Contains("Specified file does not exist.", text);
            Assert.Contains("Usage:", text);
        }

        [Fact]
        public void SupportedDeviceIsASubstringMatchOfTheInterfacesTable()
        {
            // Each USB 3 controller table joins the card list of the USB interface.
            Assert.True(DriverControl.IsSupportedDevice(@"PCI\VEN_1B73&DEV_1100&SUBSYS_00000000&REV_10\4&1", DeviceType.Card, InterfaceType.Usb));
            Assert.True(DriverControl.IsSupportedDevice(@"PCI\VEN_8086&DEV_A12F&SUBSYS_1", DeviceType.Card, InterfaceType.Usb));
            Assert.True(DriverControl.IsSupportedDevice(@"USB\VID_2C4A&PID_3300\12345678", DeviceType.Camera, InterfaceType.Usb));
            Assert.True(DriverControl.IsSupportedDevice(@"PCI\VEN_8086&DEV_10D3&SUBSYS_1", DeviceType.Card, InterfaceType.GigE));

            // A card of another vendor, a camera listed as a card, and pairs with no table.
            Assert.False(DriverControl.IsSupportedDevice(@"PCI\VEN_10EC&DEV_8168&SUBSYS_1", DeviceType.Card, InterfaceType.Usb));
            Assert.False(DriverControl.IsSupportedDevice(@"USB\VID_2C4A&PID_3300\12345678", DeviceType.Card, InterfaceType.Usb));
            Assert.False(DriverControl.IsSupportedDevice(@"PCI\VEN_8086&DEV_10D3&SUBSYS_1", DeviceType.Camera, InterfaceType.GigE));
            Assert.False(DriverControl.IsSupportedDevice(@"USB\VID_2C4A&PID_3300\12345678", DeviceType.Camera, InterfaceType.Usb3Vision));
        }
    }
}
