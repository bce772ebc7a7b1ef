namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// A control whose state is kept in the shared PersistentSettings between sessions.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Sets the control's state from the settings.
        /// </summary>
        void ApplySettings(PersistentSettings settings);

        /// <summary>
        /// Writes the control's state into the settings.
        /// </summary>
        void FetchSettings(PersistentSettings settings);

        /// <summary>
        /// Writes the control's state into the settings and saves them.
        /// </summary>
        void SaveSettings();
    }
}
