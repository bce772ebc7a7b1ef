/*
 * Checks the GUI library's device-side helpers against fixed inputs and the first simulated
 * camera: IP configuration rules, device and interface information read from node maps, library
 * log events turned into LogEntry objects, a followed log file, and how the log viewer's sort
 * methods order entries. A second class drives DeviceDriverControl through a driver switch,
 * finding its combo box and Install button by walking the control tree. Tests that open a
 * ManagedSystem dispose each camera, interface and system they take in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SpinnakerNET;
using SpinnakerNET.GUI.Tools;
using SpinnakerNET.GUI.WPFControls;
using SpinSwitchLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The GUI library's device and log rules that load under Mono: IP configuration checks,
    /// device information from a simulated camera's node maps, library log events as log entries,
    /// and the order of log entries for each sort of the log viewer.
    /// </summary>
    [Collection("Simulated cameras")]
    public class GUIDeviceTests
    {
        [Fact]
        public void IPConfigurationIsAcceptedOrEachFormatErrorIsListed()
        {
            // errors starts null and stays null when all three addresses are valid;
            // ValidateIPConfig collects a message for each problem into it.
            string errors = null;
            IPConfiguration config = IPAddressValidator.ValidateIPConfig("192.168.0.10", "255.255.255.0", "192.168.0.1", ref errors);
            Assert.Null(errors);
            Assert.Equal("192.168.0.10", config.Address.ToString());
            Assert.Equal("192.168.0.1", config.Gateway.ToString());

            config = IPAddressValidator.ValidateIPConfig("192.168.0.300", "255.255.255.0", "gateway", ref errors);
            Assert.Contains("Invalid IP address entered", errors);
            Assert.Contains("Invalid default gateway IP address entered", errors);
            Assert.Equal("0.0.0.0", config.Address.ToString());
        }

        [Theory]
        [InlineData("192.168.0.10", "0.0.0.0", "0.0.0.0", "Missing network portion of mask")]
        [InlineData("192.168.0.10", "255.255.255.255", "0.0.0.0", "Host field missing in subnet mask")]
        [InlineData("192.168.0.10", "255.0.255.0", "0.0.0.0", "Network field cannot contain zeros")]
        [InlineData("192.168.0.0", "255.255.255.0", "0.0.0.0", "Host portion cannot be zero")]
        [InlineData("192.168.0.255", "255.255.255.0", "0.0.0.0", "Cannot use broadcast address for device")]
        [InlineData("192.168.0.10", "255.255.255.0", "192.168.1.1", "Specified gateway is on a different subnet")]
        [InlineData("192.168.0.10", "255.255.255.0", "192.168.0.255", "Cannot use broadcast address for gateway")]
        [InlineData("192.168.0.10", "255.255.255.0", "192.168.0.10", "same as the IP address")]
        public void IPConfigurationBreakingARuleIsRefused(string ip, string mask, string gateway, string message)
        {
            string errors = null;
            IPAddressValidator.ValidateIPConfig(ip, mask, gateway, ref errors);
            Assert.Contains(message, errors);
        }

        [Fact]
        public void DeviceInformationIsReadFromTheCameraAndInterfaceNodeMaps()
        {
            // The serial 20000001 of this camera also appears in its instance ID and in the log
            // messages of the next test.
            ManagedSystem system = new ManagedSystem();
            IManagedCamera camera = system.GetCameras()[0];
            ManagedInterfaceList interfaces = system.GetInterfaces();
            try
            {
                // The camera is not initialised here; the transport-layer device node map is read
                // as it is.
                DeviceInformation device = new DeviceInformation(camera.GetTLDeviceNodeMap());
                Assert.Equal("20000001", device.DeviceSerialNumber);
                Assert.Equal("Simulated Cameras", device.DeviceVendorName);
                Assert.Equal(DeviceTypeEnum.USB3Vision, device.DeviceTLType);
                Assert.Equal("ReadWrite", device.DeviceAccessMode);
                Assert.Equal(@"USB3 Interface 0\20000001", device.DeviceInstanceId);
                // A USB camera has no IP address.
                Assert.Equal("N/A", device.GevDeviceIPAddress);

                // With false, the same type reads an interface node map: InterfaceID and
                // InterfaceType are filled, and DeviceSerialNumber comes back empty.
                DeviceInformation iface = new DeviceInformation(interfaces[0].GetTLNodeMap(), false);
                Assert.Equal("USB3 Interface 0", iface.InterfaceID);
                Assert.Equal(InterfaceTypeEnum.USB3Vision, iface.InterfaceType);
                Assert.Equal("", iface.DeviceSerialNumber);
            }
            finally
            {
                // Each interface from GetInterfaces is disposed before the camera and the system.
                foreach (IManagedInterface iface in interfaces)
                {
                    iface.Dispose();
                }
                camera.Dispose();
                system.Dispose();
            }
        }

        [Fact]
        public void LibraryLogEventsBecomeLogEntries()
        {
            ManagedSystem system = new ManagedSystem();
            IManagedCamera camera = system.GetCameras()[0];
            LogEventHandler handler = new LogEventHandler();
            List<LogEntry> entries = new List<LogEntry>();
            // Each library log event raises OnNewLogReceived with one LogEntry, which the test
            // collects.
            handler.OnNewLogReceived += (sender, e) => entries.Add(e.NewEntry);
            system.RegisterLoggingEventHandler(handler);
            try
            {
                // At Info priority, the camera's Init and DeInit produce exactly two events, and
                // the second names the camera's serial.
                system.SetLoggingEventPriorityLevel(ManagedLoggingLevel.Info);
                camera.Init();
                camera.DeInit();
                Assert.Equal(2, entries.Count);
                Assert.All(entries, entry => Assert.Equal(ManagedLoggingLevel.Info, entry.LogPriority));
                Assert.Contains("20000001", entries[1].Message);
                // An event without an exception reports 'None' rather than an empty
                // ExceptionMessage.
                Assert.Equal("None", entries[1].ExceptionMessage);
                Assert.True(DateTime.Now - entries[1].TimeStamp < TimeSpan.FromMinutes(1));
            }
            finally
            {
                // The handler is unregistered before the priority goes back to Debug and before
                // the camera and system are disposed.
                system.UnregisterLoggingEventHandler(handler);
                system.SetLoggingEventPriorityLevel(ManagedLoggingLevel.Debug);
                camera.Dispose();
                system.Dispose();
            }
        }

        [Fact]
        public void FollowedLogFileGivesAnEntryWithContinuationLinesOnce()
        {
            // The log viewer follows log files through FileMonitor; an entry whose continuation
            // lines end the file is reported once, with those lines.
            string path = System.IO.Path.GetTempFileName();
            // One entry line, tab-separated as bracketed priority, timestamp, component and
            // message, followed by an indented continuation line that ends the file.
            System.IO.File.WriteAllText(path, "[Error]\t2020-01-02 03:04:05,678\tcamera\tdisk full\n  at Save\n");
            FileMonitor monitor = new FileMonitor();
            List<LogEntry> entries = new List<LogEntry>();
            // OnFileRead fires on the monitor's worker thread, so the list is locked both there
            // and when the test reads it.
            monitor.OnFileRead += (sender, e) => { lock (entries) entries.Add(e.NewEntry); };
            // Started outside xunit's context, which would wait for the never-ending worker.
            System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;
            // The context is cleared only around StartFileMonitoring and restored at once, so the
            // rest of the test runs under xunit's context.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            monitor.StartFileMonitoring(path);
            System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            // One second gives the worker time to read the file before the entries are checked.
            System.Threading.Thread.Sleep(1000);
            monitor.SetMonitoringStatus(true);
            lock (entries)
            {
                Assert.Single(entries);
                Assert.Equal("disk full", entries[0].Message);
                // Continuation lines keep their leading spaces and newline and become the entry's
                // ExceptionMessage.
                Assert.Equal("  at Save\n", entries[0].ExceptionMessage);
            }
            System.IO.File.Delete(path);
        }

        [Fact]
        public void LogEntriesSortByEachMessageSortMethod()
        {
            // The log viewer sorts its grid by these LogEntry properties, and on equal values the
            // newest first (LogViewer.ApplySettings); a Timestamp sort is newest first alone. Each
            // is given with the order it puts the entries below in, by their messages.
            Dictionary<MessageSortMethod, (string Property, string Order)> sorts = new Dictionary<MessageSortMethod, (string, string)>
            {
                { MessageSortMethod.Timestamp, ("TimeStamp", "cab") },
                { MessageSortMethod.Priority, ("LogPriority", "abc") },
                { MessageSortMethod.Logger, ("Logger", "cba") },
                { MessageSortMethod.Component, ("Component", "cab") },
                { MessageSortMethod.Message, ("Message", "abc") },
                { MessageSortMethod.Exception, ("ExceptionMessage", "bca") }
            };
            // The entries are one second apart: b at time, a one second later, c two seconds
            // later.
            DateTime time = new DateTime(2020, 1, 2, 3, 4, 5);
            LogEntry[] entries =
            {
                new LogEntry(ManagedLoggingLevel.Error, time, "Spinnaker", "Thread 2", "b", "disk full"),
                new LogEntry(ManagedLoggingLevel.Fatal, time.AddSeconds(1), "SpinnakerNETGUI", "Thread 1", "a", ""),
                new LogEntry(ManagedLoggingLevel.Debug, time.AddSeconds(2), "Spinnaker", "Thread 1", "c", null)
            };

            foreach (MessageSortMethod method in Enum.GetValues(typeof(MessageSortMethod)))
            {
                // The property is looked up by name through TypeDescriptor, the way a bound grid
                // column finds it; Comparer<object>.Default then compares the boxed values.
                PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(LogEntry))[sorts[method].Property];
                // Timestamp sorts descending alone; every other method sorts ascending and breaks
                // ties by newest first. Example for Component: a and c share 'Thread 1', which
                // sorts before 'Thread 2', and c is newer, giving c, a, b; for Logger, b and c
                // share 'Spinnaker', ahead of 'SpinnakerNETGUI', giving c, b, a.
                IEnumerable<LogEntry> sorted = method == MessageSortMethod.Timestamp ? entries.OrderByDescending(e => property.GetValue(e), Comparer<object>.Default) :
                    entries.OrderBy(e => property.GetValue(e), Comparer<object>.Default).ThenByDescending(e => e.TimeStamp);
                // Enum.GetValues walks every MessageSortMethod, so a member with no row in sorts
                // makes the dictionary lookup throw KeyNotFoundException.
                Assert.Equal(sorts[method].Order, string.Concat(sorted.Select(e => e.Message)));
            }
        }
    }

    /// <summary>
    /// DeviceDriverControl on a copy of the SetupAPI stand-in's sample PC.
    /// </summary>
    [Collection("SpinSwitchConsole")]
    public class GUIDeviceDriverTests
    {
        /// <summary>
        /// Depth-first search: matches among direct children come first, then each child's subtree
        /// in turn. Concat and FirstOrDefault are lazy, so the search stops at the first hit, and
        /// null comes back when nothing matches.
        /// </summary>
        static T Find<T>(Control control, Func<T, bool> match) where T : Control
        {
            return control.Controls.OfType<T>().Where(match)
                .Concat(control.Controls.Cast<Control>().Select(child => Find(child, match)))
                .FirstOrDefault(found => found != null);
        }

        [Fact]
        public void CameraOnAThirdPartyDriverIsFoundUnderItsAdapterAndSwitched()
        {
            // The test body runs inside the scope of a SpinSwitchSetupApiTests instance, which is
            // disposed when the block ends.
            using (new SpinSwitchSetupApiTests())
            {
                const string camera = @"USB\VID_2C4A&PID_3300\18120301";
                DeviceDriverControl control = new DeviceDriverControl(InterfaceType.USB3Vision);
                // Only the camera on a third-party driver is returned, keyed by its instance ID.
                Dictionary<string, DeviceElement> found = control.FindU3VCamerasWith3rdPartyDriver();
                Assert.Equal(new[] { camera }, found.Keys);
                // The lower-cased ID still finds the camera's parent PCI adapter.
                Assert.Equal(@"PCI\VEN_1B73&DEV_1100&SUBSYS_00000000&REV_10\4&2F5C1A2&0&00E5", control.FindParentAdapterID(camera.ToLower()));
                // A camera with no driver is listed apart, under no adapter.
                Assert.Equal("", control.FindParentAdapterID(@"USB\VID_2C4A&PID_3301\18120233"));

                // The controls are populated before the camera's element is selected; that element
                // starts on the third-party provider.
                control.PopulateControls();
                control.SetDeviceElement(found[camera]);
                Assert.Equal("libusbK", control.GetDeviceElement().driver.Provider);
                // The first ComboBox found anywhere in the tree is taken as the driver list, which
                // holds two entries.
                ComboBox drivers = Find<ComboBox>(control, c => true);
                Assert.Equal(2, drivers.Items.Count);
                // The wanted driver entry is picked by its text rather than its position; Single
                // fails if none or several match.
                drivers.SelectedIndex = drivers.Items.IndexOf(drivers.Items.Cast<string>().Single(item => item.Contains("Point Grey Research")));
                // Clicking Install switches the selected camera to the chosen driver.
                Find<Button>(control, b => b.Text == "Install").PerformClick();

                Assert.Equal("Point Grey Research", control.GetDeviceElement().driver.Provider);
                Assert.Equal(camera, control.GetDeviceElement().device.InstanceId);
                // After the switch, the camera keeps its instance ID and is no longer reported as
                // on a third-party driver.
                Assert.Empty(control.FindU3VCamerasWith3rdPartyDriver());
            }
        }
    }
}
