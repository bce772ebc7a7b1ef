using System;
using SpinnakerNET.GenApi;

namespace SpinnakerNET
{
/// <summary>
/// Camera contract: the base contract under the names the examples call. Init must run before the
/// device node map and acquisition; the transport-layer node maps are there before it. The
/// features are nodes of the device node map, null before Init and where the camera lacks them.
/// </summary>
public interface IManagedCamera : IManagedCameraBase, IDisposable
{
    INodeMap Init();

    void DeInit();

    Float AcquisitionFrameRate { get; }
    IBool AcquisitionFrameRateEnable { get; }
    IEnum AcquisitionMode { get; }
    Float AcquisitionResultingFrameRate { get; }
    IEnum AdcBitDepth { get; }
    IEnum BalanceWhiteAuto { get; }
    IInteger DeviceMaxThroughput { get; }
    StringNode DeviceModelName { get; }
    IString DeviceSerialNumber { get; }
    IEnum ExposureAuto { get; }
    IEnum ExposureMode { get; }
    IFloat ExposureTime { get; }
    IEnum GainAuto { get; }
    IInteger GevSCPSPacketSize { get; }
    IEnum PixelFormat { get; }
}
}
