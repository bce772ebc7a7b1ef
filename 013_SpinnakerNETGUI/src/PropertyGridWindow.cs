using System;
using System.Windows;
using System.Windows.Controls;
using SpinnakerNET.GUI.WPFControls;

namespace SpinnakerNET.GUI
{
    /// <summary>
    /// A window holding the camera property grid, as GUIFactory hands it out.
    /// </summary>
    public class PropertyGridWindow : Window
    {
        // instance of the property grid control
        PropertyGridControl _propertyGridControl;

        public PropertyGridWindow()
        {
            _propertyGridControl = new PropertyGridControl();

            // wrap control with panel so we can dock the UI object
            DockPanel dpChild = new DockPanel();
            dpChild.LastChildFill = true;
            dpChild.Children.Add(_propertyGridControl);
            this.AddChild(dpChild);
        }

        // connect to a camera
        public bool Connect(IManagedCamera camera)
        {
            return _propertyGridControl.Connect(camera);
        }

        // the grid lets the camera go with the window
        protected override void OnClosed(EventArgs e)
        {
            _propertyGridControl.Disconnect();
            base.OnClosed(e);
        }
    }
}
