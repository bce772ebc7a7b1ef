using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SpinSwitchLibrary;

namespace SpinnakerNET.GUI.Tools
{
    /// <summary>
    /// Switches the driver of a USB camera through SpinSwitchLibrary's DriverControl: it shows the
    /// camera with its installed driver, lists the drivers the system holds for it, and installs
    /// the one chosen. The camera selection also finds with it the cameras that a third-party
    /// driver hides from the camera library, and their host controllers.
    /// </summary>
    internal class DeviceDriverControl : UserControl
    {
        /// <summary>
        /// The provider of our own drivers, as their INF files name it.
        /// </summary>
        private const string OwnDriverProvider = "Point Grey Research";

        private InterfaceType m_interfaceType;

        /// <summary>
        /// The device tree of the last search: each list a host controller (or a device without
        /// one) followed by the cameras under it.
        /// </summary>
        private List<List<DeviceElement>> m_devList;
        private DeviceElement m_deviceElement = new DeviceElement();

        /// <summary>
        /// The drivers of the combo box, in its order.
        /// </summary>
        private List<Driver> m_drivers = new List<Driver>();
        private string m_status = "";
        private bool m_uiReady = false;

        private Label m_deviceLabel;
        private Label m_driverLabel;
        private ComboBox m_driverComboBox;
        private Button m_installButton;
        private Label m_statusLabel;

        public DeviceDriverControl(InterfaceType interfaceType)
        {
            m_interfaceType = interfaceType;
        }

        /// <summary>
        /// True once PopulateControls has built the controls.
        /// </summary>
        public bool UIReady
        {
            get { return m_uiReady; }
        }

        /// <summary>
        /// The WPF window hosting the control, which its Close button closes. It is an object so
        /// that the control loads where WPF does not (a WinForms host leaves it unset).
        /// </summary>
        public object ParentWindow { get; set; }

        public void PopulateControls()
        {
            m_deviceLabel = new Label() { AutoSize = true };
            m_driverLabel = new Label() { AutoSize = true };
            m_driverComboBox = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 420 };
            m_installButton = new Button() { Text = "Install", AutoSize = true };
            m_installButton.Click += InstallButton_Click;
            Button closeButton = new Button() { Text = "Close", AutoSize = true };
            closeButton.Click += CloseButton_Click;
            m_statusLabel = new Label() { AutoSize = true };

            FlowLayoutPanel buttons = new FlowLayoutPanel() { AutoSize = true };
            buttons.Controls.Add(m_installButton);
            buttons.Controls.Add(closeButton);

            TableLayoutPanel table = new TableLayoutPanel() { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            table.Controls.Add(new Label() { Text = "Device:", AutoSize = true }, 0, 0);
            table.Controls.Add(m_deviceLabel, 1, 0);
            table.Controls.Add(new Label() { Text = "Current driver:", AutoSize = true }, 0, 1);
            table.Controls.Add(m_driverLabel, 1, 1);
            table.Controls.Add(new Label() { Text = "Driver to install:", AutoSize = true }, 0, 2);
            table.Controls.Add(m_driverComboBox, 1, 2);
            table.Controls.Add(buttons, 1, 3);
            table.Controls.Add(m_statusLabel, 1, 4);

            Controls.Add(table);
            AutoSize = true;
            m_uiReady = true;
            ShowDeviceElement();
        }

        /// <summary>
        /// Takes the device and lists the drivers the system holds for it.
        /// </summary>
        public void SetDeviceElement(DeviceElement deviceElement)
        {
            m_deviceElement = deviceElement;
            List<List<DeviceElement>> devList = new List<List<DeviceElement>>() { new List<DeviceElement>() { deviceElement } };
            DC_Error result = DriverControl.BuildCompatibleDriverList(devList);
            m_status = result.ErrorCode == 0 ? "" : String.Format("{0} returned 0x{1:X}", result.ErrorMsg, result.ErrorCode);
            ShowDeviceElement();
        }

        /// <summary>
        /// Looks the device up by its instance ID, ignoring case; a device the search does not
        /// find is taken by its ID alone.
        /// </summary>
        public void SetDeviceElement(string instanceId)
        {
            Enumerate();
            DeviceElement found = null;
            foreach (List<DeviceElement> list in m_devList)
            {
                found = found ?? list.Find(de => String.Equals(de.device.InstanceId, instanceId, StringComparison.OrdinalIgnoreCase));
            }
            if (found == null)
            {
                found = new DeviceElement();
                found.device.Name = instanceId;
                found.device.InstanceId = instanceId;
            }
            SetDeviceElement(found);
        }

