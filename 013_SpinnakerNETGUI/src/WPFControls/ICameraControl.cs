using System.Windows;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// A control connected to a camera node. The viewer and the containers reach every control
    /// through it, to refresh it from its node or to let it go.
    /// </summary>
    public interface ICameraControl
    {
        /// <summary>
        /// Reads the node again and shows its current state.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Releases the node map, its callbacks and the events the control registered.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// The identifier the GUI XML gives the control, or its node name.
        /// </summary>
        string GetControlID();

        void SetNameLabelVisibility(Visibility visibility);

        void SetMargin(Thickness margin);

        /// <summary>
        /// Decimal places of the float values the control shows.
        /// </summary>
        void SetDecimalPlaces(int decimalPlaces);
    }
}
