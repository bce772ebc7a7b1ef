/*
 * Declares an empty struct that occupies a fixed block of 1028 bytes.
 */
namespace Spinnaker
{
    using System.Runtime.InteropServices;

    [StructLayout(
        LayoutKind.Sequential,
        Size = 1028
    )]
    internal struct AVIOption
    {
    }
}
