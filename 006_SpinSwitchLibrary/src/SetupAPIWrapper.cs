/*
 * Declares the native Windows device-setup calls, their structures and flag values. A caller opens
 * a device information set with SetupDiGetClassDevs, SetupDiGetClassDevsEx or
 * SetupDiOpenDeviceInfo and walks it with SetupDiEnumDeviceInfo. It then builds and enumerates a
 * driver list for a device, reading each driver's details. Installing takes three steps: select
 * the device, have the class installer select a driver, then call InstallSelectedDriver. The INF
 * functions and the cfgmgr32 tree walk work on their own handles and device instance numbers,
 * apart from any set.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SpinSwitchLibrary
{
    /// <summary>
    /// P/Invoke declarations of the setupapi.dll and cfgmgr32.dll functions, structures and
    /// constants DriverControl calls. Strings are wide (CharSet.Unicode, the W entry points), and
    /// every function that reports failure through GetLastError sets SetLastError.
    /// </summary>
    internal static class SetupAPIWrapper
    {
        // SetupDiGetClassDevs flags
        internal const uint DIGCF_PRESENT = 0x00000002;
        /// <summary>
        /// With this flag set, the ClassGuid argument is ignored, so the IntPtr overload can be
        /// given IntPtr.Zero; DIGCF_PRESENT | DIGCF_ALLCLASSES is 0x6.
        /// </summary>
        internal const uint DIGCF_ALLCLASSES = 0x00000004;
        /// <summary>
        /// Makes the GUID an interface class rather than a setup class, for use with
        /// SetupDiEnumDeviceInterfaces.
        /// </summary>
        internal const uint DIGCF_DEVICEINTERFACE = 0x00000010;

        // SP_DEVINSTALL_PARAMS.Flags
        internal const uint DI_NEEDRESTART = 0x00000080;
        /// <summary>
        /// Read back from SP_DEVINSTALL_PARAMS.Flags after an install to learn whether a restart is
        /// needed.
        /// </summary>
        internal const uint DI_NEEDREBOOT = 0x00000100;
        /// <summary>
        /// With DriverPath naming one INF file, building the driver list reads only that file.
        /// </summary>
        internal const uint DI_ENUMSINGLEINF = 0x00010000;
        internal const uint DI_QUIETINSTALL = 0x00800000;

        // SP_DEVINSTALL_PARAMS.FlagsEx
        internal const uint DI_FLAGSEX_ALLOWEXCLUDEDDRVS = 0x00000800;
        /// <summary>
        /// Limits the built driver list to the driver already installed on the device.
        /// </summary>
        internal const uint DI_FLAGSEX_INSTALLEDDRIVER = 0x04000000;

        /// <summary>
        /// The driver type passed to SetupDiBuildDriverInfoList and SetupDiEnumDriverInfo; the list
        /// must be built before it is enumerated.
        /// </summary>
        internal const uint SPDIT_COMPATDRIVER = 0x00000002;
        /// <summary>
        /// The class installer picks the best driver from a built compatible list, which
        /// SetupDiGetSelectedDriver then returns.
        /// </summary>
        internal const uint DIF_SELECTBESTCOMPATDRV = 0x00000017;
        internal const uint SPDRP_DEVICEDESC = 0x00000000;
        /// <summary>
        /// Tells SetupGetInfInformation that InfSpec is a handle from SetupOpenInfFile, not a file
        /// name.
        /// </summary>
        internal const uint INFINFO_INF_SPEC_IS_HINF = 1;

        /// <summary>
        /// Declared as long so it can be compared with the IntPtr.ToInt64() of a returned handle on
        /// both 32- and 64-bit processes.
        /// </summary>
        internal const long INVALID_HANDLE_VALUE = -1;
        /// <summary>
        /// The CM_* functions return a CONFIGRET code, and this is its success value; their
        /// failures do not go through GetLastError.
        /// </summary>
        internal const int CR_SUCCESS = 0;

        // The SetupDiEnum* functions end a list with ERROR_NO_MORE_ITEMS (259), which is the
        // value the enumeration loops wait for under this name.
        internal const int ERROR_NO_MORE_FILES = 259;
        /// <summary>
        /// A call given too small a buffer fails with this code and reports the size it needs, so
        /// the call can be repeated with a larger buffer.
        /// </summary>
        internal const int ERROR_INSUFFICIENT_BUFFER = 122;
        /// <summary>
        /// SetupAPI codes have the high bit set; the unchecked cast gives the negative int that
        /// Marshal.GetLastWin32Error returns for it.
        /// </summary>
        internal const int ERROR_NO_COMPAT_DRIVERS = unchecked((int)0xE0000228);

        /// <summary>
        /// Character counts of the fixed string arrays; they must match the native headers, or
        /// every field after them shifts.
        /// </summary>
        private const int MAX_PATH = 260;
        private const int LINE_LEN = 256;

        // Fixed part of SP_DRVINFO_DETAIL_DATA_W (up to and including the first HardwareID
        // character) and of SP_DEVICE_INTERFACE_DETAIL_DATA_W, as cbSize expects them.
        internal static readonly uint SP_DRVINFO_DETAIL_DATA_SIZE = (uint)(IntPtr.Size == 8 ? 1584 : 1582);
        internal static readonly uint SP_DEVICE_INTERFACE_DETAIL_DATA_SIZE = (uint)(IntPtr.Size == 8 ? 8 : 6);

        /// <summary>
        /// cbSize must be set to Marshal.SizeOf of this struct before use: 4 + 16 + 4 + 4 = 28
        /// bytes in a 32-bit process, or 32 in a 64-bit one, where the IntPtr is aligned to 8.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SP_DEVINFO_DATA
        {
            public uint cbSize;
            public Guid ClassGuid;
            public uint DevInst;
            public IntPtr Reserved;
        }

        /// <summary>
        /// cbSize follows the same rule and gives the same sizes as SP_DEVINFO_DATA.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SP_DEVICE_INTERFACE_DATA
        {
            public uint cbSize;
            public Guid InterfaceClassGuid;
            public uint Flags;
            public IntPtr Reserved;
        }

        /// <summary>
        /// cbSize takes SP_DEVICE_INTERFACE_DETAIL_DATA_SIZE, while the size argument of the call
        /// gives the whole 256-character buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            public uint cbSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string DevicePath;
        }

        /// <summary>
        /// Callers read the params, change Flags or FlagsEx, and write them back, so the other
        /// fields pass through unchanged.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SP_DEVINSTALL_PARAMS
        {
            public uint cbSize;
            public uint Flags;
            public uint FlagsEx;
            public IntPtr hwndParent;
            public IntPtr InstallMsgHandler;
            public IntPtr InstallMsgHandlerContext;
            public IntPtr FileQueue;
            public UIntPtr ClassInstallReserved;
            public uint Reserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string DriverPath;
        }

        /// <summary>
        /// DriverVersion packs four 16-bit parts with the major part highest: 0x0002000100000005
        /// reads as 2.1.0.5.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SP_DRVINFO_DATA
        {
            public uint cbSize;
            public uint DriverType;
            public UIntPtr Reserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            public string Description;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            public string MfgName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            public string ProviderName;
            public System.Runtime.InteropServices.ComTypes.FILETIME DriverDate;
            public ulong DriverVersion;
        }

        /// <summary>
        /// HardwareID begins a list of null-terminated IDs; CompatIDsOffset and CompatIDsLength
        /// locate the compatible IDs in that list, in characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SP_DRVINFO_DETAIL_DATA
        {
            public uint cbSize;
            public System.Runtime.InteropServices.ComTypes.FILETIME InfDate;
            public uint CompatIDsOffset;
            public uint CompatIDsLength;
            public UIntPtr Reserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            public string SectionName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string InfFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            public string DrvDescription;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LINE_LEN)]
            public string HardwareID;
        }

        /// <summary>
        /// Filled by SetupVerifyInfFileW with the INF's catalog file and signer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SP_INF_SIGNER_INFO
        {
            public uint cbSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string CatalogFile;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string DigitalSigner;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string DigitalSignerVersion;
        }

        /// <summary>
        /// Has no cbSize; the whole struct size goes in as ReturnBufferSize, which gives
        /// VersionData 2 × 260 × 2 = 1040 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SP_INF_INFORMATION
        {
            public uint InfStyle;
            public uint InfCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2 * MAX_PATH * 2)]
            public byte[] VersionData;
        }

        /// <summary>
        /// Gives the INF and catalog names a file had before it was copied into the Windows INF
        /// folder under an oem name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SP_ORIGINAL_FILE_INFO
        {
            public uint cbSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string OriginalInfName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string OriginalCatalogName;
        }

        /// <summary>
        /// Takes IntPtr.Zero for the class when DIGCF_ALLCLASSES is set.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetClassDevsW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr SetupDiGetClassDevs(IntPtr ClassGuid, string Enumerator, IntPtr hwndParent, uint Flags);

        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetClassDevsW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr SetupDiGetClassDevs(ref Guid ClassGuid, string Enumerator, IntPtr hwndParent, uint Flags);

        /// <summary>
        /// A null MachineName means the local machine, and IntPtr.Zero for DeviceInfoSet creates a
        /// new set.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetClassDevsExW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr SetupDiGetClassDevsEx(ref Guid ClassGuid, string Enumerator, IntPtr hwndParent, uint Flags, IntPtr DeviceInfoSet, string MachineName, IntPtr Reserved);

        /// <summary>
        /// Each set these calls return must be destroyed once; this also frees the driver lists
        /// built on it.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        /// <summary>
        /// Called with MemberIndex counting up from 0 until it returns false with
        /// ERROR_NO_MORE_ITEMS.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiEnumDeviceInfo(IntPtr DeviceInfoSet, uint MemberIndex, ref SP_DEVINFO_DATA DeviceInfoData);

        /// <summary>
        /// Adds the device with this instance ID to the set and returns its SP_DEVINFO_DATA.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiOpenDeviceInfoW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiOpenDeviceInfo(IntPtr DeviceInfoSet, string DeviceInstanceId, IntPtr hwndParent, uint OpenFlags, out SP_DEVINFO_DATA DeviceInfoData);

        /// <summary>
        /// InstallSelectedDriver works on the set's selected device, so this call must come first.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiSetSelectedDevice(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData);

        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetDeviceInstallParamsW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiGetDeviceInstallParams(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, ref SP_DEVINSTALL_PARAMS DeviceInstallParams);

        [DllImport("setupapi.dll", EntryPoint = "SetupDiSetDeviceInstallParamsW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiSetDeviceInstallParams(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, ref SP_DEVINSTALL_PARAMS DeviceInstallParams);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiBuildDriverInfoList(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, uint DriverType);

        /// <summary>
        /// Runs a DIF_* request, such as DIF_SELECTBESTCOMPATDRV, against one device of the set.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiCallClassInstaller(uint InstallFunction, IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData);

        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetSelectedDriverW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiGetSelectedDriver(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, ref SP_DRVINFO_DATA DriverInfoData);

        [DllImport("setupapi.dll", EntryPoint = "SetupDiEnumDriverInfoW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiEnumDriverInfo(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, uint DriverType, uint MemberIndex, ref SP_DRVINFO_DATA DriverInfoData);

        /// <summary>
        /// DriverInfoDetailDataSize is the full struct size, and RequiredSize reports a larger need
        /// through ERROR_INSUFFICIENT_BUFFER.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetDriverInfoDetailW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiGetDriverInfoDetail(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, ref SP_DRVINFO_DATA DriverInfoData, ref SP_DRVINFO_DETAIL_DATA DriverInfoDetailData, uint DriverInfoDetailDataSize, ref uint RequiredSize);

        /// <summary>
        /// The size is in characters and should match the StringBuilder's capacity.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetDeviceInstanceIdW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiGetDeviceInstanceId(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, StringBuilder DeviceInstanceId, uint DeviceInstanceIdSize, ref uint RequiredSize);

        /// <summary>
        /// DeviceInfoData is an IntPtr so that IntPtr.Zero can be passed to walk the interfaces of
        /// every device in the set.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiEnumDeviceInterfaces(IntPtr DeviceInfoSet, IntPtr DeviceInfoData, ref Guid InterfaceClassGuid, uint MemberIndex, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetDeviceInterfaceDetailW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr DeviceInfoSet, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData, ref SP_DEVICE_INTERFACE_DETAIL_DATA DeviceInterfaceDetailData, uint DeviceInterfaceDetailDataSize, ref uint RequiredSize, IntPtr DeviceInfoData);

        /// <summary>
        /// PropertyBufferSize is in bytes, so a StringBuilder of capacity n is passed as 2 × n.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetDeviceRegistryPropertyW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiGetDeviceRegistryProperty(IntPtr DeviceInfoSet, ref SP_DEVINFO_DATA DeviceInfoData, uint Property, IntPtr PropertyRegDataType, StringBuilder PropertyBuffer, uint PropertyBufferSize, ref int RequiredSize);

        /// <summary>
        /// IntPtr.Zero for DirectoryPath searches the Windows INF folder; the result is a list of
        /// null-terminated names, and a first call with no buffer returns the size needed.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupGetInfFileListW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupGetInfFileList(IntPtr DirectoryPath, int InfStyle, IntPtr ReturnBuffer, int ReturnBufferSize, ref int RequiredSize);

        /// <summary>
        /// Returns INVALID_HANDLE_VALUE on failure, with ErrorLine set to the line that failed to
        /// parse; each handle it returns is closed with SetupCloseInfFile.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupOpenInfFileW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr SetupOpenInfFile(string FileName, IntPtr InfClass, int InfStyle, ref uint ErrorLine);

        [DllImport("setupapi.dll", EntryPoint = "SetupOpenInfFileW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr SetupOpenInfFile(StringBuilder FileName, IntPtr InfClass, int InfStyle, ref uint ErrorLine);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern void SetupCloseInfFile(IntPtr InfHandle);

        /// <summary>
        /// With Context as IntPtr.Zero, the line is found through InfHandle, Section and Key.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupGetLineTextW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupGetLineText(IntPtr Context, IntPtr InfHandle, string Section, string Key, StringBuilder ReturnBuffer, int ReturnBufferSize, ref int RequiredSize);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupVerifyInfFileW(string InfName, IntPtr AltPlatformInfo, ref SP_INF_SIGNER_INFO InfSignerInfo);

        [DllImport("setupapi.dll", EntryPoint = "SetupGetInfInformationW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupGetInfInformation(IntPtr InfSpec, uint SearchControl, ref SP_INF_INFORMATION ReturnBuffer, int ReturnBufferSize, ref int RequiredSize);

        /// <summary>
        /// Takes the structure SetupGetInfInformation filled, with InfIndex 0 for its first INF.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupQueryInfOriginalFileInformationW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupQueryInfOriginalFileInformation(ref SP_INF_INFORMATION InfInformation, uint InfIndex, IntPtr AlternatePlatformInfo, ref SP_ORIGINAL_FILE_INFO OriginalFileInfo);

        /// <summary>
        /// Returns a CONFIGRET; one child followed by CM_Get_Sibling until a non-success code
        /// visits every device directly below a node.
        /// </summary>
        [DllImport("cfgmgr32.dll", SetLastError = true)]
        internal static extern int CM_Get_Child(out uint pdnDevInst, uint dnDevInst, int ulFlags);

        [DllImport("cfgmgr32.dll", SetLastError = true)]
        internal static extern int CM_Get_Sibling(out uint pdnDevInst, uint dnDevInst, int ulFlags);

        /// <summary>
        /// The length excludes the terminating null, so the buffer for CM_Get_Device_ID needs one
        /// more character.
        /// </summary>
        [DllImport("cfgmgr32.dll", SetLastError = true)]
        internal static extern int CM_Get_Device_ID_Size(ref int pulLen, uint dnDevInst, int ulFlags);

        [DllImport("cfgmgr32.dll", EntryPoint = "CM_Get_Device_IDW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int CM_Get_Device_ID(uint dnDevInst, StringBuilder Buffer, int BufferLen, int ulFlags);
    }

    /// <summary>
    /// P/Invoke declaration of the newdev.dll function that installs the selected driver.
    /// </summary>
    internal static class NewdevAPIWrapper
    {
        /// <summary>
        /// Installs the driver selected for the selected device of the set; bReboot is nonzero on
        /// return when a reboot is needed.
        /// </summary>
        [DllImport("newdev.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool InstallSelectedDriver(IntPtr hwndParent, IntPtr DeviceInfoSet, IntPtr Reserved, bool Backup, ref uint bReboot);
    }
}
