using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SpinnakerNET;

namespace GUIExample
{
    /// <summary>
    /// Opens the first simulated camera and shows the GUI library's WinForms controls on it, with
    /// the driver switch on a copy of the SetupAPI stand-in's sample PC.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The controls' workers hand their results to the UI thread through this context.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            string pc = CopySamplePC();
            ManagedSystem system = new ManagedSystem();
            IManagedCamera camera = system.GetCameras()[0];
            camera.Init();
            try
            {
                Application.Run(new ExampleWindow(camera));
            }
            finally
            {
                // Setting the current IP configuration deinitializes the camera.
                if (camera.IsInitialized())
                {
                    camera.DeInit();
                }
                camera.Dispose();
                system.Dispose();
                Directory.Delete(pc, true);
            }
        }

        /// <summary>
        /// Copies the sample PC (its device file with its staged INFs and driver packages) to a
        /// temporary folder and points the SetupAPI stand-in at the copy, so that a driver switch
        /// leaves the sample as it is.
        /// </summary>
        private static string CopySamplePC()
        {
            string sample = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/setupapi"));
            string pc = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(pc, file.Substring(sample.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Environment.SetEnvironmentVariable("SETUPAPI_PC", Path.Combine(pc, "pc.txt"));
            return pc;
        }
    }
}
