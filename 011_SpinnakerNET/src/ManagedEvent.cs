namespace SpinnakerNET
{
    /// <summary>
    /// Base class of the managed event wrappers. It holds a pointer to the native Spinnaker::Event object.
    /// </summary>
    public abstract partial class ManagedEvent
    {
        /// <summary>
        /// Raw native pointer; null means no native event is attached, and the derived wrappers
        /// check for it before calling into native code.
        /// </summary>
        internal unsafe Spinnaker.Event* m_pNativeEvent;

        public ManagedEvent()
        {
        }
    }
}
