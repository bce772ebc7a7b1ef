namespace SpinnakerNET
{
    /// <summary>
    /// A camera of the system, as ManagedSystem and ManagedInterface hand it out.
    /// </summary>
    public partial class ManagedCamera : ManagedCameraBase, IManagedCamera
    {
        internal unsafe ManagedCamera(Spinnaker.CameraBase* camera)
            : base(camera)
        {
        }

        /// <summary>
        /// Opens the camera for control; its device node map is there from now until DeInit.
        /// </summary>
        public void Init()
        {
            InitBase();
        }

        public void DeInit()
        {
            DeInitBase();
        }
    }
}
