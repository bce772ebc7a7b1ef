namespace SpinnakerNET.GUI
{
    /// <summary>
    /// How a camera's pixel format is shown: converted directly (no polarization view), or
    /// through a polarization view of mono or colour polarized data.
    /// </summary>
    public enum PolarizationSupport
    {
        POLARSUPPORT_NOT_AVAILABLE,
        POLARSUPPORT_MONO,
        POLARSUPPORT_COLOR,

        /// <summary>
        /// The drawing window's names: a format without polarization, and colour polarized raw
        /// data (BayerRGPolarized8).
        /// </summary>
        POLARSUPPORT_NONE = POLARSUPPORT_NOT_AVAILABLE,
        POLARSUPPORT_RAW16 = POLARSUPPORT_COLOR
    }
}
