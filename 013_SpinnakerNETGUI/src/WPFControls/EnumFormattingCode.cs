namespace SpinnakerNET.GUI.Utilities
{
    /// <summary>
    /// Formatting codes passed to the mapper where it takes decimal places.
    /// </summary>
    static class EnumFormattingCode
    {
        /// <summary>
        /// A node's value as its name or number, with a float given the default two decimal places.
        /// </summary>
        public const int NameFormat = 2;
    }
}
