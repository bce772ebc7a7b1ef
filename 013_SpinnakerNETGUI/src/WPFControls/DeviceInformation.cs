/*
 * Reads identifying and network details of a camera and of the system interface it sits on from a
 * GenApi node map, and caches each one as a string, enum or flag that read-only properties return.
 * A constructor stores the map and runs FetchDeviceInformation and then FetchInterfaceInformation.
 * Update runs both again on the stored map to refresh the cache. Most nodes are read in their own
 * try/catch, so a missing, unreadable or failing node only leaves its field as it was (or sets
 * "N/A" for the device IP and firmware) and writes a debug line. Integer address nodes are turned
 * into dotted-decimal text according to host byte order.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Net;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Holds a snapshot rather than a live view. The properties never touch the node map, so their
    /// values change only when a constructor or Update runs a fetch.
    /// </summary>
    public class DeviceInformation
    {

        #region Node_Names

        // DeviceInfo
        private const string DeviceModelNameNode = "DeviceModelName";
        /// <summary>
        /// Each constant is a node name passed to GetNode and must match a node name in the map.
        /// The fetch code treats a null node, an unreadable node and an exception alike, so a name
        /// the map lacks simply leaves its field unchanged.
        /// </summary>
        private const string DeviceVendorNameNode = "DeviceVendorName";
        private const string GevDeviceIPAddressNode = "GevDeviceIPAddress";
        private const string GevDeviceMACAddressNode = "GevDeviceMACAddress";
        private const string GevDeviceSubnetNode = "GevDeviceSubnetMask";
        private const string DeviceDisplayNameNode = "DeviceDisplayName";
        private const string DeviceTypeNode = "DeviceType";
        private const string DeviceFirmwareNode = "DeviceVersion";
        private const string DeviceIDNode = "DeviceID";
        private const string DeviceSerialNumberNode = "DeviceSerialNumber";
        private const string DeviceAccessModeNode = "DeviceAccessStatus";
        private const string DeviceInstanceIdNode = "DeviceInstanceId";

        //Interface info (GigEInterface only)
        private const string InterfaceIDNode = "InterfaceID";
        /// <summary>
        /// These interface nodes are looked up in the same map that was given to the constructor,
        /// so they only produce values when that map exposes them.
        /// </summary>
        private const string InterfaceDisplayNameNode = "InterfaceDisplayName";
        private const string InterfaceTypeNode = "InterfaceType";
        private const string GevInterfaceMACAddressNode = "GevInterfaceMACAddress";
        private const string GevInterfaceSubnetIPAddressNode = "GevInterfaceSubnetIPAddress";
        private const string GevInterfaceSubnetMaskNode = "GevInterfaceSubnetMask";
        private const string GevInterfaceGatewayNode = "GevInterfaceGateway";
        private const string FilterDriverStatusNode = "FilterDriverStatus";

        #endregion Node_Names

        /// <summary>
        /// Kept so that Update can fetch again. It stays null when a constructor received a null
        /// map, and in that case Update throws instead of fetching.
        /// </summary>
        INodeMap _nodemap = null;

        #region Fields

        /// <summary>
        /// String fields start empty. The incompatible-device fallback at the end of
        /// FetchDeviceInformation tests the serial number, vendor and model for exactly this empty
        /// value.
        /// </summary>
        private string _deviceModel = string.Empty;
        private string _deviceId = string.Empty;
        private string _deviceSerialNumber = string.Empty;
        private string _vendor = string.Empty;
        private string _deviceIpAddress = string.Empty;
        private string _deviceMacAddress = string.Empty;
        private string _deviceSubnetMask = string.Empty;
        private string _deviceFirmwareVersion = string.Empty;
        private string _deviceDisplayName = string.Empty;
        /// <summary>
        /// Remains Custom whenever the DeviceType node is missing or unreadable, because the fetch
        /// only assigns this field on a successful read.
        /// </summary>
        private DeviceTypeEnum _deviceType = DeviceTypeEnum.Custom;
        private string _deviceAccessMode = string.Empty;
        private string _interfaceIpAddress = string.Empty;
        private string _interfaceMacAddress = string.Empty;
        private string _interfaceSubnetMask = string.Empty;
        private string _interfaceGateway = string.Empty;
        private InterfaceTypeEnum _interfaceType = InterfaceTypeEnum.Custom;
        private string _interfaceDisplayName = string.Empty;
        private string _interfaceID = string.Empty;
        private string _deviceInstanceID = string.Empty;
        /// <summary>
        /// Stays false until FetchInterfaceInformation finds a readable FilterDriverStatus node.
        /// </summary>
        private bool _filterDriverStatus = false;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Device model name
        /// </summary>
        public string DeviceModelName
        {
            get
            {
                // Returns whatever the last fetch cached, or the empty default if DeviceModelName
                // was never readable. If serial, vendor and model all came back empty, this may
                // hold the IncompatibleDeviceModelName value instead.
                return _deviceModel;
            }
        }

        /// <summary>
        /// Device vendor name
        /// </summary>
        public string DeviceVendorName
        {
            get
            {
                return _vendor;
            }
        }

        /// <summary>
        /// IP Address of device
        /// </summary>
        public string GevDeviceIPAddress
        {
            get
            {
                // Holds dotted-decimal text, or "N/A" when the node was unreadable or its read
                // threw. It stays empty only if no device fetch has run.
                return _deviceIpAddress;
            }
        }

        /// <summary>
        /// MAC Address of device
        /// </summary>
        public string GecDeviceMacAddress
        {
            get
            {
                // Holds the text produced by UtilityClass.LongToMacAddressString from the node's
                // integer value. It stays empty if the node was never readable.
                return _deviceMacAddress;
            }
        }

        /// <summary>
        /// Subnet Mask of device
        /// </summary>
        public string GevDeviceSubnetMask
        {
            get
            {
                return _deviceSubnetMask;
            }
        }

        /// <summary>
        /// Transport Layer Type (GigEVision, etc.)
        /// </summary>
        public DeviceTypeEnum DeviceTLType
        {
            get
            {
                return _deviceType;
            }
        }

        /// <summary>
        /// Device Display Name
        /// </summary>
        public string DeviceDisplayName
        {
            get
            {
                return _deviceDisplayName;
            }
        }

        /// <summary>
        /// Device Firmware/Software Version
        /// </summary>
        public string DeviceFirmwareVersion
        {
            get
            {
                // Holds "N/A" when the DeviceVersion node was unreadable or failed, so an empty
                // value here means no device fetch has run.
                return _deviceFirmwareVersion;
            }
        }

        /// <summary>
        /// Device ID
        /// </summary>
        public string DeviceID
        {
            get
            {
                return _deviceId;
            }
        }

        /// <summary>
        /// Serial Number
        /// </summary>
        public string DeviceSerialNumber
        {
            get
            {
                return _deviceSerialNumber;
            }
        }

        /// <summary>
        /// Device Access Mode
        /// </summary>
        public string DeviceAccessMode
        {
            get
            {
                // Holds the symbolic name of the current DeviceAccessStatus entry (Value.String),
                // not its integer value.
                return _deviceAccessMode;
            }
        }

        //Interface Properties

        /// <summary>
        /// IP Address of interface subnet.  This is distinct from <see cref="DeviceInformation.GevDeviceIPAddress"/>
        /// in that this information resides in the <see cref="INodeMap"/> of the system Interface - not the
        /// individual device.
        /// </summary>
        public string GevInterfaceSubnetIPAddress
        {
            get
            {
                return _interfaceIpAddress;
            }
        }

        /// <summary>
        /// MAC Address of interface subnet.  This is distinct from <see cref="DeviceInformation.GecDeviceMacAddress"/>
        /// in that this information resides in the <see cref="INodeMap"/> of the system Interface - not the
        /// individual device.
        /// </summary>
        public string GevInterfaceMacAddress
        {
            get
            {
                return _interfaceMacAddress;
            }
        }

        /// <summary>
        /// Subnet mask of interface subnet.  This is distinct from <see cref="DeviceInformation.GevDeviceSubnetMask"/>
        /// in that this information resides in the <see cref="INodeMap"/> of the system Interface - not the
        /// individual device.
        /// </summary>
        public string GevInterfaceSubnetMask
        {
            get
            {
                return _interfaceSubnetMask;
            }
        }

        /// <summary>
        /// Gateway address of interface subnet.  This information resides in the
        /// <see cref="INodeMap"/> of the system Interface - not the individual device.
        /// </summary>
        public string GevInterfaceGateway
        {
            get
            {
                return _interfaceGateway;
            }
        }

        /// <summary>
        /// Transport Type of interface (GigE, USB3, etc.) This is distinct from 
        /// <see cref="DeviceInformation.DeviceTLType"/> in that indicates the type
        /// of the system interface - not the individual device.
        /// </summary>
        public InterfaceTypeEnum InterfaceType
        {
            get
            {
                return _interfaceType;
            }
        }

        /// <summary>
        /// Display name of system interface.  This is distinct from 
        /// <see cref="DeviceInformation.DeviceDisplayName"/> in that indicates the type
        /// of the system interface - not the individual device.
        /// </summary>
        public string InterfaceDisplayName
        {
            get
            {
                return _interfaceDisplayName;
            }
        }

        /// <summary>
        /// String containing the interface id.  This is distinct from 
        /// <see cref="DeviceInformation.DeviceID"/> in that indicates the 
        /// system interface - not the individual device.
        /// </summary>
        public string InterfaceID
        {
            get
            {
                return _interfaceID;
            }
        }

        /// <summary>
        /// String containing the device instance id.
        /// </summary>
        public string DeviceInstanceId
        {
            get
            {
                return _deviceInstanceID;
            }
        }

        /// <summary>
        /// Filter driver status of interface.
        /// This is distinct from the <see cref="DeviceInformation.DeviceAccessMode"/> property
        /// in that it relates to the system interface - not the individual device.
        /// </summary>
        public bool FilterDriverStatus
        {
            get
            {
                // True only when the interface's current FilterDriverStatus entry has the same
                // integer value as its entry named "Enabled".
                return _filterDriverStatus;
            }
        }

        #endregion Properties

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="map">INodeMap of a device</param>
        public DeviceInformation(INodeMap map)
        {
            // With a null map the constructor returns early, leaving every field at its default
            // and _nodemap null, so a later Update call throws.
            if (map == null)
            {
                return;
            }
            _nodemap = map;
            // Device fields are read first, and the two fetches write to separate fields.
            FetchDeviceInformation(_nodemap);
            FetchInterfaceInformation(_nodemap);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="map">INodeMap of a device</param>
        public DeviceInformation(INodeMap map, bool fetchAttachedDeviceInformation)
        {
            if (map == null)
            {
                return;
            }
            _nodemap = map;
            // When false, the device fields keep their defaults and only interface data is read. A
            // later Update still fetches both sets.
            if (fetchAttachedDeviceInformation)
            {
                FetchDeviceInformation(_nodemap);
            }
            FetchInterfaceInformation(_nodemap);
        }

        /// <summary>
        /// Updates cached Device and Interface information using
        /// current device and interface node map object.
        /// </summary>
        public void Update()
        {
            if (_nodemap == null)
            {
                // Update needs a stored map and raises this exception explicitly rather than
                // failing inside GetNode.
                throw new NullReferenceException("Nodemap object is null");
            }
            FetchDeviceInformation(_nodemap);
            FetchInterfaceInformation(_nodemap);
        }

        #region Helper Methods

        #region Fetch_Interface_Information

        /// <summary>
        /// Fetches <see cref="INodeMap"/> of interface
        /// for information and instantiates appropriate properties.
        /// </summary>
        /// <param name="map">INodeMap of Interface</param>
        private void FetchInterfaceInformation(INodeMap map)
        {
            StringReg interfaceIDRegex;
            try
            {
                interfaceIDRegex = map.GetNode<StringReg>(InterfaceIDNode);
                if (interfaceIDRegex != null && interfaceIDRegex.IsReadable)
                {
                    // Assigned only on a readable node, so an earlier value survives a failed
                    // refresh.
                    _interfaceID = interfaceIDRegex.Value;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", InterfaceIDNode, ex.Message));
            }
            
            StringReg interfaceName;
            try
            {
                interfaceName = map.GetNode<StringReg>(InterfaceDisplayNameNode);
                if (interfaceName != null && interfaceName.IsReadable)
                {
                    _interfaceDisplayName = interfaceName.Value;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", InterfaceDisplayNameNode, ex.Message));
            }

            Enumeration ifaceTypeEnumeration;
            try
            {
                ifaceTypeEnumeration = map.GetNode<Enumeration>(InterfaceTypeNode);
                if (ifaceTypeEnumeration != null && ifaceTypeEnumeration.IsReadable)
                {
                    // The node's integer value is cast straight to InterfaceTypeEnum, so the
                    // numbering of the node's entries has to match the enum's member values. A C#
                    // enum cast does not reject numbers that have no named member.
                    _interfaceType = (InterfaceTypeEnum)ifaceTypeEnumeration.Value.Int;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", InterfaceTypeNode, ex.Message));
            }

            Integer ifaceSubNetIpAddressEnum;
            byte[] ipAddressBytes;
            try
            {
                ifaceSubNetIpAddressEnum = map.GetNode<Integer>(GevInterfaceSubnetIPAddressNode);
                if (ifaceSubNetIpAddressEnum != null && ifaceSubNetIpAddressEnum.IsReadable)
                {
                    // On a little-endian host, BitConverter.GetBytes((uint)value) puts the lowest
                    // byte first. The (uint) cast keeps the low 32 bits so that exactly four bytes
                    // result.
                    if (BitConverter.IsLittleEndian)
                    {
                        ipAddressBytes = BitConverter.GetBytes((uint)ifaceSubNetIpAddressEnum.Value);
                        Array.Reverse(ipAddressBytes);
                        _interfaceIpAddress = string.Join(".", ipAddressBytes.Select(n => n.ToString()));
                    }
                    else
                    {
                        _interfaceIpAddress = new IPAddress(BitConverter.GetBytes(ifaceSubNetIpAddressEnum.Value)).ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", GevInterfaceSubnetIPAddressNode, ex.Message));
            }

            Integer ifaceMacAddrInt;
            try
            {
                ifaceMacAddrInt = map.GetNode<Integer>(GevInterfaceMACAddressNode);
                if (ifaceMacAddrInt != null && ifaceMacAddrInt.IsReadable)
                {
                    // The raw integer is handed to UtilityClass.LongToMacAddressString for
                    // formatting. The field is left as it was if the node is unreadable.
                    _interfaceMacAddress = UtilityClass.LongToMacAddressString(ifaceMacAddrInt.Value);
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", GevInterfaceMACAddressNode, ex.Message));
            }

            Integer ifaceSubetMask;
            try
            {
                ifaceSubetMask = map.GetNode<Integer>(GevInterfaceSubnetMaskNode);
                if (ifaceSubetMask != null && ifaceSubetMask.IsReadable)
                {
                    if (BitConverter.IsLittleEndian)
                    {
                        ipAddressBytes = BitConverter.GetBytes((uint)ifaceSubetMask.Value);
                        Array.Reverse(ipAddressBytes);
                        _interfaceSubnetMask = string.Join(".", ipAddressBytes.Select(n => n.ToString()));
                    }
                    else
                    {
                        _interfaceSubnetMask = new IPAddress(BitConverter.GetBytes(ifaceSubetMask.Value)).ToString();
                    }
                }

            }
            catch(Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", GevInterfaceSubnetMaskNode, ex.Message));
            }

            Integer ifaceGateway;
            try
            {
                ifaceGateway = map.GetNode<Integer>(GevInterfaceGatewayNode);
                if (ifaceGateway != null && ifaceGateway.IsReadable)
                {
                    if (BitConverter.IsLittleEndian)
                    {
                        // The gateway integer goes through the same little-endian reverse-and-join
                        // conversion as the interface IP and subnet mask.
                        ipAddressBytes = BitConverter.GetBytes((uint)ifaceGateway.Value);
                        Array.Reverse(ipAddressBytes);
                        _interfaceGateway = string.Join(".", ipAddressBytes.Select(n => n.ToString()));
                    }
                    else
                    {
                        _interfaceGateway = new IPAddress(BitConverter.GetBytes(ifaceGateway.Value)).ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", GevInterfaceGatewayNode, ex.Message));
            }

            Enumeration filterDriveStatus;
            IEnumEntry filterDriverStatusEntry;
            try
            {
                filterDriveStatus = map.GetNode<Enumeration>(FilterDriverStatusNode);
                if (filterDriveStatus != null && filterDriveStatus.IsReadable)
                {
                    // Looks up the entry named "Enabled" so that its integer value can be compared
                    // with the node's current value, rather than comparing names.
                    filterDriverStatusEntry = filterDriveStatus.GetEntryByName("Enabled");
                    if (filterDriverStatusEntry != null && filterDriverStatusEntry.IsReadable)
                    {
                        // Compares integers. For example, if the current entry's Int is 1 and the
                        // "Enabled" entry's Value is 1, the status is true. Any other current
                        // entry gives false.
                        _filterDriverStatus = (filterDriveStatus.Value.Int == filterDriverStatusEntry.Value);
                    }
                    else
                    {
                        // A missing or unreadable "Enabled" entry forces false. If the
                        // FilterDriverStatus node itself is unreadable, the previous value is kept
                        // instead.
                        _filterDriverStatus = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", FilterDriverStatusNode, ex.Message));
            }
            
        }
        #endregion Fetch_Interface_Information

        #region Fetch_Device_Information

        /// <summary>
        /// Fetches <see cref="INodeMap"/> of device for information and instantiates appropriate properties.
        /// </summary>
        /// <param name="map">INodeMap of device</param>
        private void FetchDeviceInformation(INodeMap map)
        {
            #region DeviceDisplayName
            StringReg deviceDisplayName;
            try
            {
                deviceDisplayName = map.GetNode<StringReg>(DeviceDisplayNameNode);
                if (deviceDisplayName != null && deviceDisplayName.IsReadable)
                {
                    // Like most reads in this method, this keeps the old value when the node is
                    // unreadable, so an Update never clears a field that was already set.
                    _deviceDisplayName = deviceDisplayName.Value;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", DeviceDisplayNameNode, ex.Message));
            }
            #endregion DeviceDisplayName

            #region DeviceModelName
            StringReg deviceModelName;
            try
            {
                deviceModelName = map.GetNode<StringReg>(DeviceModelNameNode);
                if (deviceModelName != null && deviceModelName.IsReadable)
                {
                    _deviceModel = deviceModelName.Value;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", DeviceModelNameNode, ex.Message));
            }
            #endregion DeviceModelName

            #region DeviceVendorName
            StringReg deviceVendorName;
            try
            {
                deviceVendorName = map.GetNode<StringReg>(DeviceVendorNameNode);
                if (deviceVendorName != null && deviceVendorName.IsReadable)
                {
                    _vendor = deviceVendorName.Value;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", DeviceVendorNameNode, ex.Message));
            }
            #endregion DeviceVendorName

            // Declared outside the IP region because the subnet block below reuses the same byte
            // buffer.
            Integer ipAddress;
            byte[] ipAddressBytes;
            #region GigEDeviceIPAddress
            try
            {
                ipAddress = map.GetNode<Integer>(GevDeviceIPAddressNode);
                if (ipAddress != null && ipAddress.IsReadable)
                {
                    if (BitConverter.IsLittleEndian)
                    {
                        ipAddressBytes = BitConverter.GetBytes((uint)ipAddress.Value);
                        Array.Reverse(ipAddressBytes);
                        _deviceIpAddress = string.Join(".", ipAddressBytes.Select(n => n.ToString()));
                    }
                    else
                    {
                        _deviceIpAddress = new IPAddress(BitConverter.GetBytes(ipAddress.Value)).ToString();
                    }

                }
                else
                {
                    // "N/A" marks a node that exists but cannot be read, as opposed to the empty
                    // default, which means no device fetch has run.
                    _deviceIpAddress = "N/A";
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", GevDeviceIPAddressNode, ex.Message));
                // An exception also yields "N/A", so after any device fetch this field is never
                // left empty.
                _deviceIpAddress = "N/A";

            }

            #endregion GigEDeviceIPAddress

            Integer macAddrInt;
            #region GigEDeviceMacAddress
            try
            {
                macAddrInt = map.GetNode<Integer>(GevDeviceMACAddressNode);
                if (macAddrInt != null && macAddrInt.IsReadable)
                {
                    // Unlike the IP address, an unreadable MAC node leaves the field as it was
                    // rather than setting "N/A".
                    _deviceMacAddress = UtilityClass.LongToMacAddressString(macAddrInt.Value);
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", GevDeviceMACAddressNode, ex.Message));
            }

            #endregion GigEDeviceMacAddress

            #region GigEDeviceSubNet
            Integer subNet;
            try
            {
                subNet = map.GetNode<Integer>(GevDeviceSubnetNode);
                if (subNet != null && subNet.IsReadable)
                {
                    if (BitConverter.IsLittleEndian)
                    {
                        ipAddressBytes = BitConverter.GetBytes((uint)subNet.Value);
                        Array.Reverse(ipAddressBytes);
                        // This converts the subnet mask with the same little-endian
                        // reverse-and-join steps as the device IP address above.
                        _deviceSubnetMask = string.Join(".", ipAddressBytes.Select(n => n.ToString()));
                    }
                    else
                    {
                        _deviceSubnetMask = new IPAddress(BitConverter.GetBytes(subNet.Value)).ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", GevDeviceSubnetNode, ex.Message));
            }
            #endregion GigEDeviceSubNet

            #region DeviceFirmware
            StringReg deviceFirmware;
            try
            {
                deviceFirmware = map.GetNode<StringReg>(DeviceFirmwareNode);
                if (deviceFirmware != null && deviceFirmware.IsReadable)
                {
                    _deviceFirmwareVersion = deviceFirmware.Value;
                }
                else
                {
                    // Firmware follows the IP pattern: it is set to "N/A" both here and in the
                    // catch, so the field always holds either a version string or "N/A" after a
                    // device fetch.
                    _deviceFirmwareVersion = "N/A";
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", DeviceFirmwareNode, ex.Message));
                _deviceFirmwareVersion = "N/A";
            }

            #endregion DeviceFirmware

            #region DeviceType
            Enumeration deviceTypeRaw;
            try
            {
                deviceTypeRaw = map.GetNode<Enumeration>(DeviceTypeNode);
                if (deviceTypeRaw != null && deviceTypeRaw.IsReadable)
                {
                    // The node's integer is cast directly to DeviceTypeEnum, which relies on the
                    // node's entry numbering matching the enum's member values.
                    _deviceType = (DeviceTypeEnum)deviceTypeRaw.Value.Int;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", DeviceTypeNode, ex.Message));
            }
            #endregion DeviceType

            #region DeviceID
            StringReg deviceID;
            try
            {
                deviceID = map.GetNode<StringReg>(DeviceIDNode);
                // Both the ID and the serial number also require IsAvailable, a check that the
                // other string reads in this method do not make.
                if (deviceID != null && deviceID.IsAvailable && deviceID.IsReadable)
                {
                    _deviceId = deviceID.Value;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", DeviceIDNode, ex.Message));
            }

            #endregion DeviceID

            #region DeviceSerialNumber
            StringReg deviceSerialNumber;
            try
            {
                deviceSerialNumber = map.GetNode<StringReg>(DeviceSerialNumberNode);
                if (deviceSerialNumber != null && deviceSerialNumber.IsAvailable && deviceSerialNumber.IsReadable)
                {
                    _deviceSerialNumber = deviceSerialNumber.Value;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", DeviceSerialNumberNode, ex.Message));
            }

            #endregion DeviceSerialNumber

            #region DeviceAccessMode
            Enumeration deviceAccessMode;
            try
            {
                deviceAccessMode = map.GetNode<Enumeration>(DeviceAccessModeNode);
                if (deviceAccessMode != null && deviceAccessMode.IsReadable)
                {
                    // Stores the entry's name text rather than its integer, so DeviceAccessMode is
                    // displayable as it is.
                    _deviceAccessMode = deviceAccessMode.Value.String;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", DeviceAccessModeNode, ex.Message));
            }
            #endregion DeviceAccessMode

            #region DeviceInstanceID
            StringReg deviceInstanceID;
            try
            {
                deviceInstanceID = map.GetNode<StringReg>(DeviceInstanceIdNode);
                if (deviceInstanceID != null && deviceInstanceID.IsReadable)
                {
                    // The instance ID is read last among the normal nodes and is not used by the
                    // fallback below.
                    _deviceInstanceID = deviceInstanceID.Value;
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(String.Format("Error accessing {0}: {1}", DeviceInstanceIdNode, ex.Message));
            }
            #endregion DeviceInstanceID

            #region IncompatibleDevice
            StringReg incompatibleDeviceID, incompatibleVendorName, incompatibleModelName;
            // The fallback runs only when the serial number, vendor and model are all still empty
            // after the reads above. It therefore has to stay after those reads. Because fields
            // persist, an Update also runs it only while all three remain empty.
            if (_deviceSerialNumber == string.Empty && _vendor == string.Empty && _deviceModel == string.Empty)
            {
                try
                {
                    // All three fallback reads share one try block, so an exception on an earlier
                    // read skips the reads after it.
                    incompatibleDeviceID = map.GetNode<StringReg>("IncompatibleDeviceID");
                    if (incompatibleDeviceID != null && incompatibleDeviceID.IsReadable)
                    {
                        // This overwrites any DeviceID read earlier, while _deviceSerialNumber is
                        // left empty.
                        _deviceId = incompatibleDeviceID.Value;
                    }

                    incompatibleVendorName = map.GetNode<StringReg>("IncompatibleDeviceVendorName");
                    if (incompatibleVendorName != null && incompatibleVendorName.IsReadable)
                    {
                        _vendor = incompatibleVendorName.Value;
                    }

                    incompatibleModelName = map.GetNode<StringReg>("IncompatibleDeviceModelName");
                    if (incompatibleModelName != null && incompatibleModelName.IsReadable)
                    {
                        // The model name comes last, and once it is set, later Update calls no
                        // longer enter this fallback.
                        _deviceModel = incompatibleModelName.Value;
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(String.Format("Error accessing {0}: {1}", DeviceInstanceIdNode, ex.Message));
                }
            }
            #endregion IncompatibleDevice
        }
        #endregion Fetch_Device_Information

        #endregion Helper_Methods
    }
}
