/*
 * Declares an empty struct that occupies a fixed block of 1032 bytes.
 */
namespace Spinnaker
{
    using System.Runtime.InteropServices;
    
    [StructLayout(
        LayoutKind.Sequential,
        Size = 1032
    )]
    internal struct MJPGOption
    {
    }
}
