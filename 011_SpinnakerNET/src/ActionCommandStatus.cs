namespace SpinnakerNET
{
    /// <summary>
    /// How a device answered an action command: carried out, too late for its action time, or
    /// refused.
    /// </summary>
    public enum ActionCommandStatus
    {
        Ok = 0,
        Late = 1,
        Error = 2,
    }
}
