/*
 * Declares the image callback delegate, which takes an ImagePtr pointer, and a 48-byte struct that
 * declares a single long field.
 */
using System;
using System.Runtime.InteropServices;
using Spinnaker;

namespace SpinnakerNET
{
// Delegate definition for OnImageEvent
unsafe delegate void OnImageEventDelegate(ImagePtr* image);

[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct ImageEventRedirector
{
    private long nativeData;
};
}
