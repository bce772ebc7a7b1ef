using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using GUIExample;
using SpinnakerNET;
using Xunit;

// libgdiplus, which lays out the WinForms controls' text under Mono, is not thread-safe, and
// several test collections build controls: the collections run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The GUI library's example on the first simulated camera.
    /// </summary>
    [Collection("Simulated cameras")]
    public class GUIExampleTests
    {
        [Fact]
        public void CameraFramesReachTheHistogramStatistics()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            GUIImageTests.PumpedContext ui = new GUIImageTests.PumpedContext();
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(ui);
            ManagedSystem system = new ManagedSystem();
            IManagedCamera camera = system.GetCameras()[0];
            camera.Init();
            CameraHistogram histogram = new CameraHistogram(camera);
            Control mean = histogram.Control.Controls.Find("m_greyMeanValue", true)[0];
            Control maximum = histogram.Control.Controls.Find("m_greyMaxValue", true)[0];
            try
            {
                histogram.Start();
                Stopwatch waited = Stopwatch.StartNew();
                while (maximum.Text != "255" && waited.ElapsedMilliseconds < 20000)
                {
                    Thread.Sleep(20);
                    ui.Pump();
                }
                // A frame of the camera holds every grey level, (x + 2y + 7 frame) mod 256.
                Assert.Equal("255", maximum.Text);
                Assert.InRange(float.Parse(mean.Text, CultureInfo.CurrentCulture), 126f, 129f);
            }
            finally
            {
                histogram.Stop();
                camera.DeInit();
                camera.Dispose();
                system.Dispose();
                SynchronizationContext.SetSynchronizationContext(previous);
                WindowsFormsSynchronizationContext.AutoInstall = true;
            }
        }
    }
}
