/*
 * Declares interface arrival and removal delegates that receive an interface ID string, and a
 * 104-byte struct that declares a single long field.
 */
using System.Runtime.InteropServices;
using Spinnaker;

namespace SpinnakerNET
{
delegate void OnInterfaceArrivalDelegate(string interfaceID);

delegate void OnInterfaceRemovalDelegate(string interfaceID);

[StructLayout(LayoutKind.Sequential, Size = 104)]
internal struct InterfaceEventRedirector
{
    private long nativeData;
};

}
