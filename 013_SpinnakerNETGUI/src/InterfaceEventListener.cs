/*
 * Turns the base handler's device arrival and removal overrides into two public events and passes
 * the device serial number through unchanged. If no subscriber is attached, each override does
 * nothing.
 */
namespace SpinnakerNET.GUI
{
    public class InterfaceEventListener : ManagedInterfaceEventHandler
    {
        public delegate void DeviceArrival(ulong serialNumber);
        public event DeviceArrival DeviceArrivalHandler;
        public delegate void DeviceRemoval(ulong serialNumber);
        public event DeviceRemoval DeviceRemovalHandler;

        protected override void OnDeviceArrival(ulong serialNumber)
        {
            if (DeviceArrivalHandler != null)
            {
                DeviceArrivalHandler(serialNumber);
            }
        }

        protected override void OnDeviceRemoval(ulong serialNumber)
        {
            if (DeviceRemovalHandler != null)
            {
                DeviceRemovalHandler(serialNumber);
            }
        }

    }
}
