namespace SpinnakerNET.GUI
{
    /// <summary>
    /// The view made of a polarized camera's frames: the raw frame, its four polarizer angles as
    /// quadrants, glare reduced, degree (DoLP) or angle (AoLP) of linear polarization at half
    /// resolution or scaled back to the frame's size, or the Stokes parameters side by side.
    /// </summary>
    public enum PolarizationMethod
    {
        POLAR_OFF,
        POLAR_QUAD,
        POLAR_GLARE_REDUCTION,
        POLAR_DOLP,
        POLAR_AOLP,
        POLAR_DOLP_SCALED,
        POLAR_AOLP_SCALED,
        POLAR_STOKES,
        POLAR_STOKES_HEATMAP,

        /// <summary>
        /// The names the capture thread uses for the same views.
        /// </summary>
        POLAR_AOP = POLAR_AOLP,
        POLAR_DOLP_FULL = POLAR_DOLP_SCALED,
        POLAR_AOP_FULL = POLAR_AOLP_SCALED,
        POLAR_STOKES_GRAYSCALE = POLAR_STOKES
    }
}
