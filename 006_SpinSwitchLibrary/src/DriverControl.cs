/*
 * Finds camera host controllers and cameras through Windows SetupAPI and the configuration
 * manager, collects the drivers installed on or compatible with each, and installs a chosen driver
 * from its INF. Enumerate sends each interface type to BuildList, AddProDevices and
 * AddOrphanDevices. These append groups to a caller-owned list of lists: a card followed by the
 * cameras found beneath it, or a single orphan device whose driver could not be read.
 * BuildCompatibleDriverList and BuildInstalledAppDriverList then fill each element's driver list,
 * grouped by provider, through GetInfoFromINF and insertDriverNode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Microsoft.Win32;

namespace SpinSwitchLibrary
{
    static class DriverControl
    {
        /// <summary>
        /// Static driver group lists shared across calls; ResetDriverLists replaces them with new
        /// empty lists, one interface type's set at a time.
        /// </summary>
        static List<List<Driver>> m_driverList_1394Card;
        static List<List<Driver>> m_driverList_1394Cam;
        static List<List<Driver>> m_driverList_ladybugCam;
        static List<List<Driver>> m_driverList_UsbCard;
        static List<List<Driver>> m_driverList_UsbCam;
        static List<List<Driver>> m_driverList_UsbVisionCam;
        static List<List<Driver>> m_driverList_GigECard;

        // INF Styles
        internal static int INF_STYLE_WIN4 = 0x00000002;

        // Maximum path length used for INF line buffers
        private const int MAX_PATH = 260;

        // Function error codes, defined here and re-defined in 
        // SpinSwitchAPI
        internal static int DC_ERROR_REBOOTREQUIRED = 10000;

        /***
         * GUID for USB: {f999b6c3-3879-4165-879e-0df4fb7c3485}
         ***/
        static Guid GUID_DEVINTERFACE_PGRUSB = new Guid( 0xf999b6c3, 0x3879, 0x4165, 0x87, 0x9e, 0x0d, 0xf4, 0xfb, 0x7c, 0x34, 0x85 );
        static Guid GUID_DEVINTERFACE_MELREMEX1394B = new Guid(0xCBC2C42D, 0xDB58, 0x4407, 0xAD, 0x0C, 0xD3, 0x5D, 0xB3, 0x10, 0x00, 0xDA);
        /// <summary>
        /// BuildList indexes this array by the integer value of InterfaceType, so the entry order
        /// must follow that enum's order. AddProDevices always uses index 4, whatever type it is
        /// given. Inserting or reordering entries changes which device class each interface type
        /// enumerates.
        /// </summary>
        static Guid[] ClassGuids = 
        {
            new Guid("{6bdd1fc1-810f-11d0-bec7-08002be2092f}"),     // 1394 host controllers
            new Guid("{36fc9e60-c465-11cf-8056-444553540000}"),     // USB
            new Guid("{1354185D-3C13-4b72-BFF9-9EA802513D34}"),     // USB VOD
            new Guid("{4d36e972-e325-11ce-bfc1-08002be10318}"),     // Network adapters
            new Guid("{361A40FB-DC46-4ED9-BFF4-068E83D5C8AF}")      // FireProDMA
        };

        /// <summary>
        /// Determines the list of 1394 drivers currently installed on the system.
        /// </summary>
        /// <param name="devList">List of Device Elements</param>
        /// <returns></returns>
        internal static DC_Error Enumerate1394(List<List<DeviceElement>> devList)
        {
            // The steps run in a fixed order and stop at the first nonzero ErrorCode. Later steps
            // add to a devList that already holds the earlier groups: class-driver cards with
            // their cameras, then cards matched by driver section name, then supported devices
            // with no readable driver. Nothing here clears devList, so pass an empty list to get a
            // fresh result.
            DC_Error error = BuildList(devList, InterfaceType.Firewire);
            if (error.ErrorCode != 0)
            {
                return error;
            }

            // AddProDevices looks in a separate device class and keeps only devices whose
            // installed driver section matches the Firewire entry of DriverStrings.SectionNames.
            error = AddProDevices(devList, InterfaceType.Firewire);
            if (error.ErrorCode != 0)
            {
                return error;
            }

            // This runs last so that devices skipped earlier for lack of a readable installed
            // driver can still be reported.
            error = AddOrphanDevices(devList, InterfaceType.Firewire);
            return error;
        }
 
        /// <summary>
        /// Determines the list of USB3 Vision drivers on the system by interrogating the 
        /// Windows devmgr database (used on Windows 7 and higher).
        /// VERY SLOW!
        /// </summary>
        /// <param name="devList">Device List</param>
        /// <returns></returns>
        internal static DC_Error EnumerateUSB3Vision(List<List<DeviceElement>> devList)
        {
            // Build list of USB3 Vision chipsets on the system
            DC_Error error = BuildList(devList, InterfaceType.Usb3Vision);
            // A nonzero ErrorCode, usually a Win32 error from a SetupAPI call, is passed to the
            // caller unchanged and the orphan scan is skipped.
            if (error.ErrorCode != 0)
            {
                return error;
            }

            // Find chipsets for which we have no driver
            error = AddOrphanDevices(devList, InterfaceType.Usb3Vision);
            // AddOrphanDevices has no case for this interface type and returns a success result
            // before scanning, so this call leaves devList as it is.
            return error;
        }

        /// <summary>
        /// Determines the list of USB drivers on the system by interrogating the 
        /// Windows devmgr database (used on Windows 7 and higher).
        /// VERY SLOW!
        /// </summary>
        /// <param name="devList">Device List</param>
        /// <returns></returns>
        internal static DC_Error EnumerateUSB(List<List<DeviceElement>> devList)
        {
            // USB 3 Vision Prefly
            DC_Error error = EnumerateUSB3Vision(devList);
            // USB 3 Vision groups are appended first, so a USB enumeration lists them ahead of the
            // USB card groups in the same devList. A failure there aborts the whole USB
            // enumeration before any USB card is examined.
            if (error.ErrorCode != 0)
            {
                return error;
            }

            // Build list of USB2 and USB3 chipsets on the system
            error = BuildList( devList, InterfaceType.Usb );
            // BuildList opens only devices of the USB setup class at
            // ClassGuids[(int)InterfaceType.Usb] that the PCI enumerator reports.
            if ( error.ErrorCode != 0 )
            {
                return error;
            }

            // This selects devices of the fixed class at ClassGuids index 4 whose installed driver
            // section contains the USB entry of DriverStrings.SectionNames.
            error = AddProDevices(devList, InterfaceType.Usb);
            if (error.ErrorCode != 0)
            {
                return error;
            }
            
            // Find chipsets for which we have no driver
            error = AddOrphanDevices(devList, InterfaceType.Usb);
            return error;
        }

        /// <summary>
        /// Same three-step sequence as Enumerate1394, for GigE. AddOrphanDevices only looks for
        /// host controllers here, because the GigE case sets no camera enumerator.
        /// </summary>
        internal static DC_Error EnumerateGigE(List<List<DeviceElement>> devList)
        {
            // Build list of GigE Vision chipsets on the system
            DC_Error error = BuildList(devList, InterfaceType.GigE);
            if (error.ErrorCode != 0)
            {
                return error;
            }

            error = AddProDevices(devList, InterfaceType.GigE);
            if (error.ErrorCode != 0)
            {
                return error;
            }

            // Find chipsets for which we have no driver
            error = AddOrphanDevices(devList, InterfaceType.GigE);
            return error;

        }

        internal static DC_Error Enumerate(List<List<DeviceElement>> devList, InterfaceType type)
        {
            // Each supported interface type maps to exactly one enumeration routine. USB also runs
            // the USB 3 Vision routine inside EnumerateUSB.
            switch (type)
            {
                case InterfaceType.Firewire:
                    return Enumerate1394(devList);

                case InterfaceType.GigE:
                    return EnumerateGigE(devList);

                case InterfaceType.Usb:
                    return EnumerateUSB(devList);

                case InterfaceType.Usb3Vision:
                    return EnumerateUSB3Vision(devList);

                default:
                    // Any other type returns code -1 and leaves devList untouched.
                    return new DC_Error("Enumerate() -- Unsupported Interface Type specified.", -1);

            }

        }

        /// <summary>
        /// Installs, without prompting, the best driver in the single INF at drv.INFPath on the
        /// device with de's instance ID. It returns code 0 on success and DC_ERROR_REBOOTREQUIRED
        /// when a reboot or restart is needed. Otherwise it returns the Win32 error of the first
        /// failing step, with a message naming that step. Every path that opened the device
        /// information set destroys it before returning.
        /// </summary>
        internal static DC_Error InstallDriver(DeviceElement de, Driver drv)
        {
            // Opens a device information set scoped to this device's instance ID.
            // SetupDiOpenDeviceInfo then adds the element for that device to it.
            IntPtr pDeviceInfoStructures = SetupAPIWrapper.SetupDiGetClassDevs(IntPtr.Zero, de.device.InstanceId.ToString(), IntPtr.Zero, SetupAPIWrapper.DIGCF_DEVICEINTERFACE | SetupAPIWrapper.DIGCF_PRESENT | SetupAPIWrapper.DIGCF_ALLCLASSES);
            if (pDeviceInfoStructures.ToInt64() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return new DC_Error("InstallDriver->SetupDiGetClassDevs()", Marshal.GetLastWin32Error());
            }

            SetupAPIWrapper.SP_DEVINFO_DATA lpDeviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
            // cbSize must equal the native structure size before any SetupAPI call fills the
            // structure, or the call rejects it.
            lpDeviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));

            if (!SetupAPIWrapper.SetupDiOpenDeviceInfo(pDeviceInfoStructures, de.device.InstanceId.ToString(), IntPtr.Zero, 0, out lpDeviceInfoData))
            {
                // The Win32 error is read before SetupDiDestroyDeviceInfoList runs, because that
                // cleanup call can overwrite the thread's last-error value. Every later failure
                // branch follows the same order: capture the error, destroy the set, return.
                int error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                return new DC_Error("InstallDriver->SetupDiDestroyDeviceInfoList()", error);
            }

            // Selecting the device makes it the target of InstallSelectedDriver, which receives
            // only the set handle and acts on the selected element.
            if (!SetupAPIWrapper.SetupDiSetSelectedDevice(pDeviceInfoStructures, ref lpDeviceInfoData))
            {
                int error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                return new DC_Error("InstallDriver->SetupDiSetSelectedDevice()", error);
            }

            SetupAPIWrapper.SP_DEVINSTALL_PARAMS lpDeviceInstallParams = new SetupAPIWrapper.SP_DEVINSTALL_PARAMS();
            lpDeviceInstallParams.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINSTALL_PARAMS));
            
            // The current parameters are read first so that only the flags and path below change.
            // The other fields go back to SetupAPI as they were.
            if (!SetupAPIWrapper.SetupDiGetDeviceInstallParams( pDeviceInfoStructures, ref lpDeviceInfoData, ref lpDeviceInstallParams))
            {
                int error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                return new DC_Error("InstallDriver->SetupDiGetDeviceInstallParams()", error);
            }

            // DI_ENUMSINGLEINF makes DriverPath name one INF file rather than a directory, so the
            // compatible list comes only from drv.INFPath. DI_QUIETINSTALL suppresses user
            // interface. DI_FLAGSEX_ALLOWEXCLUDEDDRVS keeps drivers marked as excluded from
            // selection available. None of this takes effect until SetupDiSetDeviceInstallParams
            // writes the parameters back.
            lpDeviceInstallParams.Flags |= (SetupAPIWrapper.DI_ENUMSINGLEINF | SetupAPIWrapper.DI_QUIETINSTALL);
            lpDeviceInstallParams.DriverPath = drv.INFPath;
            lpDeviceInstallParams.FlagsEx |= SetupAPIWrapper.DI_FLAGSEX_ALLOWEXCLUDEDDRVS;

            if (!SetupAPIWrapper.SetupDiSetDeviceInstallParams(pDeviceInfoStructures, ref lpDeviceInfoData, ref lpDeviceInstallParams))
            {
                int error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                return new DC_Error("InstallDriver->SetupDiSetDeviceInstallParams()", error);
            }
            
            // Builds the compatible driver list from that INF. If the INF has no entry matching
            // the device's hardware or compatible IDs, the list is empty and the selection step
            // below fails.
            if (!SetupAPIWrapper.SetupDiBuildDriverInfoList( pDeviceInfoStructures, ref lpDeviceInfoData, SetupAPIWrapper.SPDIT_COMPATDRIVER))
            {
                int error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                return new DC_Error("InstallDriver->SetupDiBuildDriverInfoList()", error);
            }
            
            // The class installer ranks the drivers just listed and marks the best one as the
            // selected driver. SetupDiGetSelectedDriver reads that choice back.
            if (!SetupAPIWrapper.SetupDiCallClassInstaller( SetupAPIWrapper.DIF_SELECTBESTCOMPATDRV, pDeviceInfoStructures, ref lpDeviceInfoData))
            {
                int error = Marshal.GetLastWin32Error();
                if (error == SetupAPIWrapper.ERROR_NO_COMPAT_DRIVERS)
                {
                    // no compatible driver found
                }
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                return new DC_Error("InstallDriver->SetupDiCallClassInstaller()", error);
            }

            SetupAPIWrapper.SP_DRVINFO_DATA lpDriverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
            lpDriverInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DATA));
            
            // This confirms that a driver was actually selected before InstallSelectedDriver is
            // asked to install it.
            if (!SetupAPIWrapper.SetupDiGetSelectedDriver(pDeviceInfoStructures, ref lpDeviceInfoData, ref lpDriverInfoData))
            {
                int error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                return new DC_Error("InstallDriver->SetupDiGetSelectedDriver()", error);
            }

            // flags receives reboot and restart bits from InstallSelectedDriver. It starts at
            // zero, so only bits the call reports are tested below.
            uint flags = 0;
            if ( !NewdevAPIWrapper.InstallSelectedDriver(IntPtr.Zero, pDeviceInfoStructures, IntPtr.Zero, true, ref flags) )
            {
                int error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
      
                return new DC_Error("InstallDriver->InstallSelectedDriver()", error);
            }

            // Tear down Device Information Data Set
            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);

            // Reboot or restart required
            if ((flags & (SetupAPIWrapper.DI_NEEDREBOOT | SetupAPIWrapper.DI_NEEDRESTART)) != 0)
            {
                // A needed reboot comes back as the nonzero code DC_ERROR_REBOOTREQUIRED (10000),
                // even though the driver was installed. Callers that treat every nonzero code as
                // failure must check for this value first. Example: flags containing
                // DI_NEEDRESTART gives 10000, while flags of 0 reach the success result.
                return new DC_Error("Reboot Required", DC_ERROR_REBOOTREQUIRED);
            }

            // An empty message with code 0 is the success value that the ErrorCode != 0 checks in
            // this class expect.
            return new DC_Error(String.Empty, 0);
        }

        /// <summary>
        /// Returns the path of the device interface of class GUID_DEVINTERFACE_PGRUSB on the device
        /// with the given instance ID. CreateFile can open such an interface path. Returns null on
        /// any failure.
        /// </summary>
        internal static string GetUSBProDevicePath( string devInstanceID )
        {
            Guid guid = Guid.Empty;

            // Guid.Empty with DIGCF_ALLCLASSES admits devices of every setup class, and the
            // instance ID narrows the set to that one device. DIGCF_PRESENT is not passed, so the
            // device need not be attached for the set to contain it.
            IntPtr pDeviceInfoStructures = SetupAPIWrapper.SetupDiGetClassDevs(ref guid, devInstanceID, IntPtr.Zero, SetupAPIWrapper.DIGCF_DEVICEINTERFACE | SetupAPIWrapper.DIGCF_ALLCLASSES);
            if (pDeviceInfoStructures.ToInt64() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return null;
            }

            SetupAPIWrapper.SP_DEVICE_INTERFACE_DATA lpDeviceInterfaceData = new SetupAPIWrapper.SP_DEVICE_INTERFACE_DATA();
            lpDeviceInterfaceData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVICE_INTERFACE_DATA));

            // Only the first interface (index 0) of that class on the device is taken. A device
            // without such an interface returns null after the set is destroyed.
            if (!SetupAPIWrapper.SetupDiEnumDeviceInterfaces(pDeviceInfoStructures, IntPtr.Zero, ref GUID_DEVINTERFACE_PGRUSB, 0, ref lpDeviceInterfaceData))
            {
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                return null;
            }

            uint cbRequired = 0;
            SetupAPIWrapper.SP_DEVICE_INTERFACE_DETAIL_DATA lpDeviceInterfaceDetailData = new SetupAPIWrapper.SP_DEVICE_INTERFACE_DETAIL_DATA();
            // cbSize takes SP_DEVICE_INTERFACE_DETAIL_DATA_SIZE, the header size SetupAPI checks
            // for this structure, which differs from the marshaled size of the whole struct. A
            // wrong value makes the detail call fail.
            lpDeviceInterfaceDetailData.cbSize = SetupAPIWrapper.SP_DEVICE_INTERFACE_DETAIL_DATA_SIZE;
            if (!SetupAPIWrapper.SetupDiGetDeviceInterfaceDetail(pDeviceInfoStructures, ref lpDeviceInterfaceData, ref lpDeviceInterfaceDetailData, 256, ref cbRequired, IntPtr.Zero))
            {
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                return null;
            }

            // Every failure branch above returns null, so callers must read null as no usable
            // interface path.
            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
            return lpDeviceInterfaceDetailData.DevicePath;
        }

        /// <summary>
        /// This function modifies the BufferFill parameter within a device's registry
        /// keys. This corresponds to the DMA mode of the device.
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        internal static bool SetCurrentDmaModeForDevice(FireProDmaMode mode)
        {
            RegistryKey regLocalKey = Registry.LocalMachine;
            // Each subkey of this class key is one device instance key. The key is opened writable
            // because matching instances get a Parameters subkey written beneath them. A missing
            // class key returns false before anything is written.
            RegistryKey regBaseKey = regLocalKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{361A40FB-DC46-4ED9-BFF4-068E83D5C8AF}", RegistryKeyPermissionCheck.ReadWriteSubTree);

            if (regBaseKey == null)
            {
                return false;
            }

            String[] subKeyNames = regBaseKey.GetSubKeyNames();
            for (int i = 0; i < subKeyNames.Length; i++)
            {
                RegistryKey regSubKey = regBaseKey.OpenSubKey(subKeyNames[i], RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (regSubKey == null)
                {
                    continue;
                }

                // Only instance keys whose InfSection value equals the literal below are changed.
                // A missing value reads as null and does not match. Every matching instance gets
                // the same mode, so several devices of this kind are set together.
                String strInfSection = (String)regSubKey.GetValue("InfSection");
                if (strInfSection == "MELREMEX1394b_DDI")
                {
                    // CreateSubKey opens Parameters when it exists and creates it otherwise, so
                    // the first write to a device still has a key to write into.
                    RegistryKey regParamsKey = regSubKey.CreateSubKey("Parameters", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (regParamsKey == null)
                    {
                        regSubKey.Close();
                        regBaseKey.Close();
                        return false;
                    }

                    // The enum's numeric value is stored as a DWORD and read back for comparison.
                    // A mismatch returns false, while instances updated earlier in the loop keep
                    // their new value.
                    regParamsKey.SetValue("BufferFill", (uint)mode, RegistryValueKind.DWord);
                    if ((uint)mode != Convert.ToUInt32(regParamsKey.GetValue("BufferFill")))
                    {
                        regParamsKey.Close();
                        regSubKey.Close();
                        regBaseKey.Close();
                        return false;
                    }
                }
            }

            // True is also returned when no instance key matched, so a true result does not prove
            // that any device was changed.
            return true;
        }

        /// <summary>
        /// Tells whether an instance ID belongs to a supported card or camera for the given
        /// interface, by looking for any entry of the matching DriverStrings list inside the ID.
        /// </summary>
        internal static bool IsSupportedDevice( string devInstId, DeviceType devType, InterfaceType interfaceType )
        {
            // supportedList stays null for combinations that have no list here, such as a GigE
            // camera or any Usb3Vision device, and those inputs return false.
            string[] supportedList = null;
            if ( interfaceType == InterfaceType.Firewire )
            {
                if ( devType == DeviceType.Card )
                {
                    supportedList = DriverStrings.VID_DEV_FirewireHostController;
                }
                else if ( devType == DeviceType.Camera )
                {
                    supportedList = DriverStrings.VID_DEV_FirewireCamera;
                }
            }
            else if ( interfaceType == InterfaceType.Usb )
            {
                if ( devType == DeviceType.Card )
                {
                    // The five USB 3 host-controller ID arrays are joined into one array in a
                    // fixed order. Each CopyTo starts at the running offset, which then grows by
                    // the length of the array just copied. Example: arrays of 2, 3, 1, 1 and 4
                    // entries fill positions 0-1, 2-4, 5, 6 and 7-10 of an 11-element array.
                    supportedList = new string[DriverStrings.VID_DEV_USB3HostControllerFresco.Length +
                                               DriverStrings.VID_DEV_USB3HostControllerRenesas.Length +
                                               DriverStrings.VID_DEV_USB3HostControllerAMD.Length +
                                               DriverStrings.VID_DEV_USB3HostControllerASMedia.Length +
                                               DriverStrings.VID_DEV_USB3HostControllerIntel.Length];
                    int offset = 0;
                    DriverStrings.VID_DEV_USB3HostControllerFresco.CopyTo(supportedList, offset);
                    offset += DriverStrings.VID_DEV_USB3HostControllerFresco.Length;
                    DriverStrings.VID_DEV_USB3HostControllerRenesas.CopyTo(supportedList, offset);
                    offset += DriverStrings.VID_DEV_USB3HostControllerRenesas.Length;
                    DriverStrings.VID_DEV_USB3HostControllerAMD.CopyTo(supportedList, offset);
                    offset += DriverStrings.VID_DEV_USB3HostControllerAMD.Length;
                    DriverStrings.VID_DEV_USB3HostControllerASMedia.CopyTo(supportedList, offset);
                    offset += DriverStrings.VID_DEV_USB3HostControllerASMedia.Length;
                    DriverStrings.VID_DEV_USB3HostControllerIntel.CopyTo(supportedList, offset);                    
                }
                else if ( devType == DeviceType.Camera )
                {
                    supportedList = DriverStrings.VID_DEV_USBCamera;
                }
            }
            else if ( interfaceType == InterfaceType.GigE )
            {
                if ( devType == DeviceType.Card )
                {
                    supportedList = DriverStrings.VID_DEV_GigEHostController;
                }           
            }

            if ( supportedList == null )
            {
                return false;
            }

            // Matching is a case-sensitive substring test, so an entry may sit anywhere inside the
            // instance ID. The first hit returns true.
            for ( int i = 0; i < supportedList.GetLength( 0 ); i++ )
            {
                if ( devInstId.Contains( supportedList[i] ) )
                {
                    return true;
                }            
            }

            return false;
        }

        /// <summary>
        /// Appends to infList the names of OEM INF files from the system INF list, keeping whatever
        /// the list already holds. Returns false when either list call fails.
        /// </summary>
        internal static unsafe bool GetInfFileList(ref List<string> infList)
        {
            // Two-call pattern: the first call passes a null buffer and size 0 only to learn the
            // required length in characters. It is expected to fail with
            // ERROR_INSUFFICIENT_BUFFER.
            int size = 0;
            IntPtr DeviceInfoSet = IntPtr.Zero;
            string infGuid = string.Empty;
            IntPtr pTemp = IntPtr.Zero;

            // Get the needed buffer size for the function
            bool status = SetupAPIWrapper.SetupGetInfFileList(
                DeviceInfoSet,         // Use NULL, reseved for future
                INF_STYLE_WIN4,        // Limit the search to Drivers 4 and/or above
                pTemp,                // NULL,
                0,                    // 0 to receive required buffer size
                ref size );           // Receive the required buffer size

            // If the function failed, and it is not because out buffer is too small
            if ( !status && (Marshal.GetLastWin32Error() != SetupAPIWrapper.ERROR_INSUFFICIENT_BUFFER) )
            {
                // Any failure other than the expected buffer-size error means no list can be
                // obtained, and infList is left as it was.
                return false;
            }

            // Allocate a buffer
            pTemp = Marshal.AllocHGlobal( size * (Marshal.SystemDefaultCharSize) );

            // Get all INF that used Windows Driver version 4 or above
            status = SetupAPIWrapper.SetupGetInfFileList(
              DeviceInfoSet,          // Use NULL, reseved for future
              INF_STYLE_WIN4,         // Limit the search to Drivers 4 and/or above
              pTemp,                  // Receive the list
              size,                   // Set the size of the buffer
              ref size);              // Don't need the required size here

            // If the function failed
            if ( !status )
            {
                // The unmanaged buffer from AllocHGlobal is not reclaimed by the garbage
                // collector, so it is freed on this failure path as well as at the end.
                int error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal( pTemp );
                return false;
            }

            // Walk the INF file names one by one
            char* ptr = (char*)pTemp.ToPointer();  // Get the pointer to the buffer
            // Sequentailly traversing through the buffer
            while ( *ptr != 0 )
            {
                // Store a string until reach the end of the string (the NULL character)
                string str = new string( ptr );

                // Only keep the OEM INF files
                if ( str.StartsWith( "oem", true, null ) )
                {
                    // Add the string to the list
                    infList.Add( str );
                }

                // Move the pointer to the begining of the next string
                // including the null char
                ptr += str.Length + 1;
            }

            // The buffer walked above holds names as consecutive null-terminated strings, closed
            // by an empty string. The loop stops at the first zero character where a name would
            // begin, and each step moves past the name plus its terminator. Example: oem3.inf,
            // then example.inf, then the closing empty string adds only oem3.inf, because
            // StartsWith with ignoreCase true and a null culture keeps names beginning with oem in
            // any letter case.
            Marshal.FreeHGlobal( pTemp );
            return true;
        }

        /*******************************************************
        * Returns true if the passed oem#.inf is the passed guid
        */
        internal static bool DoesOemFileMatch(String infName, String infSection, String infKey, String infGuid)
        {
            uint eInfStyle = 0;

            // Opens a path to an INF file, preparing the file for searching
            IntPtr INFHandle = SetupAPIWrapper.SetupOpenInfFile(
                new StringBuilder(infName),        // Filepath
                IntPtr.Zero,                    // Class GUID
                INF_STYLE_WIN4,                  // Search for DriversVer > 4
                ref eInfStyle                  // Returned architecture
            );

            // An INF that cannot be opened as a Windows 4 style INF counts as no match rather than
            // an error.
            if ( INFHandle.ToInt64() == SetupAPIWrapper.INVALID_HANDLE_VALUE )
            {
                return false;
            }

            // Retrieves a line from the specified INF file
            StringBuilder sbInf = new StringBuilder(MAX_PATH);
            int dwRequiredSize = 0;

            // Reads the line under infSection with key infKey into a MAX_PATH buffer. A missing
            // section or key, or a line longer than the buffer, makes the call fail and the method
            // return false. The comparison is ordinal and case-sensitive, so a GUID written in
            // other letter case, or with or without braces, does not match.
            if (SetupAPIWrapper.SetupGetLineText(IntPtr.Zero, INFHandle, infSection, infKey, sbInf, MAX_PATH, ref dwRequiredSize))
            {
                if (sbInf.ToString() == infGuid)
                {
                    return true;
                }
            }

            return false;
        }

        /*******************************************************
        * Returns true if the passed INF file is digitally signed
        */
        internal static bool IsDriverSigned(String infPath)
        {
            SetupAPIWrapper.SP_INF_SIGNER_INFO lpInfSignerInfo = new SetupAPIWrapper.SP_INF_SIGNER_INFO();
            lpInfSignerInfo.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_INF_SIGNER_INFO));

            // SetupVerifyInfFileW checks the INF's digital signature. Success alone is not taken
            // as signed: a null or empty DigitalSigner also returns false.
            if (SetupAPIWrapper.SetupVerifyInfFileW(infPath, IntPtr.Zero, ref lpInfSignerInfo))
            {
                return (lpInfSignerInfo.DigitalSigner != null) && (lpInfSignerInfo.DigitalSigner != String.Empty);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fills Provider, Date, Version and Name of driver from the INF at driver.INFPath. On a
        /// read failure it sets Provider to null and returns, which callers take as the signal to
        /// drop the driver. Provider must be set before FixDriverName runs, because that method
        /// picks the display name from it.
        /// </summary>
        internal static void GetInfoFromINF(ref Driver driver)
        {
            int eDC = 0;

            StringBuilder sb = new StringBuilder(driver.INFPath);

            SetupAPIWrapper.SP_INF_SIGNER_INFO InfSignerInfo = new SetupAPIWrapper.SP_INF_SIGNER_INFO();
            InfSignerInfo.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_INF_SIGNER_INFO));

            // Signing status is worked out first but applied only at the end, after FixDriverName
            // has set the base name, so the suffix is not overwritten.
            bool bSigned = false;
            // Verifies if the specified INF file has already been digitally signed
            if (SetupAPIWrapper.SetupVerifyInfFileW(
                sb.ToString(),             // Path to INF
                IntPtr.Zero,               // OS Version
                ref InfSignerInfo))        // INF Info
            {
                // If the file was signed, then DigitalSigner is not NULL or an empty string
                bSigned = (InfSignerInfo.DigitalSigner != null) && (InfSignerInfo.DigitalSigner != string.Empty);
            }

            eDC = Marshal.GetLastWin32Error();

            uint eInfStyle = 0;

            IntPtr INFHandle = SetupAPIWrapper.SetupOpenInfFile(
                sb,         // The INF to open
                IntPtr.Zero,        // The meaning of this field depends on the value of the InfStyle parameter. 
                                    // For class INF files, this parameter specifies the setup class GUID of the 
                                    // class INF file to search. For driver INF files, this parameter will typically
                                    // be NULL. If InfStyle is INF_STYLE_WIN4, this parameter may be either a class 
                                    // GUID or NULL.

                INF_STYLE_WIN4,             // Limit the search to driver INF files. Thus, InfClass should be NULL.

                ref eInfStyle               // Returned architecture
            );

            // When the INF cannot be opened, only Provider is cleared; every other field keeps the
            // value the caller set.
            if (INFHandle.ToInt64() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                eDC = Marshal.GetLastWin32Error();

                driver.Provider = null;
                return;
            }

            StringBuilder sbInf = new StringBuilder(MAX_PATH);
            int dwRequiredSize = 0;

            // Reads the Provider entry of the Version section. A missing entry, or one longer than
            // MAX_PATH, clears Provider and closes the handle.
            if (!SetupAPIWrapper.SetupGetLineText(  // Retrieve text of a specified line 
                IntPtr.Zero,    // Optional context
                INFHandle,    // The INF file to search
                "Version",    // The section to search
                "Provider",    // The key to find
                sbInf,        // The buffer to fill
                MAX_PATH,    // The size of the buffer
                ref dwRequiredSize)        // The required size of the buffer
            )
            {
                eDC = Marshal.GetLastWin32Error();

                // Tear down the INF handle
                SetupAPIWrapper.SetupCloseInfFile(INFHandle);

                driver.Provider = null;
                return;
            }

            // Provider is set here, but a failure reading DriverVer below still ends with Provider
            // null, so the driver is rejected all the same.
            driver.Provider = sbInf.ToString();

            // The same buffer is reused for DriverVer, overwriting the provider text already
            // copied into driver.Provider.
            if (!SetupAPIWrapper.SetupGetLineText(
                IntPtr.Zero,
                INFHandle,
                "Version",
                "DriverVer",
                sbInf,
                MAX_PATH,
                ref dwRequiredSize))
            {
                eDC = Marshal.GetLastWin32Error();

                // Tear down the INF handle
                SetupAPIWrapper.SetupCloseInfFile(INFHandle);

                driver.Provider = null;
                return;
            }

            // Tear down the INF handle
            SetupAPIWrapper.SetupCloseInfFile(INFHandle);

            String driverDate = sbInf.ToString();

            char[] delimiters = new char[] { '/', '.', ',' };
            // dates has exactly seven slots, matching a DriverVer value with a full date and a
            // four-part version. Convert.ToInt32 expects each field to be a plain decimal number.
            int[] dates = new int[7];
            int count = 0;
            foreach (String s in driverDate.Split(delimiters))
            {
                dates[count++] = Convert.ToInt32(s);
            }

            driver.Date = new DateTime(dates[2], dates[0], dates[1]);
            driver.Version = string.Format("{0}.{1}.{2}.{3}", dates[3], dates[4], dates[5], dates[6]);
            // FixDriverName sets Name from Provider and the INF's original file name. For some
            // providers it also rewrites Provider into a short form, which is what
            // insertDriverNode later sees.
            FixDriverName( ref driver );

            if (bSigned)
            {
                // Example: a base name Camera Driver becomes Camera Driver (Signed).
                // insertDriverNode compares full names, so a signed and an unsigned copy of the
                // same driver and version stay separate entries.
                driver.Name = String.Format("{0} {1}", driver.Name, "(Signed)");
            }
            else
            {
                driver.Name = String.Format("{0}", driver.Name);
            }
        }

        /// <summary>
        /// Looks up the file name an INF had before it was copied into the system INF directory,
        /// for example the name behind an oemN.inf. originalName is left unchanged on every failure
        /// path, so callers must preset it.
        /// </summary>
        internal static void GetOriginalInfFileName(string infPath, ref string originalName)
        {
            uint eInfStyle = 0;

            // Opens a path to an INF file, preparing the file for searching
            IntPtr INFHandle = SetupAPIWrapper.SetupOpenInfFile(
                infPath,            // Filepath
                IntPtr.Zero,        // Class GUID
                INF_STYLE_WIN4,     // Search for DriversVer > 4
                ref eInfStyle       // Returned architecture
            );

            if (INFHandle.ToInt64() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return;
            }

            SetupAPIWrapper.SP_INF_INFORMATION InfInformation = new SetupAPIWrapper.SP_INF_INFORMATION();
            int RequiredSize = 0;

            // Retrieves the INF information specified by the InfIndex parameter for the specified INF
            if (!SetupAPIWrapper.SetupGetInfInformation(
                INFHandle,          // INF File
                SetupAPIWrapper.INFINFO_INF_SPEC_IS_HINF,// The InfSpec parameter is a handle of an INF file
                                                         // that has been opened with SetupOpenInfFile. 
                ref InfInformation, // Receive information
                Marshal.SizeOf(typeof(SetupAPIWrapper.SP_INF_INFORMATION)), // Size of the buffer
                ref RequiredSize    // Receive the required buffer size
            ))
            {
                // Tear down the INF handle
                SetupAPIWrapper.SetupCloseInfFile(INFHandle);
                return;
            }

            SetupAPIWrapper.SP_ORIGINAL_FILE_INFO OriginalFileInfo = new SetupAPIWrapper.SP_ORIGINAL_FILE_INFO();
            OriginalFileInfo.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_ORIGINAL_FILE_INFO));

            // Index 0 asks for the first INF described by InfInformation; for a handle opened on a
            // single file, that is the file itself.
            if (!SetupAPIWrapper.SetupQueryInfOriginalFileInformation(
                ref InfInformation, // INF information
                0,
                IntPtr.Zero,        // Optional layout context
                ref OriginalFileInfo // Receive the file information
            ))
            {
                // Tear down the INF handle
                SetupAPIWrapper.SetupCloseInfFile(INFHandle);

                return;
            }

            originalName = OriginalFileInfo.OriginalInfName;
        }


        internal static bool FixDriverName(ref Driver driver)
        {
            string originalName = String.Empty;

            // A Driver with no INF path stands for a device without an installed driver. It gets
            // placeholder text and DateTime(0), the minimum date, and no INF lookup is made.
            if (driver.INFPath == null)
            {
                driver.Provider = "N/A";
                driver.Name = "A driver is not currently installed.";
                driver.Date = new DateTime(0);
                driver.Version = "N/A";
                return true;
            }

            // originalName stays empty if the lookup fails, so the IndexOf calls below find no
            // match.
            GetOriginalInfFileName(driver.INFPath, ref originalName);

            // For the one provider tested here, the name comes from the first substring found in
            // the original INF name, checked in the order shown and ignoring case. If none
            // matches, Name keeps its earlier value. Example: an original name containing both of
            // the first two substrings gets the first label.
            if (driver.Provider == "Point Grey Research")
            {
                if (originalName.IndexOf("pgrcam", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    driver.Name = "MELREMEX Camera";
                }
                else if (originalName.IndexOf("ladybug", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    driver.Name = "Ladybug";
                }
                else if (originalName.IndexOf("melremex1394", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    driver.Name = "FirePro";
                }
                else if (originalName.IndexOf("pgrxhci", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    driver.Name = "USB Pro";
                }
                else if (originalName.IndexOf("pgrusbcam", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    driver.Name = "USB Camera";
                }
                else if (originalName.IndexOf("pgrgigepro", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    driver.Name = "GigE Pro";
                }
                else if (originalName.IndexOf("pgrstrm", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    driver.Name = "FlyStream";
                }

                return true;
            }

            //
            // Not one of our own drivers, display as <Provider>: <Original INF Name>
            //
            if (driver.Provider == "National Instruments")
            {
                // Two full provider names are shortened to abbreviations. insertDriverNode also
                // accepts providers containing those abbreviations, so the shortened form still
                // passes its filter.
                driver.Provider = "NI";
            }
            else if (driver.Provider == "Carnegie Mellon University")
            {
                driver.Provider = "CMU";
            }

            int lastBack = driver.INFPath.LastIndexOf('\\');

            // Other providers appear as provider, colon, space, original INF name. When the
            // original-name lookup failed, the name ends right after the colon and space.
            driver.Name = String.Format("{0}: {1}", driver.Provider, originalName);

            return true;
        }

        /// <summary>
        /// Formats an error message for the given function.
        /// </summary>
        /// <param name="functionName"></param>
        /// <param name="caption"></param>
        /// <param name="errorCode"></param>
        static void DisplayErrorDialog(String functionName, String caption, int errorCode)
        {
            // Example: functionName SetupDiGetClassDevs with errorCode 5 formats as
            // SetupDiGetClassDevs returned: 0x00000005. X8 pads to eight uppercase hex digits, and
            // a negative code shows its two's-complement bits.
            String error = String.Format("{0} returned: 0x{1:X8}", functionName, errorCode);
        }

        /// <summary>
        /// Search for class drivers of the specified type.
        /// </summary>
        /// <param name="devList"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        static DC_Error BuildList(List<List<DeviceElement>> devList, InterfaceType type)
        {
            // Opens a handle to a device information set
            IntPtr pDeviceInfoStructures = SetupAPIWrapper.SetupDiGetClassDevsEx(ref ClassGuids[(int)type] ,
                "PCI" ,                    // Enumerator (?)
                IntPtr.Zero,               // Optional parent window
                SetupAPIWrapper.DIGCF_PRESENT,                  // Options
                IntPtr.Zero,               // Optional
                null,                      // Optional
                IntPtr.Zero               // Reserved
            );
            // The set holds present devices that the PCI enumerator reports in the setup class at
            // ClassGuids[(int)type], so only PCI host controllers are listed here. Cameras are
            // found separately beneath them by AddChildDevices.
            if (pDeviceInfoStructures.ToInt64() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return new DC_Error("buildList->SetupDiGetClassDevsEx()", Marshal.GetLastWin32Error());
            }
       
            // One SP_DEVINFO_DATA is reused for every index. Its cbSize is set once and must match
            // the native structure size for SetupDiEnumDeviceInfo to accept it.
            SetupAPIWrapper.SP_DEVINFO_DATA lpDeviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
            lpDeviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));

            // Enumerates the devices in a device information set, retrieving information about 
            // a specified device
            uint i = 0;
            while (true)
            {
                if (!SetupAPIWrapper.SetupDiEnumDeviceInfo(pDeviceInfoStructures,    // Device Info
                                                           i++,                      // Index
                                                           ref lpDeviceInfoData))
                {
                    // Indices run from 0 upward until SetupDiEnumDeviceInfo reports
                    // ERROR_NO_MORE_FILES, the normal end. Any other error destroys the set and
                    // returns that error, while groups already appended stay in devList.
                    if (Marshal.GetLastWin32Error() == SetupAPIWrapper.ERROR_NO_MORE_FILES)
                    {
                        break;
                    }
                    else
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);

                        return new DC_Error("buildList->SetupDiEnumDeviceInfo()", error);
                    }
                }

                SetupAPIWrapper.SP_DRVINFO_DATA lpDriverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA lpDriverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();

                // This function gets driver information for the selected device
                if (!GetCurrentDevInfo(pDeviceInfoStructures,
                                    ref lpDeviceInfoData,
                                    ref lpDriverInfoData,
                                    ref lpDriverInfoDetailData))
                {
                    // A device whose installed driver cannot be read is skipped here.
                    // AddOrphanDevices later adds such a device on its own if its instance ID
                    // matches a supported host controller.
                    continue;
                }

                DeviceElement de = new DeviceElement();

                de.device.Name = lpDriverInfoData.Description;
                de.device.InstanceId = GetDeviceInstanceId(
                                                            pDeviceInfoStructures,
                                                            lpDeviceInfoData
                                                          );
                de.device.DevType = DeviceType.Card;
                de.device.InterfaceType = type;

                // Get driver information
                de.driver.Name = lpDriverInfoData.Description;
                de.driver.Provider = lpDriverInfoData.ProviderName;
                // InfDate is a FILETIME split into two 32-bit halves. The high half is shifted
                // left 32 bits and OR'd with the low half read as UInt32, so a low half with its
                // top bit set cannot sign-extend. FromFileTime then turns the 100-nanosecond count
                // into local time.
                de.driver.Date = System.DateTime.FromFileTime((long)(((UInt64)lpDriverInfoDetailData.InfDate.dwHighDateTime << 32) |
                                                               (UInt32)lpDriverInfoDetailData.InfDate.dwLowDateTime));
                // DriverVersion packs four 16-bit parts into 64 bits, most significant first.
                // Example: 0x0001000200030004 shifts and masks to 1, 2, 3 and 4, giving 1.2.3.4.
                de.driver.Version = string.Format("{0}.{1}.{2}.{3}",
                                                lpDriverInfoData.DriverVersion >> 48,
                                                (lpDriverInfoData.DriverVersion >> 32) & 0xffff,
                                                (lpDriverInfoData.DriverVersion >> 16) & 0xffff,
                                                (lpDriverInfoData.DriverVersion >> 00) & 0xffff);
                de.driver.INFPath = lpDriverInfoDetailData.InfFileName;

                List<DeviceElement> currList = new List<DeviceElement>();
                // Each card starts its own group at index 0.
                currList.Add(de);

                // AddChildDevices appends the supported cameras found anywhere beneath the card in
                // the device tree, so one group describes one controller and its attached cameras.
                AddChildDevices( lpDeviceInfoData.DevInst, currList, type );

                // Add to driver list
                devList.Add( currList );                 
            }

            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
            
            return new DC_Error();
        }

        /// <summary>
        /// Replaces only the lists belonging to the given interface type with new empty ones. Other
        /// types keep their contents, and an unlisted type changes nothing.
        /// </summary>
        private static void ResetDriverLists( InterfaceType it )
        {
            switch ( it )
            {
                case InterfaceType.Firewire:
                    m_driverList_1394Card    = new List<List<Driver>>();
                    m_driverList_1394Cam     = new List<List<Driver>>();
                    m_driverList_ladybugCam  = new List<List<Driver>>();
                    break;

                case InterfaceType.Usb:
                    m_driverList_UsbCard = new List<List<Driver>>();
                    m_driverList_UsbCam  = new List<List<Driver>>();
                    break;

                case InterfaceType.Usb3Vision:
                    m_driverList_UsbVisionCam = new List<List<Driver>>();
                    break;

                case InterfaceType.GigE:
                    m_driverList_GigECard = new List<List<Driver>>();
                    break;
            }
        }

        /// <summary>
        /// For every element of every group, collects the compatible drivers the system can find
        /// for that device and stores them in the element's list, grouped by provider. Processing
        /// stops at the first failing SetupAPI call and returns its error. Elements before it are
        /// already filled; later ones are untouched.
        /// </summary>
        public static DC_Error BuildCompatibleDriverList(List<List<DeviceElement>> devList)
        {
            if (devList.Count == 0)
            {
                return new DC_Error();
            }

            foreach (List<DeviceElement> currlist in devList)
            {
                for ( int i = 0; i < currlist.Count; i++ )
                {
                    /* 
                     * Call SetupDiGetClassDevs to get a handle to a device information set. 
                     * The list includes devices of all classes that are present in the system.
                     */      
                    DeviceElement de = currlist[i];
                    // The element's driver list is replaced on each call, so earlier results are
                    // discarded before the search. BuildInstalledAppDriverList does not do this
                    // and adds to the existing list instead.
                    de.list = new List<List<Driver>>();

                    IntPtr pDeviceInfoStructures = SetupAPIWrapper.SetupDiGetClassDevs(IntPtr.Zero,
                                                                                        de.device.InstanceId.ToString(),
                                                                                        IntPtr.Zero,
                                                                                        SetupAPIWrapper.DIGCF_DEVICEINTERFACE | SetupAPIWrapper.DIGCF_PRESENT | SetupAPIWrapper.DIGCF_ALLCLASSES);
                    if (pDeviceInfoStructures.ToInt64() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
                    {
                        return new DC_Error("InstallDriver->SetupDiGetClassDevs()", Marshal.GetLastWin32Error());
                    }

                    // Initialize a device info data structure
                    // We will only use one
                    SetupAPIWrapper.SP_DEVINFO_DATA lpDeviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                    lpDeviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));

                    if (!SetupAPIWrapper.SetupDiOpenDeviceInfo(pDeviceInfoStructures, de.device.InstanceId.ToString(), IntPtr.Zero, 0, out lpDeviceInfoData))
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                        return new DC_Error("InstallDriver->SetupDiDestroyDeviceInfoList()", error);
                    }

                    if (!SetupAPIWrapper.SetupDiSetSelectedDevice(pDeviceInfoStructures, ref lpDeviceInfoData))
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                        return new DC_Error("InstallDriver->SetupDiSetSelectedDevice()", error);
                    }

                    SetupAPIWrapper.SP_DEVINSTALL_PARAMS lpDeviceInstallParams = new SetupAPIWrapper.SP_DEVINSTALL_PARAMS();
                    lpDeviceInstallParams.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINSTALL_PARAMS));
                    
                    if (!SetupAPIWrapper.SetupDiGetDeviceInstallParams(pDeviceInfoStructures, ref lpDeviceInfoData, ref lpDeviceInstallParams))
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                        return new DC_Error("InstallDriver->SetupDiGetDeviceInstallParams()", error);
                    }

                    // No DriverPath is set here, so SetupDiBuildDriverInfoList searches the
                    // system's default INF locations. Allowing excluded drivers keeps drivers
                    // marked as excluded from selection in the results.
                    lpDeviceInstallParams.FlagsEx |= SetupAPIWrapper.DI_FLAGSEX_ALLOWEXCLUDEDDRVS;
                    
                    if (!SetupAPIWrapper.SetupDiSetDeviceInstallParams(pDeviceInfoStructures, ref lpDeviceInfoData, ref lpDeviceInstallParams))
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                        return new DC_Error("InstallDriver->SetupDiSetDeviceInstallParams()", error);
                    }

                    if (!SetupAPIWrapper.SetupDiBuildDriverInfoList(pDeviceInfoStructures, ref lpDeviceInfoData, SetupAPIWrapper.SPDIT_COMPATDRIVER))
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                        return new DC_Error("InstallDriver->SetupDiBuildDriverInfoList()", error);
                    }

                    // Initialize the driver info data structure
                    SetupAPIWrapper.SP_DRVINFO_DATA lpDriverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                    lpDriverInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DATA));

                    // And its details
                    SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA lpDriverinfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();
                    // cbSize holds the fixed header size from SP_DRVINFO_DETAIL_DATA_SIZE. The
                    // buffer size passed to SetupDiGetDriverInfoDetail is the full marshaled
                    // struct size.
                    lpDriverinfoDetailData.cbSize = SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA_SIZE;

                    // Walk through the compatible drivers of the device
                    uint index = 0;
                    // index counts up from 0 until SetupDiEnumDriverInfo returns false, whether at
                    // the normal end of the list or on an error. A driver whose details cannot be
                    // read is skipped without stopping the loop.
                    while (SetupAPIWrapper.SetupDiEnumDriverInfo(pDeviceInfoStructures,
                                                                ref lpDeviceInfoData,
                                                                SetupAPIWrapper.SPDIT_COMPATDRIVER,  // Enumerate the compatible drivers
                                                                index++,
                                                                ref lpDriverInfoData))
                    {
                        // The driver description
                        String driverDescription = lpDriverInfoData.Description;

                        uint uiRequiredSize = 0;
                        if (!SetupAPIWrapper.SetupDiGetDriverInfoDetail(pDeviceInfoStructures,
                                                                        ref lpDeviceInfoData,
                                                                        ref lpDriverInfoData,
                                                                        ref lpDriverinfoDetailData,
                                                                        (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA)),// Additional driver detail
                                                                        ref uiRequiredSize))
                        {
                            int error = Marshal.GetLastWin32Error();
                        }
                        else
                        {
                            Driver currDriver = new Driver();
                            currDriver.INFPath = lpDriverinfoDetailData.InfFileName;
                            GetInfoFromINF(ref currDriver);  // populate driver struct
                            // GetInfoFromINF leaves Provider null when the INF cannot be opened or
                            // lacks the Provider or DriverVer line. Such drivers are not inserted.
                            if (currDriver.Provider != null)
                            {
                                List<List<Driver>> driverList = currlist[i].list;
                                insertDriverNode(currDriver, ref driverList);
                            }
                        }
                    }

                    // Each element opened its own set, so it is destroyed here before moving to
                    // the next element.
                    SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                }
            }

            return new DC_Error();
        }
       
        /// <summary>
        /// Repeats the compatible-driver search once per element and per search path, each time
        /// pointing DriverPath at that path so only INFs found there are considered. Results merge
        /// into each element's existing list through insertDriverNode. That method drops an entry
        /// whose provider, name and version match one already present, so a driver found in two
        /// paths appears once. An empty searchPaths does nothing and returns success.
        /// </summary>
        public static DC_Error BuildInstalledAppDriverList(List<List<DeviceElement>> devList, List<String> searchPaths)
        {
            if (devList.Count == 0)
            {
                return new DC_Error();
            }

            foreach (List<DeviceElement> currlist in devList)
            {
                for ( int i = 0; i < currlist.Count; i++ )
                {
                    foreach ( string path in searchPaths )
                    {
                        /*
                         * Call SetupDiGetClassDevs to get a handle to a device information set. 
                         * The list includes devices of all classes that are present in the system.
                         */
                        DeviceElement de = currlist[i];
                        // A fresh device information set is opened for every path, because each
                        // search builds its driver list from a different DriverPath.
                        IntPtr pDeviceInfoStructures = SetupAPIWrapper.SetupDiGetClassDevs(IntPtr.Zero,
                                                                                            de.device.InstanceId.ToString(),
                                                                                            IntPtr.Zero,
                                                                                            SetupAPIWrapper.DIGCF_DEVICEINTERFACE | SetupAPIWrapper.DIGCF_PRESENT | SetupAPIWrapper.DIGCF_ALLCLASSES);
                        if (pDeviceInfoStructures.ToInt64() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
                        {
                            return new DC_Error("InstallDriver->SetupDiGetClassDevs()", Marshal.GetLastWin32Error());
                        }

                        // Initialize a device info data structure
                        // We will only use one
                        SetupAPIWrapper.SP_DEVINFO_DATA lpDeviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                        lpDeviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));

                        if (!SetupAPIWrapper.SetupDiOpenDeviceInfo(pDeviceInfoStructures, de.device.InstanceId.ToString(), IntPtr.Zero, 0, out lpDeviceInfoData))
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                            return new DC_Error("InstallDriver->SetupDiDestroyDeviceInfoList()", (int)error);
                        }

                        if (!SetupAPIWrapper.SetupDiSetSelectedDevice(pDeviceInfoStructures, ref lpDeviceInfoData))
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                            return new DC_Error("InstallDriver->SetupDiSetSelectedDevice()", (int)error);
                        }

                        SetupAPIWrapper.SP_DEVINSTALL_PARAMS lpDeviceInstallParams = new SetupAPIWrapper.SP_DEVINSTALL_PARAMS();
                        lpDeviceInstallParams.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINSTALL_PARAMS));

                        if (!SetupAPIWrapper.SetupDiGetDeviceInstallParams(pDeviceInfoStructures, ref lpDeviceInfoData, ref lpDeviceInstallParams))
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                            return new DC_Error("InstallDriver->SetupDiGetDeviceInstallParams()", (int)error);
                        }

                        // The DriverPath assignment that follows replaces the default search
                        // location. Without DI_ENUMSINGLEINF, SetupAPI reads that path as a
                        // directory of INF files rather than a single INF.
                        lpDeviceInstallParams.FlagsEx |= SetupAPIWrapper.DI_FLAGSEX_ALLOWEXCLUDEDDRVS;

                        // Set driver path
                        lpDeviceInstallParams.DriverPath = path;

                        if (!SetupAPIWrapper.SetupDiSetDeviceInstallParams(pDeviceInfoStructures, ref lpDeviceInfoData, ref lpDeviceInstallParams))
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                            return new DC_Error("InstallDriver->SetupDiSetDeviceInstallParams()", (int)error);
                        }

                        if (!SetupAPIWrapper.SetupDiBuildDriverInfoList(pDeviceInfoStructures, ref lpDeviceInfoData, SetupAPIWrapper.SPDIT_COMPATDRIVER))
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                            return new DC_Error("InstallDriver->SetupDiBuildDriverInfoList()", (int)error);
                        }

                        // Initialize the driver info data structure
                        SetupAPIWrapper.SP_DRVINFO_DATA lpDriverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                        lpDriverInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DATA));

                        // And its details
                        SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA lpDriverinfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();
                        lpDriverinfoDetailData.cbSize = SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA_SIZE;

                        // Walk through the compatible drivers of the device
                        uint index = 0;
                        while (SetupAPIWrapper.SetupDiEnumDriverInfo(pDeviceInfoStructures,
                                                                    ref lpDeviceInfoData,
                                                                    SetupAPIWrapper.SPDIT_COMPATDRIVER, // Enumerate the compatible drivers
                                                                    index++,
                                                                    ref lpDriverInfoData))
                        {
                            // The driver description
                            String driverDescription = lpDriverInfoData.Description;

                            uint uiRequiredSize = 0;
                            if (!SetupAPIWrapper.SetupDiGetDriverInfoDetail(pDeviceInfoStructures,
                                                                            ref lpDeviceInfoData,
                                                                            ref lpDriverInfoData,
                                                                            ref lpDriverinfoDetailData,
                                                                            (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA)),// Additional driver detail
                                                                            ref uiRequiredSize))
                            {
                                int error = Marshal.GetLastWin32Error();
                            }
                            else
                            {
                                Driver currDriver = new Driver();
                                currDriver.INFPath = lpDriverinfoDetailData.InfFileName;
                                GetInfoFromINF(ref currDriver);  // populate driver struct
                                // Drivers whose INF could not be read for provider and version are
                                // left out, as in BuildCompatibleDriverList.
                                if (currDriver.Provider != null)
                                {
                                    List<List<Driver>> driverList = currlist[i].list;
                                    insertDriverNode(currDriver, ref driverList);
                                }
                            }
                        }

                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                    }
                }
            }

            return new DC_Error();
        }

        /// <summary>
        /// Create list of search paths for all drivers.
        /// </summary>
        /// <param name="searchPaths">Returned list of search paths</param>
        /// <returns></returns>
        static DC_Error BuildDriverSearchPaths( out List<String> searchPaths )
        {
            searchPaths = new List<string>();
            
            return new DC_Error();
        }

        /// <summary>
        /// driverList is a list of provider groups; each inner list holds drivers whose Provider
        /// equals that of its first entry. A driver joins its provider's group unless an entry with
        /// the same Name and an equal version is already there. A provider not yet seen gets a new
        /// group.
        /// </summary>
        private static void insertDriverNode(Driver currDriver, ref List<List<Driver>> driverList)
        {
            if (currDriver == null)
            {
                return;
            }

            // Only providers containing one of these substrings are kept. Every check ignores case
            // except the two short uppercase ones, which match only those letters in that case
            // wherever they occur. A driver matching none is not inserted, and nothing reports it.
            if (currDriver.Provider.IndexOf( "point grey", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "amd", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "asmedia", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "carnegie mellon", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "CMU") >= 0 ||
                currDriver.Provider.IndexOf( "cognex", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "fresco logic", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "intel", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "matrox", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "microsoft", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "national instruments", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "NI") >= 0 ||
                currDriver.Provider.IndexOf( "renesas", StringComparison.OrdinalIgnoreCase) >= 0 ||
                currDriver.Provider.IndexOf( "libusb", StringComparison.OrdinalIgnoreCase) >= 0 )
            {
                // The first driver starts the first group without its version being parsed.
                if ( driverList.Count == 0)
                {
                    List<Driver> currDriverList = new List<Driver>();
                    currDriverList.Add(currDriver);
                    driverList.Add(currDriverList);
                }
                else
                {
                    // new Version parses the dotted string and throws for anything other than two
                    // to four numeric parts, so every driver inserted after the first must carry a
                    // well-formed Version.
                    Version ver = new Version(currDriver.Version); 

                    // Is this provider already listed in the tree?
                    bool bExists = false;
                    int curr;
                    List<Driver> currDriverList = null;
                    for( curr = 0; curr < driverList.Count; curr++ )
                    {
                        currDriverList = driverList[curr];
                        // Grouping uses ordinal, case-sensitive equality against each group's
                        // first entry, so two spellings of one provider form two groups.
                        if ( currDriver.Provider == currDriverList[0].Provider )
                        {
                            bExists = true;
                            break;
                        }
                    }

                    // Step through the version nodes
                    if( bExists ) 
                    {     
                        for( int i = 0; i < currDriverList.Count; i++ ) 
                        {          
                            if( currDriver.Name == currDriverList[i].Name )
                            {               
                                if( AreVersionsEqual(currDriver, currDriverList[i]) )
                                {   
                                    // driver already exists, do nothing
                                    return;
                                }
                            }
                        }

                        currDriverList.Add(currDriver);
                    }
                    else        // Provider does not exist, add the provider and the version to the tree
                    {
                        List<Driver> currList = new List<Driver>();
                        currList.Add(currDriver);
                        driverList.Add(currList);
                    }
                }     
            }
        }
    
        private static bool AreVersionsEqual(Driver first, Driver second)
        {
            Version firstVersion = new Version(first.Version);
            Version secondVersion = new Version(second.Version);

            return ( firstVersion == secondVersion );
        }

        public static List<List<Driver>> GetDriverListForDevice(DeviceElement de)
        {
            // The element's own list object is returned, so changes made through it are seen by
            // later calls on the same element.
            return de.list;
        }

        /// <summary>
        /// Adds supported devices whose installed driver could not be read, each as a one-element
        /// group with only device fields set. It first checks all PCI devices against the
        /// host-controller ID list. Then, if the type has a camera enumerator, it checks that
        /// enumerator's devices against the camera ID list.
        /// </summary>
        static DC_Error AddOrphanDevices(List<List<DeviceElement>> devList, InterfaceType type)
        {
            List<DeviceElement> devs = new List<DeviceElement>();
            String[] hcs = null;    // host controllers
            String[] devsStr = null; // cameras
            String instanceID = null;

            // Get the host controllers and cameras for the bus type
            switch ( type )
            {
                case InterfaceType.Firewire:
                    hcs = DriverStrings.VID_DEV_FirewireHostController;
                    devsStr = DriverStrings.VID_DEV_FirewireCamera;
                    // instanceID names the enumerator for the camera scan below: here the 1394
                    // bus, matched against the Firewire camera IDs.
                    instanceID = "1394";
                    break;

                case InterfaceType.Usb:
                    // Built in the same way and order as the USB card list in IsSupportedDevice,
                    // so both methods accept the same USB host controllers.
                    hcs = new string[ DriverStrings.VID_DEV_USB3HostControllerFresco.Length +
                                               DriverStrings.VID_DEV_USB3HostControllerRenesas.Length +
                                               DriverStrings.VID_DEV_USB3HostControllerAMD.Length +
                                               DriverStrings.VID_DEV_USB3HostControllerASMedia.Length +
                                               DriverStrings.VID_DEV_USB3HostControllerIntel.Length ];
                    int offset = 0;
                    DriverStrings.VID_DEV_USB3HostControllerFresco.CopyTo( hcs, offset );
                    offset += DriverStrings.VID_DEV_USB3HostControllerFresco.Length;
                    DriverStrings.VID_DEV_USB3HostControllerRenesas.CopyTo( hcs, offset );
                    offset += DriverStrings.VID_DEV_USB3HostControllerRenesas.Length;
                    DriverStrings.VID_DEV_USB3HostControllerAMD.CopyTo( hcs, offset );
                    offset += DriverStrings.VID_DEV_USB3HostControllerAMD.Length;
                    DriverStrings.VID_DEV_USB3HostControllerASMedia.CopyTo( hcs, offset );
                    offset += DriverStrings.VID_DEV_USB3HostControllerASMedia.Length;
                    DriverStrings.VID_DEV_USB3HostControllerIntel.CopyTo( hcs, offset );
                    // don't check USB 2 hosts! Don't add orphan 2.0 hosts
                    devsStr = DriverStrings.VID_DEV_USBCamera;
                    instanceID = "USB";
                    break;

                case InterfaceType.GigE:          
                    // GigE sets only the host-controller list. devsStr stays null and is never
                    // read, because instanceID also stays null and the camera scan does not run.
                    hcs = DriverStrings.VID_DEV_GigEHostController;
                    break;

                default:
                    // Any other type, including Usb3Vision, returns success at once without
                    // scanning.
                    return new DC_Error();
            }

            // Generate null-guid as class guid for specified INSTANCE ID
            Guid guid = Guid.Empty;
            
            //
            // Get a list of all Host controllers on the PCI bus
            //

            IntPtr pDeviceInfoStructures = SetupAPIWrapper.SetupDiGetClassDevsEx(ref guid,
                                                                                    "PCI",
                                                                                    IntPtr.Zero,
                                                                                    SetupAPIWrapper.DIGCF_ALLCLASSES | SetupAPIWrapper.DIGCF_PRESENT,
                                                                                    IntPtr.Zero,
                                                                                    null,
                                                                                    IntPtr.Zero);

            // Unlike BuildList, this set covers every setup class on the PCI enumerator, so
            // controllers whose class differs from the one in ClassGuids are examined too. If the
            // set cannot be opened, the host-controller scan is skipped instead of returning an
            // error.
            if (pDeviceInfoStructures.ToInt64() != SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                // Initialize a device info data structure
                SetupAPIWrapper.SP_DEVINFO_DATA lpDeviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                lpDeviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));

                uint i = 0;

                while (true)
                {
                    if ( !SetupAPIWrapper.SetupDiEnumDeviceInfo(
                        pDeviceInfoStructures,      // Handle to struct
                        i++,                        // Device index
                        ref lpDeviceInfoData        // Receive a ptr to device info list
                        ))
                    {
                        if ( Marshal.GetLastWin32Error() == SetupAPIWrapper.ERROR_NO_MORE_FILES )
                        {
                            break;
                        }
                        else
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);

                            return new DC_Error("AddOrphanDevices->SetupDiEnumDeviceInfo()", error);
                        }
                    }

                    int cLenPnP = 0;
                    if (SetupAPIWrapper.CM_Get_Device_ID_Size(ref cLenPnP,
                                                            lpDeviceInfoData.DevInst,
                                                            0) != SetupAPIWrapper.CR_SUCCESS)
                    {
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                        return new DC_Error("AddOrphanDevices->CM_Get_Device_ID_Size()", Marshal.GetLastWin32Error());
                    }

                    // CM_Get_Device_ID_Size reports the ID length without the terminating null, so
                    // one character is added before sizing the buffer. Example: a 40-character ID
                    // gets a 41-character buffer.
                    cLenPnP++;
                    StringBuilder szDeviceInstanceID = new StringBuilder(cLenPnP);
                    if (SetupAPIWrapper.CM_Get_Device_ID(lpDeviceInfoData.DevInst,
                                                        szDeviceInstanceID,
                                                        cLenPnP,
                                                        0) != SetupAPIWrapper.CR_SUCCESS)
                    {
                        break;
                    }

                    bool bSupport = false;
                    // A host controller counts as supported when its instance ID contains any
                    // entry of hcs as a case-sensitive substring.
                    for ( uint index = 0; index < hcs.Length; index++ )
                    {
                        if ( szDeviceInstanceID.ToString().Contains(hcs[index]) )
                        {
                            bSupport = true;
                            break;
                        }
                    }
                    if ( !bSupport )
                    {
                        continue;
                    }                    
                    
                    // Create the orphan device now
                    SetupAPIWrapper.SP_DRVINFO_DATA lpDriverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                    SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA lpDriverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();

                    // This function gets driver information for the selected device
                    if ( !GetCurrentDevInfo( pDeviceInfoStructures,
                                             ref lpDeviceInfoData,
                                             ref lpDriverInfoData,
                                             ref lpDriverInfoDetailData ) )
                    {
                        // Only a failed installed-driver lookup makes a device an orphan; devices
                        // with a readable driver are left to BuildList and AddProDevices. The name
                        // comes from the device description registry property, read into a
                        // 255-character buffer, and the driver fields keep their defaults.
                        StringBuilder sb = new StringBuilder(255);
                        SetupAPIWrapper.SetupDiGetDeviceRegistryProperty(pDeviceInfoStructures,
                                                                         ref lpDeviceInfoData,
                                                                         SetupAPIWrapper.SPDRP_DEVICEDESC,
                                                                         IntPtr.Zero,
                                                                         sb,
                                                                         255,
                                                                         ref cLenPnP );

                        DeviceElement de = new DeviceElement();
                        de.device.Name = sb.ToString();
                        de.device.InstanceId = szDeviceInstanceID.ToString();
                        de.device.DevType = DeviceType.Card;
                        de.device.InterfaceType = type;

                        List<DeviceElement> currList = new List<DeviceElement>();
                        currList.Add( de );
                        devList.Add( currList );
                    }
                }
                
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
            }

            // Enumerate the cameras on the bus for the specified instance ID
            if ( instanceID != null )
            {
                // The camera scan uses the bus enumerator name instead of PCI, so the set holds
                // devices of all classes attached through that bus.
                pDeviceInfoStructures = SetupAPIWrapper.SetupDiGetClassDevsEx(ref guid,
                                                                                    instanceID,
                                                                                    IntPtr.Zero,
                                                                                    SetupAPIWrapper.DIGCF_ALLCLASSES | SetupAPIWrapper.DIGCF_PRESENT,
                                                                                    IntPtr.Zero,
                                                                                    null,
                                                                                    IntPtr.Zero);
                if ( pDeviceInfoStructures.ToInt64() != SetupAPIWrapper.INVALID_HANDLE_VALUE )
                {
                    // Initialize a device info data structure
                    SetupAPIWrapper.SP_DEVINFO_DATA lpDeviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                    lpDeviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                    lpDeviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));

                    uint i = 0;

                    while (true)
                    {
                        if (!SetupAPIWrapper.SetupDiEnumDeviceInfo(
                            pDeviceInfoStructures,      // Handle to struct
                            i++,                        // Device index
                            ref lpDeviceInfoData        // Receive a ptr to device info list
                            ))
                        {
                            if ( Marshal.GetLastWin32Error() == SetupAPIWrapper.ERROR_NO_MORE_FILES )
                            {
                                break;
                            }
                            else
                            {
                                int error = Marshal.GetLastWin32Error();
                                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);

                                return new DC_Error("AddOrphanDevices->SetupDiEnumDeviceInfo()", error);
                            }
                        }

                        int cLenPnP = 0;
                        if (SetupAPIWrapper.CM_Get_Device_ID_Size(ref cLenPnP,
                                                                lpDeviceInfoData.DevInst,
                                                                0) != SetupAPIWrapper.CR_SUCCESS)
                        {
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                            return new DC_Error("AddOrphanDevices->CM_Get_Device_ID_Size()", Marshal.GetLastWin32Error());
                        }

                        cLenPnP++;
                        StringBuilder szDeviceInstanceID = new StringBuilder(cLenPnP);
                        if (SetupAPIWrapper.CM_Get_Device_ID(lpDeviceInfoData.DevInst,
                                                            szDeviceInstanceID,
                                                            cLenPnP,
                                                            0) != SetupAPIWrapper.CR_SUCCESS)
                        {
                            break;
                        }

                        bool bSupport = false;
                        // Cameras are matched against devsStr the same way host controllers were
                        // matched against hcs.
                        for ( uint index = 0; index < devsStr.Length; index++ )
                        {
                            if ( szDeviceInstanceID.ToString().Contains( devsStr[index] ) )
                            {
                                bSupport = true;
                                break;
                            }
                        }
                        if ( !bSupport )
                        {
                            continue;
                        }

                        // Create the orphan device now
                        SetupAPIWrapper.SP_DRVINFO_DATA lpDriverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                        SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA lpDriverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();

                        // This function gets driver information for the selected device
                        if ( !GetCurrentDevInfo( pDeviceInfoStructures,
                                                 ref lpDeviceInfoData,
                                                 ref lpDriverInfoData,
                                                 ref lpDriverInfoDetailData ) )
                        {
                            StringBuilder sb = new StringBuilder(255);
                            SetupAPIWrapper.SetupDiGetDeviceRegistryProperty(pDeviceInfoStructures,
                                                                             ref lpDeviceInfoData,
                                                                             SetupAPIWrapper.SPDRP_DEVICEDESC,
                                                                             IntPtr.Zero,
                                                                             sb,
                                                                             255,
                                                                             ref cLenPnP );

                            DeviceElement de = new DeviceElement();
                            de.device.Name = sb.ToString();
                            de.device.InstanceId = szDeviceInstanceID.ToString();
                            // An orphan camera gets its own group rather than joining its
                            // controller's group, because no parent card is looked up here.
                            de.device.DevType = DeviceType.Camera;
                            de.device.InterfaceType = type;

                            List<DeviceElement> currList = new List<DeviceElement>();
                            currList.Add( de );
                            devList.Add( currList );
                        }
                    }

                    SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                }
            }

            if ( devs.Count > 0 )
            {
                devList.Add( devs );
            }

            return new DC_Error();
        }

        /// <summary>
        /// Search for pro drivers of the specified type.
        /// </summary>
        /// <param name="devList"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        static DC_Error AddProDevices(List<List<DeviceElement>> devList, InterfaceType type)
        {
            // Opens a handle to a device information set
            IntPtr pDeviceInfoStructures = SetupAPIWrapper.SetupDiGetClassDevsEx(ref ClassGuids[4],   // FireProDMA
                "PCI",               // Enumerator (?)
                IntPtr.Zero,               // Optional parent window
                SetupAPIWrapper.DIGCF_PRESENT,                  // Options
                IntPtr.Zero,               // Optional
                null,                      // Optional
                IntPtr.Zero               // Reserved
            );

            // Unlike BuildList, the class is always the one at ClassGuids[4], whatever the type.
            // The interface type only decides which section name the installed driver must
            // contain.
            if (pDeviceInfoStructures.ToInt64() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return new DC_Error("AddProDevices->SetupDiGetClassDevsEx()", Marshal.GetLastWin32Error());
            }

            SetupAPIWrapper.SP_DEVINFO_DATA lpDeviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
            lpDeviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));

            // Enumerates the devices in a device information set, retrieving information about 
            // a specified device
            uint i = 0;
            bool bFound = false;
            while (true)
            {
                bFound = SetupAPIWrapper.SetupDiEnumDeviceInfo(pDeviceInfoStructures,    // Device Info
                                                          i++,                      // Index
                                                          ref lpDeviceInfoData);
                if (!bFound)
                {
                    // ERROR_NO_MORE_FILES is the normal end of the enumeration; any other error
                    // destroys the set and stops with an error result.
                    if (Marshal.GetLastWin32Error() == SetupAPIWrapper.ERROR_NO_MORE_FILES)
                    {
                        break;
                    }
                    else
                    {
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);

                        return new DC_Error("AddProDevices->SetupDiEnumDeviceInfo()", Marshal.GetLastWin32Error());
                    }
                }

                SetupAPIWrapper.SP_DRVINFO_DATA lpDriverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA lpDriverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();

                // This function gets driver information for the selected device
                if (!GetCurrentDevInfo(pDeviceInfoStructures,
                                    ref lpDeviceInfoData,
                                    ref lpDriverInfoData,
                                    ref lpDriverInfoDetailData))
                {
                    continue;
                }

                // An installed driver whose INF install section name contains
                // DriverStrings.SectionNames[(int)type] marks the device as belonging to this
                // interface type, so that array is indexed by InterfaceType like ClassGuids.
                // Matching devices become card groups without child cameras.
                if (lpDriverInfoDetailData.SectionName.Contains(DriverStrings.SectionNames[(int)type]))
                {
                    DeviceElement de = new DeviceElement();

                    de.device.Name = lpDriverInfoData.Description;
                    de.device.InstanceId = GetDeviceInstanceId(
                                                                pDeviceInfoStructures,
                                                                lpDeviceInfoData
                                                              );
                    de.device.DevType = DeviceType.Card;
                    de.device.InterfaceType = type;

                    // Get driver information
                    de.driver.Name = lpDriverInfoData.Description;
                    de.driver.Provider = lpDriverInfoData.ProviderName;
                    de.driver.Date = System.DateTime.FromFileTime((long)(((UInt64)lpDriverInfoDetailData.InfDate.dwHighDateTime << 32) |
                                                                   (UInt32)lpDriverInfoDetailData.InfDate.dwLowDateTime));
                    de.driver.Version = string.Format("{0}.{1}.{2}.{3}",
                                                    lpDriverInfoData.DriverVersion >> 48,
                                                    (lpDriverInfoData.DriverVersion >> 32) & 0xffff,
                                                    (lpDriverInfoData.DriverVersion >> 16) & 0xffff,
                                                    (lpDriverInfoData.DriverVersion >> 00) & 0xffff);
                    de.driver.INFPath = lpDriverInfoDetailData.InfFileName;

                    List<DeviceElement> currList = new List<DeviceElement>();
                    currList.Add(de);

                    // Add to driver list
                    devList.Add(currList);
                }
            }

            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);

            return new DC_Error();
        }

        /// <summary>
        /// Walks the device tree under devInst depth-first. It appends a Camera element to currList
        /// for each descendant whose instance ID IsMELREMEXCamera accepts and whose installed
        /// driver can be read. Each child is recursed into before it is examined, so deeper cameras
        /// are appended before their ancestors. Siblings follow through CM_Get_Sibling.
        /// </summary>
        private static bool AddChildDevices(uint devInst, List<DeviceElement> currList, InterfaceType type)
        {
            // Walk the child devices recursively
            uint currChildInst;
            // A device with no children ends this level at once; this is the normal stop at leaf
            // devices.
            if ( SetupAPIWrapper.CM_Get_Child(out currChildInst, devInst, 0) != SetupAPIWrapper.CR_SUCCESS )
            {
                return false;
            }

            do
            {
                AddChildDevices( currChildInst, currList, type );
                int cLenPnP = 0;

                if (SetupAPIWrapper.CM_Get_Device_ID_Size(ref cLenPnP,
                                                         currChildInst,
                                                         0) != SetupAPIWrapper.CR_SUCCESS)
                {
                    return false;
                }

                // The size excludes the terminating null, so one character is added before the
                // buffer is allocated.
                cLenPnP++;
                StringBuilder szDeviceInstanceID = new StringBuilder(cLenPnP);

                if (SetupAPIWrapper.CM_Get_Device_ID(currChildInst,
                                                    szDeviceInstanceID,
                                                    cLenPnP,
                                                    0) != SetupAPIWrapper.CR_SUCCESS)
                {
                    break;
                }

                // Only look at our own cameras
                if (IsMELREMEXCamera(szDeviceInstanceID.ToString()))
                {
                    // Get Interface and Driver information
                    Guid guid = Guid.Empty;

                    // Opens a handle to a device information set
                    IntPtr pDeviceInfoStructures = SetupAPIWrapper.SetupDiGetClassDevs(
                                                                    ref guid,
                                                                    szDeviceInstanceID.ToString(),
                                                                    IntPtr.Zero,
                                                                    SetupAPIWrapper.DIGCF_DEVICEINTERFACE | SetupAPIWrapper.DIGCF_ALLCLASSES);
                    // This set is opened without DIGCF_PRESENT and scoped to one instance ID. It
                    // holds the elements registered for that ID, normally the single device.
                    if (pDeviceInfoStructures.ToInt64() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
                    {
                        break;            // there is no device information for current device
                    }

                    SetupAPIWrapper.SP_DEVINFO_DATA lpDeviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                    lpDeviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));

                    uint i = 0;
                    // Unlike the other enumeration loops here, an error other than
                    // ERROR_NO_MORE_FILES moves on to the next index instead of aborting.
                    for (; ; )
                    {
                        if (!SetupAPIWrapper.SetupDiEnumDeviceInfo(pDeviceInfoStructures,    // Device Info
                                                                  i,                      // Index
                                                                  ref lpDeviceInfoData))
                        {
                            if (Marshal.GetLastWin32Error() == SetupAPIWrapper.ERROR_NO_MORE_FILES)
                            {
                                break;
                            }
                            else
                            {
                                i++;
                                continue;
                            }
                        }

                        SetupAPIWrapper.SP_DRVINFO_DATA lpDriverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                        SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA lpDriverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();

                        // This function gets driver information for the selected device
                        if (!GetCurrentDevInfo(pDeviceInfoStructures,
                                            ref lpDeviceInfoData,
                                            ref lpDriverInfoData,
                                            ref lpDriverInfoDetailData))
                        {
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                            return false;
                        }

                        // Add Device to list...
                        if (!lpDriverInfoData.Description.Contains("Composite Device"))
                        {
                            // Elements whose driver description contains Composite Device are left
                            // out. Every other matching element becomes a Camera entry with full
                            // driver details, filled in the same way BuildList fills card entries.
                            DeviceElement de = new DeviceElement();

                            de.device.Name = lpDriverInfoData.Description;
                            de.device.InstanceId = GetDeviceInstanceId(
                                                                        pDeviceInfoStructures,
                                                                        lpDeviceInfoData
                                                                      );
                            de.device.DevType = DeviceType.Camera;
                            de.device.InterfaceType = type;

                            // Get driver information
                            de.driver.Name = lpDriverInfoData.Description;
                            de.driver.Provider = lpDriverInfoData.ProviderName;
                            de.driver.Date = System.DateTime.FromFileTime((long)(((UInt64)lpDriverInfoDetailData.InfDate.dwHighDateTime << 32) |
                                                                           (UInt32)lpDriverInfoDetailData.InfDate.dwLowDateTime));
                            de.driver.Version = string.Format("{0}.{1}.{2}.{3}",
                                                            lpDriverInfoData.DriverVersion >> 48,
                                                            (lpDriverInfoData.DriverVersion >> 32) & 0xffff,
                                                            (lpDriverInfoData.DriverVersion >> 16) & 0xffff,
                                                            (lpDriverInfoData.DriverVersion >> 00) & 0xffff);
                            de.driver.INFPath = lpDriverInfoDetailData.InfFileName;

                            // Add to driver list
                            currList.Add(de);
                        }
                        

                        // i advances only here and in the error branch, so each index is visited
                        // once.
                        i++;
                    }

                    SetupAPIWrapper.SetupDiDestroyDeviceInfoList(pDeviceInfoStructures);
                }

                // End: check if subtree is complete
                if ( SetupAPIWrapper.CM_Get_Sibling( out currChildInst, currChildInst, 0 ) != SetupAPIWrapper.CR_SUCCESS )
                {
                    // Having no next sibling is the normal end of each level of the walk;
                    // BuildList does not use the returned value.
                    return false;
                }
            }
            while( true );

            return true;
        }

        /// <summary>
        /// Gets the installed driver information for the given device.
        /// </summary>
        /// <param name="devInfoSet"></param>
        /// <param name="deviceInfoData"></param>
        /// <param name="driverInfoData"></param>
        /// <param name="driverInfoDetailData"></param>
        /// <returns></returns>
        static bool GetCurrentDevInfo(IntPtr devInfoSet,
                                      ref SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData,
                                      ref SetupAPIWrapper.SP_DRVINFO_DATA driverInfoData,
                                      ref SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA driverInfoDetailData)
        {
            // Retrieves the device installation parameters for a device information set or a particular device information element
            SetupAPIWrapper.SP_DEVINSTALL_PARAMS lpDeviceInstallParams = new SetupAPIWrapper.SP_DEVINSTALL_PARAMS();
            lpDeviceInstallParams.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINSTALL_PARAMS));

            if (!SetupAPIWrapper.SetupDiGetDeviceInstallParams(devInfoSet,
                                                               ref deviceInfoData,
                                                               ref lpDeviceInstallParams))
            {
                return false;
            }
            // DI_FLAGSEX_INSTALLEDDRIVER makes SetupDiBuildDriverInfoList build a list holding
            // only the driver currently installed on the device, so index 0 below is that driver.
            // Without the flag the list would hold every compatible driver, and index 0 could be
            // any of them. A device with no installed driver gives an empty list and a false
            // result, which callers read as no driver.
            lpDeviceInstallParams.FlagsEx |= SetupAPIWrapper.DI_FLAGSEX_INSTALLEDDRIVER;

            if (!SetupAPIWrapper.SetupDiSetDeviceInstallParams(devInfoSet,
                                                               ref deviceInfoData,
                                                               ref lpDeviceInstallParams))
            {
                int error = Marshal.GetLastWin32Error();
                return false;
            }

            // Builds a list of drivers
            if (!SetupAPIWrapper.SetupDiBuildDriverInfoList(devInfoSet,
                                                            ref deviceInfoData,
                                                            SetupAPIWrapper.SPDIT_COMPATDRIVER))
            {
                int error = Marshal.GetLastWin32Error();
                return false;
            }

            // Returns a driver list element for the specified member
            // We assume that only one driver is attached to the device
            driverInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DATA));
            // driverInfoData.cbSize is set just above, so callers can pass a freshly constructed
            // struct.
            if (!SetupAPIWrapper.SetupDiEnumDriverInfo(devInfoSet,
                                                       ref deviceInfoData,
                                                       SetupAPIWrapper.SPDIT_COMPATDRIVER,
                                                       0,
                                                       ref driverInfoData))
            {
                int error = Marshal.GetLastWin32Error();
                return false;
            }

            // The detail cbSize is the fixed header size. The size argument below is the whole
            // marshaled struct, which limits how much of the variable-length detail the call can
            // return.
            driverInfoDetailData.cbSize = SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA_SIZE;
            uint RequiredSize = 0;

            // Retrieves driver information detail for a device information set or a particular 
            // device information element in the device information set.
            if (!SetupAPIWrapper.SetupDiGetDriverInfoDetail(devInfoSet,
                                                            ref deviceInfoData,
                                                            ref driverInfoData,
                                                            ref driverInfoDetailData,
                                                            (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA)),// Additional driver detail
                                                            ref RequiredSize))
            {
                int error = Marshal.GetLastWin32Error();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the instance ID of the given device.
        /// </summary>
        /// <param name="deviceInfoSet"></param>
        /// <param name="deviceInfoData"></param>
        /// <returns></returns>
        private static String GetDeviceInstanceId(IntPtr deviceInfoSet,
                                                  SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData)
        {
            // Two-call pattern: the first call, with a null buffer, is expected to fail and only
            // fills requiredSize. The second call uses a StringBuilder of that capacity. Returns
            // null if the second call fails.
            uint requiredSize = 0;

            // Do an initial probe to determine the required buffer size
            SetupAPIWrapper.SetupDiGetDeviceInstanceId(deviceInfoSet,
                                                       ref deviceInfoData,
                                                       null,
                                                       0,
                                                       ref requiredSize);

            StringBuilder sb = new StringBuilder((int)requiredSize);
            uint bufferSize = requiredSize;

            // The the call again, with enough space this time
            if (!SetupAPIWrapper.SetupDiGetDeviceInstanceId( deviceInfoSet,
                                                            ref deviceInfoData,
                                                            sb,
                                                            bufferSize,
                                                            ref requiredSize))
            {
                return null;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Looks for instance IDs of our own USB2 or USB3 cameras.
        /// </summary>
        /// <param name="instanceID"></param>
        /// <returns></returns>
        private static bool IsMELREMEXCamera(string instanceID)
        {
            // Only the first two arrays of DriverStrings.CameraInstIDs are checked, each entry as
            // a case-sensitive substring of the instance ID. Any further arrays in CameraInstIDs
            // are not consulted.
            for (int devType = 0; devType < 2; devType++)
            {
                int len = DriverStrings.CameraInstIDs[devType].GetLength(0);
                for (int i = 0; i < len; i++)
                {
                    if (instanceID.Contains(DriverStrings.CameraInstIDs[devType][i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
