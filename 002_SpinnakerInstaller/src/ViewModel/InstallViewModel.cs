using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SpinnakerInstaller.Model;

namespace SpinnakerInstaller.ViewModel
{
    /// <summary>
    /// The wizard's state and steps. One page shows at a time; Next and Back move through the
    /// pages in their order, Install plans and applies through the model, and the engine's events
    /// fill in the progress and finish pages. Engine events arrive on the engine's thread; the
    /// bindings carry the property changes over to the window.
    /// </summary>
    public class InstallViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The pages in wizard order; NewerDetected stands apart and is reached only from detection.
        /// </summary>
        private enum Page
        {
            Welcome,
            License,
            UserProfile,
            FeatureSelection,
            InterfaceSelection,
            VerifyReady,
            ShowProgress,
            Finished,
            NewerDetected
        }

        private readonly BootstrapperApplicationModel model;

        private readonly Dispatcher dispatcher;

        private Page page = Page.Welcome;

        private bool newerDetected;

        private bool cancelled;

        private bool dlgLicenseCheckBox;

        private int progress;

        private string message;

        private readonly List<string> bundleFeatures = new List<string>();

        private readonly List<string> selectedFeatures = new List<string>();

        /// <summary>
        /// Must be built on the window's thread: the dispatcher it finds there is the one the
        /// wizard's end shuts down.
        /// </summary>
        public InstallViewModel(BootstrapperApplicationModel model)
        {
            this.model = model;
            this.dispatcher = Dispatcher.CurrentDispatcher;
            this.InstallPath = model.InstallDirectory;
            this.UserProfile_StandardUser = true;

            this.NextCommand = new DelegateCommand(this.Next);
            this.BackCommand = new DelegateCommand(() => this.ShowPage(this.page - 1));
            this.InstallCommand = new DelegateCommand(this.Install);
            this.CancelCommand = new DelegateCommand(this.Cancel);

            BootstrapperApplication ba = model.BootstrapperApplication;
            ba.DetectRelatedBundle += this.DetectRelatedBundle;
            ba.DetectMsiFeature += (sender, e) => this.bundleFeatures.Add(e.FeatureId);
            ba.DetectComplete += this.DetectComplete;
            ba.PlanMsiFeature += this.PlanMsiFeature;
            ba.PlanComplete += this.PlanComplete;
            ba.ExecuteMsiMessage += this.ExecuteMsiMessage;
            ba.Progress += this.EngineProgress;
            ba.ApplyComplete += this.ApplyComplete;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand NextCommand { get; private set; }

        public ICommand BackCommand { get; private set; }

        public ICommand InstallCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public bool DlgWelcomeEnabled
        {
            get { return this.page == Page.Welcome; }
        }

        public bool DlgNewerDetectedEnabled
        {
            get { return this.page == Page.NewerDetected; }
        }

        public bool DlgLicenseEnabled
        {
            get { return this.page == Page.License; }
        }

        public bool DlgUserProfileEnabled
        {
            get { return this.page == Page.UserProfile; }
        }

        public bool DlgFeatureSelectionEnabled
        {
            get { return this.page == Page.FeatureSelection; }
        }

        public bool DlgInterfaceSelectionEnabled
        {
            get { return this.page == Page.InterfaceSelection; }
        }

        public bool DlgVerifyReadyEnabled
        {
            get { return this.page == Page.VerifyReady; }
        }

        public bool DlgShowProgressEnabled
        {
            get { return this.page == Page.ShowProgress; }
        }

        public bool DlgFinishedEnabled
        {
            get { return this.page == Page.Finished; }
        }

        public string DlgWelcomeHeaderText
        {
            get { return "Welcome to the " + this.model.InstallerName + " Setup Wizard"; }
        }

        public string DlgWelcomeBodyText
        {
            get { return "This wizard installs " + this.model.InstallerName + " on your computer. Click Next to continue."; }
        }

        public string DlgVersionDetectedText { get; private set; }

        /// <summary>
        /// The licence must be accepted before the licence page's Next button is enabled.
        /// </summary>
        public bool DlgLicenseCheckBox
        {
            get
            {
                return this.dlgLicenseCheckBox;
            }
            set
            {
                this.dlgLicenseCheckBox = value;
                this.NotifyPropertyChanged("DlgLicenseCheckBox");
            }
        }

        public bool UserProfile_Developer { get; set; }

        public bool UserProfile_StandardUser { get; set; }

        /// <summary>
        /// Built once detection has reported the bundle's features; the 2010 and 2013 branches
        /// appear only when the bundle carries their runtimes.
        /// </summary>
        public List<FeatureTreeModel> FeatureTreeRoot { get; private set; }

        public bool GigEInterfaceEnable { get; set; }

        public string GevEnableDisableText
        {
            get { return "_Enable GigE Vision interfaces"; }
        }

        public string InstallPath { get; set; }

        public string VerifyReadyHeaderText
        {
            get { return "Ready to install " + this.model.InstallerName; }
        }

        public int Progress
        {
            get
            {
                return this.progress;
            }
            set
            {
                this.progress = value;
                this.NotifyPropertyChanged("Progress");
                this.NotifyPropertyChanged("PercentMessage");
            }
        }

        public string PercentMessage
        {
            get { return this.progress + "%"; }
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            private set
            {
                this.message = value;
                this.NotifyPropertyChanged("Message");
            }
        }

        public string FinishedTextHeader { get; private set; }

        public bool FinishedTextBodyEnabled { get; private set; }

        public string FinishedTextBody { get; private set; }

        /// <summary>
        /// After a failure the finish page links to the temporary folder, where Burn writes its log.
        /// </summary>
        public bool DlgFinishedTempLinkEnabled { get; private set; }

        /// <summary>
        /// The finish page's options stay hidden: nothing names the page, documents or program
        /// they would open.
        /// </summary>
        public bool OpenFeedbackPage { get; set; }

        public bool ShowFeedbackPageOption { get; private set; }

        public bool OpenDocs { get; set; }

        public bool ShowDocsOption { get; private set; }

        public bool LaunchAdapterConfigGUI { get; set; }

        public bool ShowLaunchAdapterConfigGUIOption { get; private set; }

        /// <summary>
        /// Leaving the user profile page sets the feature tree to that profile's defaults.
        /// </summary>
        private void Next()
        {
            if (this.page == Page.UserProfile)
            {
                FeatureTreeModel.SetUserProfileTreeSelection(this.UserProfile_Developer, this.FeatureTreeRoot[0]);
            }
            this.ShowPage(this.page + 1);
        }

        /// <summary>
        /// Hands the chosen folder, GigE choice and features to the engine and plans the install;
        /// PlanComplete then applies it.
        /// </summary>
        private void Install()
        {
            this.selectedFeatures.Clear();
            FeatureTreeModel.GetTree(this.FeatureTreeRoot[0], this.selectedFeatures);
            this.model.InstallDirectory = this.InstallPath;
            this.model.EnableGEVInterfaces = this.GigEInterfaceEnable ? "1" : "0";
            this.ShowPage(Page.ShowProgress);
            this.model.PlanAction(LaunchAction.Install);
        }

        /// <summary>
        /// While the engine works, cancelling answers its next progress event with Cancel and the
        /// wizard ends when the engine completes; otherwise the wizard ends at once.
        /// </summary>
        private void Cancel()
        {
            if (this.page == Page.ShowProgress)
            {
                this.cancelled = true;
                return;
            }
            this.dispatcher.InvokeShutdown();
        }

        private void ShowPage(Page value)
        {
            this.page = value;
            // An empty name refreshes every binding: the page flags and the texts set with them.
            this.NotifyPropertyChanged(string.Empty);
        }

        private void DetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            if (e.Operation == RelatedOperation.Downgrade)
            {
                this.newerDetected = true;
                this.DlgVersionDetectedText = "A newer version (" + e.Version + ") of this product is already installed.";
            }
        }

