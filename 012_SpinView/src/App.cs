using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace SpinView
{
    /// <summary>
    /// SpinView's start: the splash screen shows on a thread of its own while the main window is
    /// created and loads, then the main window runs.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            ISplashScreen splashScreen = null;
            ManualResetEvent splashShown = new ManualResetEvent(false);
            Thread splashThread = new Thread(() =>
            {
                SplashScreenWindow splashWindow = new SplashScreenWindow();
                splashScreen = splashWindow;
                splashWindow.Show();
                splashShown.Set();
                // Runs until LoadComplete shuts this thread's dispatcher down.
                Dispatcher.Run();
            });
            splashThread.SetApartmentState(ApartmentState.STA);
            splashThread.IsBackground = true;
            splashThread.Start();
            splashShown.WaitOne();

            splashScreen.AddMessage("Loading SpinView");
            App app = new App();
            SpinView_WPF window = new SpinView_WPF();
            splashScreen.SetProgress(50);

            // Window_Loaded, hooked first, has started the window's work by then.
            window.Loaded += delegate (object sender, RoutedEventArgs e)
            {
                splashScreen.SetProgress(100);
                splashScreen.LoadComplete();
            };
            app.Run(window);
        }
    }
}
