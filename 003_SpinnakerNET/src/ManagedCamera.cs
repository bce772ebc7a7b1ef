namespace SpinnakerNET
{
    using SpinnakerNET.Native;

    /// <summary>
    /// Managed interface to SPINNAKER camera.
    /// </summary>
    public partial class ManagedCamera : ManagedCameraBase , IManagedCamera
    {
        /// <summary>
        /// Only forwards to dqu; any result or exception comes from that call.
        /// </summary>
        private void InvokeInternal()
        {
            dqu();
        }
    }
}
