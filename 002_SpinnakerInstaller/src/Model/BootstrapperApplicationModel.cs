/*
 * Wraps a Burn bootstrapper application so the installer UI can read and write bundle variables
 * and drive the engine. Each string property maps to one named engine string variable. Every
 * getter returns null when its variable is not defined. The two directory getters pass the value
 * through Engine.FormatString so embedded variable references are expanded. Every setter stores
 * the raw value. The install flow records and plans an action with PlanAction, then calls
 * ApplyAction, which gives the engine the window handle captured by SetWindowHandle as the parent
 * for any engine UI.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;

namespace SpinnakerInstaller.Model
{
    public class BootstrapperApplicationModel
    {
        /// <summary>
        /// Names of the Burn string variables the properties read and write; each getter returns
        /// null while its variable is not set in the engine.
        /// </summary>
        private const string BurnBundleInstallDirectoryVariable = "InstallFolder";

        private const string BurnBundleUninstallerDirectoryVariable = "UNINSTALLER_PATH";

        private const string BurnBundleInstallerPlatform = "BundlePlatform";

        private const string BurnBundleInstallerType = "InstallerType";

        private const string BurnBundleBundleKey = "BundleKey";

        private const string BurnBundleInstallerName = "InstallProductName";

        private const string BurnBundleOperatingSystemName = "OperatingSystemName";

        private const string BurnBundleInstallDriverUsbCam3Signed = "InstallUSBCam3Signed";

        private const string BurnBundleUninstallDriverUsbCam3Signed = "UninstallUSBCam3Signed";

        private const string BurnBundleInstallDriverUsbCamSigned = "InstallUSBCamSigned";

        private const string BurnBundleUninstallDriverUsbCamSigned = "UninstallUSBCamSigned";

        private const string BurnBundleInstallDriverPGRLWFSigned = "InstallPGRLWFSigned";

        private const string BurnBundleUninstallDriverPGRLWFSigned = "UninstallPGRLWFSigned";

        private const string BurnBundleGEVEnable = "EnableGEVInterfaces";

        /// <summary>
        /// Window handle passed to Engine.Apply; it stays IntPtr.Zero until SetWindowHandle runs.
        /// </summary>
        private IntPtr hwnd;

        public string UninstallerDirectory
        {
            get 
            {
                // Contains guards the indexer, so an unset variable reads as null instead of
                // failing.
                if (!Engine.StringVariables.Contains(BurnBundleUninstallerDirectoryVariable))
                {
                    return null;
                }

                // FormatString expands any [Variable] references in the stored text, so a value
                // such as "[InstallFolder]\Uninstall" comes back with the install folder
                // substituted.
                return Engine.FormatString(Engine.StringVariables[BurnBundleUninstallerDirectoryVariable]);
            }

            set
            {
                // Stores the text exactly as given; expansion happens only when it is read back
                // through the getter.
                Engine.StringVariables[BurnBundleUninstallerDirectoryVariable] = value;
            }
        }

        public string InstallDirectory
        {
            get 
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallDirectoryVariable))
                {
                    return null;
                }

                return Engine.FormatString(Engine.StringVariables[BurnBundleInstallDirectoryVariable]);
            }

            set
            {
                Engine.StringVariables[BurnBundleInstallDirectoryVariable] = value;
            }
        }
        
        /// <summary>
        /// The getters from here on return the stored text as is, without the FormatString
        /// expansion the two directory getters apply.
        /// </summary>
        public string InstallerPlatform
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallerPlatform))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleInstallerPlatform];
            }
        }

        public string InstallerType
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallerType))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleInstallerType];
            }
        }

        public string InstallerName
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallerName))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleInstallerName];
            }
        }

        public string BundleKey
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleBundleKey))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleBundleKey];
            }
        }

        /// <summary>
        /// Unlike the read-only properties above, this one can also be written, which changes the
        /// engine variable itself.
        /// </summary>
        public string OperatingSystemName
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleOperatingSystemName))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleOperatingSystemName];
            }
            set
            {
                Engine.StringVariables[BurnBundleOperatingSystemName] = value;
            }
        }

        /// <summary>
        /// Driver switches held as strings in engine variables; setting one writes the variable, so
        /// every other reader of that variable sees the new value.
        /// </summary>
        public string InstallUSBCam3Signed
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallDriverUsbCam3Signed))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleInstallDriverUsbCam3Signed];
            }
            set
            {
                Engine.StringVariables[BurnBundleInstallDriverUsbCam3Signed] = value;
            }
        }

        public string UninstallUSBCam3Signed
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleUninstallDriverUsbCam3Signed))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleUninstallDriverUsbCam3Signed];
            }
            set
            {
                Engine.StringVariables[BurnBundleUninstallDriverUsbCam3Signed] = value;
            }
        }

        public string EnableGEVInterfaces
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleGEVEnable))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleGEVEnable];
            }
            set
            {
                Engine.StringVariables[BurnBundleGEVEnable] = value;
            }
        }

        public string InstallUSBCamSigned
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallDriverUsbCamSigned))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleInstallDriverUsbCamSigned];
            }
            set
            {
                Engine.StringVariables[BurnBundleInstallDriverUsbCamSigned] = value;
            }
        }

        public string UninstallUSBCamSigned
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleUninstallDriverUsbCamSigned))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleUninstallDriverUsbCamSigned];
            }
            set
            {
                Engine.StringVariables[BurnBundleUninstallDriverUsbCamSigned] = value;
            }
        }

        public string InstallPGRLWFSigned
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleInstallDriverPGRLWFSigned))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleInstallDriverPGRLWFSigned];
            }
            set
            {
                Engine.StringVariables[BurnBundleInstallDriverPGRLWFSigned] = value;
            }
        }

        public string UninstallPGRLWFSigned
        {
            get
            {
                if (!Engine.StringVariables.Contains(BurnBundleUninstallDriverPGRLWFSigned))
                {
                    return null;
                }

                return Engine.StringVariables[BurnBundleUninstallDriverPGRLWFSigned];
            }
            set
            {
                Engine.StringVariables[BurnBundleUninstallDriverPGRLWFSigned] = value;
            }
        }

        /// <summary>
        /// Read through on each access from the wrapped application.
        /// </summary>
        public Command Command
        {
            get
            {
                return this.BootstrapperApplication.Command;
            }
        }

        /// <summary>
        /// Resolved on each access, so every variable read and write above acts on the wrapped
        /// application's live engine.
        /// </summary>
        public Engine Engine
        {
            get
            {
                return this.BootstrapperApplication.Engine;
            }
        }

        /// <summary>
        /// Set by PlanAction before planning starts, so it holds the most recently planned action.
        /// </summary>
        public LaunchAction PlannedAction
        {
            get;
            set;
        }

        /// <summary>
        /// Keeps the application for all later engine access; the window handle starts at zero.
        /// </summary>
        public BootstrapperApplicationModel(BootstrapperApplication bootstrapperApplication)
        {
            this.BootstrapperApplication = bootstrapperApplication;
            this.hwnd = IntPtr.Zero;
        }

        public BootstrapperApplication BootstrapperApplication { get; private set; }
        
        public int FinalResult { get; set; }

        /// <summary>
        /// WindowInteropHelper.Handle is zero until the WPF window has been created, so calling
        /// this before the view exists leaves Apply with a zero handle.
        /// </summary>
        public void SetWindowHandle(Window view)
        {
            this.hwnd = new WindowInteropHelper(view).Handle;
        }

        /// <summary>
        /// Records the action first, then asks the engine to plan it; Burn plans asynchronously,
        /// and ApplyAction belongs after that planning completes.
        /// </summary>
        public void PlanAction(LaunchAction action)
        {
            PlannedAction = action;
            this.BootstrapperApplication.Engine.Plan(action);
        }

        /// <summary>
        /// Runs the current plan, passing the stored window handle as the parent for engine UI.
        /// </summary>
        public void ApplyAction()
        {
            this.BootstrapperApplication.Engine.Apply(this.hwnd);
        }

        /// <summary>
        /// Writes the message to the bundle log at Standard level.
        /// </summary>
        public void LogMessage(string message)
        {
            BootstrapperApplication.Engine.Log(LogLevel.Standard, message);
        }
    }
}