        public DeviceElement GetDeviceElement()
        {
            return m_deviceElement;
        }

        /// <summary>
        /// Our USB3 cameras whose installed driver comes from another provider, by instance ID.
        /// The camera library does not see them until their driver is switched.
        /// </summary>
        public Dictionary<string, DeviceElement> FindU3VCamerasWith3rdPartyDriver()
        {
            Dictionary<string, DeviceElement> found = new Dictionary<string, DeviceElement>();
            Enumerate();
            foreach (List<DeviceElement> list in m_devList)
            {
                foreach (DeviceElement de in list)
                {
                    if (de.device.DevType == DeviceType.Camera && de.driver.Provider != null && de.driver.Provider != OwnDriverProvider &&
                        Array.Exists(DriverStrings.CameraInstIDs[1], id => de.device.InstanceId.StartsWith(id, StringComparison.OrdinalIgnoreCase)))
                    {
                        found[de.device.InstanceId] = de;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// The instance ID of the host controller the device sits under in the tree of the last
        /// search, or an empty string.
        /// </summary>
        public string FindParentAdapterID(string instanceId)
        {
            if (m_devList == null)
            {
                Enumerate();
            }
            foreach (List<DeviceElement> list in m_devList)
            {
                for (int i = 1; i < list.Count; i++)
                {
                    if (String.Equals(list[i].device.InstanceId, instanceId, StringComparison.OrdinalIgnoreCase))
                    {
                        return list[0].device.InstanceId;
                    }
                }
            }
            return "";
        }

        private void Enumerate()
        {
            m_devList = new List<List<DeviceElement>>();
            // USB3 Vision cameras sit on USB host controllers, and the USB search takes in the
            // USB3 Vision one.
            DriverControl.Enumerate(m_devList, m_interfaceType == InterfaceType.Usb3Vision ? InterfaceType.Usb : m_interfaceType);
        }

        private void ShowDeviceElement()
        {
            if (!m_uiReady)
            {
                return;
            }
            Driver current = m_deviceElement.driver;
            m_deviceLabel.Text = String.Format("{0} ({1})", m_deviceElement.device.Name, m_deviceElement.device.InstanceId);
            m_driverLabel.Text = current.Provider == null ? "No driver installed" :
                String.Format("{0}, version {1} of {2:d} ({3})", current.Name, current.Version, current.Date, current.Provider);

            m_drivers = new List<Driver>();
            m_driverComboBox.Items.Clear();
            foreach (List<Driver> providerDrivers in m_deviceElement.list)
            {
                foreach (Driver driver in providerDrivers)
                {
                    m_drivers.Add(driver);
                    m_driverComboBox.Items.Add(String.Format("{0}, version {1} ({2})", driver.Name, driver.Version, driver.Provider));
                }
            }
            if (m_drivers.Count > 0)
            {
                m_driverComboBox.SelectedIndex = 0;
            }
            m_installButton.Enabled = m_drivers.Count > 0;
            m_statusLabel.Text = m_status;
        }

        private void InstallButton_Click(object sender, EventArgs e)
        {
            DC_Error result = DriverControl.InstallDriver(m_deviceElement, m_drivers[m_driverComboBox.SelectedIndex]);
            string status;
            if (result.ErrorCode == 0)
            {
                status = "Driver installed.";
            }
            else if (result.ErrorCode == DriverControl.DC_ERROR_REBOOTREQUIRED)
            {
                status = "Driver installed. A reboot is required to complete the installation.";
            }
            else
            {
                status = String.Format("{0} returned 0x{1:X}", result.ErrorMsg, result.ErrorCode);
            }

            // The device is read anew, with the driver it has now.
            SetDeviceElement(m_deviceElement.device.InstanceId);
            m_status = status;
            m_statusLabel.Text = status;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            if (ParentWindow != null)
            {
                CloseParentWindow();
            }
        }

        /// <summary>
        /// The one place that names WPF, compiled only when a WPF host has set ParentWindow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseParentWindow()
        {
            ((System.Windows.Window)ParentWindow).Close();
        }
    }
}
