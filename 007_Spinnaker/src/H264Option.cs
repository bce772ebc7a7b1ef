/*
 * Declares an empty struct that occupies a fixed block of 1040 bytes.
 */
namespace Spinnaker
{
	using System.Runtime.InteropServices;
	
	[StructLayout(
		LayoutKind.Sequential,
        Size = 1040
    )]
    internal struct H264Option
	{
	}
}
