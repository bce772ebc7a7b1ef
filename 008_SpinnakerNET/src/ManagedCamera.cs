/*
 * Adds a private BeginAcquisition that does nothing but call BeginAcquisitionCore.
 */
using System.Runtime.CompilerServices;

namespace SpinnakerNET
{
    public partial class ManagedCamera : ManagedCameraBase, IManagedCamera
    {
        private void BeginAcquisition()
        {
            BeginAcquisitionCore();
        }
    }
}
