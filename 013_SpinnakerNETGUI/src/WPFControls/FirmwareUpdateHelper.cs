using System;
using System.Linq;
using System.Threading;
using System.Diagnostics;

using Spinnaker;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.IO;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Wraps one firmware update of one camera: DoFirmwareUpdate starts a background thread, and
    /// the native updater's messages and progress are passed on through the events below, tagged
    /// with the camera serial.
    /// </summary>
    internal class FirmwareUpdateHelper
    {
        private delegate void LogMessageCallback(string message);
        private delegate void PutControlsInUpdatingStateCallback(bool isInUpdatingState);
        private delegate void OnProgressChangedCallback(string action, int globalPercent, int currentPercent);
        private delegate void FinalizeUpdateCallback(int retVal);
        private delegate void EnableButtonsCallback(bool isEnabled);

        internal delegate void MessageEventHandler(string serial, string message);
        public event MessageEventHandler ReceiveUpdatorMessage;
        internal delegate void ProgressEventHandler(string serial, string action, int globalPercent, int currentPercent);
        public event ProgressEventHandler ProgressChanged;
        internal delegate void UpdateCompletedHandler(bool success, string serial, string result);
        public event UpdateCompletedHandler UpdatedCompleted;

        /// <summary>
        /// Set to false when the bus or event manager cannot be initialized; after that no
        /// semaphore exists, so the update thread would fail on the WaitOne call.
        /// </summary>
        private bool m_canPerformUpdate = true;
        public bool CanPerformUpdate
        {
            get
            {
                return m_canPerformUpdate;
            }
        }

        private CameraSelectionWindow m_window;
        public CameraSelectionWindow ParentWindow
        {
            get
            {
                return m_window;
            }
            set
            {
                m_window = value;
            }
        }

        private DeviceInformation m_info;
        public DeviceInformation Info
        {
            get
            {
                return m_info;
            }
            set
            {
                m_info = value;
            }
        }

        private string m_firmwarePath = string.Empty;
        public string Path
        {
            get
            {
                return m_firmwarePath;
            }
            set
            {
                m_firmwarePath = value;
            }
        }

        /// <summary>
        /// These fields are written from the update thread with no lock; readers on other threads
        /// may see stale values.
        /// </summary>
        private int m_localProgress = 0;
        private int m_globalProgress = 0;
        private string m_updatorText = string.Empty;
        /// <summary>
        /// Sequential layout keeps the field order fixed; the struct is boxed when passed as the
        /// thread start argument and unboxed as a copy.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct FirmwareUpdateDataSet
        {
            public string FirmwarePath;
            public string SerialNumberString;
            public string PartNumberString;
            public string NodeNumberString;
        }
        private delegate void OnUpdateTextBox(FirmwareUpdateDataSet dataset);
        private bool m_updateInProgress = false;

        private bool m_noError;
        public bool NoError
        {
            get
            {
                return m_noError;
            }
        }

        private string m_errorMessage;

        private Semaphore m_mySemaphore;

        private UpdatorEventsManager m_eventMgr;

        /// <summary>
        /// Initialization runs in the constructor, so a missing updater library shows an error
        /// dialog as soon as the helper is created.
        /// </summary>
        public FirmwareUpdateHelper()
        {
            InitializeUpdatorData();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~FirmwareUpdateHelper()
        {
            // A finalizer runs on the finalizer thread, so this dialog is shown from that thread
            // and not from the UI thread.
            if (m_updateInProgress)
            {
                ShowErrorMessageDialog("Can not close window while writing firmware.");
            }
            else
            {
                try
                {
                }
                catch (Exception ex)
                {
                    ShowErrorMessageDialog("Error unregistering callback.", ex);
                }
            }
        }

        private static void ShowErrorMessageDialog(string customMessage, Exception ex)
        {
            string message = customMessage + Environment.NewLine;

            message += ex.Message + Environment.NewLine + ex.StackTrace;

            MessageBox.Show(message, "Northwind Optics SpinUpdate Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private static void ShowErrorMessageDialog(string message)
        {
            MessageBox.Show(message, "VALVOBEX SpinUpdate Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Initialize the updator data
        /// </summary>
        private void InitializeUpdatorData()
        {
            // Either failure below returns before the semaphore is created and leaves
            // CanPerformUpdate false.
            try
            {
                InitializeBusManager();
            }
            catch (DllNotFoundException exn)
            {
                ShowErrorMessageDialog("Initialize Bus Manager failed.", exn);
                m_canPerformUpdate = false;
                return;
            }
            catch (FileNotFoundException fex)
            {
                ShowErrorMessageDialog("Initialize Bus Manager failed.", fex);
                m_canPerformUpdate = false;
                return;
            }

            try
            {
                // Only DllNotFoundException is caught here; a missing entry point or other
                // exception from the native library passes to the caller.
                InitializeEventManager();
            }
            catch (DllNotFoundException exn)
            {
                ShowErrorMessageDialog("Initialize Event Manager failed. Updator library file not found.", exn);
                m_canPerformUpdate = false;
                return;
            }

            /* Create a semaphore with an initial count of one and a maximum count of one. */
            m_mySemaphore = new Semaphore(1, 1);
        }

        private void InitializeBusManager()
        {
        }

        /// <summary>
        /// Initial the event manager
        /// </summary>
        private void InitializeEventManager()
        {
            m_eventMgr = new UpdatorEventsManager();

            m_eventMgr.ReceiveUpdatorMessage += OnReceiveUpdatorMessage;
            m_eventMgr.ProgressChanged += OnProgressChanged;
            m_eventMgr.InitialLibrary();
        }

        
        /// <summary>
        /// This function is for receiving the Event
        /// </summary>
        /// <param name="action"></param>
        /// <param name="address"></param>
        /// <param name="globalPercent"></param>
        /// <param name="currentPercent"></param>
        /// <returns></returns>
        private int OnProgressChanged(string action, uint address, int globalPercent, int currentPercent)
        {
            m_globalProgress = globalPercent;
            m_localProgress = currentPercent;

            if (ProgressChanged != null)
            {
                ProgressChanged(m_info.DeviceSerialNumber, "Action: " + action, globalPercent, currentPercent);
            }
            else
            {
                Debug.WriteLine(String.Format("Action: {0}", action));
            }
            // 1 is returned to the native updater on every call; the updater does not see the
            // result of the handlers.
            return 1;
        }
        /// <summary>
        /// This function is for receiving the Event fired by the updater
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private int OnReceiveUpdatorMessage(string message)
        {
            m_updatorText += (message + Environment.NewLine);

            if (ReceiveUpdatorMessage != null && m_info != null)
            {
                ReceiveUpdatorMessage(m_info.DeviceSerialNumber, message);
            }
            else
            {
                Debug.WriteLine(message);
            }
            return 1;
        }

        private void OnBusReset(IntPtr ptr, uint serialNumber)
        {
            OnReceiveUpdatorMessage(String.Format("*** BUS RESET *** - {0}", DateTime.Now.ToString()));
        }

        public string GetUpdateMessage()
        {
            return m_updatorText;
        }

        /// <summary>
        /// Throws when Info or Path is null or the path is empty; otherwise it returns at once and
        /// the result arrives through UpdatedCompleted.
        /// </summary>
        public void DoFirmwareUpdate()
        {
            if (m_info == null || m_firmwarePath == null)
            {
                throw new Exception("Parameter can not be null");
            }

            if (m_firmwarePath.Length == 0)
            {
                throw new Exception("Firmware path can not be empty");
            }


            /* The update thread started below takes the semaphore itself, so a second update waits
               until the previous thread has released it. */

            // Initialize updater
            m_noError = true;
            m_errorMessage = string.Empty;
            m_updatorText = string.Empty;


            FirmwareUpdateDataSet dataset = new FirmwareUpdateDataSet();
            dataset.FirmwarePath = m_firmwarePath;
            dataset.SerialNumberString = m_info.DeviceSerialNumber;
            dataset.NodeNumberString = "";
            dataset.PartNumberString = "";


            // Set before the thread starts so the finalizer sees the update as running even while
            // the thread is still waiting on the semaphore.
            m_updateInProgress = true;
            Thread tUpdate = new Thread(new ParameterizedThreadStart(StartUpdateFirmware));
            // A background thread does not keep the process alive; closing the application ends it
            // even in the middle of a write.
            tUpdate.IsBackground = true;
            tUpdate.Start(dataset);
        }

        /// <summary>
        /// Thread body: takes the semaphore, runs the native update and releases the semaphore on
        /// the two paths shown, so that only one update runs at a time.
        /// </summary>
        private void StartUpdateFirmware(object data)
        {
            // Wait until the semaphore is signaled.
            m_mySemaphore.WaitOne();

            // Read arguments here
            FirmwareUpdateDataSet dataset = (FirmwareUpdateDataSet)data;

            int argsCounter;
            string[] argv;

            // GenerateArguments always returns true, so this branch is not taken with the code as
            // it stands.
            if (GenerateArguments(out argsCounter, out argv, dataset) == false)
            {
                // Please return if there is any problem.
                m_mySemaphore.Release();
                m_noError = false;
                m_updateInProgress = false;
                if (UpdatedCompleted != null)
                {
                    UpdatedCompleted(NoError, m_info.DeviceSerialNumber, "Error parsing arguments");
                }
                return;
            }

            // Start firmware update here
            int retValue = -1;

            try
            {
                // Blocks this thread for the whole update; progress and messages arrive through
                // the callbacks meanwhile.
                retValue = m_eventMgr.StartUpdateFirmware(argsCounter, argv);
            }
            catch (Exception ex)
            {
                m_noError = false;
                m_errorMessage = ex.Message;
            }

            // This overwrites any message set by the catch above with the updater's own error
            // text.
            m_errorMessage = m_eventMgr.GetUpdateErrorMessage();

            FinalizeUpdate(retValue);

            m_mySemaphore.Release();
        }

        /// <summary>
        /// Finalize
        /// </summary>
        /// <param name="retVal"></param>
        private void FinalizeUpdate(int retVal)
        {
            m_updateInProgress = false;

            // Both branches report 100 percent; only a zero return value leaves NoError true. The
            // -1 default, kept when the native call threw, counts as a failure.
            switch (retVal)
            {
                case 0:
                    OnProgressChanged("Firmware update completed", 0, 100, 100);
                    break;

                default:
                    OnProgressChanged("Firmware update completed", 0, 100, 100);
                    m_noError = false;
                    break;
            }

            if (UpdatedCompleted != null)
            {
                // The result text is the error message followed by the whole log collected during
                // this update.
                UpdatedCompleted(NoError, m_info.DeviceSerialNumber, m_errorMessage + m_updatorText);
            }

            // Reset the progress
            m_globalProgress = 0;
            m_localProgress = 0;
        }

        /// <summary>
        /// Generate the command lien arguments
        /// </summary>
        /// <param name="argsCounter"></param>
        /// <param name="argv"></param>
        /// <returns></returns>
        private bool GenerateArguments(out int argsCounter, out string[] argv, FirmwareUpdateDataSet dataset)
        {
            argv = new string[256];
            argsCounter = 0;

            /*
                -R<serial number>       Camera serial number. To find the serial number run BusViewer.exe and check
                                        serial number being displayed (do not confuse with Manager Serial Number)

                -B                      Apply 2.0 USB timing requirements

                -P                      Do not try to startup device as the manufacturer's device

                -F                      Only force FPGA firmware update

                -N                      Update specified node number (can only be used when -F option is also used).

                -U                      "Clean" update.  Almost all block memory regions are erased and then completely
	                                    reloaded with data from the firmware file. Do not add "U".
                                        Corruption may result from not erasing memory.

                -u                      Writes last block from the firmware image (Just a few bytes).  Do not
	                                    add "u".  It is no longer required for recent cameras of the manufacturer but
	                                    is required for some third-party cameras.

                -UU                     "Bus Lock" update.  Specify this option when updating failures occur due to bus traffic.
	                                    The bus is essentially locked until the update is complete.  This takes a long
	                                    time and should be avoided to permit the application to continue functioning.

                -V                      Update specified FPGA version (can only be used if -F option is also specified).

                -T   <machine_option>   (WINDOWS ONLY) This option is for changing the machine setting for a platform specific exe.

                -r                      resumes a previously interrupted update that is still active in the camera.
        
                -s                      Specify file to record the log of the update process.
        
                -do-not-update-fpga-pll Skips updating the FPGA PLL during FPGA update.  FPGA PLL updates can take
                                        up to 2 minutes per memory block using the General Purpose bus and can
                                        be avoided by using this option.  To be used in very specific cases.
                                        Use the -F option with FPGA updates.  
            */

            // First argument should be name of executable
            argv[argsCounter++] = Environment.GetCommandLineArgs()[0];
            string serialString = dataset.SerialNumberString;
            string partString = dataset.PartNumberString;

            // Parsing serial number to decimal number and do error handling if necessary...
            int serialNumber = 0;
            // A serial that is not numeric or is 0 adds no further arguments, so argc stays 1 and
            // the updater runs with no camera and no file.
            if (int.TryParse(serialString, out serialNumber) == false || serialNumber == 0)
            {
                // Serial number error!
                OnReceiveUpdatorMessage("Failed to get serial number from camera.");
            }
            else
            {
                argv[argsCounter++] = String.Format("-R{0}", serialString);
                argv[argsCounter++] = String.Format("-B");
                argv[argsCounter++] = String.Format("-P");
                // Options below are -R with the serial (for example "-R12345"), -B, -P and -UU
                // ("Bus Lock" update), followed by the firmware file path.
                argv[argsCounter++] = String.Format("-UU");
                argv[argsCounter++] = dataset.FirmwarePath;
            }

            return true;
        }
    }
}
