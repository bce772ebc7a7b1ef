namespace SpinView.Properties
{
    /// <summary>
    /// SpinView's user settings: whether the feedback survey may still prompt, and how many
    /// cameras were opened since it last did.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Returns default setting instance
        /// </summary>
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// The user asked not to be prompted for the feedback survey again.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool noFutureSurveyPopup
        {
            get
            {
                return ((bool)(this["noFutureSurveyPopup"]));
            }
            set
            {
                this["noFutureSurveyPopup"] = value;
            }
        }

        /// <summary>
        /// Cameras opened since the feedback survey was last shown.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint numOpenedSinceLastSurvey
        {
            get
            {
                return ((uint)(this["numOpenedSinceLastSurvey"]));
            }
            set
            {
                this["numOpenedSinceLastSurvey"] = value;
            }
        }
    }
}