        /// <summary>
        /// A newer installed version stops the wizard at its own page; an uninstall request (from
        /// the system's list of programs) goes straight to the progress page.
        /// </summary>
        private void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            this.FeatureTreeRoot = FeatureTreeModel.InitTree(
                this.bundleFeatures.Contains(FeatureTreeModel.Feature_Runtimes2010) ||
                this.bundleFeatures.Contains(FeatureTreeModel.Feature_Runtimes2013));
            if (this.newerDetected)
            {
                this.ShowPage(Page.NewerDetected);
            }
            else if (this.model.Command.Action == LaunchAction.Uninstall)
            {
                this.ShowPage(Page.ShowProgress);
                this.model.PlanAction(LaunchAction.Uninstall);
            }
            else
            {
                this.ShowPage(this.page);
            }
        }

        private void PlanMsiFeature(object sender, PlanMsiFeatureEventArgs e)
        {
            if (this.model.PlannedAction == LaunchAction.Install)
            {
                e.State = this.selectedFeatures.Contains(e.FeatureId) ? FeatureState.Local : FeatureState.Absent;
            }
        }

        private void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (e.Status >= 0)
            {
                this.model.ApplyAction();
            }
            else
            {
                this.Finish(e.Status);
            }
        }

        private void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            if (e.MessageType == InstallMessage.ActionStart)
            {
                this.Message = e.Message;
            }
        }

        private void EngineProgress(object sender, ProgressEventArgs e)
        {
            this.Progress = e.OverallPercentage;
            if (this.cancelled)
            {
                e.Result = Result.Cancel;
            }
        }

        private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            this.Finish(e.Status);
        }

        /// <summary>
        /// Keeps the engine's status for Quit, then ends the wizard if it was cancelled or shows the
        /// finish page with the outcome.
        /// </summary>
        private void Finish(int status)
        {
            this.model.FinalResult = status;
            if (this.cancelled)
            {
                this.dispatcher.InvokeShutdown();
                return;
            }
            bool failed = status < 0;
            this.FinishedTextHeader = failed ? "Setup failed" : "Setup completed successfully";
            this.FinishedTextBodyEnabled = failed;
            this.FinishedTextBody = "Error 0x" + status.ToString("X8") + ". The setup log is in the temporary folder.";
            this.DlgFinishedTempLinkEnabled = failed;
            this.ShowPage(Page.Finished);
        }

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
