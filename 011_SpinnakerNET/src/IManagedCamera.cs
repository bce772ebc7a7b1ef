using System;

namespace SpinnakerNET
{
/// <summary>
/// Camera contract: the base contract under the names the examples call. Init must run before the
/// device node map and acquisition; the transport-layer node maps are there before it.
/// </summary>
public interface IManagedCamera : IManagedCameraBase, IDisposable
{
    void Init();

    void DeInit();
}
}
