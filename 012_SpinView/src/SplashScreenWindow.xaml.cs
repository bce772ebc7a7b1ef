/*
 * Splash window that other threads drive through ISplashScreen; each text or progress update runs
 * on the window's own dispatcher thread, and LoadComplete stops that dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace SpinView
{
	public partial class SplashScreenWindow : ISplashScreen
	{
        public SplashScreenWindow()
        {
            InitializeComponent();
        }

        public void AddMessage(string message)
        {
            // Invoke blocks the caller until the UI thread applies the text, and each message
            // replaces the previous one.
            Dispatcher.Invoke((Action)(() => { UpdateMessageTextBox.Text = message; }));
        }

        public void SetProgress(uint progress)
        {
            Dispatcher.Invoke((Action)(() => { ProgressBar.Value = progress; }));
        }

        public void LoadComplete()
        {
            // Callable from any thread; it ends the dispatcher's message loop rather than closing
            // the window.
            Dispatcher.InvokeShutdown();
        }

        private void SplashScreenWindow_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click only hides the window; its dispatcher keeps running until LoadComplete.
            this.Hide();
        }
    }

    public interface ISplashScreen
    {
        void AddMessage(string message);
        void SetProgress(uint progress);
        void LoadComplete();
    }
}
