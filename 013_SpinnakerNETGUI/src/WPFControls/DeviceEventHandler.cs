/*
 * A device event handler that fetches each event's message text and forwards any non-empty message
 * to OnMessageReceived subscribers through the application dispatcher. Errors are printed to the
 * console.
 */
#region


using System;

using SpinnakerNET;

#endregion

namespace SpinnakerNET.GUI.WPFControls
{
    class DeviceEventHandler : ManagedDeviceEventHandler
    {
        #region Public Event
        public delegate void MessageReceived(string message);

        public event MessageReceived OnMessageReceived;

        #endregion
        #region overriden base class methods
        protected override void OnDeviceEvent(string eventName)
        {
            try
            {
                string message = base.GetDeviceEventMessage();
                if (!string.IsNullOrEmpty(message) && OnMessageReceived != null)
                {
                    // The action is queued at Background priority on the UI dispatcher, and
                    // subscribers are checked again when it runs because they may change in
                    // between.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                   System.Windows.Threading.DispatcherPriority.Background,
                   new Action(() => OnMessageReceived?.Invoke(message)));
                }
            }
            catch (Exception ex)
            {
                Console.Out.WriteLine(ex.Message);
            }
        }
    }
    #endregion
}
