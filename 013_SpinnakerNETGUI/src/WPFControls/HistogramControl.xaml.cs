using log4net;
using System;
using System.Windows.Forms.Integration;
using System.Windows;
using System.Windows.Controls;
using SpinnakerNET.GUI.WinFormControls;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Interaction logic for HistogramControl.xaml
    /// </summary>
    public partial class HistogramControl : UserControl
    {
        private HistogramControlInternal _internalControl;

        public HistogramControl()
        {
            InitializeComponent();

            // The Windows Forms graph is wrapped in a WindowsFormsHost because a WPF control
            // cannot hold it directly.
            _internalControl = new HistogramControlInternal();
            _internalControl.Margin = new System.Windows.Forms.Padding(3);
            WindowsFormsHost wfH = new WindowsFormsHost();
            wfH.Child = _internalControl;
            wfH.Padding = new Thickness(30);
            this.Content = wfH;

            //initially set Size of the graph to 740 * 600 pixels
            this.Width = 740;
            this.Height = 600;

            // Cleanup is tied to dispatcher shutdown rather than Unloaded, so it runs once when
            // the application exits.
            this.Dispatcher.ShutdownStarted += new EventHandler(Dispatcher_ShutdownStarted);

        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            //exceptions that may occure while closing the application dont need to be handled
            try
            {
                // Failures during shutdown are discarded on purpose, so cleanup can never block
                // the exit.
                _internalControl.Cleanup();
            }
            catch (Exception) { }
        }
    }
}
