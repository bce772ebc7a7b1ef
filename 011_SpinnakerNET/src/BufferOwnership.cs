namespace SpinnakerNET
{
    /// <summary>
    /// Who provides the buffers a camera streams into: the library, or the user through
    /// SetUserBuffers.
    /// </summary>
    public enum BufferOwnership
    {
        System = 0,
        User = 1,
    }
}
