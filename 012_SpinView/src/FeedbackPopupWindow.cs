using System;
using System.Windows;
using System.Windows.Controls;
using log4net;
using SpinView.Properties;

namespace SpinView
{
    /// <summary>
    /// Asks the user for feedback on SpinView: from the Help menu (userInitiated), or as the survey
    /// prompt after enough cameras were opened, which the user may turn off for good. Sent
    /// feedback goes to the analytics log, as the GUI library's user actions do.
    /// </summary>
    public class FeedbackPopupWindow : Window
    {
        private static readonly ILog analytics = LogManager.GetLogger("Analytics");

        private readonly bool _userInitiated;
        private readonly TextBox _feedbackTextBox;
        private readonly CheckBox _noFutureSurveyCheckBox;

        public FeedbackPopupWindow(bool userInitiated)
        {
            _userInitiated = userInitiated;

            var stack = new StackPanel();
            stack.Margin = new Thickness(10);

            var prompt = new TextBlock();
            prompt.Text = "How is SpinView working for you? Tell us what works well and what could be better.";
            prompt.TextWrapping = TextWrapping.Wrap;
            stack.Children.Add(prompt);

            _feedbackTextBox = new TextBox();
            _feedbackTextBox.AcceptsReturn = true;
            _feedbackTextBox.TextWrapping = TextWrapping.Wrap;
            _feedbackTextBox.Height = 120;
            _feedbackTextBox.Margin = new Thickness(0, 10, 0, 10);
            stack.Children.Add(_feedbackTextBox);

            // Only the survey prompt can be turned off; the Help menu always offers feedback.
            _noFutureSurveyCheckBox = new CheckBox();
            _noFutureSurveyCheckBox.Content = "Don't ask me again";
            _noFutureSurveyCheckBox.Visibility = userInitiated ? Visibility.Collapsed : Visibility.Visible;
            stack.Children.Add(_noFutureSurveyCheckBox);

            var sendButton = new Button();
            sendButton.Content = "Send";
            sendButton.Width = 80;
            sendButton.IsDefault = true;
            sendButton.Click += delegate (object o, RoutedEventArgs arg)
            {
                SendFeedback();
                Close();
            };
            var closeButton = new Button();
            closeButton.Content = "Close";
            closeButton.Width = 80;
            closeButton.IsCancel = true;

            DockPanel panel = new DockPanel();
            panel.LastChildFill = false;
            DockPanel.SetDock(sendButton, Dock.Left);
            DockPanel.SetDock(closeButton, Dock.Right);
            sendButton.Margin = new Thickness(0, 10, 10, 0);
            closeButton.Margin = new Thickness(10, 10, 0, 0);
            panel.Children.Add(sendButton);
            panel.Children.Add(closeButton);
            stack.Children.Add(panel);

            Title = "SpinView Feedback";
            Content = stack;
            Width = 400;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Logs the typed feedback as an analytics event; nothing is sent for an empty box.
        /// </summary>
        private void SendFeedback()
        {
            string feedback = _feedbackTextBox.Text.Trim();
            if (feedback.Length == 0)
            {
                return;
            }

            var values = new
            {
                category = "Feedback",
                action = _userInitiated ? "User" : "Survey",
                label = feedback
            };
            analytics.Logger.Log(null, log4net.Core.Level.Notice, values, null);
        }

        /// <summary>
        /// Once shown, the survey counts as taken: the count of opened cameras starts again.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            Settings.Default.numOpenedSinceLastSurvey = 0;
            if (_noFutureSurveyCheckBox.IsChecked == true)
            {
                Settings.Default.noFutureSurveyPopup = true;
            }
            Settings.Default.Save();
            base.OnClosed(e);
        }
    }
}
