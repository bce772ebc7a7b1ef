/*
 * Lists the devices found on a USB or GigE interface, or installs a driver INF file onto chosen
 * devices, from the command line. Main picks the mode by argument count, and small helpers read
 * the /i, /d and /f options. Both modes fill a list of groups through DriverControl.Enumerate;
 * element 0 of each group is printed at the top level and the rest are nested under it. Supported
 * devices are numbered in one order, the group head then its children, so a number shown by the
 * listing selects the same device when installing. Installing also reads a registry list of
 * instance IDs and skips matching devices.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using Microsoft.Win32;

using SpinSwitchLibrary;


namespace SpinSwitchConsole
{
    class Program
    {
        /// <summary>
        /// Main prints this when the argument count matches neither mode, or when the chosen mode
        /// returns false.
        /// </summary>
        static void usage()
        {
            Console.WriteLine("\nUsage: SpinSwitchConsole.exe /i <usb | gige> [/d <card | camera | # | instanceID>] [/f inf filename]");
            Console.WriteLine("\nOptions:");
            Console.WriteLine("/i : Interface type to operate on (Required).");
            Console.WriteLine("   : If no other arguments are specified then a topology list will be displayed.");
            Console.WriteLine("/d : Device type to operate on or individual device number or individual device instance ID reported in topology.");
            Console.WriteLine("/f : Path to inf file.");
            Console.WriteLine("\nTo ignore device(s) from driver update, specify the device instance id in a multi-string registry");
            Console.WriteLine("key under HKLM\\SOFTWARE\\VALVOBEX Systems, Inc.\\DriverControlGUI\\IgnoreList");
            Console.WriteLine("\n\n");

        }
        static void Main(string[] args)
        {
            bool result;

            // The mode is chosen by argument count alone. Two arguments, such as "/i usb", list
            // the topology. Six, such as "/i usb /d 2 /f x.inf", install a driver. A four-argument
            // form like "/i usb /d card" has no /f and falls to usage.
            switch (args.Length)
            {
                case 2: result = DoDeviceListing(args);
                    if (result == false)
                    {
                        usage();
                    }
                    break;
                case 6: result = DoDriverInstall(args);
                    if (result == false)
                    {
                        usage();
                    }
                    break;
                default: usage();
                    break;


            }
           
        }

        /// <summary>
        /// Prints the topology with driver details for the interface named by /i. Returns false
        /// only when enumeration reports a nonzero error code, and Main then prints usage.
        /// </summary>
        static bool DoDeviceListing(string[] args)
        {
    
            InterfaceType interfaceType;
            
            if (GetInterfaceType(args, out interfaceType))
            {
                List<List<DeviceElement>> devList = new List<List<DeviceElement>>();
                DC_Error result = DriverControl.Enumerate(devList, interfaceType);
                if (result.ErrorCode == 0)
                {
                    PrintDeviceList(devList, interfaceType, true);

                }
                else
                {
                    Console.WriteLine(result.ErrorMsg); 
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Runs the same steps as DoDeviceListing: enumerate the interface named by /i and print
        /// the tree with driver details. Returns false only on a nonzero enumeration error code.
        /// </summary>
        static bool DoDriverListing(string[] args)
        {

            InterfaceType interfaceType;

            if (GetInterfaceType(args, out interfaceType))
            {
                List<List<DeviceElement>> devList = new List<List<DeviceElement>>();
                DC_Error result = DriverControl.Enumerate(devList, interfaceType);
                if (result.ErrorCode == 0)
                {

                    PrintDeviceList(devList, interfaceType, true);

                }
                else
                {
                    System.Console.WriteLine(result.ErrorMsg);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Installs the INF given by /f, either on one device picked by number or instance ID, or
        /// on every supported device of a type picked by "card" or "camera". Parsing happens in a
        /// fixed order: the interface first, then the device selector, then the INF path, because
        /// resolving a number or ID needs the interface to enumerate.
        /// </summary>
        static bool DoDriverInstall(string[] args)
        {
            InterfaceType interfaceType;
            DeviceType  deviceType;
            int         devIndex;
            string      instID;
            string      infPath;
            Driver      driver;

            if (GetInterfaceType(args, out interfaceType) == false)
            {
                return false;

            }

            // -1 and null mean that no number and no instance ID were given. GetDeviceType only
            // overwrites them when /d carries one.
            devIndex = -1;
            instID = null;

            if (GetDeviceType(args, out deviceType, ref devIndex, ref instID) == false)
            {
                return false;
            }
            
            //specified an invalid device distinator
            if (deviceType == DeviceType.Device && devIndex < 0 && instID == null)
            {
                Console.WriteLine("Error: Specified device was not found!\n");
                return false;
            }

            if (devIndex >= 0 || instID != null)
            {
                // Turns a number or an instance ID into a position and device type. If nothing
                // matches, devIndex and deviceType are left unchanged. An unmatched instance ID
                // leaves devIndex at -1 and deviceType at Device, so an error is reported.
                GetDeviceTypeFromIndex(ref deviceType, ref devIndex, instID, interfaceType);
                if (devIndex < 0)
                {
                    Console.WriteLine("Error: Specified device was not found!\n");
                    return false;
                }
            }

            infPath = null;

            // Only the file's existence is checked before installing. A missing /f and a missing
            // file print the same message.
            if (GetInfPath(args, ref infPath) == false)
            {
                return false;
            }

            driver = new Driver();
            driver.INFPath = infPath;

            List<List<DeviceElement>> devList = new List<List<DeviceElement>>();
            DC_Error result = DriverControl.Enumerate(devList, interfaceType);

            // Stays null if the registry key or value is absent or unreadable, and IgnoreDevice
            // then ignores nothing.
            string[] ignoreList = null;
            GetIgnoreList(ref ignoreList);

            bool success = true;

            // devIndex is non-negative only when a number or instance ID was resolved above.
            // Otherwise deviceType is Card or Camera, and the else branch installs on every match.
            if (devIndex >= 0)
            {
                // Counts supported devices in the same order as PrintDeviceList's index, so "/d 2"
                // reaches the device listed as [02].
                UInt32 DeviceEnumerator = 0;

                for (int i = 0; i < devList.Count; i++)
                {
                    for (int j = 0; j < devList[i].Count; j++)
                    {
                        DeviceType cur_type = devList[i][j].device.DevType;

                        if (DriverControl.IsSupportedDevice(devList[i][j].device.InstanceId, cur_type, interfaceType))
                        {
                            // Both the position and the type must match. GetDeviceTypeFromIndex
                            // has already set deviceType to the type of the device at that
                            // position.
                            if (devIndex == DeviceEnumerator && deviceType == cur_type)
                            {
                                // A single selected device on the ignore list ends the run with
                                // success and no install.
                                if (IgnoreDevice(devList[i][j], ignoreList))
                                {
                                    Console.WriteLine("Ignoring Device: {0}", devList[i][j].device.InstanceId);
                                    return true;
                                }
                                result = DriverControl.InstallDriver(devList[i][j], driver);

                                // The else belongs to the inner if, so the reboot message appears
                                // only for DC_ERROR_REBOOTREQUIRED. Error code 0 falls through
                                // silently to return true, and a reboot request also counts as
                                // success.
                                if (result.ErrorCode != 0)
                                    if (result.ErrorCode != DriverControl.DC_ERROR_REBOOTREQUIRED)
                                    {
                                    Console.WriteLine("Error installing driver on device #{0}", DeviceEnumerator);
                                    Console.WriteLine("{0} Returned: 0x{1:X}", result.ErrorMsg, result.ErrorCode);

                                    return false;
                                }
                                else
                                    Console.WriteLine("Device {0}: A reboot is required to complete installation", DeviceEnumerator);
                                return true;
                            }
                            DeviceEnumerator++;
                        }

                    }

                }

                // This is reached when the resolved number is beyond the supported devices, or its
                // type no longer matches.
                Console.WriteLine("Device was not found");
                return false;
            }
            else
            {
                // In bulk mode, one failed install does not stop the loop. It only clears success,
                // so every matching device gets an attempt.
                UInt32 DeviceEnumerator = 0;

                for (int i = 0; i < devList.Count; i++)
                {
                    for (int j = 0; j < devList[i].Count; j++)
                    {
                        DeviceType cur_type = devList[i][j].device.DevType;

                        if (DriverControl.IsSupportedDevice(devList[i][j].device.InstanceId, cur_type, interfaceType))
                        {
                            // Only devices whose type equals the requested Card or Camera are
                            // installed. Other supported devices are still counted, so the numbers
                            // in the messages match the listing.
                            if (deviceType == cur_type)
                            {
                                if (IgnoreDevice(devList[i][j], ignoreList))
                                {
                                    Console.WriteLine("Ignoring Device: {0}", devList[i][j].device.InstanceId);
                                    // The counter advances before continue, because the continue
                                    // skips the increment at the end of this block.
                                    DeviceEnumerator++;
                                    continue;
                                }
                                result = DriverControl.InstallDriver(devList[i][j], driver);

                                // A reboot-required result is reported but leaves success true.
                                // Any other nonzero code marks the whole run as failed.
                                if (result.ErrorCode != 0)
                                {
                                    if (result.ErrorCode != DriverControl.DC_ERROR_REBOOTREQUIRED)
                                    {
                                        success = false;

                                        Console.WriteLine("Error installing driver on device #{0}", DeviceEnumerator);
                                        Console.WriteLine("{0} Returned: 0x{1:X}", result.ErrorMsg, result.ErrorCode);
                                    }
                                    else
                                        Console.WriteLine("Device {0}: A reboot is required to complete installation", DeviceEnumerator);
                                }

                            }
                            DeviceEnumerator++;
                        }

                    }

                }

                // If no device of the requested type exists, nothing is attempted and the result
                // is true.
                return success;
            }

            

        }

        /// <summary>
        /// Matching uses string equality, which is exact and case-sensitive. A registry entry must
        /// therefore equal the enumerated InstanceId character for character.
        /// </summary>
        static bool IgnoreDevice(DeviceElement device, string[] ignoreList)
        {

            if (ignoreList == null)
                return false; // not ignoring

            for (UInt32 i = 0; i < ignoreList.Length; i++)
            {
                if (device.device.InstanceId == ignoreList[i])
                    return true;

            }

            return false;
        }

        /// <summary>
        /// Reads the ignore list from HKLM. On any failure it returns without touching ignoreList,
        /// so the caller's null stays.
        /// </summary>
        static void GetIgnoreList(ref string[] ignoreList)
        {
            RegistryKey hklmRoot = Registry.LocalMachine;
            RegistryKey dcSubKey = null;

            try
            {
                // The second argument false opens the key read-only. An exception, for example
                // from denied access, is treated as "no ignore list".
                dcSubKey = hklmRoot.OpenSubKey(@"SOFTWARE\VALVOBEX Systems, Inc.\DriverControlGUI", false);
            }
            catch (Exception)
            {
                return;
            }

            if (dcSubKey != null)
            {
                try
                {
                    // The value is expected to be a multi-string. A missing value gives null,
                    // which casts to a null array. A value of another kind makes the cast throw,
                    // and that becomes null below.
                    ignoreList = (string[])dcSubKey.GetValue("IgnoreList");
                }
                catch (Exception)
                {
                    ignoreList = null;
                    // error is not critical - no devices will be ignored
                }
            }
            else
            {
                // With no subkey there is nothing further to close, so only the root is closed
                // before returning.
                hklmRoot.Close();
                return;
            }

            // clean up
            dcSubKey.Close();
            hklmRoot.Close();
        }

        // to retreive an index via an instance ID
        static void GetDeviceTypeFromIndex(ref DeviceType deviceType, ref int devIndex, string instID, InterfaceType interfaceType)
        {
            // Enumerates again and walks supported devices in the listing's order, counting them
            // as it goes. It stops at the first device whose position equals devIndex, or whose
            // lower-cased InstanceId contains instID. Each group must hold at least one element,
            // since index 0 is read directly.
            List<List<DeviceElement>> devList = new List<List<DeviceElement>>();
            DriverControl.Enumerate(devList, interfaceType);

            int StationaryEnumerator = 0;
            
            for (int i = 0; i < devList.Count; i++)
            {
                if (DriverControl.IsSupportedDevice(devList[i][0].device.InstanceId, devList[i][0].device.DevType, interfaceType))
                {
                    // A device is skipped unless its position matches the given number or its ID
                    // contains the given text. With devIndex -1, only the ID test can match. With
                    // instID null, only the position can match. For example, "/d usb\vid" matches
                    // the first supported device whose ID contains that text.
                    if (( devIndex == -1 || devIndex != StationaryEnumerator ) && ( instID == null || !devList[i][0].device.InstanceId.ToLower().Contains(instID) ) )
                    {
                        StationaryEnumerator++;
                    }
                    else
                    {
                        devIndex = StationaryEnumerator;
                        deviceType = devList[i][0].device.DevType;
                        return;
                    }
                }
                // Children start at index 1, because element 0 of the group was handled above.
                // Unsupported devices are never counted, in line with the "[X]" entries in the
                // listing.
                for (int j = 1; j < devList[i].Count; j++)
                {
                    if (DriverControl.IsSupportedDevice(devList[i][j].device.InstanceId, devList[i][j].device.DevType, interfaceType))
                    {
                        if ((devIndex == -1 || devIndex != StationaryEnumerator) && (instID == null || !devList[i][j].device.InstanceId.ToLower().Contains(instID)))
                        {
                            StationaryEnumerator++;
                        }
                        else
                        {
                            devIndex = StationaryEnumerator;
                            deviceType = devList[i][j].device.DevType;
                            return;
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Only the first /d that has a following argument is used. "card" and "camera" select a
        /// type and match in any case. A number goes to devIndex. Any other text becomes a
        /// lower-case instance ID, and deviceType stays Device. Returns false when no /d with a
        /// value exists.
        /// </summary>
        static bool GetDeviceType(string[] args, out DeviceType deviceType, ref int devIndex, ref string instID)
        {
            deviceType = DeviceType.Device;

            for (int i = 0; i < args.Length; i++)
            {
                // The pre-increment moves i onto the value. If /d is the last argument, the test
                // fails and the loop ends.
                if (args[i].ToLower() == "/d" && (++i) < args.Length)
                {
                    if (args[i].ToLower() == "card")
                    {
                        deviceType = DeviceType.Card;
                        devIndex = -1;
                        return true;
                    }
                    if (args[i].ToLower() == "camera")
                    {
                        deviceType = DeviceType.Camera;
                        devIndex = -1;
                        return true;
                    }

                    // TryParse writes 0 to devIndex on failure, so -1 is restored before the text
                    // is kept as an ID.
                    if(int.TryParse(args[i], out devIndex) == false)
                    {
                        devIndex = -1;
                        instID = args[i].ToLower(); // instance ID needs to be lower case for matching
                    }

                    return true;

                }
            }

            return false;
        }

        /// <summary>
        /// Takes the value after the first /f and returns true only if that file exists. path may
        /// already hold the missing file's name when false is returned.
        /// </summary>
        static bool GetInfPath(string[] args, ref string path)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].ToLower() == "/f" && (++i) < args.Length)
                {
                    path = args[i];

                    if (System.IO.File.Exists(path))
                    {
                        return true;
                    }

                    break; // did not find the file
                }
            }

            Console.WriteLine("Specified file does not exist.");
            return false;
        }

        /// <summary>
        /// The first /i decides. It returns true for "usb" or "gige" in any case. It returns false
        /// with a message for any other value, and false with no message when /i is absent or has
        /// no value. type defaults to USB so the out parameter is always assigned.
        /// </summary>
        static bool GetInterfaceType(string[] args, out InterfaceType type)
        {
            type = InterfaceType.USB;

            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].ToLower() == "/i" && (++i) < args.Length)
                {
                    if (args[i].ToLower() == "usb")
                    {
                        type = InterfaceType.USB;
                        return true;
                    }
                    if (args[i].ToLower() == "gige")
                    {
                        type = InterfaceType.GigE;
                        return true;
                    }

                    Console.WriteLine("Invalid interface type specified.");
                    return false;

                }
            }

            return false;
        }

        /// <summary>
        /// Draws the device tree. Each group's element 0 sits under "PC", and the rest are indented
        /// under it. Supported devices get a two-digit running number, such as [00] or [01].
        /// Unsupported ones show [X] and use no number, so the numbers match the positions that the
        /// install code counts.
        /// </summary>
        static void PrintDeviceList(List<List<DeviceElement>> devList, InterfaceType type, bool  includeDriverInfo)
        {
            Console.WriteLine("\nPC");

            // One counter spans all groups, so children continue the numbering from their head.
            // For example, a head shown as [00] with two children is followed by [01] and [02].
            UInt32 stationaryIndex = 0;

            for (int i = 0; i < devList.Count; i++ )
            {
                if (DriverControl.IsSupportedDevice(devList[i][0].device.InstanceId, devList[i][0].device.DevType, type))
                {
                    Console.WriteLine("|");
                    Console.WriteLine("+-----[{0:d2}] {1}", stationaryIndex++, devList[i][0].device.Name);
                    // print driver info
                    if (includeDriverInfo)
                    {
                        Console.WriteLine("|      >   Provider: " + devList[i][0].driver.Provider);
                        Console.WriteLine("|      >   Name: " + devList[i][0].driver.Name);
                        Console.WriteLine("|      >   Path: " + devList[i][0].driver.INFPath);
                        Console.WriteLine("|      >   Version: " + devList[i][0].driver.Version);
                        Console.WriteLine("|      >   Date: " + devList[i][0].driver.Date);
                        Console.WriteLine("|      >   InstId: " + devList[i][0].device.InstanceId);
                    }
                }
                else
                {
                    Console.WriteLine("|");
                    Console.WriteLine("+-----[X] {0}", devList[i][0].device.Name);
                }

                // Children are checked one by one, so a supported child can appear under an
                // unsupported [X] head and still get a number.
                for (int j = 1; j < devList[i].Count; j++)
                {
                    if (DriverControl.IsSupportedDevice(devList[i][j].device.InstanceId, devList[i][j].device.DevType, type))
                    {
                        Console.WriteLine("|      |");
                        Console.WriteLine("|      +-----[{0:d2}] {1}", stationaryIndex++, devList[i][j].device.Name);
                        // print driver info
                        if (includeDriverInfo)
                        {
                            Console.WriteLine("|      >          Provider: " + devList[i][j].driver.Provider);
                            Console.WriteLine("|      >          Name: " + devList[i][j].driver.Name);
                            Console.WriteLine("|      >          Path: " + devList[i][j].driver.INFPath);
                            Console.WriteLine("|      >          Version: " + devList[i][j].driver.Version);
                            Console.WriteLine("|      >          Date: " + devList[i][j].driver.Date);
                            Console.WriteLine("|      >          InstId: " + devList[i][j].device.InstanceId);
                        }
                    }
                    else
                    {
                        Console.WriteLine("|      |");
                        Console.WriteLine("|      +-----[X] {0}", devList[i][j].device.Name);
                    }
                }
            }
        }       
    }

    
}
