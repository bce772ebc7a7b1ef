/*
 * Declares device callbacks: the arrival and removal callbacks receive a serial number as a ulong,
 * and the device event callback receives a gcstring pointer to the event name.
 */
using System.Drawing.Imaging;
using System.Windows;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using SpinnakerNET.Internal;
using Spinnaker;
using Spinnaker.GenICam;
using Spinnaker.GenTL;


namespace SpinnakerNET
{
delegate void OnDeviceArrivalDelegate(ulong serialNumber);

unsafe delegate void OnDeviceEventDelegate(gcstring* eventName);

delegate void OnDeviceRemovalDelegate(ulong serialNumber);
}
