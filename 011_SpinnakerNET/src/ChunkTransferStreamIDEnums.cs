/*
 * Four stream IDs numbered 0 to 3, and NUM_ holds the count 4.
 */
namespace SpinnakerNET
{
    public enum ChunkTransferStreamIDEnums
    {
        Stream0 = 0,
        Stream1 = 1,
        Stream2 = 2,
        Stream3 = 3,
        NUM_CHUNKTRANSFERSTREAMID = 4,
    }
}
