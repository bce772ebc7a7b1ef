/*
 * Builds the installer's main window, which hosts every wizard dialog at once. The constructor
 * creates the nine dialog controls and binds their visibility flags, texts, check states, progress
 * and feature tree to properties of the InstallViewModel it receives. It then stacks all of them
 * on mainCanvas. Which dialog shows is decided by the view model's boolean flags converted to
 * Visibility, so moving through the wizard means changing those properties rather than touching
 * this view. Closing the window runs the view model's CancelCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using SpinnakerInstaller.ViewModel;

namespace SpinnakerInstaller.View
{
    using System.Windows.Controls;

    /// <summary>
    /// RootView
    /// </summary>
    public partial class RootView : Window
    {
        /// <summary>
        /// Holds the most recent visibility binding built for the feature selection, interface
        /// selection and verify-ready dialogs; after the constructor it refers to the verify-ready
        /// one. A new Binding is created each time because WPF seals a Binding once SetBinding has
        /// used it, so altering the old object would throw instead of retargeting it.
        /// </summary>
        Binding featureBinding;
        /// <summary>
        /// One converter instance shared by every visibility binding; it maps true to Visible and
        /// false to Collapsed.
        /// </summary>
        BooleanToVisibilityConverter myconverter;

        public RootView(InstallViewModel viewModel)
        {
            this.InitializeComponent();
            // Each binding below sets Source to the view model explicitly, so it resolves against
            // the view model whatever DataContext the dialog controls inherit.
            this.DataContext = viewModel;

            // The dialogs are built in wizard order; only the feature selection and verify-ready
            // dialogs receive the view model in their constructors, and the other seven are built
            // without it and get view model data through the bindings below.
            Dlg_welcome dlg_Welcome = new Dlg_welcome();
            Dlg_newerDetected dlg_newerDetected = new Dlg_newerDetected();
            Dlg_license dlg_license = new Dlg_license();
            Dlg_userProfile dlg_userProfile = new Dlg_userProfile();
            Dlg_featureSelection dlg_featureSelection = new Dlg_featureSelection(viewModel);
            Dlg_interfaceSelection dlg_interfaceSelection = new Dlg_interfaceSelection();
            Dlg_verifyReady dlg_verifyReady = new Dlg_verifyReady(viewModel);
            Dlg_showProgress dlg_showProgress = new Dlg_showProgress();
            Dlg_finished dlg_finished = new Dlg_finished();

            myconverter = new BooleanToVisibilityConverter();

            // Visibility bindings all follow one pattern: a boolean view model property is passed
            // through myconverter into UIElement.VisibilityProperty of the dialog's root control.
            // For example, DlgWelcomeEnabled false gives Collapsed and hides the welcome dialog.
            Binding bind_DlgWelcomeEnabled = new Binding("DlgWelcomeEnabled");
            bind_DlgWelcomeEnabled.Source = viewModel;
            bind_DlgWelcomeEnabled.Converter = myconverter;
            dlg_Welcome.WelcomeDialogControl.SetBinding(UIElement.VisibilityProperty, bind_DlgWelcomeEnabled);

            Binding bind_DlgWelcomeHeaderText = new Binding("DlgWelcomeHeaderText");
            bind_DlgWelcomeHeaderText.Source = viewModel;
            dlg_Welcome.WelcomeDialog_HeaderText.SetBinding(TextBlock.TextProperty, bind_DlgWelcomeHeaderText);

            Binding bind_DlgWelcomeBodyText = new Binding("DlgWelcomeBodyText");
            bind_DlgWelcomeBodyText.Source = viewModel;
            dlg_Welcome.WelcomeDialog_BodyText.SetBinding(TextBlock.TextProperty, bind_DlgWelcomeBodyText);

            // Only the text of the newer-version dialog is bound here; this constructor sets no
            // visibility binding on it.
            Binding bind_DlgVersionDetectedText = new Binding("DlgVersionDetectedText");
            bind_DlgVersionDetectedText.Source = viewModel;
            dlg_newerDetected.dlgVersionDetectedTextBlock.SetBinding(TextBlock.TextProperty, bind_DlgVersionDetectedText);

            Binding bind_DlgLicenseEnabled = new Binding("DlgLicenseEnabled");
            bind_DlgLicenseEnabled.Source = viewModel;
            bind_DlgLicenseEnabled.Converter = myconverter;
            dlg_license.LicenseDialogControl.SetBinding(UIElement.VisibilityProperty, bind_DlgLicenseEnabled);

            // CheckBox.IsChecked binds two-way by default, so ticking the license box writes
            // DlgLicenseCheckBox back to the view model.
            Binding bind_DlgLicenseCheckBox = new Binding("DlgLicenseCheckBox");
            bind_DlgLicenseCheckBox.Source = viewModel;
            dlg_license.LicenseCheckBox.SetBinding(CheckBox.IsCheckedProperty, bind_DlgLicenseCheckBox);

            Binding bind_DlgUserProfileEnabled = new Binding("DlgUserProfileEnabled");
            bind_DlgUserProfileEnabled.Source = viewModel;
            bind_DlgUserProfileEnabled.Converter = myconverter;
            dlg_userProfile.UserProfileDialogControl.SetBinding(UIElement.VisibilityProperty, bind_DlgUserProfileEnabled);

            // IsChecked binds two-way by default, so each radio button writes its checked state
            // back to its own view model property.
            Binding bind_UserProfile_Developer = new Binding("UserProfile_Developer");
            bind_UserProfile_Developer.Source = viewModel;
            dlg_userProfile.DeveloperRadioButton.SetBinding(RadioButton.IsCheckedProperty, bind_UserProfile_Developer);

            Binding bind_UserProfile_StandardUser = new Binding("UserProfile_StandardUser");
            bind_UserProfile_StandardUser.Source = viewModel;
            dlg_userProfile.StandardUserRadioButton.SetBinding(RadioButton.IsCheckedProperty, bind_UserProfile_StandardUser);

            featureBinding = new Binding("DlgFeatureSelectionEnabled");
            featureBinding.Source = viewModel;
            featureBinding.Converter = myconverter;
            dlg_featureSelection.FeatureSelectionControl.SetBinding(UIElement.VisibilityProperty, featureBinding);

            Binding bind_FeatureTreeRoot = new Binding("FeatureTreeRoot");
            bind_FeatureTreeRoot.Source = viewModel;
            // ItemsSource is taken from FeatureTreeRoot, so the tree's top-level items are
            // whatever that property returns.
            dlg_featureSelection.treeView1.SetBinding(TreeView.ItemsSourceProperty, bind_FeatureTreeRoot);

            featureBinding = new Binding("DlgInterfaceSelectionEnabled");
            featureBinding.Source = viewModel;
            featureBinding.Converter = myconverter;
            dlg_interfaceSelection.InterfaceSelectionDialogControl.SetBinding(UIElement.VisibilityProperty, featureBinding);

            Binding bind_GigEInterfaceEnable = new Binding("GigEInterfaceEnable");
            bind_GigEInterfaceEnable.Source = viewModel;
            dlg_interfaceSelection.GigEEnableCheckBox.SetBinding(CheckBox.IsCheckedProperty, bind_GigEInterfaceEnable);

            featureBinding = new Binding("DlgVerifyReadyEnabled");
            featureBinding.Source = viewModel;
            featureBinding.Converter = myconverter;
            dlg_verifyReady.VerifyReadyDialogControl.SetBinding(UIElement.VisibilityProperty, featureBinding);

            Binding bind_InstallPath = new Binding("InstallPath");
            bind_InstallPath.Source = viewModel;
            // TextBox.Text binds two-way by default and updates its source on lost focus, so an
            // edited install path reaches InstallPath only after focus leaves the box.
            dlg_verifyReady.txt_installPath.SetBinding(TextBox.TextProperty, bind_InstallPath);

            Binding bind_VerifyReadyHeaderText = new Binding("VerifyReadyHeaderText");
            bind_VerifyReadyHeaderText.Source = viewModel;
            dlg_verifyReady.HeaderText.SetBinding(TextBlock.TextProperty, bind_VerifyReadyHeaderText);

            Binding bind_DlgShowProgressEnabled = new Binding("DlgShowProgressEnabled");
            bind_DlgShowProgressEnabled.Source = viewModel;
            bind_DlgShowProgressEnabled.Converter = myconverter;
            dlg_showProgress.ProgressBarControl.SetBinding(UIElement.VisibilityProperty, bind_DlgShowProgressEnabled);

            Binding bind_Progress = new Binding("Progress");
            bind_Progress.Source = viewModel;
            // Progress feeds ProgressBar.Value, which is coerced into the bar's Minimum to Maximum
            // range, so out-of-range values are clamped rather than rejected.
            dlg_showProgress.progressBar1.SetBinding(ProgressBar.ValueProperty, bind_Progress);

            Binding bind_Message = new Binding("Message");
            bind_Message.Source = viewModel;
            dlg_showProgress.ExecuteProgressActionDataText.SetBinding(TextBlock.TextProperty, bind_Message);

            Binding bind_PercentMessage = new Binding("PercentMessage");
            bind_PercentMessage.Source = viewModel;
            dlg_showProgress.ExecuteProgressPercentText.SetBinding(TextBlock.TextProperty, bind_PercentMessage);

            Binding bind_DlgFinishedEnabled = new Binding("DlgFinishedEnabled");
            bind_DlgFinishedEnabled.Source = viewModel;
            bind_DlgFinishedEnabled.Converter = myconverter;
            dlg_finished.FinishedDialogControl.SetBinding(UIElement.VisibilityProperty, bind_DlgFinishedEnabled);

            Binding bind_FinishedTextHeader = new Binding("FinishedTextHeader");
            bind_FinishedTextHeader.Source = viewModel;
            dlg_finished.dlgFinished_HeaderText.SetBinding(TextBlock.TextProperty, bind_FinishedTextHeader);

            // dlgFinished_BodyText carries two bindings on different properties:
            // FinishedTextBodyEnabled decides whether it shows and FinishedTextBody supplies its
            // text.
            Binding bind_FinishedTextBodyEnabled = new Binding("FinishedTextBodyEnabled");
            bind_FinishedTextBodyEnabled.Source = viewModel;
            bind_FinishedTextBodyEnabled.Converter = myconverter;
            dlg_finished.dlgFinished_BodyText.SetBinding(UIElement.VisibilityProperty, bind_FinishedTextBodyEnabled);

            Binding bind_FinishedTextBody = new Binding("FinishedTextBody");
            bind_FinishedTextBody.Source = viewModel;
            dlg_finished.dlgFinished_BodyText.SetBinding(TextBlock.TextProperty, bind_FinishedTextBody);

            Binding bind_DlgFinishedTempLinkEnabled = new Binding("DlgFinishedTempLinkEnabled");
            bind_DlgFinishedTempLinkEnabled.Source = viewModel;
            bind_DlgFinishedTempLinkEnabled.Converter = myconverter;
            dlg_finished.dlgTempLink.SetBinding(UIElement.VisibilityProperty, bind_DlgFinishedTempLinkEnabled);

            // Each finishing option pairs a two-way IsChecked binding with a visibility binding,
            // so the view model both reads the user's choice and decides whether the option is
            // offered.
            Binding bind_OpenFeedbackPage = new Binding("OpenFeedbackPage");
            bind_OpenFeedbackPage.Source = viewModel;
            dlg_finished.FeedbackRegistrationCheckBox.SetBinding(CheckBox.IsCheckedProperty, bind_OpenFeedbackPage);

            Binding bind_ShowFeedbackPageOption = new Binding("ShowFeedbackPageOption");
            bind_ShowFeedbackPageOption.Source = viewModel;
            bind_ShowFeedbackPageOption.Converter = myconverter;
            dlg_finished.FeedbackRegistrationCheckBox.SetBinding(UIElement.VisibilityProperty, bind_ShowFeedbackPageOption);

            Binding bind_OpenDocs = new Binding("OpenDocs");
            bind_OpenDocs.Source = viewModel;
            dlg_finished.OpenDocsCheckBox.SetBinding(CheckBox.IsCheckedProperty, bind_OpenDocs);

            Binding bind_ShowDocsOption = new Binding("ShowDocsOption");
            bind_ShowDocsOption.Source = viewModel;
            bind_ShowDocsOption.Converter = myconverter;
            dlg_finished.OpenDocsCheckBox.SetBinding(UIElement.VisibilityProperty, bind_ShowDocsOption);

            Binding bind_LaunchAdapterConfigGUI = new Binding("LaunchAdapterConfigGUI");
            bind_LaunchAdapterConfigGUI.Source = viewModel;
            dlg_finished.LaunchAdapterConfigGUICheckBox.SetBinding(CheckBox.IsCheckedProperty, bind_LaunchAdapterConfigGUI);

            Binding bind_ShowLaunchAdapterConfigGUIOption = new Binding("ShowLaunchAdapterConfigGUIOption");
            bind_ShowLaunchAdapterConfigGUIOption.Source = viewModel;
            bind_ShowLaunchAdapterConfigGUIOption.Converter = myconverter;
            dlg_finished.LaunchAdapterConfigGUICheckBox.SetBinding(UIElement.VisibilityProperty,
                bind_ShowLaunchAdapterConfigGUIOption);

            // AccessText treats an underscore in GevEnableDisableText as an access key marker, so
            // the character after it becomes the keyboard shortcut and the underscore itself is
            // not shown.
            Binding bind_GevEnableDisableText = new Binding("GevEnableDisableText");
            bind_GevEnableDisableText.Source = viewModel;
            dlg_interfaceSelection.GevEnableDisableAccessText.SetBinding(AccessText.TextProperty,
                bind_GevEnableDisableText);

            // Insertion order sets z-order on the canvas: where two visible dialogs overlap, the
            // one added later draws on top.
            mainCanvas.Children.Add(dlg_Welcome);
            mainCanvas.Children.Add(dlg_newerDetected);
            mainCanvas.Children.Add(dlg_license);
            mainCanvas.Children.Add(dlg_userProfile);
            mainCanvas.Children.Add(dlg_featureSelection);
            mainCanvas.Children.Add(dlg_interfaceSelection);
            mainCanvas.Children.Add(dlg_verifyReady);
            mainCanvas.Children.Add(dlg_showProgress);
            mainCanvas.Children.Add(dlg_finished);

            // Closed fires however the window is closed, so CancelCommand always runs on close,
            // with the window passed as the command parameter.
            this.Closed += (sender, e) => {
                viewModel.CancelCommand.Execute(this);
            };
        }

        /// <summary>
        /// DragMove moves the window for as long as the left button stays pressed; it is only valid
        /// during a left-button press, which this handler's event provides.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DragMove();
        }
    }
}
