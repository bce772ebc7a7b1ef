// Placeholder for SpinnakerNET's ManagedInterfaceEventHandler, which issue 5 writes in 011. It
// lets BaseClass (through InterfaceEventListener) compile until then. Once 011 defines the class,
// the build stops with CS0436 here: delete this folder and the WarningsAsErrors line of the
// project file.
namespace SpinnakerNET
{
    /// <summary>
    /// Base of the handlers of a camera's arrival on and removal from an interface.
    /// </summary>
    public abstract class ManagedInterfaceEventHandler : ManagedEventHandler
    {
        protected virtual void OnDeviceArrival(ulong serialNumber)
        {
        }

        protected virtual void OnDeviceRemoval(ulong serialNumber)
        {
        }
    }
}
