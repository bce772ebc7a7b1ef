/*
 * Wraps a fixed list of named nodes from a node map in typed objects, with one public property per
 * node. For each name, the constructor looks the node up, reads its raw handle and builds a
 * StringNode, Enumeration, Integer or Command from the map and that handle. Every lookup sits in
 * its own try/catch. A name that is absent or fails to wrap leaves just that property null, and
 * the remaining names still load. Callers must therefore null-check any property before use, and
 * disposal follows the standard two-method pattern but frees nothing in this class.
 */
using System;
using SpinnakerNET.GenApi;

namespace SpinnakerNET
{
    /// <summary>
    /// Holds no state beyond the wrapper properties. Nothing links one property to another once the
    /// constructor returns, and any of them may be null or may later be replaced through its public
    /// setter.
    /// </summary>
    public class ManagedTransportLayerInterface : IDisposable
    {
        /// <summary>
        /// Runs 48 independent lookups against the same map, each with the same three steps: get
        /// the node, read its handle, build the wrapper. Every block catches System.Exception, so
        /// no exception from a lookup leaves the constructor. The map itself is not kept in a
        /// field; it is only passed to each wrapper constructor.
        /// </summary>
        public ManagedTransportLayerInterface(NodeMap pNodeMapTLDevice)
        {
            // Scratch variable reused by every block. Each block assigns it before reading Handle,
            // so a node left over from an earlier block is never handed to a later wrapper. If
            // GetNode throws, the old value stays but is not read.
            Node node = null;
            // Three kinds of failure land in the catch below: GetNode throwing for an unknown
            // name, GetNode returning null so that reading Handle throws NullReferenceException,
            // or the wrapper constructor throwing.
            try
            {
                // The lookup always asks for the base Node type. The wrapper class for this name
                // is hard-coded two lines below, not taken from the node map.
                node = pNodeMapTLDevice.GetNode<Node>("InterfaceID");
                // Only the raw handle is passed on; the Node object returned by GetNode is not
                // used after this line.
                IntPtr ptr = node.Handle;
                InterfaceID = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                // Auto-properties already start out null, but this assignment still runs the
                // virtual setter. A subclass that overrides a setter sees these calls, including
                // the successful ones, during the base constructor, before the subclass
                // constructor body has run.
                InterfaceID = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("InterfaceDisplayName");
                IntPtr ptr = node.Handle;
                InterfaceDisplayName = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                InterfaceDisplayName = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("InterfaceType");
                IntPtr ptr = node.Handle;
                // Same three steps as the string blocks; only the wrapper class changes, here to
                // Enumeration, built from the same map and the handle just read.
                InterfaceType = new Enumeration(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                InterfaceType = null;
            }
            try
            {
                // This block and the next are independent. If the selector fails to wrap,
                // GevInterfaceGateway is still attempted and may succeed, leaving a value property
                // without its selector.
                node = pNodeMapTLDevice.GetNode<Node>("GevInterfaceGatewaySelector");
                IntPtr ptr = node.Handle;
                GevInterfaceGatewaySelector = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevInterfaceGatewaySelector = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevInterfaceGateway");
                IntPtr ptr = node.Handle;
                GevInterfaceGateway = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevInterfaceGateway = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevInterfaceMACAddress");
                IntPtr ptr = node.Handle;
                GevInterfaceMACAddress = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevInterfaceMACAddress = null;
            }
            try
            {
                // As with the gateway pair, a failure here does not stop
                // GevInterfaceSubnetIPAddress and GevInterfaceSubnetMask below from being wrapped,
                // so callers must check each one separately.
                node = pNodeMapTLDevice.GetNode<Node>("GevInterfaceSubnetSelector");
                IntPtr ptr = node.Handle;
                GevInterfaceSubnetSelector = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevInterfaceSubnetSelector = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevInterfaceSubnetIPAddress");
                IntPtr ptr = node.Handle;
                GevInterfaceSubnetIPAddress = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevInterfaceSubnetIPAddress = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevInterfaceSubnetMask");
                IntPtr ptr = node.Handle;
                GevInterfaceSubnetMask = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevInterfaceSubnetMask = null;
            }
            try
            {
                // Transmit speed, receive speed and MTU are three separate Integer wrappers; any
                // one of them can be null while the others are set.
                node = pNodeMapTLDevice.GetNode<Node>("GevInterfaceTransmitLinkSpeed");
                IntPtr ptr = node.Handle;
                GevInterfaceTransmitLinkSpeed = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevInterfaceTransmitLinkSpeed = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevInterfaceReceiveLinkSpeed");
                IntPtr ptr = node.Handle;
                GevInterfaceReceiveLinkSpeed = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevInterfaceReceiveLinkSpeed = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevInterfaceMTU");
                IntPtr ptr = node.Handle;
                GevInterfaceMTU = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevInterfaceMTU = null;
            }
            try
            {
                // Another Enumeration wrapper; like every block, it does not read the node's
                // value, it only binds the handle.
                node = pNodeMapTLDevice.GetNode<Node>("POEStatus");
                IntPtr ptr = node.Handle;
                POEStatus = new Enumeration(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                POEStatus = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("FilterDriverStatus");
                IntPtr ptr = node.Handle;
                FilterDriverStatus = new Enumeration(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                FilterDriverStatus = null;
            }
            try
            {
                // Each of the next five blocks succeeds or fails on its own. Any subset of the
                // four action Integer properties and ActionCommand can end up null.
                node = pNodeMapTLDevice.GetNode<Node>("GevActionDeviceKey");
                IntPtr ptr = node.Handle;
                GevActionDeviceKey = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevActionDeviceKey = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevActionGroupKey");
                IntPtr ptr = node.Handle;
                GevActionGroupKey = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevActionGroupKey = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevActionGroupMask");
                IntPtr ptr = node.Handle;
                GevActionGroupMask = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevActionGroupMask = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevActionTime");
                IntPtr ptr = node.Handle;
                GevActionTime = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevActionTime = null;
            }
            try
            {
                // Built the same way as the other wrappers; nothing in this class calls the
                // command after wrapping it.
                node = pNodeMapTLDevice.GetNode<Node>("ActionCommand");
                IntPtr ptr = node.Handle;
                ActionCommand = new Command(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                ActionCommand = null;
            }
            try
            {
                // The wrapper class for each name is fixed at this call. Changing the kind of
                // wrapper used for a node means editing this constructor call and the matching
                // property type together, or the assignment will not compile.
                node = pNodeMapTLDevice.GetNode<Node>("DeviceUnlock");
                IntPtr ptr = node.Handle;
                DeviceUnlock = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                DeviceUnlock = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("DeviceUpdateList");
                IntPtr ptr = node.Handle;
                DeviceUpdateList = new Command(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                DeviceUpdateList = null;
            }
            try
            {
                // DeviceCount may load while DeviceSelector fails, or the reverse. Code that pairs
                // them must check both for null.
                node = pNodeMapTLDevice.GetNode<Node>("DeviceCount");
                IntPtr ptr = node.Handle;
                DeviceCount = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                DeviceCount = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("DeviceSelector");
                IntPtr ptr = node.Handle;
                DeviceSelector = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                DeviceSelector = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("DeviceID");
                IntPtr ptr = node.Handle;
                DeviceID = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                DeviceID = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("DeviceVendorName");
                IntPtr ptr = node.Handle;
                DeviceVendorName = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                DeviceVendorName = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("DeviceModelName");
                IntPtr ptr = node.Handle;
                DeviceModelName = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                DeviceModelName = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("DeviceSerialNumber");
                IntPtr ptr = node.Handle;
                DeviceSerialNumber = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                DeviceSerialNumber = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("DeviceAccessStatus");
                IntPtr ptr = node.Handle;
                DeviceAccessStatus = new Enumeration(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                DeviceAccessStatus = null;
            }
            try
            {
                // The four GevDevice address blocks use Integer wrappers, the same as the
                // interface address blocks above.
                node = pNodeMapTLDevice.GetNode<Node>("GevDeviceIPAddress");
                IntPtr ptr = node.Handle;
                GevDeviceIPAddress = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevDeviceIPAddress = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevDeviceSubnetMask");
                IntPtr ptr = node.Handle;
                GevDeviceSubnetMask = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevDeviceSubnetMask = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevDeviceGateway");
                IntPtr ptr = node.Handle;
                GevDeviceGateway = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevDeviceGateway = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevDeviceMACAddress");
                IntPtr ptr = node.Handle;
                GevDeviceMACAddress = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevDeviceMACAddress = null;
            }
            try
            {
                // The incompatible-device group repeats the device group with its own count,
                // selector and detail fields. Each is looked up under its own name and shares
                // nothing with the properties set earlier.
                node = pNodeMapTLDevice.GetNode<Node>("IncompatibleDeviceCount");
                IntPtr ptr = node.Handle;
                IncompatibleDeviceCount = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                IncompatibleDeviceCount = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("IncompatibleDeviceSelector");
                IntPtr ptr = node.Handle;
                IncompatibleDeviceSelector = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                IncompatibleDeviceSelector = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("IncompatibleDeviceID");
                IntPtr ptr = node.Handle;
                IncompatibleDeviceID = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                IncompatibleDeviceID = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("IncompatibleDeviceVendorName");
                IntPtr ptr = node.Handle;
                IncompatibleDeviceVendorName = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                IncompatibleDeviceVendorName = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("IncompatibleDeviceModelName");
                IntPtr ptr = node.Handle;
                IncompatibleDeviceModelName = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                IncompatibleDeviceModelName = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("IncompatibleGevDeviceIPAddress");
                IntPtr ptr = node.Handle;
                IncompatibleGevDeviceIPAddress = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                IncompatibleGevDeviceIPAddress = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("IncompatibleGevDeviceSubnetMask");
                IntPtr ptr = node.Handle;
                IncompatibleGevDeviceSubnetMask = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                IncompatibleGevDeviceSubnetMask = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("IncompatibleGevDeviceMACAddress");
                IntPtr ptr = node.Handle;
                IncompatibleGevDeviceMACAddress = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                IncompatibleGevDeviceMACAddress = null;
            }
            try
            {
                // GevDeviceForceIP and the three Integer blocks after it are loaded independently.
                // A caller that needs the command together with its address, mask and gateway
                // parameters must check all four for null.
                node = pNodeMapTLDevice.GetNode<Node>("GevDeviceForceIP");
                IntPtr ptr = node.Handle;
                GevDeviceForceIP = new Command(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevDeviceForceIP = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevDeviceForceIPAddress");
                IntPtr ptr = node.Handle;
                GevDeviceForceIPAddress = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevDeviceForceIPAddress = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevDeviceForceSubnetMask");
                IntPtr ptr = node.Handle;
                GevDeviceForceSubnetMask = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevDeviceForceSubnetMask = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevDeviceForceGateway");
                IntPtr ptr = node.Handle;
                GevDeviceForceGateway = new Integer(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevDeviceForceGateway = null;
            }
            try
            {
                // Second Command in the force-IP group. It is looked up separately from
                // GevDeviceForceIP, so either can be present without the other.
                node = pNodeMapTLDevice.GetNode<Node>("GevDeviceAutoForceIP");
                IntPtr ptr = node.Handle;
                GevDeviceAutoForceIP = new Command(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                GevDeviceAutoForceIP = null;
            }
            try
            {
                // The last three blocks are StringNode wrappers. After the final catch, the
                // constructor returns with every property holding either a new wrapper or null.
                node = pNodeMapTLDevice.GetNode<Node>("HostAdapterName");
                IntPtr ptr = node.Handle;
                HostAdapterName = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                HostAdapterName = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("HostAdapterVendor");
                IntPtr ptr = node.Handle;
                HostAdapterVendor = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                HostAdapterVendor = null;
            }
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("HostAdapterDriverVersion");
                IntPtr ptr = node.Handle;
                HostAdapterDriverVersion = new StringNode(pNodeMapTLDevice, ptr);
            }
            catch (System.Exception)
            {
                HostAdapterDriverVersion = null;
            }
        }

        /// <summary>
        /// All 48 properties are auto-implemented, public, settable and virtual, and this class
        /// assigns them only in the constructor. Right after construction, null means the lookup or
        /// wrapping for that name failed; later a caller may also have assigned null or another
        /// wrapper.
        /// </summary>
        public virtual StringNode InterfaceID { get; set; }
        public virtual StringNode InterfaceDisplayName { get; set; }
        public virtual Enumeration InterfaceType { get; set; }
        public virtual Integer GevInterfaceGatewaySelector { get; set; }
        public virtual Integer GevInterfaceGateway { get; set; }
        public virtual Integer GevInterfaceMACAddress { get; set; }
        public virtual Integer GevInterfaceSubnetSelector { get; set; }
        public virtual Integer GevInterfaceSubnetIPAddress { get; set; }
        public virtual Integer GevInterfaceSubnetMask { get; set; }
        public virtual Integer GevInterfaceTransmitLinkSpeed { get; set; }
        public virtual Integer GevInterfaceReceiveLinkSpeed { get; set; }
        public virtual Integer GevInterfaceMTU { get; set; }
        public virtual Enumeration POEStatus { get; set; }
        public virtual Enumeration FilterDriverStatus { get; set; }
        public virtual Integer GevActionDeviceKey { get; set; }
        public virtual Integer GevActionGroupKey { get; set; }
        public virtual Integer GevActionGroupMask { get; set; }
        public virtual Integer GevActionTime { get; set; }
        public virtual Command ActionCommand { get; set; }
        public virtual StringNode DeviceUnlock { get; set; }
        public virtual Command DeviceUpdateList { get; set; }
        public virtual Integer DeviceCount { get; set; }
        public virtual Integer DeviceSelector { get; set; }
        public virtual StringNode DeviceID { get; set; }
        public virtual StringNode DeviceVendorName { get; set; }
        public virtual StringNode DeviceModelName { get; set; }
        public virtual StringNode DeviceSerialNumber { get; set; }
        public virtual Enumeration DeviceAccessStatus { get; set; }
        public virtual Integer GevDeviceIPAddress { get; set; }
        public virtual Integer GevDeviceSubnetMask { get; set; }
        public virtual Integer GevDeviceGateway { get; set; }
        public virtual Integer GevDeviceMACAddress { get; set; }
        public virtual Integer IncompatibleDeviceCount { get; set; }
        public virtual Integer IncompatibleDeviceSelector { get; set; }
        public virtual StringNode IncompatibleDeviceID { get; set; }
        public virtual StringNode IncompatibleDeviceVendorName { get; set; }
        public virtual StringNode IncompatibleDeviceModelName { get; set; }
        public virtual Integer IncompatibleGevDeviceIPAddress { get; set; }
        public virtual Integer IncompatibleGevDeviceSubnetMask { get; set; }
        public virtual Integer IncompatibleGevDeviceMACAddress { get; set; }
        public virtual Command GevDeviceForceIP { get; set; }
        public virtual Integer GevDeviceForceIPAddress { get; set; }
        public virtual Integer GevDeviceForceSubnetMask { get; set; }
        public virtual Integer GevDeviceForceGateway { get; set; }
        public virtual Command GevDeviceAutoForceIP { get; set; }
        public virtual StringNode HostAdapterName { get; set; }
        public virtual StringNode HostAdapterVendor { get; set; }
        public virtual StringNode HostAdapterDriverVersion { get; set; }

        /// <summary>
        /// The disposing flag is not read and the body is empty. No wrappers or handles are
        /// released here, and the properties keep their values after disposal. A subclass overrides
        /// this to add cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Calls the overload with true, then suppresses finalization. This class declares no
        /// finalizer, so the suppression only matters if a subclass adds one. Calling Dispose more
        /// than once has no further effect here because the overload does nothing.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
