namespace SpinnakerNET
{
    /// <summary>
    /// Implementation of Camera IManagedCamera interface.
    /// </summary>
    public partial class ManagedCamera : ManagedCameraBase, IManagedCamera
    {
        /// <summary>
        /// Private helper; adds no logic of its own before forwarding.
        /// </summary>
        private void ForwardCall()
        {
            // No arguments are passed and no result is returned.
            brr();
        }
    }
}
