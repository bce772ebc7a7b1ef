/*
 * Adds to the partial ManagedCamera class a private method that only forwards to dne.
 */
namespace SpinnakerNET
{
    public partial class ManagedCamera : ManagedCameraBase, IManagedCamera
    {
        private void dnd() { dne(); }
    }
}
