/*
 * Drives the driver-switch console against a simulated PC described by files. Each test copies the
 * sample inf and drivers folders and pc.txt into a fresh temporary folder, points SETUPAPI_PC at
 * that copy, and runs the console through SpinSwitchTests.RunConsole. The test then reads the
 * resulting device tree back with DriverControl.Enumerate. The class shares its collection with
 * SpinSwitchTests, so the two never run in parallel while both change environment variables and
 * Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using SpinSwitchLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The console's listing and driver switching, through DriverControl, on the simulated PC of
    /// the SetupAPI stand-in (stubs/setupapi). Each test works on its own copy of the sample PC.
    /// </summary>
    [Collection("SpinSwitchConsole")]
    public class SpinSwitchSetupApiTests : IDisposable
    {
        /// <summary>
        /// Resolved from the test binary's base directory three folders up, so the tests expect to
        /// run from the build output at that depth.
        /// </summary>
        static readonly string Sample = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/setupapi"));
        /// <summary>
        /// Registry key under HKLM whose IgnoreList value names devices the console skips.
        /// </summary>
        const string IgnoreKey = @"SOFTWARE\VALVOBEX Systems, Inc.\DriverControlGUI";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own randomly named copy.
        /// </summary>
        readonly string m_pc = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>
        /// Set once in the static constructor, before any test touches Registry.
        /// </summary>
        static SpinSwitchSetupApiTests()
        {
            // Mono's registry stands for HKLM; the tests keep theirs apart from the machine's.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "spinswitch-tests-registry"));
        }

        /// <summary>
        /// Only the top-level files of inf and drivers are copied; subfolders of the sample are
        /// not.
        /// </summary>
        public SpinSwitchSetupApiTests()
        {
            foreach (string dir in new[] { "inf", "drivers" })
            {
                Directory.CreateDirectory(Path.Combine(m_pc, dir));
                foreach (string file in Directory.GetFiles(Path.Combine(Sample, dir)))
                {
                    File.Copy(file, Path.Combine(m_pc, dir, Path.GetFileName(file)));
                }
            }
            File.Copy(Path.Combine(Sample, "pc.txt"), Path.Combine(m_pc, "pc.txt"));
            // Every test points the variable at its own copy, so installs write only into that
            // copy.
            Environment.SetEnvironmentVariable("SETUPAPI_PC", Path.Combine(m_pc, "pc.txt"));
        }

        public void Dispose()
        {
            // Deleted recursively, which also removes the INF files that installs added under inf.
            Directory.Delete(m_pc, true);
        }

        /// <summary>
        /// Full path of a driver package in this test's copy, for the /f argument.
        /// </summary>
        string Package(string name)
        {
            return Path.Combine(m_pc, "drivers", name);
        }

        /// <summary>
        /// Enumerate fills one inner list per group; the lists are flattened, keeping their order,
        /// and only devices of the given type are kept.
        /// </summary>
        static List<DeviceElement> Devices(DeviceType type)
        {
            List<List<DeviceElement>> devList = new List<List<DeviceElement>>();
            Assert.Equal(0, DriverControl.Enumerate(devList, InterfaceType.Usb).ErrorCode);
            return devList.SelectMany(list => list).Where(de => de.device.DevType == type).ToList();
        }

        [Fact]
        public void ListingShowsThePcTreeWithNumbersAndDrivers()
        {
            string usb = SpinSwitchTests.RunConsole("/i", "usb");
            string[] expected =
            {
                "+-----[00] USB xHCI Compliant Host Controller",
                "|      >   InstId: PCI\\VEN_1912&DEV_0015&SUBSYS_00000000&REV_02\\4&1C3C5B4&0&00E4",
                "|      +-----[01] MELREMEX U3 Mono Camera",
                "|      >          Provider: Point Grey Research",
                "|      >          Path: " + Path.Combine(m_pc, "inf", "oem1.inf"),
                "|      >          Version: 2.6.3.0",
                "|      +-----[02] MELREMEX U3 Color Camera",
                "+-----[03] USB xHCI Compliant Host Controller",
                "|      +-----[04] MELREMEX U3 Polarized Camera",
                "|      +-----[05] MELREMEX U3 Mono Camera",
                "|      +-----[06] USB3 Vision Camera (libusbK)",
                "+-----[X] USB xHCI Compliant Host Controller",
                "+-----[07] ASMedia USB 3.1 eXtensible Host Controller",
                "+-----[08] USB3 Vision Camera"
            };
            // Each expected line must appear at or after the previous match, so the order is
            // checked while other lines, such as driver details, may sit between them.
            int at = 0;
            foreach (string line in expected)
            {
                // Numbering runs across [X] entries without using a number: [03] is followed by
                // [04] to [06], then [X], then [07].
                at = usb.IndexOf(line, at);
                Assert.True(at >= 0, line);
            }

            string gige = SpinSwitchTests.RunConsole("/i", "gige");
            Assert.Contains("+-----[00] Intel(R) I210 Gigabit Network Connection", gige);
            Assert.Contains("+-----[X] Realtek PCIe GbE Family Controller", gige);
            Assert.Contains("+-----[01] MELREMEX GigE Pro Adapter", gige);
        }

        [Fact]
        public void InstallOnEveryCameraChangesTheListedDriver()
        {
            // The device argument camera selects every camera the listing numbers.
            string text = SpinSwitchTests.RunConsole("/i", "usb", "/d", "camera", "/f", Package("pgrusbcam.inf"));

            Assert.DoesNotContain("Error", text);
            List<DeviceElement> cameras = Devices(DeviceType.Camera);
            // The listing numbers six cameras: [01], [02], [04], [05], [06] and [08].
            Assert.Equal(6, cameras.Count);
            foreach (DeviceElement camera in cameras)
            {
                Assert.Equal("2.7.3.0", camera.driver.Version);
                // Every camera ends on the same INF, copied into the inf folder of this test's
                // copy as oem4.inf.
                Assert.Equal(Path.Combine(m_pc, "inf", "oem4.inf"), camera.driver.INFPath);
            }
        }

        [Fact]
        public void InstallByInstanceIdOrNumberActsOnThatDeviceAlone()
        {
            // An instance ID with no matching device prints an error and installs nothing.
            Assert.Contains("Error: Specified device was not found!",
                SpinSwitchTests.RunConsole("/i", "usb", "/d", @"usb\vid_2c4a&pid_3302\99999999", "/f", Package("pgrusbcam.inf")));
            SpinSwitchTests.RunConsole("/i", "usb", "/d", @"usb\vid_2c4a&pid_3302\18120145", "/f", Package("pgrusbcam.inf"));
            Assert.Equal(new[] { "2.6.3.0", "2.6.3.0", "2.7.3.0", "2.6.3.0", "3.1.0.0", "" },
                         Devices(DeviceType.Camera).Select(de => de.driver.Version ?? ""));

            // [00] is the first card; a host controller's driver change asks for a reboot.
            string text = SpinSwitchTests.RunConsole("/i", "usb", "/d", "0", "/f", Package("pgrxhci.inf"));
            // The message names the device by the number given on the command line.
            Assert.Contains("Device 0: A reboot is required to complete installation", text);
            // The card found by its new driver name keeps the PCI ID that [00] showed in the
            // listing.
            DeviceElement card = Devices(DeviceType.Card).Single(de => de.driver.Name == "MELREMEX USB Pro Host Controller");
            Assert.StartsWith(@"PCI\VEN_1912&DEV_0015", card.device.InstanceId);
        }

        [Fact]
        public void DeviceOnTheIgnoreListIsSkipped()
        {
            const string ignored = @"USB\VID_2C4A&PID_3301\17340322";
            // The registry path is fixed for the whole run, so the value is removed in finally to
            // keep it from reaching later tests.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(IgnoreKey))
            {
                key.SetValue("IgnoreList", new[] { ignored }, RegistryValueKind.MultiString);
            }
            try
            {
                string text = SpinSwitchTests.RunConsole("/i", "usb", "/d", "camera", "/f", Package("pgrusbcam.inf"));
                Assert.Contains("Ignoring Device: " + ignored, text);
            }
            finally
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(IgnoreKey, true))
                {
                    key.DeleteValue("IgnoreList");
                }
            }
            foreach (DeviceElement camera in Devices(DeviceType.Camera))
            {
                Assert.Equal(camera.device.InstanceId == ignored ? "2.6.3.0" : "2.7.3.0", camera.driver.Version);
            }
        }

        [Fact]
        public void InfWithoutAModelForTheDeviceIsReportedAndChangesNothing()
        {
            // Device 1 is the first camera, and this INF is not for it.
            string text = SpinSwitchTests.RunConsole("/i", "usb", "/d", "1", "/f", Package("pgrgigepro.inf"));

            Assert.Contains("Error installing driver on device #1", text);
            // The console prints the failing call and its returned code in hexadecimal.
            Assert.Contains("InstallDriver->SetupDiCallClassInstaller() Returned: 0xE0000228", text);
            Assert.Equal("2.6.3.0", Devices(DeviceType.Camera)[0].driver.Version);
        }
    }
}
