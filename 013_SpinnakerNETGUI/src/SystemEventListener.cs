/*
 * Turns the interface arrival and removal callbacks of the managed system event base class into
 * two public events, passing each interface ID through unchanged.
 */
namespace SpinnakerNET.GUI
{
    public class SystemEventListener : ManagedSystemEventHandler
    {
        public delegate void InterfaceArrival( string interfaceID );

        public delegate void InterfaceRemoval( string interfaceID );

        public event InterfaceArrival InterfaceArrivalHandler;

        public event InterfaceRemoval InterfaceRemovalHandler;

        /// <summary>
        /// With no subscriber the arrival is dropped silently; subscribers run synchronously inside
        /// this callback.
        /// </summary>
        protected override void OnInterfaceArrival( string interfaceID )
        {
            if ( InterfaceArrivalHandler != null )
            {
                InterfaceArrivalHandler( interfaceID );
            }
        }

        protected override void OnInterfaceRemoval( string interfaceID )
        {
            if ( InterfaceRemovalHandler != null )
            {
                InterfaceRemovalHandler( interfaceID );
            }
        }
    }
}
