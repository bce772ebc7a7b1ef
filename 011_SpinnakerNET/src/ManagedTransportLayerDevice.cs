/*
 * Builds a managed view of a transport-layer device node map by looking up a fixed set of named
 * nodes and exposing each as a typed property. The constructor handles one node per try block: it
 * fetches the node by name, takes its handle, and wraps that handle with the node map in a
 * StringNode, Enumeration, Integer, BoolNode or Command. A failure in any block sets only that
 * property to null and moves on, so a missing node does not stop construction. Dispose follows the
 * standard pattern and suppresses finalization.
 */
using System;
using SpinnakerNET.GenApi;

namespace SpinnakerNET
{
    /// <summary>
    /// Every property is public, virtual and settable, and any of them may be null after
    /// construction, so readers must check each one before use rather than assume the node map
    /// supplied it.
    /// </summary>
    public class ManagedTransportLayerDevice : IDisposable
    {
        /// <summary>
        /// A null node map is not rejected up front: the first GetNode call on it throws, the catch
        /// swallows it, and the same happens in every block, leaving an object whose properties are
        /// all null.
        /// </summary>
        public ManagedTransportLayerDevice(NodeMap pNodeMapTLDevice)
        {
            // Shared by all blocks; each block assigns it before reading it, so a value left over
            // from an earlier failed block is never used for a later wrapper.
            Node port = null;
            // Also shared; when GetNode throws, this assignment is skipped for that block, but the
            // wrapper line is skipped too, so a stale handle never reaches a wrapper constructor.
            IntPtr nodeHandle;
            try
            {
                // If GetNode returns null instead of throwing, the Handle read on the next line
                // throws NullReferenceException, which the catch turns into a null property, so a
                // missing node and a lookup error end the same way.
                port = pNodeMapTLDevice.GetNode<Node>("DeviceID");
                nodeHandle = port.Handle;
                // The wrapper gets the node map as well as the raw handle; the wrapper type is
                // fixed per name in this constructor, not read from the node, so changing a node's
                // kind means changing both the wrapper here and the property's declared type.
                DeviceID = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                // Catching Exception hides the cause; a failure here is visible to callers only as
                // a null DeviceID, and the next block runs regardless.
                DeviceID = null;
            }
            // The blocks do not depend on one another, so their order affects only which nodes are
            // fetched first; adding a node means adding one more block like this and a matching
            // property below.
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceSerialNumber");
                nodeHandle = port.Handle;
                DeviceSerialNumber = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceSerialNumber = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceVendorName");
                nodeHandle = port.Handle;
                DeviceVendorName = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceVendorName = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceModelName");
                nodeHandle = port.Handle;
                DeviceModelName = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceModelName = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceType");
                nodeHandle = port.Handle;
                // DeviceType is wrapped as an Enumeration, unlike the string nodes around it, so
                // callers read it through the enumeration wrapper.
                DeviceType = new Enumeration(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceType = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceDisplayName");
                nodeHandle = port.Handle;
                DeviceDisplayName = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceDisplayName = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceAccessStatus");
                nodeHandle = port.Handle;
                // DeviceAccessStatus is also an Enumeration; a null value here means the lookup or
                // wrapping failed, not that the node holds no value.
                DeviceAccessStatus = new Enumeration(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceAccessStatus = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceVersion");
                nodeHandle = port.Handle;
                DeviceVersion = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceVersion = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceUserID");
                nodeHandle = port.Handle;
                DeviceUserID = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceUserID = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceDriverVersion");
                nodeHandle = port.Handle;
                DeviceDriverVersion = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceDriverVersion = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceIsUpdater");
                nodeHandle = port.Handle;
                // BoolNode wrapper; a null DeviceIsUpdater cannot be read as false, since absence
                // and a false value are kept distinct.
                DeviceIsUpdater = new BoolNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceIsUpdater = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevCCP");
                nodeHandle = port.Handle;
                // GevCCP, GUIXMLLocation and GenICamXMLLocation are Enumerations, while the path
                // nodes beside them are StringNodes; each is fetched in its own block, so one of a
                // pair can be present while the other is null.
                GevCCP = new Enumeration(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevCCP = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GUIXMLLocation");
                nodeHandle = port.Handle;
                GUIXMLLocation = new Enumeration(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GUIXMLLocation = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GUIXMLPath");
                nodeHandle = port.Handle;
                GUIXMLPath = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GUIXMLPath = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GenICamXMLLocation");
                nodeHandle = port.Handle;
                GenICamXMLLocation = new Enumeration(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GenICamXMLLocation = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GenICamXMLPath");
                nodeHandle = port.Handle;
                GenICamXMLPath = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GenICamXMLPath = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceIPAddress");
                nodeHandle = port.Handle;
                // This and the following address, mask and gateway nodes are wrapped as Integer
                // rather than StringNode, so callers receive them through the integer wrapper.
                GevDeviceIPAddress = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceIPAddress = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceSubnetMask");
                nodeHandle = port.Handle;
                GevDeviceSubnetMask = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceSubnetMask = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceMACAddress");
                nodeHandle = port.Handle;
                GevDeviceMACAddress = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceMACAddress = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceGateway");
                nodeHandle = port.Handle;
                GevDeviceGateway = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceGateway = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceLinkSpeed");
                nodeHandle = port.Handle;
                DeviceLinkSpeed = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceLinkSpeed = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevVersionMajor");
                nodeHandle = port.Handle;
                // Major and minor version are separate Integer nodes fetched in separate blocks,
                // so one can be null while the other is set.
                GevVersionMajor = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevVersionMajor = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevVersionMinor");
                nodeHandle = port.Handle;
                GevVersionMinor = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevVersionMinor = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceModeIsBigEndian");
                nodeHandle = port.Handle;
                GevDeviceModeIsBigEndian = new BoolNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceModeIsBigEndian = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceReadAndWriteTimeout");
                nodeHandle = port.Handle;
                // Timeout and retry count are Integer wrappers like the address nodes; nothing in
                // this class validates or bounds their values.
                GevDeviceReadAndWriteTimeout = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceReadAndWriteTimeout = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceMaximumRetryCount");
                nodeHandle = port.Handle;
                GevDeviceMaximumRetryCount = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceMaximumRetryCount = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDevicePort");
                nodeHandle = port.Handle;
                GevDevicePort = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDevicePort = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceDiscoverMaximumPacketSize");
                nodeHandle = port.Handle;
                // Wrapped as a Command rather than a value wrapper, as are GevDeviceAutoForceIP
                // and GevDeviceForceIP below; a null here means the lookup or wrapping failed.
                GevDeviceDiscoverMaximumPacketSize = new Command(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceDiscoverMaximumPacketSize = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceMaximumPacketSize");
                nodeHandle = port.Handle;
                GevDeviceMaximumPacketSize = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceMaximumPacketSize = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceIsWrongSubnet");
                nodeHandle = port.Handle;
                GevDeviceIsWrongSubnet = new BoolNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceIsWrongSubnet = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceAutoForceIP");
                nodeHandle = port.Handle;
                GevDeviceAutoForceIP = new Command(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceAutoForceIP = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceForceIP");
                nodeHandle = port.Handle;
                // GevDeviceForceIP and the three Integer nodes after it are fetched in separate
                // blocks, so the command can be present while some of the address, mask or gateway
                // values beside it are null, or the reverse.
                GevDeviceForceIP = new Command(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceForceIP = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceForceIPAddress");
                nodeHandle = port.Handle;
                GevDeviceForceIPAddress = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceForceIPAddress = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceForceSubnetMask");
                nodeHandle = port.Handle;
                GevDeviceForceSubnetMask = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceForceSubnetMask = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("GevDeviceForceGateway");
                nodeHandle = port.Handle;
                GevDeviceForceGateway = new Integer(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                GevDeviceForceGateway = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceMulticastMonitorMode");
                nodeHandle = port.Handle;
                DeviceMulticastMonitorMode = new BoolNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceMulticastMonitorMode = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceEndianessMechanism");
                nodeHandle = port.Handle;
                // DeviceEndianessMechanism keeps this spelling in both the name string and the
                // property name; the string must match the node map's name or the lookup fails and
                // the property stays null.
                DeviceEndianessMechanism = new Enumeration(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceEndianessMechanism = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceInstanceId");
                nodeHandle = port.Handle;
                DeviceInstanceId = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceInstanceId = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceLocation");
                nodeHandle = port.Handle;
                DeviceLocation = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceLocation = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceCurrentSpeed");
                nodeHandle = port.Handle;
                // DeviceCurrentSpeed is an Enumeration, while DeviceLinkSpeed above is an Integer,
                // so the two speed properties are read through different wrappers.
                DeviceCurrentSpeed = new Enumeration(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceCurrentSpeed = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DeviceU3VProtocol");
                nodeHandle = port.Handle;
                DeviceU3VProtocol = new BoolNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DeviceU3VProtocol = null;
            }
            try
            {
                port = pNodeMapTLDevice.GetNode<Node>("DevicePortId");
                nodeHandle = port.Handle;
                // Last block; after it the constructor returns normally with any number of
                // properties set, from none to all of them.
                DevicePortId = new StringNode(pNodeMapTLDevice, nodeHandle);
            }
            catch (Exception)
            {
                DevicePortId = null;
            }
        }

        private void DestroyDevice()
        {
        }

        /// <summary>
        /// Set by the constructor to a StringNode or to null; the public setter lets any caller
        /// replace it afterwards, and nothing in this class checks the new value.
        /// </summary>
        public virtual StringNode DeviceID { get; set; }

        public virtual StringNode DeviceSerialNumber { get; set; }

        public virtual StringNode DeviceVendorName { get; set; }

        public virtual StringNode DeviceModelName { get; set; }

        /// <summary>
        /// Declared as Enumeration to match the wrapper the constructor builds for this node; the
        /// two must be kept in step.
        /// </summary>
        public virtual Enumeration DeviceType { get; set; }

        public virtual StringNode DeviceDisplayName { get; set; }

        public virtual Enumeration DeviceAccessStatus { get; set; }

        public virtual StringNode DeviceVersion { get; set; }

        public virtual StringNode DeviceUserID { get; set; }

        public virtual StringNode DeviceDriverVersion { get; set; }

        public virtual BoolNode DeviceIsUpdater { get; set; }

        public virtual Enumeration GevCCP { get; set; }

        public virtual Enumeration GUIXMLLocation { get; set; }

        public virtual StringNode GUIXMLPath { get; set; }

        public virtual Enumeration GenICamXMLLocation { get; set; }

        public virtual StringNode GenICamXMLPath { get; set; }

        public virtual Integer GevDeviceIPAddress { get; set; }

        public virtual Integer GevDeviceSubnetMask { get; set; }

        public virtual Integer GevDeviceMACAddress { get; set; }

        public virtual Integer GevDeviceGateway { get; set; }

        public virtual Integer DeviceLinkSpeed { get; set; }

        public virtual Integer GevVersionMajor { get; set; }

        public virtual Integer GevVersionMinor { get; set; }

        public virtual BoolNode GevDeviceModeIsBigEndian { get; set; }

        public virtual Integer GevDeviceReadAndWriteTimeout { get; set; }

        public virtual Integer GevDeviceMaximumRetryCount { get; set; }

        public virtual Integer GevDevicePort { get; set; }

        public virtual Command GevDeviceDiscoverMaximumPacketSize { get; set; }

        public virtual Integer GevDeviceMaximumPacketSize { get; set; }

        public virtual BoolNode GevDeviceIsWrongSubnet { get; set; }

        public virtual Command GevDeviceAutoForceIP { get; set; }

        public virtual Command GevDeviceForceIP { get; set; }

        public virtual Integer GevDeviceForceIPAddress { get; set; }

        public virtual Integer GevDeviceForceSubnetMask { get; set; }

        public virtual Integer GevDeviceForceGateway { get; set; }

        public virtual BoolNode DeviceMulticastMonitorMode { get; set; }

        public virtual Enumeration DeviceEndianessMechanism { get; set; }

        public virtual StringNode DeviceInstanceId { get; set; }

        public virtual StringNode DeviceLocation { get; set; }

        public virtual Enumeration DeviceCurrentSpeed { get; set; }

        /// <summary>
        /// BoolNode, like DeviceIsUpdater; the properties mirror the constructor blocks one to one,
        /// in the same order.
        /// </summary>
        public virtual BoolNode DeviceU3VProtocol { get; set; }

        public virtual StringNode DevicePortId { get; set; }

        /// <summary>
        /// Only the disposing true path reaches DestroyDevice; a call with false does nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DestroyDevice();
            }
        }

        public void Dispose()
        {
            // Dispose(true) runs before SuppressFinalize, so if it throws, finalization is not
            // suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
