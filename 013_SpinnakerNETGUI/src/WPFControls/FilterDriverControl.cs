using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace SpinnakerNET.GUI.WPFControls 
{
    /// <summary>
    /// Class to allow user to install and configure the GigE Filter Driver.
    /// Operation: When the control is created, the class will check if
    /// the filter driver is installed and set the install checkbox 
    /// accordingly. It will then check if the filter driver is enabled
    /// and set the control accordingly. It will display a text box
    /// indicating which interfaces are enabled and disabled for the
    /// filter driver.
    /// The user may enable or disable the filter driver by checking the 
    /// appropriate checkbox. Checking (unchecking) the enable box will
    /// attempt to enable (disable) the filter driver on systems where
    /// it is installed.
    /// Checking the "Install Filter Driver" checkbox will result in attempted
    /// installation: The installer will not attempt to install on systems where 
    /// the driver is already installed. Upon clicking the box, the installer will attempt to 
    /// detect the appropriate filter driver file from the install directory stored
    /// in the registry. If the driver file is detected, then no further user input
    /// is required; the class will silently install the driver for all GigE adapters.
    /// If a driver is not found, message boxes will prompt the user to browse to
    /// the driver location manually or to visit the download page.
    /// Regardless of user input on the installation checkbox, the driver
    /// status will always be refreshed to ensure accurate indication 
    /// of driver state.
    ///
    /// Unchecking the "Install Filter Driver" checkbox will attempt
    /// to uninstall the filter driver.
    /// Installing, uninstalling, enabling and disabling require elevation
    /// and trigger a UAC dialog.
    /// </summary>
    internal class FilterDriverControl : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TextBox txt_filterStatus;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Button btn_queryFilter;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.CheckBox chk_InstallFilterDriver;
        private System.Windows.Forms.CheckBox chk_enableFilterDriver;
        private System.Windows.Forms.Label label1;
        private bool _isXP = false;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor for the Filter Driver Control. Initializes the component and controls.
        /// Queries the system for GigE Filter Driver info and updates the Filter Driver 
        /// status window accordingly.
        /// </summary>
        public FilterDriverControl()
        {
            InitializeComponent();
            CheckForXP();
            UpdateFilterDriverControls();
        }

        private void CheckForXP()
        {
            Version osVersion = Environment.OSVersion.Version;
            if (osVersion.Major == 5 && (osVersion.Minor == 1 || osVersion.Minor == 2)) {
                _isXP = true;
            }
        }

        /// <summary>
        /// Updates the Filter Driver controls. 
        /// - Refreshes status box.
        /// - Refreshes install checkbox
        /// - Refreshes enable checkbox
        /// </summary>
        /// <returns> None</returns>
        private void UpdateFilterDriverControls()
        {
            // Unbind these event handlers to prevent infinite loops in event chains
            this.chk_InstallFilterDriver.CheckedChanged -= new System.EventHandler(this.chk_InstallFilterDriver_CheckedChanged);
            this.chk_enableFilterDriver.CheckedChanged -= new System.EventHandler(this.chk_enableFilterDriver_CheckedChanged);

            // Refresh checkboxes
            this.chk_InstallFilterDriver.Checked = IsFilterDriverInstalled();
            this.chk_enableFilterDriver.Checked = IsFilterDriverEnabled();

            // Rebind events to event handlers
            this.chk_InstallFilterDriver.CheckedChanged += new System.EventHandler(this.chk_InstallFilterDriver_CheckedChanged);
            this.chk_enableFilterDriver.CheckedChanged += new System.EventHandler(this.chk_enableFilterDriver_CheckedChanged);

            // Query driver status
            QueryFilterDriverStatus();

            return;
        }

        private static string GetDriverInstallerName()
        {
            string driverInstallerName = "DriverInstaller";
#if DEBUG
            driverInstallerName += "_v100";
#endif
            return driverInstallerName;
        }

        /// <summary>
        /// Function to query system for the presence of the GigE Filter Driver.
        /// Creates new process to call DriverInstaller.exe and parses the output
        /// for installed/not installed keywords.
        /// </summary>
        /// <returns>
        /// True if GigE Filter Driver is present
        /// False if GigE Filter Driver is not present
        /// </returns>
        internal static bool IsFilterDriverInstalled()
        {
            Process t = new Process();
            ProcessStartInfo procInfo = new ProcessStartInfo(GetDriverInstallerName(), "/q");
            procInfo.UseShellExecute = false;
            procInfo.CreateNoWindow = true;
            procInfo.WindowStyle = ProcessWindowStyle.Hidden;
            procInfo.RedirectStandardOutput = true;

            t.StartInfo = procInfo;
            t.StartInfo.Verb = "runas";
            string output = String.Empty;
            try
            {
                t.Start();
                t.WaitForExit();
                output = t.StandardOutput.ReadToEnd();
            }
            catch (Exception e)
            {
                throw new FileNotFoundException(string.Format("{0}\nPlease make sure Spinnaker was installed correctly.",e.Message));
            }

            // This line checks for the presence of "is not installed" in order not to 
            // produce a false-positive
            if (output.IndexOf("is not installed") != -1)
            {
                return false;
            }
            // This line checks for "is installed" in the output and changes the state accordingly.
            else if (output.IndexOf("is installed") != -1)
            {
                Debug.WriteLine("Filter driver is installed");
                return true;
            }
            else
            {
                // Probably some unknown error here...
                return false;
            }
        }

        /// <summary>Installs the filter driver via DriverInstaller.exe</summary>
        ///
        /// <exception cref="Exception">Thrown when a process creation error condition occurs.</exception>
        private void InstallFilterDriver()
        {
            // First check to see if the driver is already installed
            if (IsFilterDriverInstalled())
            {
                return;
            }
            bool fileFound = false;
            DialogResult result;

            // Show MessageBox
            result = MessageBox.Show("This will install the NorraTor GigE Filter Driver on all adapters on your system. Do you wish to proceed?",
                "Confirm filter driver installation",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
            );

            // Exit function on No
            if (result == DialogResult.No)
            {
                return;
            }

            string driverFileLocation = String.Empty;

            // Get install dir from registry
            Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey key = localMachine.OpenSubKey("SOFTWARE\\VALVOBEX Systems, Inc.\\Spinnaker");

            // Get OS version
            Version osVersion = Environment.OSVersion.Version;

            // Driver folder is the only thing that varies by windows version...
            if (key != null)
            {
                string driverFolder = String.Empty;
                string architecture = String.Empty; // driver or driver64

                if (osVersion.Major == 5 && (osVersion.Minor == 1 || osVersion.Minor == 2))
                {
                    driverFolder = "Windows XP";
                }
                else if (osVersion.Major == 6 && osVersion.Minor == 0)
                {
                    driverFolder = "Windows Vista";
                }
                else if (osVersion.Major == 6 && osVersion.Minor == 1)
                {
                    driverFolder = "Windows 7";
                }
                else  if (osVersion.Major == 6 && osVersion.Minor == 2) 
                {
                    driverFolder = "Windows 8";
                } else 
                {
                    MessageBox.Show($"Unable to detect appropriate OS version. Values:{osVersion.Major}.{osVersion.Minor}", "Error detecting OS version", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Determine directory for 32bit or 64bit
                if( IntPtr.Size == 4 )
                {
                    architecture = "driver";
                }
                else if( IntPtr.Size == 8 ) 
                {
                    architecture = "driver64";
                } else {
                    // Unknown process size?
                }
                if (_isXP)
                {
                    driverFileLocation = (string)key.GetValue("InstallDir") + architecture + "\\signed\\" + driverFolder + "\\PGRGigE\\pgrgige.inf";
                }
                else
                {
                    driverFileLocation = (string)key.GetValue("InstallDir") + architecture + "\\signed\\" + driverFolder + "\\PGRLWF\\PgrLwf.inf";
                }

                // Verify existence of filter driver file
                if (File.Exists(driverFileLocation) == false)
                {
                    fileFound = false;
                } else
                {
                    fileFound = true;
                }
            }

           

            // File location not found. Inform the user that the driver file is not detected
            // Ask them if they wish to manually browse to the driver location if not known
            if (fileFound == false )
            {
                result = MessageBox.Show(
                    $"No driver file detcted.{Environment.NewLine}{Environment.NewLine}Would you like to manually browse to the driver file location?",
                    "Error detecting driver file",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Error
                    );
                if ( result == DialogResult.No)
                {
                    return;
                }
                FolderBrowserDialog driverFileBrowser = new FolderBrowserDialog();
                driverFileBrowser.Description = _isXP ? "Select folder containing PGRGigE.inf" : "Select folder containing PgrLwf.inf";
                driverFileBrowser.RootFolder = System.Environment.SpecialFolder.MyComputer;
                if(driverFileBrowser.ShowDialog() == DialogResult.OK )
                {
                    // Selected a folder containing either PGRLWF.inf or PGRGigE.inf, etc...
                    // Construct driver path
                    if (_isXP)
                    {
                        driverFileLocation = driverFileBrowser.SelectedPath + "\\PGRGigE.inf";
                    }
                    else
                    {
                        driverFileLocation = driverFileBrowser.SelectedPath + "\\PgrLwf.inf";
                    }
                }
                else
                {
                    return;
                }

            }

            // Last ditch effort. File does not exist. Ask user to visit download page and 
            // return from function.
            if( File.Exists(driverFileLocation) == false )
            {
                result = MessageBox.Show(
                    $"No driver found at following location.{Environment.NewLine}{driverFileLocation} {Environment.NewLine}{Environment.NewLine}Would you like to visit the download page to obtain the latest Spinnaker SDK?",
                    "Error detecting driver file",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Error
                    );
                if( result == DialogResult.Yes)
                {
                    System.Diagnostics.Process.Start("https://www.camera-vendor.example/products/spinnaker-sdk");
                }
            }
            else
            {
                Debug.WriteLine("Installing driver from: " + driverFileLocation);
                // Call DriverInstaller.exe to install the driver.
                // Must be called with runas in order to elevate process privileges
                string instArgs = String.Empty;
                if (_isXP)
                {
                    instArgs = "/i /p " + '"' + driverFileLocation + '"' + " /gf";
                }
                else
                {
                    instArgs = "/i /p " + '"' + driverFileLocation + '"' + " /lwf";
                }

                Process t = new Process();
                ProcessStartInfo procInfo = new ProcessStartInfo(GetDriverInstallerName(), instArgs);
                procInfo.UseShellExecute = true;
                procInfo.CreateNoWindow = true;
                procInfo.WindowStyle = ProcessWindowStyle.Hidden;

                t.StartInfo = procInfo;
                t.StartInfo.Verb = "runas";
                string output = String.Empty;
                try
                {
                    t.Start();
                    t.WaitForExit();
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message);
                }
            }
        }
        /// <summary>
        /// Function to check if the GigE Filter Driver is enabled on all GigE interfaces.
        /// Calls DriverInstaller.exe and parses output for the enabled/disbled keywords.
        /// </summary>
        /// <returns>
        /// True if GigE Filter Driver is enabled
        /// False if GigE Filter Driver is disabled or not installed
        /// </returns>
        internal static bool IsFilterDriverEnabled()
        {

            string no_string = "is disabled";
            string yes_string = "is enabled";

            // First make sure the driver is installed
            if (!IsFilterDriverInstalled())
            {
                return false;
            }

            // Query status
            Process t = new Process();
            ProcessStartInfo procInfo = new ProcessStartInfo(GetDriverInstallerName(), "/q");
            procInfo.UseShellExecute = false;
            procInfo.CreateNoWindow = true;
            procInfo.WindowStyle = ProcessWindowStyle.Hidden;
            procInfo.RedirectStandardOutput = true;

            t.StartInfo = procInfo;
            t.StartInfo.Verb = "runas";
            string output = String.Empty;
            try
            {
                t.Start();
                t.WaitForExit();
                output = t.StandardOutput.ReadToEnd();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }

            // This line checks for the no_string in the output and changes the state accordingly.
            if (output.IndexOf(no_string) != -1)
            {
                return false;
            }
            // This line checks for the yes_string in the output and changes the state accordingly.
            else if (output.IndexOf(yes_string) != -1)
            {
                Debug.WriteLine("Filter driver is enabled");
                return true;
            }
            else
            {
                // Probably some unknown error here...
                return false;
            }

        }

        /// <summary>
        /// Function to either enable or disable the filter driver on all GigE interfaces
        /// Boolean parameter determines whether the call is to enable (true) or disable (false)
        /// the filter driver.
        /// This function will not attempt to use the registry settings to obtain the driver file
        /// location, so the driver must be present in the default location of the OS.
        /// </summary>
        /// <param name="enable">
        /// True to enable
        /// False to disable
        /// </param> 
        /// <returns>True on success</returns>
        private bool ToggleFilterDriver(bool enable)
        {
            // Installed?
            if (!IsFilterDriverInstalled())
            {
                return false;
            }

            // Set return to true. This is because the static driver installer is called and returns
            // an unreliable success return value.
            bool ret = true;
            string enableArgs = String.Empty;
            if (_isXP)
            {
                enableArgs = string.Format("{0}", ((enable == true) ? "/e" : "/d"));
            }
            else
            {
                enableArgs = string.Format("{0} {1}", ((enable == true) ? "/e" : "/d"), "/lwf");
            }

            Process t = new Process();
            ProcessStartInfo procInfo = new ProcessStartInfo(GetDriverInstallerName(), enableArgs);
            procInfo.UseShellExecute = true;
            procInfo.CreateNoWindow = true;
            procInfo.WindowStyle = ProcessWindowStyle.Hidden;

            t.StartInfo = procInfo;
            t.StartInfo.Verb = "runas";
            string output = String.Empty;
            try
            {
                t.Start();
                t.WaitForExit();
            }
            catch (Exception e)
            {
                ret = false;
                Debug.WriteLine(e.Message);
            }

            return ret;
        }
        /// <summary>
        /// Uninstalls the GigE filter driver via DriverInstaller.exe
        /// </summary>
        private void UninstallFilterDriver()
        {
            if (!IsFilterDriverInstalled())
            {
                return;
            }

            DialogResult result;
            // Show MessageBox
            result = MessageBox.Show("This will uninstall the VALVOBEX GigE Filter Driver on all adapters on your system. Do you wish to proceed?", "Confirm filter driver uninstallation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.No)
            {
                return;
            }

            string uninstArgs = String.Empty;
            if (_isXP)
            {
                uninstArgs = "/u /gf /dnt";
            }
            else
            {
                uninstArgs = "/u /lwf /dnt";
            }
            Process t = new Process();
            ProcessStartInfo procInfo = new ProcessStartInfo(GetDriverInstallerName(), uninstArgs);
            procInfo.UseShellExecute = true;
            procInfo.CreateNoWindow = true;
            procInfo.WindowStyle = ProcessWindowStyle.Hidden;

            t.StartInfo = procInfo;
            t.StartInfo.Verb = "runas";
            string output = String.Empty;
            try
            {
                t.Start();
                t.WaitForExit();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Queries the GigE Filter Driver and updates the status window 
        /// accordingly.
        /// </summary>
        /// <param name="None"></param>
        /// <returns>None</returns>
        private void QueryFilterDriverStatus()
        {
            Process t = new Process();
            ProcessStartInfo procInfo = new ProcessStartInfo(GetDriverInstallerName(), "/q");
            procInfo.UseShellExecute = false;
            procInfo.CreateNoWindow = true;
            procInfo.WindowStyle = ProcessWindowStyle.Hidden;
            procInfo.RedirectStandardOutput = true;

            t.StartInfo = procInfo;
            t.StartInfo.Verb = "runas";
            string output = String.Empty;
            try
            {
                t.Start();
                t.WaitForExit();
                output = t.StandardOutput.ReadToEnd();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }

            Debug.WriteLine(output);

            // Start text accumulator
            string accText = string.Empty;

            // First check to see if the driver is installed and add it to text accumulator
            if (IsFilterDriverInstalled())
            {
                Debug.WriteLine("Filter driver is installed");
                accText += "VALVOBEX Filter Driver: Installed" + "\r\n\r\n";

            }
            else
            {
                Debug.WriteLine("Filter driver is not installed");
                accText += "VALVOBEX Filter Driver: Not installed" + "\r\n\r\n";
            }


            // Parse output for enabled and disabled interfaces.
            // First, create a Regex instance to evaluate the output for
            // the presence of various phrases.
            // Enabled and disbled interfaces are detected
            Regex enabledInt = new Regex("on interface [\\d+] is enabled");
            Regex disabledInt = new Regex("on interface [\\d+] is disabled");

            // Matches contains information about number of interfaces and
            // their states
            MatchCollection enI = enabledInt.Matches(output);
            MatchCollection dIs = disabledInt.Matches(output);

            accText += "Enabled interfaces:" + "\r\n";
            if (enI.Count != 0)
            {
                // Add to status textbox.
                foreach (Match m in enI)
                {
                    // Display in test window
                    Debug.WriteLine(m.ToString());
                    accText += m.ToString() + "\r\n";
                }
                accText += "\r\n";
            }
            else
            {
                accText += "No enabled interfaces" + "\r\n\r\n";
            }

            accText += "Disabled interfaces:" + "\r\n";
            if (dIs.Count != 0)
            {
                // Add to status textbox.
                foreach (Match m in dIs)
                {
                    // Display in test window
                    Debug.WriteLine(m.ToString());
                    accText += m.ToString() + "\r\n";
                }
            }
            else
            {
                accText += "No disabled interfaces" + "\r\n";
            }

            // Change text on filter driver status window
            txt_filterStatus.Text = accText;

            return;
        }

        /// Event handler for filter driver install/remove checkbox state change
        private void chk_InstallFilterDriver_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (chk_InstallFilterDriver.Checked == true)
                {
                    InstallFilterDriver();
                }
                else
                {
                    UninstallFilterDriver();
                }
            }
            catch (Exception)
            {
                // Do nothing
            }
            finally
            {
                UpdateFilterDriverControls();
                Cursor.Current = Cursors.Default;
            }
        }

        /// Event handler for enable driver checkbox state change
        private void chk_enableFilterDriver_CheckedChanged(object sender, EventArgs e)
        {
            // Set application mouse cursor to wait
            Cursor.Current = Cursors.AppStarting;
            // Enable or disable the driver; nothing is done if it is not installed.
            if (chk_enableFilterDriver.Checked == true)
            {
                ToggleFilterDriver(true);
            }
            else
            {
                ToggleFilterDriver(false);
            }
            UpdateFilterDriverControls();
            Cursor.Current = Cursors.Default;
        }

        /// Event handler for query button click
        private void btn_queryFilter_Click(object sender, EventArgs e)
        {
            // Refresh controls
            UpdateFilterDriverControls();
        }
        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.txt_filterStatus = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.btn_queryFilter = new System.Windows.Forms.Button();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.chk_InstallFilterDriver = new System.Windows.Forms.CheckBox();
            this.chk_enableFilterDriver = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 119F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(469, 168);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 107F));
            this.tableLayoutPanel2.Controls.Add(this.txt_filterStatus, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 51);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(463, 111);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // txt_filterStatus
            // 
            this.txt_filterStatus.Location = new System.Drawing.Point(3, 3);
            this.txt_filterStatus.Multiline = true;
            this.txt_filterStatus.Name = "txt_filterStatus";
            this.txt_filterStatus.ReadOnly = true;
            this.txt_filterStatus.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_filterStatus.Size = new System.Drawing.Size(350, 105);
            this.txt_filterStatus.TabIndex = 0;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this.btn_queryFilter, 0, 2);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(359, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 3;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 63.04348F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 36.95652F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 51F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(101, 105);
            this.tableLayoutPanel3.TabIndex = 1;
            // 
            // btn_queryFilter
            // 
            this.btn_queryFilter.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btn_queryFilter.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btn_queryFilter.Location = new System.Drawing.Point(13, 79);
            this.btn_queryFilter.Name = "btn_queryFilter";
            this.btn_queryFilter.Size = new System.Drawing.Size(75, 23);
            this.btn_queryFilter.TabIndex = 1;
            this.btn_queryFilter.Text = "Refresh";
            this.btn_queryFilter.UseVisualStyleBackColor = true;
            this.btn_queryFilter.Click += new System.EventHandler(this.btn_queryFilter_Click);
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.Controls.Add(this.chk_InstallFilterDriver, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.chk_enableFilterDriver, 1, 0);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(395, 26);
            this.tableLayoutPanel4.TabIndex = 3;
            // 
            // chk_InstallFilterDriver
            // 
            this.chk_InstallFilterDriver.AutoSize = true;
            this.chk_InstallFilterDriver.Location = new System.Drawing.Point(3, 3);
            this.chk_InstallFilterDriver.Name = "chk_InstallFilterDriver";
            this.chk_InstallFilterDriver.Size = new System.Drawing.Size(109, 17);
            this.chk_InstallFilterDriver.TabIndex = 0;
            this.chk_InstallFilterDriver.Text = "Install Filter Driver";
            this.chk_InstallFilterDriver.UseVisualStyleBackColor = true;
            this.chk_InstallFilterDriver.CheckedChanged += new System.EventHandler(this.chk_InstallFilterDriver_CheckedChanged);
            // 
            // chk_enableFilterDriver
            // 
            this.chk_enableFilterDriver.AutoSize = true;
            this.chk_enableFilterDriver.Location = new System.Drawing.Point(200, 3);
            this.chk_enableFilterDriver.Name = "chk_enableFilterDriver";
            this.chk_enableFilterDriver.Size = new System.Drawing.Size(115, 17);
            this.chk_enableFilterDriver.TabIndex = 1;
            this.chk_enableFilterDriver.Text = "Enable Filter Driver";
            this.chk_enableFilterDriver.UseVisualStyleBackColor = true;
            this.chk_enableFilterDriver.CheckedChanged += new System.EventHandler(this.chk_enableFilterDriver_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "Filter Driver Status:";
            // 
            // FirewallAndFilterDriver
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "FirewallAndFilterDriver";
            this.Size = new System.Drawing.Size(474, 176);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
