/*
 * Finds camera-related devices and their host controllers through the Windows SetupAPI and
 * configuration manager, then lists, inspects and installs drivers for them. The Enumerate methods
 * fill a caller-owned list of groups. Each group is a List<DeviceElement>: a BuildList group
 * starts with a host card and is followed by cameras found beneath it, while pro-class or
 * driverless devices get a group of their own. BuildCompatibleDriverList and
 * BuildInstalledAppDriverList then attach to each element a list of candidate drivers grouped by
 * provider, and InstallDriver pushes one chosen INF onto one device. Driver fields are filled from
 * INF text, signature checks and original INF file names. Most methods report through a DC_Error
 * whose ErrorCode is 0 on success, or through a bool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace SpinSwitchLibrary
{
   
    /// <summary>
    /// All members are static. The only stored state is the driver-list fields, which
    /// ResetDriverLists writes. The enumeration and driver-list methods work on lists that the
    /// caller passes in.
    /// </summary>
    internal static class DriverControl
    {
        /// <summary>
        /// Per-interface lists of driver groups. ResetDriverLists replaces them with empty lists:
        /// three for Firewire, two for Usb, and one each for Usb3Vision and GigE.
        /// </summary>
        private static List<List<Driver>> m_driverList_1394Card;
        private static List<List<Driver>> m_driverList_1394Cam;
        private static List<List<Driver>> m_driverList_ladybugCam;
        private static List<List<Driver>> m_driverList_UsbCard;
        private static List<List<Driver>> m_driverList_UsbCam;
        private static List<List<Driver>> m_driverList_UsbVisionCam;
        private static List<List<Driver>> m_driverList_GigECard;

        /// <summary>
        /// Passed as the INF style to SetupGetInfFileList and SetupOpenInfFile, so only
        /// Windows-4-style INF files are listed or opened.
        /// </summary>
        internal static int INF_STYLE_WIN4 = 0x02;
        /// <summary>
        /// InstallDriver returns this code in a DC_Error when the installer flags a needed reboot
        /// or restart. Callers can tell it apart from the success code 0 and from the Win32 errors
        /// returned on failures.
        /// </summary>
        internal static int DC_ERROR_REBOOTREQUIRED = 10000;

        // Device GUIDS
        private static Guid GUID_DEVINTERFACE_PGRUSB = new Guid("{f999b6c3-3879-4165-879e-0df4fb7c3485}");
        private static Guid GUID_DEVINTERFACE_PGR1394B = new Guid("{CBC2C42D-DB58-4407-AD0C-D35DB31000DA}");
        /// <summary>
        /// BuildList indexes this array with (int)InterfaceType, so the numeric order of
        /// InterfaceType must line up with these entries, and a value outside 0 to 4 throws
        /// IndexOutOfRangeException. AddProDevices always uses entry 4. SetCurrentDmaModeForDevice
        /// opens the registry class key named by that same GUID string.
        /// </summary>
        private static Guid[] ClassGuids = {
        new Guid("{6bdd1fc1-810f-11d0-bec7-08002be2092f}"),      // 0 1394 Camera
        new Guid("{36fc9e60-c465-11cf-8056-444553540000}"),      // 1 USB Stuff
        new Guid("{1354185D-3C13-4b72-BFF9-9EA802513D34}"),      // 2 USB cameras
        new Guid("{4d36e972-e325-11ce-bfc1-08002be10318}"),      // 3 GigE
        new Guid("{361A40FB-DC46-4ED9-BFF4-068E83D5C8AF}")       // 4 FlyCapture2
        };

        /// <summary>
        /// Fills devList in three passes and stops at the first pass whose ErrorCode is nonzero,
        /// returning that error. Groups added by earlier passes stay in devList. Card-class devices
        /// and their cameras come first, then pro-class cards, then devices with no installed
        /// driver.
        /// </summary>
        internal static DC_Error Enumerate1394(List<List<DeviceElement>> devList)
        {
            DC_Error result = BuildList(devList, InterfaceType.Firewire);
            if (result.ErrorCode != 0) { return result; }
            // AddProDevices reports an error only if its device set can't be built or its
            // enumeration fails; finding no matching device is still success.
            result = AddProDevices(devList, InterfaceType.Firewire);
            if (result.ErrorCode != 0) { return result; }
            result = AddOrphanDevices(devList, InterfaceType.Firewire);
            return result;
        }

        /// <summary>
        /// There is no pro-device pass for this type. AddOrphanDevices returns success at once for
        /// Usb3Vision, so in practice only BuildList adds groups here.
        /// </summary>
        internal static DC_Error EnumerateUSB3Vision(List<List<DeviceElement>> devList)
        {
            DC_Error result = BuildList(devList, InterfaceType.Usb3Vision);
            if (result.ErrorCode != 0) { return result; }
            result = AddOrphanDevices(devList, InterfaceType.Usb3Vision);
            return result;
        }

        /// <summary>
        /// Runs the whole Usb3Vision enumeration first. A USB result therefore holds Usb3Vision
        /// groups ahead of Usb ones, and each group carries its own InterfaceType so the two can be
        /// told apart.
        /// </summary>
        internal static DC_Error EnumerateUSB(List<List<DeviceElement>> devList)
        {
            DC_Error result = EnumerateUSB3Vision(devList);
            if (result.ErrorCode != 0) { return result; }
            result = BuildList(devList, InterfaceType.Usb);
            if (result.ErrorCode != 0) { return result; }
            result = AddProDevices(devList, InterfaceType.Usb);
            if (result.ErrorCode != 0) { return result; }
            result = AddOrphanDevices(devList, InterfaceType.Usb);
            return result;
        }

        /// <summary>
        /// The GigE orphan search covers host controllers only, because no camera enumerator name
        /// is set for this type in AddOrphanDevices.
        /// </summary>
        internal static DC_Error EnumerateGigE(List<List<DeviceElement>> devList)
        {
            DC_Error result = BuildList(devList, InterfaceType.GigE);
            if (result.ErrorCode != 0) { return result; }
            result = AddProDevices(devList, InterfaceType.GigE);
            if (result.ErrorCode != 0) { return result; }
            result = AddOrphanDevices(devList, InterfaceType.GigE);
            return result;
        }

        /// <summary>
        /// Dispatches on type. Any other value returns ErrorCode -1 and leaves devList untouched.
        /// </summary>
        internal static DC_Error Enumerate(List<List<DeviceElement>> devList, InterfaceType type)
        {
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
                    return new DC_Error("Enumerate() -- Unsupported Interface Type specified.", -1);
            }
        }

        /// <summary>
        /// Installs the driver from drv.INFPath on the device named by de.device.InstanceId. The
        /// steps must run in this order: build a device info set for that instance, select the
        /// device, point the install parameters at the single INF, build the compatible list and
        /// pick the best driver from it, then install the selection. Each failure destroys the set
        /// and returns the Win32 error, labelled with a step name. Success returns code 0, or
        /// DC_ERROR_REBOOTREQUIRED when a reboot or restart is flagged.
        /// </summary>
        internal static DC_Error InstallDriver(DeviceElement de, Driver drv)
        {
            int error;
            // Passing the instance ID as the enumerator, together with DIGCF_ALLCLASSES, narrows
            // the set to that device. DIGCF_PRESENT makes a disconnected device fail here or at
            // the open below.
            IntPtr hDevInfo = SetupAPIWrapper.SetupDiGetClassDevs(IntPtr.Zero, de.device.InstanceId.ToString(null), IntPtr.Zero, SetupAPIWrapper.DIGCF_DEVICEINTERFACE | SetupAPIWrapper.DIGCF_PRESENT | SetupAPIWrapper.DIGCF_ALLCLASSES);
            if (hDevInfo.ToInt32() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return new DC_Error("InstallDriver->SetupDiGetClassDevs()", Marshal.GetLastWin32Error());
            }
            SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
            // cbSize must hold the structure size before SetupAPI will fill the structure. The
            // same pattern recurs for every SP_ structure in this class.
            deviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));
            if (!SetupAPIWrapper.SetupDiOpenDeviceInfo(hDevInfo, de.device.InstanceId.ToString(null), IntPtr.Zero, 0, out deviceInfoData))
            {
                error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return new DC_Error("InstallDriver->SetupDiDestroyDeviceInfoList()", error);
            }
            // Marks the device as selected in the set. The class installer call and
            // InstallSelectedDriver both act on that selection.
            if (!SetupAPIWrapper.SetupDiSetSelectedDevice(hDevInfo, ref deviceInfoData))
            {
                error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return new DC_Error("InstallDriver->SetupDiSetSelectedDevice()", error);
            }
            SetupAPIWrapper.SP_DEVINSTALL_PARAMS installParams = new SetupAPIWrapper.SP_DEVINSTALL_PARAMS();
            installParams.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINSTALL_PARAMS));
            if (!SetupAPIWrapper.SetupDiGetDeviceInstallParams(hDevInfo, ref deviceInfoData, ref installParams))
            {
                error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return new DC_Error("InstallDriver->SetupDiGetDeviceInstallParams()", error);
            }
            // DI_ENUMSINGLEINF makes DriverPath name one INF file rather than a folder, so only
            // drv.INFPath is considered. DI_QUIETINSTALL suppresses installer UI.
            installParams.Flags |= (SetupAPIWrapper.DI_ENUMSINGLEINF | SetupAPIWrapper.DI_QUIETINSTALL);
            installParams.DriverPath = drv.INFPath;
            // Lets drivers that are marked as excluded from selection still appear in the
            // compatible list built next.
            installParams.FlagsEx |= SetupAPIWrapper.DI_FLAGSEX_ALLOWEXCLUDEDDRVS;
            if (!SetupAPIWrapper.SetupDiSetDeviceInstallParams(hDevInfo, ref deviceInfoData, ref installParams))
            {
                error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return new DC_Error("InstallDriver->SetupDiSetDeviceInstallParams()", error);
            }
            // Builds the compatible-driver list from that single INF. The list must exist before
            // DIF_SELECTBESTCOMPATDRV can choose from it.
            if (!SetupAPIWrapper.SetupDiBuildDriverInfoList(hDevInfo, ref deviceInfoData, SetupAPIWrapper.SPDIT_COMPATDRIVER))
            {
                error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return new DC_Error("InstallDriver->SetupDiBuildDriverInfoList()", error);
            }
            // Asks the class installer to pick the best compatible driver. If the INF has no entry
            // matching this device's IDs, this step fails and nothing is installed.
            if (!SetupAPIWrapper.SetupDiCallClassInstaller(SetupAPIWrapper.DIF_SELECTBESTCOMPATDRV, hDevInfo, ref deviceInfoData))
            {
                error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return new DC_Error("InstallDriver->SetupDiCallClassInstaller()", error);
            }
            //
            // Now actually install the driver
            //
            SetupAPIWrapper.SP_DRVINFO_DATA driverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
            driverInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DATA));
            // Confirms that a driver is now selected in the set before the install runs; the
            // driver data read here is not used afterwards.
            if (!SetupAPIWrapper.SetupDiGetSelectedDriver(hDevInfo, ref deviceInfoData, ref driverInfoData))
            {
                error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return new DC_Error("InstallDriver->SetupDiGetSelectedDriver()", error);
            }
            uint rebootRequired = 0;
            // InstallSelectedDriver acts on the device and driver selected in hDevInfo and writes
            // the installer's reboot flags into rebootRequired.
            if (!NewdevAPIWrapper.InstallSelectedDriver(IntPtr.Zero, hDevInfo, IntPtr.Zero, true, ref rebootRequired))
            {
                error = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return new DC_Error("InstallDriver->InstallSelectedDriver()", error);
            }
            // The set can be destroyed before the reboot check because rebootRequired is already
            // held in a local variable.
            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
            // Either DI_NEEDREBOOT or DI_NEEDRESTART in the returned flags turns a finished
            // install into the reboot code instead of 0.
            if ((rebootRequired & (SetupAPIWrapper.DI_NEEDREBOOT | SetupAPIWrapper.DI_NEEDRESTART)) != 0)
            {
                return new DC_Error("Reboot Required", DC_ERROR_REBOOTREQUIRED);
            }
            return new DC_Error(string.Empty, 0);
        }

        // USB 3 specific : grab the DIGCF_INTERFACE node from the same devinst
        internal static string GetUSBProDevicePath(string devInstanceID)
        {
            // An empty GUID with DIGCF_ALLCLASSES lets the instance ID alone pick the device.
            // DIGCF_PRESENT is not passed, so the set can include the device while it is absent.
            Guid tempGuid = new Guid();

            IntPtr hDevInfo = SetupAPIWrapper.SetupDiGetClassDevs(ref tempGuid, devInstanceID, IntPtr.Zero, SetupAPIWrapper.DIGCF_DEVICEINTERFACE | SetupAPIWrapper.DIGCF_ALLCLASSES);
            if (hDevInfo.ToInt32() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return null;
            }
            SetupAPIWrapper.SP_DEVICE_INTERFACE_DATA deviceInterfaceData = new SetupAPIWrapper.SP_DEVICE_INTERFACE_DATA();
            deviceInterfaceData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVICE_INTERFACE_DATA));
            // Takes only interface index 0 of GUID_DEVINTERFACE_PGRUSB on that device. A device
            // exposing no such interface makes the method return null.
            if (!SetupAPIWrapper.SetupDiEnumDeviceInterfaces(hDevInfo, IntPtr.Zero, ref GUID_DEVINTERFACE_PGRUSB, 0, ref deviceInterfaceData))
            {
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return null;
            }
            uint requiredSize = 0;
            SetupAPIWrapper.SP_DEVICE_INTERFACE_DETAIL_DATA interfaceDetailData = new SetupAPIWrapper.SP_DEVICE_INTERFACE_DETAIL_DATA();
            // cbSize takes the wrapper's SP_DEVICE_INTERFACE_DETAIL_DATA_SIZE constant rather than
            // Marshal.SizeOf. The 256 passed next is the buffer size offered for the path.
            interfaceDetailData.cbSize = SetupAPIWrapper.SP_DEVICE_INTERFACE_DETAIL_DATA_SIZE;
            if (!SetupAPIWrapper.SetupDiGetDeviceInterfaceDetail(hDevInfo, ref deviceInterfaceData, ref interfaceDetailData, 256, ref requiredSize, IntPtr.Zero))
            {
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                return null;
            }
            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
            // Returns the interface's device path. Every earlier failure returns null instead, so
            // callers must check for null.
            return interfaceDetailData.DevicePath;
        }

        /// <summary>
        /// Writes mode as the BufferFill DWORD under Parameters for every driver instance in the
        /// class key whose InfSection equals the exact section literal. Each write is read back. A
        /// mismatch, or a Parameters key that can't be opened, returns false at once, and instances
        /// changed earlier keep their new value. Returns false if the class key is missing, and
        /// true otherwise, including when no instance matches.
        /// </summary>
        internal static bool SetCurrentDmaModeForDevice(FireProDmaMode mode)
        {
            RegistryKey regBaseKey = Registry.LocalMachine;
            // The key path holds the same GUID as ClassGuids[4]. ReadWriteSubTree is requested so
            // that subkeys can be opened and written.
            RegistryKey regHDKey = regBaseKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{361A40FB-DC46-4ED9-BFF4-068E83D5C8AF}",
                                                         RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (regHDKey == null) { return false; }
            string[] subKeys = regHDKey.GetSubKeyNames();
            for (int i = 0; i < subKeys.Length; ++i)
            {
                RegistryKey regSKKey = regHDKey.OpenSubKey(subKeys[i], RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (regSKKey == null) { continue; }
                // InfSection is cast to string, so a value stored with a non-string registry type
                // makes the cast throw.
                string section = (string)regSKKey.GetValue("InfSection");
                // Both checks must pass: InfSection must exist, and it must equal the literal
                // exactly, compared case-sensitively.
                if (section != null && section == "PGR1394b_DDI")
                {
                    // CreateSubKey opens Parameters when it already exists and creates it
                    // otherwise.
                    RegistryKey key = regSKKey.CreateSubKey("Parameters", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (key == null)
                    {
                        regSKKey.Close();
                        regHDKey.Close();
                        return false;
                    }
                    key.SetValue("BufferFill", (uint)mode, RegistryValueKind.DWord);
                    // For a DWORD the registry hands back a boxed int, and Convert.ToUInt32 turns
                    // it into a number for the comparison. For example, a mode whose value is 2
                    // reads back as 2 and passes.
                    if ((uint)mode != Convert.ToUInt32(key.GetValue("BufferFill")))
                    {
                        key.Close();
                        regSKKey.Close();
                        regHDKey.Close();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when devInstId contains any ID fragment from the table chosen by interface
        /// and device type. Only Firewire cards and cameras, Usb cards and cameras, and GigE cards
        /// have tables. Every other pair, including any Usb3Vision query, returns false. Matching
        /// is an ordinal, case-sensitive substring search.
        /// </summary>
        internal static bool IsSupportedDevice(string devInstId, DeviceType devType, InterfaceType interfaceType)
        {
            string[] searchStrings = null;
            if (interfaceType == InterfaceType.Firewire)
            {
                if (devType == DeviceType.Card)
                {
                    searchStrings = DriverStrings.VID_DEV_FirewireHostController;
                }
                else if (devType == DeviceType.Camera)
                {
                    searchStrings = DriverStrings.VID_DEV_FirewireCamera;
                }
            }
            else if (interfaceType == InterfaceType.Usb)
            {
                if (devType == DeviceType.Card)
                {
                    // Usb cards match against five controller tables concatenated into one array.
                    // Each CopyTo starts at the running sum of the earlier lengths. With lengths
                    // 2, 1, 3, 1 and 2, the copies start at 0, 2, 3, 6 and 7 and fill all 9 slots.
                    searchStrings = new string[DriverStrings.VID_DEV_USB3HostControllerFresco.Length + DriverStrings.VID_DEV_USB3HostControllerRenesas.Length + DriverStrings.VID_DEV_USB3HostControllerAMD.Length + DriverStrings.VID_DEV_USB3HostControllerASMedia.Length + DriverStrings.VID_DEV_USB3HostControllerIntel.Length];
                    int index = 0;
                    DriverStrings.VID_DEV_USB3HostControllerFresco.CopyTo(searchStrings, index);
                    index += DriverStrings.VID_DEV_USB3HostControllerFresco.Length;
                    DriverStrings.VID_DEV_USB3HostControllerRenesas.CopyTo(searchStrings, index);
                    index += DriverStrings.VID_DEV_USB3HostControllerRenesas.Length;
                    DriverStrings.VID_DEV_USB3HostControllerAMD.CopyTo(searchStrings, index);
                    index += DriverStrings.VID_DEV_USB3HostControllerAMD.Length;
                    DriverStrings.VID_DEV_USB3HostControllerASMedia.CopyTo(searchStrings, index);
                    index += DriverStrings.VID_DEV_USB3HostControllerASMedia.Length;
                    DriverStrings.VID_DEV_USB3HostControllerIntel.CopyTo(searchStrings, index);
                }
                else if (devType == DeviceType.Camera)
                {
                    searchStrings = DriverStrings.VID_DEV_USBCamera;
                }
            }
            else if (interfaceType == InterfaceType.GigE)
            {
                if (devType == DeviceType.Card)
                {
                    searchStrings = DriverStrings.VID_DEV_GigEHostController;
                }
            }

            // No table exists for this interface and type combination, so the device is reported
            // as unsupported.
            if (searchStrings == null)
            {
                return false;
            }

            for (int i = 0; i < searchStrings.GetLength(0); i++)
            {
                // A substring test rather than equality, so a fragment matches anywhere inside the
                // instance ID.
                if (devInstId.Contains(searchStrings[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends to infList the names of Windows-4-style INF files in the system INF folder (the
        /// folder used when the first argument is null) whose names begin with oem, ignoring case.
        /// The list is not cleared first. Uses the two-call pattern: the first call, with no
        /// buffer, asks for the size in characters, and the second fills the buffer. Returns false
        /// if either call fails.
        /// </summary>
        internal static bool GetInfFileList(ref List<string> infList)
        {
            int reqBufferSize = 0;
            IntPtr devInfoSet = IntPtr.Zero;
            string fileName = string.Empty;

            IntPtr fileBuffer = IntPtr.Zero;
            // The first call passes a null buffer of size 0 only to learn the needed length.
            bool funcSuccess = SetupAPIWrapper.SetupGetInfFileList(devInfoSet, INF_STYLE_WIN4, fileBuffer, 0, ref reqBufferSize);
            // The sizing call is expected to fail with ERROR_INSUFFICIENT_BUFFER. Any other
            // failure means the list can't be read.
            if (!funcSuccess && (Marshal.GetLastWin32Error() != SetupAPIWrapper.ERROR_INSUFFICIENT_BUFFER))
            {
                return false;
            }

            // reqBufferSize counts characters, so it is multiplied by the platform character size
            // to get bytes. For example, 100 characters at 2 bytes each allocates 200 bytes.
            fileBuffer = Marshal.AllocHGlobal(reqBufferSize * Marshal.SystemDefaultCharSize);
            funcSuccess = SetupAPIWrapper.SetupGetInfFileList(devInfoSet, INF_STYLE_WIN4, fileBuffer, reqBufferSize, ref reqBufferSize);
            if (!funcSuccess)
            {
                int err = Marshal.GetLastWin32Error();
                return false;
            }

            unsafe
            {
                // The buffer holds null-terminated names back to back and ends with one extra
                // null. For oem3.inf, null, a.inf, null, null, the loop adds oem3.inf, skips
                // a.inf, and stops at the final null.
                char* buffPtr = (char*)fileBuffer;
                while (*buffPtr != (char)0)
                {
                    string temp = new string(buffPtr);
                    if (temp.StartsWith("oem", true, (CultureInfo)null))
                    {
                        infList.Add(temp);
                    }
                    // Moves past the string and its terminator to the start of the next name.
                    buffPtr += temp.Length + 1;
                }
            }

            Marshal.FreeHGlobal(fileBuffer);
            return true;
        }

        /// <summary>
        /// True only when the INF opens and the text of infKey in infSection equals infGuid
        /// exactly, compared ordinally and case-sensitively. A missing file, section or key, or
        /// text too long for the 260-character buffer, gives false.
        /// </summary>
        internal static bool DoesOemFileMatch(string infName, string infSection, string infKey, string infGuid)
        {
            uint errorLine = 0;
            IntPtr infHandle = SetupAPIWrapper.SetupOpenInfFile(new StringBuilder(infName),
                                                                IntPtr.Zero, INF_STYLE_WIN4, ref errorLine);
            if (infHandle.ToInt32() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return false;
            }
            StringBuilder stringBuf = new StringBuilder(260);
            int requiredBufferSize = 0;
            if (SetupAPIWrapper.SetupGetLineText(IntPtr.Zero, infHandle, infSection, infKey, stringBuf, 260, ref requiredBufferSize))
            {
                if (stringBuf.ToString() == infGuid)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts a driver as signed only when SetupVerifyInfFile succeeds and reports a non-empty
        /// DigitalSigner. A failed verification gives false.
        /// </summary>
        internal static bool IsDriverSigned(string infPath)
        {
            SetupAPIWrapper.SP_INF_SIGNER_INFO infInfo = new SetupAPIWrapper.SP_INF_SIGNER_INFO();
            infInfo.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_INF_SIGNER_INFO));
            if (SetupAPIWrapper.SetupVerifyInfFileW(infPath, IntPtr.Zero, ref infInfo))
            {
                return (infInfo.DigitalSigner != null && infInfo.DigitalSigner != string.Empty);
            }
            return false;
        }

        /// <summary>
        /// Fills Provider, Date, Version and Name of driver from the INF at driver.INFPath, which
        /// must be set first. Provider is set to null whenever the INF can't be opened or lacks
        /// Provider or DriverVer under [Version]. The callers in this class use a null Provider to
        /// drop the driver. On success, the name comes from FixDriverName and gets a (Signed)
        /// suffix when the signature check found a signer.
        /// </summary>
        internal static void GetInfoFromINF(ref Driver driver)
        {
            StringBuilder infPath = new StringBuilder(driver.INFPath);
            SetupAPIWrapper.SP_INF_SIGNER_INFO infInfo = new SetupAPIWrapper.SP_INF_SIGNER_INFO();
            infInfo.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_INF_SIGNER_INFO));
            bool isSigned = false;
            // The signature is checked before the INF is opened, so isSigned is already known when
            // the name is built at the end.
            bool verifySuccess = SetupAPIWrapper.SetupVerifyInfFileW(infPath.ToString(), IntPtr.Zero, ref infInfo);
            if (verifySuccess)
            {
                isSigned = (infInfo.DigitalSigner != null && infInfo.DigitalSigner != string.Empty);
            }
            int lastError = Marshal.GetLastWin32Error();

            uint errorLine = 0;
            IntPtr infHandle = SetupAPIWrapper.SetupOpenInfFile(infPath, IntPtr.Zero, INF_STYLE_WIN4, ref errorLine);
            if (infHandle.ToInt32() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                int err = Marshal.GetLastWin32Error();
                driver.Provider = null;
                return;
            }

            StringBuilder stringBuf = new StringBuilder(260);
            int requiredBufferSize = 0;
            // Provider and DriverVer are both read from [Version] into the same 260-character
            // buffer. The second read overwrites the first, which is safe because Provider is
            // copied out in between.
            if (!SetupAPIWrapper.SetupGetLineText(IntPtr.Zero, infHandle, "Version", "Provider", stringBuf, 260, ref requiredBufferSize))
            {
                int err = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupCloseInfFile(infHandle);
                driver.Provider = null;
                return;
            }
            driver.Provider = stringBuf.ToString();
            if (!SetupAPIWrapper.SetupGetLineText(IntPtr.Zero, infHandle, "Version", "DriverVer", stringBuf,
                                                  260, ref requiredBufferSize))
            {
                int err = Marshal.GetLastWin32Error();
                SetupAPIWrapper.SetupCloseInfFile(infHandle);
                driver.Provider = null;
                return;
            }
            SetupAPIWrapper.SetupCloseInfFile(infHandle);

            string tempString = stringBuf.ToString();
            char[] delimiters = { '/', '.', ',' };
            int[] fields = new int[7];
            int index = 0;
            foreach (string s in tempString.Split(delimiters))
            {
                fields[index++] = Convert.ToInt32(s);
            }
            // DateTime takes year, month, day, hence the order fields[2], fields[0], fields[1].
            driver.Date = new DateTime(fields[2], fields[0], fields[1]);
            driver.Version = string.Format("{0}.{1}.{2}.{3}", fields[3], fields[4], fields[5], fields[6]);
            // FixDriverName relies on the Provider set above and may rewrite both Provider and
            // Name.
            FixDriverName(ref driver);

            if (isSigned)
            {
                // A Name of X: a.inf becomes X: a.inf (Signed).
                driver.Name = string.Format("{0} {1}", driver.Name, "(Signed)");
            }
            else
            {
                driver.Name = string.Format("{0}", driver.Name);
            }
        }

        /// <summary>
        /// Sets originalName to the name the INF had before it was copied into the system's INF
        /// store, which is what an oemN.inf was installed from. On any failure it returns and
        /// leaves originalName as it was passed in.
        /// </summary>
        internal static void GetOriginalInfFileName(string infPath, ref string originalName)
        {
            uint errorLine = 0;
            IntPtr infHandle = SetupAPIWrapper.SetupOpenInfFile(infPath, IntPtr.Zero, INF_STYLE_WIN4, ref errorLine);
            if (infHandle.ToInt32() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return;
            }
            SetupAPIWrapper.SP_INF_INFORMATION infInfo = new SetupAPIWrapper.SP_INF_INFORMATION();
            int requiredSize = 0;
            // INFINFO_INF_SPEC_IS_HINF tells the call that its input is the open INF handle rather
            // than a file name. The structure's own size is passed as the buffer size.
            if (!SetupAPIWrapper.SetupGetInfInformation(infHandle, SetupAPIWrapper.INFINFO_INF_SPEC_IS_HINF, ref infInfo, Marshal.SizeOf(typeof(SetupAPIWrapper.SP_INF_INFORMATION)), ref requiredSize))
            {
                SetupAPIWrapper.SetupCloseInfFile(infHandle);
                return;
            }
            SetupAPIWrapper.SP_ORIGINAL_FILE_INFO origFileInfo = new SetupAPIWrapper.SP_ORIGINAL_FILE_INFO();
            origFileInfo.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_ORIGINAL_FILE_INFO));
            // Index 0 selects the first INF described in infInfo, which is the one opened above.
            if (!SetupAPIWrapper.SetupQueryInfOriginalFileInformation(ref infInfo, 0, IntPtr.Zero, ref origFileInfo))
            {
                SetupAPIWrapper.SetupCloseInfFile(infHandle);
                return;
            }
            originalName = origFileInfo.OriginalInfName;
            return;
        }
        /// <summary>
        /// Builds driver.Name for display from Provider and the INF's original file name. A null
        /// INFPath means no driver is installed and fills fixed placeholder values. For the
        /// provider literal checked first, the name becomes a short label chosen by the first
        /// matching substring of the original name, ignoring case; if none matches, the name is
        /// left unchanged. Any other provider gives the name Provider: originalName, and two full
        /// provider names are shortened first. Every path returns true.
        /// </summary>
        internal static bool FixDriverName(ref Driver driver)
        {
            // Lookup driver name
            string originalName = string.Empty;
            if (driver.INFPath == null)
            {
                driver.Provider = "N/A";
                driver.Name = "A driver is not currently installed.";
                // new DateTime(0) is DateTime's minimum value and stands for an empty date.
                driver.Date = new DateTime(0);
                driver.Version = "N/A";
                return true;
            }
            // If the lookup fails, originalName stays empty.
            GetOriginalInfFileName(driver.INFPath, ref originalName);

            if (driver.Provider == "Point Grey Research")
            {
                // The checks run in order and the first substring found in the original name picks
                // the label.
                if (originalName.IndexOf("pgrcam", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    driver.Name = "PGR Camera";
                }
                else if (originalName.IndexOf("ladybug", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    driver.Name = "Ladybug";
                }
                else if (originalName.IndexOf("pgr1394", StringComparison.OrdinalIgnoreCase) >= 0)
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

            if (driver.Provider == "National Instruments")
            {
                driver.Provider = "NI";
            }
            else if (driver.Provider == "Carnegie Mellon University")
            {
                driver.Provider = "CMU";
            }
            int index = driver.INFPath.LastIndexOf('\\');
            // With Provider X and an original name a.inf, the result is X: a.inf. If the
            // original-name lookup failed, the result is X: followed by nothing.
            driver.Name = string.Format("{0}: {1}", driver.Provider, originalName);
            return true;
        }

        /// <summary>
        /// Only formats a message. For errorCode 5 the hex part reads 0x00000005, and negative
        /// codes print as their two's-complement hex, so -1 shows as 0xFFFFFFFF.
        /// </summary>
        static void DisplayErrorDialog(string functionName, string caption, int errorCode)
        {
            string strMessage = string.Format("{0} returned: 0x{1:X8}", functionName, errorCode);
        }

        /// <summary>
        /// Adds one group for each present device of the class chosen by type, under the PCI
        /// enumerator, that has an installed driver. The group starts with the card, carrying its
        /// driver's description, provider, INF date, version and path, followed by any cameras that
        /// AddChildDevices finds in its device tree. Devices without an installed driver are
        /// skipped here, and AddOrphanDevices can list them. Returns a Win32 error only if building
        /// or enumerating the set fails.
        /// </summary>
        static DC_Error BuildList(List<List<DeviceElement>> devList, InterfaceType type)
        {
            int lastError;
            IntPtr hDevInfo = SetupAPIWrapper.SetupDiGetClassDevsEx(ref ClassGuids[(int)type], "PCI", IntPtr.Zero, SetupAPIWrapper.DIGCF_PRESENT, IntPtr.Zero, null, IntPtr.Zero);
            if (hDevInfo.ToInt32() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return new DC_Error("buildList->SetupDiGetClassDevsEx()", Marshal.GetLastWin32Error());
            }
            SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
            deviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));
            uint memberIndex = 0;

            while (true)
            {
                // memberIndex++ advances even when the call fails. ERROR_NO_MORE_FILES marks the
                // normal end of the set, and any other error aborts.
                if (!SetupAPIWrapper.SetupDiEnumDeviceInfo(hDevInfo, memberIndex++, ref deviceInfoData))
                {
                    if (Marshal.GetLastWin32Error() == SetupAPIWrapper.ERROR_NO_MORE_FILES)
                    {
                        break;
                    }
                    else
                    {
                        lastError = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                        return new DC_Error("buildList->SetupDiEnumDeviceInfo()", lastError);
                    }
                }

                SetupAPIWrapper.SP_DRVINFO_DATA driverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA driverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();

                // false means there is no installed driver or a SetupAPI step failed. Either way
                // the device is skipped.
                if (!GetCurrentDevInfo(hDevInfo, ref deviceInfoData, ref driverInfoData, ref driverInfoDetailData))
                {
                    continue;
                }

                DeviceElement currDevice = new DeviceElement();
                currDevice.device.Name = driverInfoData.Description;
                // GetDeviceInstanceId returns null if the ID can't be read, so InstanceId can be
                // null here.
                currDevice.device.InstanceId = GetDeviceInstanceId(hDevInfo, deviceInfoData);
                currDevice.device.DevType = DeviceType.Card;
                currDevice.device.InterfaceType = type;
                currDevice.driver.Name = driverInfoData.Description;
                currDevice.driver.Provider = driverInfoData.ProviderName;
                // The INF date is a FILETIME split into two 32-bit halves: the high half is
                // shifted left 32 and ORed with the low half cast to uint. The cast keeps a low
                // half with its top bit set from spilling ones over the high half. FromFileTime
                // then converts the result to local time.
                currDevice.driver.Date = DateTime.FromFileTime((((long)driverInfoDetailData.InfDate.dwHighDateTime) << 32) | (uint)driverInfoDetailData.InfDate.dwLowDateTime);
                // DriverVersion packs four 16-bit parts into 64 bits, most significant first. For
                // example, 0x0001000200030004 formats as 1.2.3.4.
                currDevice.driver.Version = string.Format("{0}.{1}.{2}.{3}", driverInfoData.DriverVersion >> 48, (driverInfoData.DriverVersion >> 32) & 0xFFFF, (driverInfoData.DriverVersion >> 16) & 0xFFFF, driverInfoData.DriverVersion & 0xFFFF);
                currDevice.driver.INFPath = driverInfoDetailData.InfFileName;
                List<DeviceElement> newList = new List<DeviceElement>();
                newList.Add(currDevice);

                // Cameras below this card in the device tree are appended after it, so the card
                // stays at index 0 of the group.
                AddChildDevices(deviceInfoData.DevInst, newList, type);
                devList.Add(newList);
            }
            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
            return new DC_Error();
        }

        /// <summary>
        /// Replaces only the static lists for the given interface with new empty ones. Any other
        /// value falls through the switch and nothing changes.
        /// </summary>
        static void ResetDriverLists(InterfaceType it)
        {
            switch (it)
            {
                case InterfaceType.Firewire:
                    m_driverList_1394Card = new List<List<Driver>>();
                    m_driverList_1394Cam = new List<List<Driver>>();
                    m_driverList_ladybugCam = new List<List<Driver>>();
                    break;
                case InterfaceType.Usb:
                    m_driverList_UsbCard = new List<List<Driver>>();
                    m_driverList_UsbCam = new List<List<Driver>>();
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
        /// For every element in every group, replaces the element's list with a fresh one. It then
        /// fills the list with the compatible drivers SetupAPI finds for that device, passing each
        /// through GetInfoFromINF and insertDriverNode so they end up grouped by provider without
        /// duplicates. An empty devList returns success at once. A SetupAPI failure on any element
        /// returns its Win32 error immediately, and later elements keep their old lists. Drivers
        /// whose details or INF can't be read are skipped.
        /// </summary>
        public static DC_Error BuildCompatibleDriverList(List<List<DeviceElement>> devList)
        {
            // The SetupDiBuildDriverInfoList call only works on present devices.

            if (devList.Count == 0)
            {
                return new DC_Error();
            }
            foreach (List<DeviceElement> currList in devList)
            {
                for (int i = 0; i < currList.Count; i++)
                {
                    // The list is replaced before searching, so drivers from earlier calls are
                    // discarded even if this element fails further down.
                    currList[i].list = new List<List<Driver>>();
                    // The device info set holds just this instance. The device must be present, as
                    // the note above requires.
                    IntPtr hDevInfo = SetupAPIWrapper.SetupDiGetClassDevs(IntPtr.Zero, currList[i].device.InstanceId.ToString(null), IntPtr.Zero, SetupAPIWrapper.DIGCF_DEVICEINTERFACE | SetupAPIWrapper.DIGCF_PRESENT | SetupAPIWrapper.DIGCF_ALLCLASSES);
                    if (hDevInfo.ToInt32() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
                    {
                        return new DC_Error("InstallDriver->SetupDiGetClassDevs()", Marshal.GetLastWin32Error());
                    }
                    SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                    deviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));
                    if (!SetupAPIWrapper.SetupDiOpenDeviceInfo(hDevInfo, currList[i].device.InstanceId.ToString(null), IntPtr.Zero, 0, out deviceInfoData))
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                        return new DC_Error("InstallDriver->SetupDiDestroyDeviceInfoList()", error);
                    }
                    if (!SetupAPIWrapper.SetupDiSetSelectedDevice(hDevInfo, ref deviceInfoData))
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                        return new DC_Error("InstallDriver->SetupDiSetSelectedDevice()", error);
                    }

                    //
                    // Get and set install parameters
                    //
                    SetupAPIWrapper.SP_DEVINSTALL_PARAMS installParams = new SetupAPIWrapper.SP_DEVINSTALL_PARAMS();
                    installParams.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINSTALL_PARAMS));
                    if (!SetupAPIWrapper.SetupDiGetDeviceInstallParams(hDevInfo, ref deviceInfoData, ref installParams))
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                        return new DC_Error("InstallDriver->SetupDiGetDeviceInstallParams()", error);
                    }
                    // Lets drivers that are marked as excluded from selection appear in the list.
                    // DriverPath is not set, so the default driver search locations are used.
                    installParams.FlagsEx |= SetupAPIWrapper.DI_FLAGSEX_ALLOWEXCLUDEDDRVS;
                    if (!SetupAPIWrapper.SetupDiSetDeviceInstallParams(hDevInfo, ref deviceInfoData, ref installParams))
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                        return new DC_Error("InstallDriver->SetupDiSetDeviceInstallParams()", error);
                    }
                    //
                    // Build compatible driver list
                    //
                    if (!SetupAPIWrapper.SetupDiBuildDriverInfoList(hDevInfo, ref deviceInfoData, SetupAPIWrapper.SPDIT_COMPATDRIVER))
                    {
                        int error = Marshal.GetLastWin32Error();
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                        return new DC_Error("InstallDriver->SetupDiBuildDriverInfoList()", error);
                    }
                    //
                    // Enumerate compatible driver list
                    //
                    SetupAPIWrapper.SP_DRVINFO_DATA driverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                    driverInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DATA));
                    SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA driverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();
                    driverInfoDetailData.cbSize = SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA_SIZE;

                    uint memberIndex = 0;
                    // Counts from index 0 upward until SetupDiEnumDriverInfo fails, which ends the
                    // list. The same two structures are reused on every pass.
                    while (SetupAPIWrapper.SetupDiEnumDriverInfo(hDevInfo, ref deviceInfoData, SetupAPIWrapper.SPDIT_COMPATDRIVER, memberIndex++, ref driverInfoData))
                    {
                        String temp = driverInfoData.Description;
                        uint reqSize = 0;
                        if (!SetupAPIWrapper.SetupDiGetDriverInfoDetail(hDevInfo, ref deviceInfoData, ref driverInfoData, ref driverInfoDetailData, (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA)), ref reqSize))
                        {
                            int error = Marshal.GetLastWin32Error();
                            continue;
                        }
                        Driver currDriver = new Driver();
                        currDriver.INFPath = driverInfoDetailData.InfFileName;
                        GetInfoFromINF(ref currDriver);
                        // GetInfoFromINF sets Provider to null when the INF lacks the needed
                        // lines. Such drivers are dropped here, so insertDriverNode never sees a
                        // null Provider.
                        if (currDriver.Provider == null)
                        {
                            continue;
                        }
                        // The local refers to the same List object as the element's list, so
                        // drivers inserted through it land in currList[i].list.
                        List<List<Driver>> passing = currList[i].list;
                        insertDriverNode(currDriver, ref passing);
                    }
                }
            }
            return new DC_Error();
        }

        /// <summary>
        /// Works like BuildCompatibleDriverList, but repeats the search once for each entry of
        /// searchPaths, each time with a new device info set whose DriverPath is that path. It
        /// neither creates nor clears the elements' lists, so results merge into whatever each list
        /// already holds. insertDriverNode drops drivers already present with the same provider,
        /// name and version. An empty devList or empty searchPaths returns success without changes.
        /// </summary>
        public static DC_Error BuildInstalledAppDriverList(List<List<DeviceElement>> devList, List<string> searchPaths)
        {
            // The SetupDiBuildDriverInfoList call only works on present devices.
            if (devList.Count == 0)
            {
                return new DC_Error();
            }

            foreach (List<DeviceElement> currList in devList)
            {
                for (int i = 0; i < currList.Count; i++)
                {
                    foreach (string path in searchPaths)
                    {
                        // A new device info set for each path starts each search with an empty
                        // driver list, so results from one path don't carry into the next.
                        IntPtr hDevInfo = SetupAPIWrapper.SetupDiGetClassDevs(IntPtr.Zero, currList[i].device.InstanceId.ToString(null), IntPtr.Zero, SetupAPIWrapper.DIGCF_DEVICEINTERFACE | SetupAPIWrapper.DIGCF_PRESENT | SetupAPIWrapper.DIGCF_ALLCLASSES);
                        if (hDevInfo.ToInt32() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
                        {
                            return new DC_Error("InstallDriver->SetupDiGetClassDevs()", Marshal.GetLastWin32Error());
                        }
                        SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                        deviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));
                        if (!SetupAPIWrapper.SetupDiOpenDeviceInfo(hDevInfo, currList[i].device.InstanceId.ToString(null), IntPtr.Zero, 0, out deviceInfoData))
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                            return new DC_Error("InstallDriver->SetupDiDestroyDeviceInfoList()", error);
                        }
                        if (!SetupAPIWrapper.SetupDiSetSelectedDevice(hDevInfo, ref deviceInfoData))
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                            return new DC_Error("InstallDriver->SetupDiSetSelectedDevice()", error);
                        }

                        //
                        // Get and set install parameters
                        //
                        SetupAPIWrapper.SP_DEVINSTALL_PARAMS installParams = new SetupAPIWrapper.SP_DEVINSTALL_PARAMS();
                        installParams.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINSTALL_PARAMS));
                        if (!SetupAPIWrapper.SetupDiGetDeviceInstallParams(hDevInfo, ref deviceInfoData, ref installParams))
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                            return new DC_Error("InstallDriver->SetupDiGetDeviceInstallParams()", error);
                        }
                        installParams.FlagsEx |= SetupAPIWrapper.DI_FLAGSEX_ALLOWEXCLUDEDDRVS;
                        // Without DI_ENUMSINGLEINF, DriverPath is treated as a folder of INFs to
                        // search instead of the default locations.
                        installParams.DriverPath = path;
                        if (!SetupAPIWrapper.SetupDiSetDeviceInstallParams(hDevInfo, ref deviceInfoData, ref installParams))
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                            return new DC_Error("InstallDriver->SetupDiSetDeviceInstallParams()", error);
                        }
                        //
                        // Build compatible driver list
                        //
                        if (!SetupAPIWrapper.SetupDiBuildDriverInfoList(hDevInfo, ref deviceInfoData, SetupAPIWrapper.SPDIT_COMPATDRIVER))
                        {
                            int error = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                            return new DC_Error("InstallDriver->SetupDiBuildDriverInfoList()", error);
                        }
                        //
                        // Enumerate compatible driver list
                        //
                        SetupAPIWrapper.SP_DRVINFO_DATA driverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                        driverInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DATA));
                        SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA driverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();
                        driverInfoDetailData.cbSize = SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA_SIZE;

                        uint memberIndex = 0;
                        while (SetupAPIWrapper.SetupDiEnumDriverInfo(hDevInfo, ref deviceInfoData, SetupAPIWrapper.SPDIT_COMPATDRIVER, memberIndex++, ref driverInfoData))
                        {
                            String temp = driverInfoData.Description;
                            uint reqSize = 0;
                            if (!SetupAPIWrapper.SetupDiGetDriverInfoDetail(hDevInfo, ref deviceInfoData, ref driverInfoData, ref driverInfoDetailData, (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA)), ref reqSize))
                            {
                                int error = Marshal.GetLastWin32Error();
                                continue;
                            }
                            Driver currDriver = new Driver();
                            currDriver.INFPath = driverInfoDetailData.InfFileName;
                            GetInfoFromINF(ref currDriver);
                            if (currDriver.Provider == null)
                            {
                                continue;
                            }
                            List<List<Driver>> passing = currList[i].list;
                            insertDriverNode(currDriver, ref passing);
                        }
                    }
                }
            }
            return new DC_Error();
        }

        /// <summary>
        /// Always yields an empty list and a success code.
        /// </summary>
        private static DC_Error BuildDriverSearchPaths(out List<string> searchPaths)
        {
            searchPaths = new List<string>();
            
            return new DC_Error();
        }

        /// <summary>
        /// Adds currDriver to driverList, a list of per-provider groups in which every driver
        /// shares the Provider string of the group's first entry. A driver whose Provider contains
        /// none of a fixed set of vendor fragments is dropped; most fragments match ignoring case,
        /// but the two short upper-case ones match case-sensitively. A driver with the same Name
        /// and an equal parsed version as one already in its provider's group is also dropped.
        /// Otherwise it is appended to that group, or starts a new group when the provider is new.
        /// </summary>
        private static void insertDriverNode(Driver currDriver, ref List<List<Driver>> driverList)
        {
            if (currDriver == null) { return; }

            if (currDriver.Provider.IndexOf("point grey", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("amd", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("asmedia", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("carnegie mellon", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("CMU") < 0 &&
                currDriver.Provider.IndexOf("cognex", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("fresco logic", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("intel", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("matrox", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("microsoft", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("national instruments", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("NI") < 0 &&
                currDriver.Provider.IndexOf("renesas", StringComparison.OrdinalIgnoreCase) < 0 &&
                currDriver.Provider.IndexOf("libusb", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return; // Driver isn't a candidate, drop it.
            }

            // The first driver opens the first group directly, without the version parse below.
            if (driverList.Count == 0)
            {
                List<Driver> temp = new List<Driver>();
                temp.Add(currDriver);
                driverList.Add(temp);
                return;
            }

            // Version parsing needs two to four numeric parts, which the four-part strings built
            // by GetInfoFromINF provide.
            Version currVersion = new Version(currDriver.Version);
            bool vendorFound = false;
            int index = 0;
            List<Driver> match = null;
            for (index = 0; index < driverList.Count; index++)
            {
                match = driverList[index];
                // Provider groups are keyed by exact, case-sensitive string equality with the
                // group's first entry.
                if (currDriver.Provider == match[0].Provider)
                {
                    vendorFound = true;
                    break;
                }
            }
            if (vendorFound)
            {
                for (int i = 0; i < match.Count; i++)
                {
                    if (currDriver.Name == match[i].Name)
                    {
                        if (AreVersionsEqual(currDriver, match[i]))
                        {
                            return; // Duplicate, don't include it in our list.
                        }
                    }
                }
                match.Add(currDriver);
            }
            else
            {
                List<Driver> temp = new List<Driver>();
                temp.Add(currDriver);
                driverList.Add(temp);
            }
        }

        private static bool AreVersionsEqual(Driver first, Driver second)
        {
            Version firstVersion = new Version(first.Version);
            Version secondVersion = new Version(second.Version);

            return firstVersion == secondVersion;
        }

        /// <summary>
        /// Returns the element's own list, not a copy, so changes the caller makes show up in the
        /// element.
        /// </summary>
        public static List<List<Driver>> GetDriverListForDevice(DeviceElement de)
        {
            return de.list;
        }

        /// <summary>
        /// Adds single-element groups for present devices that match the ID tables for type but
        /// have no installed driver. The first pass walks every PCI device and keeps host
        /// controllers. The second pass walks the interface's own enumerator, 1394 or USB, and
        /// keeps cameras. GigE gets only the first pass, and any other type, including Usb3Vision,
        /// returns success without changes. Orphans store only name, instance ID, device type and
        /// interface type; their driver fields stay as a new DeviceElement has them.
        /// </summary>
        static DC_Error AddOrphanDevices(List<List<DeviceElement>> devList, InterfaceType type)
        {
            List<DeviceElement> orphans = new List<DeviceElement>();
            string[] deviceIDStrings = null;
            string[] cameraIDStrings = null;
            string devClassString = null;
            switch (type)
            {
                case InterfaceType.Firewire:
                    deviceIDStrings = DriverStrings.VID_DEV_FirewireHostController;
                    cameraIDStrings = DriverStrings.VID_DEV_FirewireCamera;
                    devClassString = "1394";
                    break;
                case InterfaceType.Usb:
                    // Uses the same five-table concatenation as IsSupportedDevice, so the
                    // controller tables must be kept in step between the two methods.
                    deviceIDStrings = new string[DriverStrings.VID_DEV_USB3HostControllerFresco.Length + DriverStrings.VID_DEV_USB3HostControllerRenesas.Length + DriverStrings.VID_DEV_USB3HostControllerAMD.Length + DriverStrings.VID_DEV_USB3HostControllerASMedia.Length + DriverStrings.VID_DEV_USB3HostControllerIntel.Length];
                    int index = 0;
                    DriverStrings.VID_DEV_USB3HostControllerFresco.CopyTo(deviceIDStrings, index);
                    index += DriverStrings.VID_DEV_USB3HostControllerFresco.Length;
                    DriverStrings.VID_DEV_USB3HostControllerRenesas.CopyTo(deviceIDStrings, index);
                    index += DriverStrings.VID_DEV_USB3HostControllerRenesas.Length;
                    DriverStrings.VID_DEV_USB3HostControllerAMD.CopyTo(deviceIDStrings, index);
                    index += DriverStrings.VID_DEV_USB3HostControllerAMD.Length;
                    DriverStrings.VID_DEV_USB3HostControllerASMedia.CopyTo(deviceIDStrings, index);
                    index += DriverStrings.VID_DEV_USB3HostControllerASMedia.Length;
                    DriverStrings.VID_DEV_USB3HostControllerIntel.CopyTo(deviceIDStrings, index);
                    cameraIDStrings = DriverStrings.VID_DEV_USBCamera;
                    devClassString = "USB";
                    break;
                case InterfaceType.GigE:
                    deviceIDStrings = DriverStrings.VID_DEV_GigEHostController;
                    break;
                default:
                    return new DC_Error();
            }

            Guid pciId = Guid.Empty;
            // An empty GUID plus DIGCF_ALLCLASSES returns present devices of every class under the
            // PCI enumerator. If this set can't be built, the controller pass is skipped rather
            // than reported as an error.
            IntPtr hDevInfo = SetupAPIWrapper.SetupDiGetClassDevsEx(ref pciId, "PCI", IntPtr.Zero, SetupAPIWrapper.DIGCF_ALLCLASSES | SetupAPIWrapper.DIGCF_PRESENT, IntPtr.Zero, null, IntPtr.Zero);
            if (hDevInfo.ToInt32() != SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                deviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));
                uint memberIndex = 0;
                while (true)
                {
                    if (!SetupAPIWrapper.SetupDiEnumDeviceInfo(hDevInfo, memberIndex++, ref deviceInfoData))
                    {
                        if (Marshal.GetLastWin32Error() == SetupAPIWrapper.ERROR_NO_MORE_FILES)
                        {
                            break;
                        }
                        else
                        {
                            int lastError = Marshal.GetLastWin32Error();
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                            return new DC_Error("AddOrphanDevices->SetupDiEnumDeviceInfo()", lastError);
                        }
                    }

                    int bufferSize = 0;
                    // CM_Get_Device_ID_Size reports the length without the terminating null, hence
                    // the +1 below. For example, a length of 40 gives a 41-character buffer.
                    if (SetupAPIWrapper.CM_Get_Device_ID_Size(ref bufferSize, deviceInfoData.DevInst, 0) != SetupAPIWrapper.CR_SUCCESS)
                    {
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                        return new DC_Error("AddOrphanDevices->CM_Get_Device_ID_Size()", Marshal.GetLastWin32Error());
                    }

                    StringBuilder devIdStr = new StringBuilder(bufferSize += 1);
                    // A failure here leaves the loop and ends this pass early, so devices not yet
                    // visited are not checked.
                    if(SetupAPIWrapper.CM_Get_Device_ID(deviceInfoData.DevInst, devIdStr, bufferSize, 0) != SetupAPIWrapper.CR_SUCCESS)
                    {
                        // Okay, there's some sort of error here.
                        break;
                    }
                    bool match = false;
                    // Any substring hit from the controller tables is enough to keep the device as
                    // a candidate.
                    for (uint i = 0; i < deviceIDStrings.Length; i++)
                    {
                        if (devIdStr.ToString().Contains(deviceIDStrings[i]))
                        {
                            match = true;
                            break;
                        }
                    }
                    if(!match)
                    {
                            // The Device is not in the list of device strings.  Move along...
                            continue;
                    }

                    // at this point, we hae a PCI device that's part of
                    // the white list and we're going to make sure it's
                    // not already in devList

                    SetupAPIWrapper.SP_DRVINFO_DATA driverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                    SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA driverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();

                    // Only a device whose installed driver can't be read becomes an orphan.
                    // Devices with an installed driver are left alone here.
                    if (!GetCurrentDevInfo(hDevInfo, ref deviceInfoData, ref driverInfoData, ref driverInfoDetailData))
                    {
                        StringBuilder currentDeviceName = new StringBuilder(255);
                        // The name comes from the device-description registry property. If the
                        // property can't be read, the name stays empty.
                        SetupAPIWrapper.SetupDiGetDeviceRegistryProperty(hDevInfo, ref deviceInfoData, SetupAPIWrapper.SPDRP_DEVICEDESC, IntPtr.Zero, currentDeviceName, 255, ref bufferSize);
                        DeviceElement orphanMaster = new DeviceElement();
                        orphanMaster.device.Name = currentDeviceName.ToString();
                        orphanMaster.device.InstanceId = devIdStr.ToString();
                        orphanMaster.device.DevType = DeviceType.Card;
                        orphanMaster.device.InterfaceType = type;
                        List<DeviceElement> temp = new List<DeviceElement>();
                        temp.Add(orphanMaster);
                        devList.Add(temp);
                    }
                } // while (true)
                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
            }

            //
            // Now search for cameras
            //
            if (devClassString != null)
            {
                // Reuses the empty GUID with the interface's enumerator name, so this pass sees
                // present devices of every class on that bus.
                hDevInfo = SetupAPIWrapper.SetupDiGetClassDevsEx(ref pciId, devClassString, IntPtr.Zero, SetupAPIWrapper.DIGCF_ALLCLASSES | SetupAPIWrapper.DIGCF_PRESENT, IntPtr.Zero, null, IntPtr.Zero);
                if (hDevInfo.ToInt32() != SetupAPIWrapper.INVALID_HANDLE_VALUE)
                {
                    SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                    deviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
                    deviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));
                    uint memberIndex = 0;
                    while (true)
                    {
                        if (!SetupAPIWrapper.SetupDiEnumDeviceInfo(hDevInfo, memberIndex++, ref deviceInfoData))
                        {
                            if (Marshal.GetLastWin32Error() == SetupAPIWrapper.ERROR_NO_MORE_FILES)
                            {
                                break;
                            }
                            else
                            {
                                int lastError = Marshal.GetLastWin32Error();
                                SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                                return new DC_Error("AddOrphanDevices->SetupDiEnumDeviceInfo()", lastError);
                            }
                        }

                        int bufferSize = 0;
                        if (SetupAPIWrapper.CM_Get_Device_ID_Size(ref bufferSize, deviceInfoData.DevInst, 0) != SetupAPIWrapper.CR_SUCCESS)
                        {
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                            return new DC_Error("AddOrphanDevices->CM_Get_Device_ID_Size()", Marshal.GetLastWin32Error());
                        }
                        StringBuilder devIdStr = new StringBuilder(bufferSize += 1);
                        if(SetupAPIWrapper.CM_Get_Device_ID(deviceInfoData.DevInst, devIdStr, bufferSize, 0) != SetupAPIWrapper.CR_SUCCESS)
                        {
                            // Okay, there's some sort of error here.
                            break;
                        }
                        bool match = false;
                        // Only the camera tables are checked in this pass. Other devices on the
                        // same bus match only if their IDs also appear there.
                        for (uint i = 0; i < cameraIDStrings.Length; i++)
                        {
                            if (devIdStr.ToString().Contains(cameraIDStrings[i]))
                            {
                                match = true;
                                break;
                            }
                        }
                        if(!match)
                        {
                            // The Device is not in the list of device strings.  Move along...
                            continue;
                        }
                        SetupAPIWrapper.SP_DRVINFO_DATA driverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                        SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA driverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();

                        if (!GetCurrentDevInfo(hDevInfo, ref deviceInfoData, ref driverInfoData, ref driverInfoDetailData))
                        {
                            // We've found an orphan.
                            StringBuilder currentDeviceName = new StringBuilder(255);
                            SetupAPIWrapper.SetupDiGetDeviceRegistryProperty(hDevInfo, ref deviceInfoData, SetupAPIWrapper.SPDRP_DEVICEDESC, IntPtr.Zero, currentDeviceName, 255, ref bufferSize);
                            DeviceElement orphanCamera = new DeviceElement();
                            orphanCamera.device.Name = currentDeviceName.ToString();
                            orphanCamera.device.InstanceId = devIdStr.ToString();
                            orphanCamera.device.DevType = DeviceType.Camera;
                            orphanCamera.device.InterfaceType = type;
                            List<DeviceElement> temp = new List<DeviceElement>();
                            temp.Add(orphanCamera);
                            devList.Add(temp);
                        }
                    } // while (true)
                    SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                }
            }
            if (orphans.Count > 0)
            {
                // Add a new node to devList to hold the list of orphans
                devList.Add(orphans);
            }
            return new DC_Error();
        }

        /// <summary>
        /// Adds a single-element card group for each present PCI device in class ClassGuids[4] that
        /// has an installed driver whose INF section name contains the fragment for type. That
        /// fragment comes from DriverStrings.SectionNames, indexed by the numeric value of type.
        /// The card's driver fields are filled the same way as in BuildList, but no child cameras
        /// are searched. Returns the Win32 error if the set can't be built or enumeration fails.
        /// </summary>
        static DC_Error AddProDevices(List<List<DeviceElement>> devList, InterfaceType type)
        {
            IntPtr hDevInfo = SetupAPIWrapper.SetupDiGetClassDevsEx(ref ClassGuids[4], "PCI",
                                                                     IntPtr.Zero, SetupAPIWrapper.DIGCF_PRESENT,
                                                                     IntPtr.Zero, null, IntPtr.Zero);
            if (hDevInfo.ToInt32() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
            {
                return new DC_Error("AddProDevices->SetupDiGetClassDevsEx()", Marshal.GetLastWin32Error());
            }

            SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData = new SetupAPIWrapper.SP_DEVINFO_DATA();
            deviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));
            uint memberIndex = 0;

            bool loadTest = false;

            while (true)
            {
                loadTest = SetupAPIWrapper.SetupDiEnumDeviceInfo(hDevInfo, memberIndex++, ref deviceInfoData);
                if (!loadTest)
                {
                    if (Marshal.GetLastWin32Error() == SetupAPIWrapper.ERROR_NO_MORE_FILES)
                    {
                        break;
                    }
                    else
                    {
                        SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                        return new DC_Error("AddProDevices->SetupDiEnumDeviceInfo()", Marshal.GetLastWin32Error());
                    }
                }

                SetupAPIWrapper.SP_DRVINFO_DATA driverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA driverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();

                if (!GetCurrentDevInfo(hDevInfo, ref deviceInfoData, ref driverInfoData, ref driverInfoDetailData))
                {
                    continue;
                }

                // Filters by section so that each interface type keeps only devices installed from
                // its own section. Contains is a case-sensitive substring test.
                if (!driverInfoDetailData.SectionName.Contains(DriverStrings.SectionNames[(int)type]))
                {
                    continue;
                }

                DeviceElement currDevice = new DeviceElement();
                currDevice.device.Name = driverInfoData.Description;
                // The instance ID stored here is what the driver-list builders and InstallDriver
                // later use to reopen this device.
                currDevice.device.InstanceId = GetDeviceInstanceId(hDevInfo, deviceInfoData);
                currDevice.device.DevType = DeviceType.Card;
                currDevice.device.InterfaceType = type;
                currDevice.driver.Name = driverInfoData.Description;
                currDevice.driver.Provider = driverInfoData.ProviderName;
                currDevice.driver.Date = DateTime.FromFileTime((((long)driverInfoDetailData.InfDate.dwHighDateTime) << 32) | (uint)driverInfoDetailData.InfDate.dwLowDateTime);
                currDevice.driver.Version = string.Format("{0}.{1}.{2}.{3}", driverInfoData.DriverVersion >> 48, (driverInfoData.DriverVersion >> 32) & 0x0000FFFF, (driverInfoData.DriverVersion >> 16) & 0x0000FFFF, driverInfoData.DriverVersion & 0x0000FFFF);
                currDevice.driver.INFPath = driverInfoDetailData.InfFileName;
                List<DeviceElement> temp = new List<DeviceElement>();
                temp.Add(currDevice);
                devList.Add(temp);
            }
            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
            return new DC_Error();
        }

        /// <summary>
        /// Walks the device tree below devInst depth first and appends to currList each camera
        /// whose instance ID passes IsPGRCamera. A child's own subtree is visited before the child
        /// itself, and then the walk moves to the next sibling, so deeper devices come first: for a
        /// card with a hub holding cameras A and B, the list gets A and then B. Returns false when
        /// the node has no children, at the end of the sibling chain, or when a camera's driver
        /// can't be read. Returns true only after breaking out on an ID read or handle failure.
        /// </summary>
        private static bool AddChildDevices(uint devInst, List<DeviceElement> currList, InterfaceType type)
        {
            uint childInst = 0;
            if (SetupAPIWrapper.CM_Get_Child(out childInst, devInst, 0) != SetupAPIWrapper.CR_SUCCESS)
            {
                return false;
            }

            while (true)
            {
                // Recursing before the checks below gives the children-first order. The recursive
                // call's result does not stop this node's sibling walk.
                AddChildDevices(childInst, currList, type);

                int bufferSize = 0;
                if (SetupAPIWrapper.CM_Get_Device_ID_Size(ref bufferSize, childInst, 0) != SetupAPIWrapper.CR_SUCCESS)
                {
                    return false;
                }
                // The +1 makes room for the terminating null that the size call leaves out.
                StringBuilder devIdStr = new StringBuilder(bufferSize += 1);
                if (SetupAPIWrapper.CM_Get_Device_ID(childInst, devIdStr, bufferSize, 0) != SetupAPIWrapper.CR_SUCCESS)
                {
                    break;
                }

                if (IsPGRCamera(devIdStr.ToString()))
                {
                    Guid temp = Guid.Empty;
                    // The device set holds just this instance. Without DIGCF_PRESENT, it can hold
                    // entries for the device even when it is absent.
                    IntPtr hDevInfo = SetupAPIWrapper.SetupDiGetClassDevs(ref temp, devIdStr.ToString(), IntPtr.Zero, SetupAPIWrapper.DIGCF_DEVICEINTERFACE | SetupAPIWrapper.DIGCF_ALLCLASSES);
                    if (hDevInfo.ToInt32() == SetupAPIWrapper.INVALID_HANDLE_VALUE)
                    {
                        // We've blown a handle,
                        break;
                    }
                    SetupAPIWrapper.SP_DEVINFO_DATA camInfo = new SetupAPIWrapper.SP_DEVINFO_DATA();
                    camInfo.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINFO_DATA));
                    uint memberIndex = 0;
                    while (true)
                    {
                        // On an error other than ERROR_NO_MORE_FILES the index still advances, so
                        // a bad entry is skipped instead of retried forever.
                        if (!SetupAPIWrapper.SetupDiEnumDeviceInfo(hDevInfo, memberIndex, ref camInfo))
                        {
                            if (Marshal.GetLastWin32Error() == SetupAPIWrapper.ERROR_NO_MORE_FILES)
                            {
                                break;  // No one left.
                            }
                            memberIndex++;
                            continue;   // somethings bogus, keep going.
                        }
                        SetupAPIWrapper.SP_DRVINFO_DATA driverInfoData = new SetupAPIWrapper.SP_DRVINFO_DATA();
                        SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA driverInfoDetailData = new SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA();
                        // A camera without a readable installed driver ends the walk at this
                        // level; the set is destroyed before returning false.
                        if (!GetCurrentDevInfo(hDevInfo, ref camInfo, ref driverInfoData, ref driverInfoDetailData))
                        {
                            SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                            return false;
                        }
                        // Entries whose driver description contains Composite Device are passed
                        // over rather than listed as cameras.
                        if (driverInfoData.Description.Contains("Composite Device"))
                        {
                            memberIndex++;
                            continue; // Not really a camera.
                        }
                        DeviceElement currDevice = new DeviceElement();
                        currDevice.device.Name = driverInfoData.Description;
                        currDevice.device.InstanceId = GetDeviceInstanceId(hDevInfo, camInfo);
                        currDevice.device.DevType = DeviceType.Camera;
                        currDevice.device.InterfaceType = type;
                        currDevice.driver.Name = driverInfoData.Description;
                        currDevice.driver.Provider = driverInfoData.ProviderName;
                        currDevice.driver.Date = DateTime.FromFileTime((((long)driverInfoDetailData.InfDate.dwHighDateTime) << 32) | (uint)driverInfoDetailData.InfDate.dwLowDateTime);
                        currDevice.driver.Version = string.Format("{0}.{1}.{2}.{3}", driverInfoData.DriverVersion >> 48, (driverInfoData.DriverVersion >> 32) & 0x0000FFFF, (driverInfoData.DriverVersion >> 16) & 0x0000FFFF, driverInfoData.DriverVersion & 0x0000FFFF);
                        currDevice.driver.INFPath = driverInfoDetailData.InfFileName;
                        currList.Add(currDevice);
                        memberIndex++;
                    } // while (true)
                    SetupAPIWrapper.SetupDiDestroyDeviceInfoList(hDevInfo);
                }
                // CM_Get_Sibling overwrites childInst with the next sibling. Any failure,
                // including running out of siblings, ends the walk with false.
                if (SetupAPIWrapper.CM_Get_Sibling(out childInst, childInst, 0) != SetupAPIWrapper.CR_SUCCESS)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the driver currently installed on a device into driverInfoData and
        /// driverInfoDetailData. Setting DI_FLAGSEX_INSTALLEDDRIVER before
        /// SetupDiBuildDriverInfoList limits the compatible list to the installed driver, so entry
        /// 0 is that driver. Returns false on any failed step, including a device with no installed
        /// driver. BuildList, AddProDevices and AddChildDevices skip such devices, while
        /// AddOrphanDevices treats that result as an orphan.
        /// </summary>
        private static bool GetCurrentDevInfo(IntPtr devInfoSet, ref SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData, ref SetupAPIWrapper.SP_DRVINFO_DATA driverInfoData, ref SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA driverInfoDetailData)
        {
            SetupAPIWrapper.SP_DEVINSTALL_PARAMS installParams = new SetupAPIWrapper.SP_DEVINSTALL_PARAMS();
            installParams.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DEVINSTALL_PARAMS));
            if (!SetupAPIWrapper.SetupDiGetDeviceInstallParams(devInfoSet, ref deviceInfoData, ref installParams))
            {
                return false;
            }
            installParams.FlagsEx |= SetupAPIWrapper.DI_FLAGSEX_INSTALLEDDRIVER;

            if (!SetupAPIWrapper.SetupDiSetDeviceInstallParams(devInfoSet, ref deviceInfoData, ref installParams))
            {
                int lastError = Marshal.GetLastWin32Error();
                return false;
            }

            if (!SetupAPIWrapper.SetupDiBuildDriverInfoList(devInfoSet, ref deviceInfoData, SetupAPIWrapper.SPDIT_COMPATDRIVER))
            {
                int lastError = Marshal.GetLastWin32Error();
                return false;
            }

            // cbSize is set here, inside the helper, so callers can pass freshly created
            // structures.
            driverInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DATA));
            if (!SetupAPIWrapper.SetupDiEnumDriverInfo(devInfoSet, ref deviceInfoData, SetupAPIWrapper.SPDIT_COMPATDRIVER, 0, ref driverInfoData))
            {
                int lastError = Marshal.GetLastWin32Error();
                return false;
            }

            // The detail structure's cbSize takes the wrapper's size constant, while its full
            // managed size is passed as the buffer size.
            driverInfoDetailData.cbSize = SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA_SIZE;
            uint reqSize = 0;
            if (!SetupAPIWrapper.SetupDiGetDriverInfoDetail(devInfoSet, ref deviceInfoData, ref driverInfoData, ref driverInfoDetailData, (uint)Marshal.SizeOf(typeof(SetupAPIWrapper.SP_DRVINFO_DETAIL_DATA)), ref reqSize))
            {
                int lastError = Marshal.GetLastWin32Error();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the two-call pattern. The first call, with no buffer, is expected to fail and only
        /// reports the required size in characters, including the terminator. The second call fills
        /// a builder of that size. Returns null if the second call fails. deviceInfoData is passed
        /// by value, so the ref in these calls refers to a local copy.
        /// </summary>
        private static string GetDeviceInstanceId(IntPtr deviceInfoSet, SetupAPIWrapper.SP_DEVINFO_DATA deviceInfoData)
        {
            uint requiredSize = 0;
            uint sizeOfBuffer = 0;
            SetupAPIWrapper.SetupDiGetDeviceInstanceId(deviceInfoSet, ref deviceInfoData, null, sizeOfBuffer, ref requiredSize);

            StringBuilder sb = new StringBuilder((int)requiredSize);
            sizeOfBuffer = requiredSize;
            if (!SetupAPIWrapper.SetupDiGetDeviceInstanceId(deviceInfoSet, ref deviceInfoData, sb, sizeOfBuffer, ref requiredSize))
            {
                return null;
            }
            return sb.ToString();
        }

        /// <summary>
        /// True when instanceID contains any entry from the first two rows of
        /// DriverStrings.CameraInstIDs, searched row by row; rows past index 1 are never checked.
        /// Contains is ordinal and case-sensitive, so a fragment that differs only in letter case
        /// doesn't match.
        /// </summary>
        static bool IsPGRCamera(string instanceID)
        {
            for (int i = 0; i < 2; i++) // camera type
            {
                // j is the row length, fixed once per row before k counts through it.
                for (int j = DriverStrings.CameraInstIDs[i].GetLength(0), k = 0; k < j; k++) // camera model
                {
                    if (instanceID.Contains(DriverStrings.CameraInstIDs[i][k]))
                    {
                        return true; // no reason to keep going.
                    }
                }
            }
            return false;
        }
    }
}
