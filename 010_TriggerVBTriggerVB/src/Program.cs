using System;
using System.Collections.Generic;
using Microsoft.VisualBasic.CompilerServices;

// Use the following enum and global constant to select whether the trigger type
// used for this example will be either hardware or software.
//
// Software has been chosen by default because it seems more accessible than
// hardware in order to run this example.

namespace Trigger_VB.Trigger_VB
{
    class Program
    {
        public enum triggerType
        {
            Software,
            Hardware
        }

        /// <summary>
        /// The value chosen here decides the trigger source in ConfigureTrigger and the action
        /// taken for each frame in GrabNextImageByTrigger.
        /// </summary>
        static triggerType chosenTrigger = triggerType.Software;

        // This function configures the camera to use a trigger. First, trigger mode is
        // set to off in order to select the trigger source. Once the trigger source
        // has been selected, trigger mode is then enabled forcing the camera into a
        // "wait for trigger" state.
        //
        // *** NOTES ***
        // The trigger can only be set when trigger mode is turned off.
        //
        // Note that resetting the camera's settings requires it to be reinitialized!
        // This can be done safely in this example, because the trigger configuration
        // is set at the beginning of the example directly before the camera is
        // reinitialized.

        public static int ConfigureTrigger(ref SpinnakerNET.GenApi.INodeMap nodeMap)
        {
            int result = 0;

            try
            {
                Console.WriteLine("{0}{0}*** CONFIGURING TRIGGER ***{0}", Environment.NewLine);

                Console.WriteLine("Note that if the application / user software triggers faster than frame time, the " +
                                  "trigger may be dropped / skipped by the camera.{0}If several frames are needed per trigger, " +
                                  "a more reliable alternative for such case, is to use the multi-frame mode.{0}", Environment.NewLine);

                if (chosenTrigger == triggerType.Software)
                {
                    Console.WriteLine("Software trigger chosen...");
                }
                else if (chosenTrigger == triggerType.Hardware)
                {
                    Console.WriteLine("Hardware trigger chosen...");
                }

                // Ensure trigger mode is off before selecting the trigger source
                SpinnakerNET.GenApi.IEnum triggerMode = nodeMap.GetNode<SpinnakerNET.GenApi.IEnum>("TriggerMode");
                // Every check below returns -1 before anything else is changed. An abort after
                // this point can leave trigger mode off with the selector already changed.
                if (triggerMode == null || !triggerMode.IsWritable)
                {
                    Console.WriteLine("Unable to disable trigger mode (enum retrieval). Aborting...{0}", Environment.NewLine);
                    return -1;
                }

                SpinnakerNET.GenApi.IEnumEntry triggerModeOff = triggerMode.GetEntryByName("Off");
                if (triggerModeOff == null || !triggerModeOff.IsReadable)
                {
                    Console.WriteLine("Unable to disable trigger mode (entry retrieval). Aborting...{0}", Environment.NewLine);
                    return -1;
                }

                // The trigger source can only be changed while trigger mode is off, so this write
                // has to come before the source is selected.
                triggerMode.Value = triggerModeOff.Value;

                Console.WriteLine("Trigger mode disabled...");

                // Set trigger selector to frame start
                SpinnakerNET.GenApi.IEnum triggerSelector = nodeMap.GetNode<SpinnakerNET.GenApi.IEnum>("TriggerSelector");
                if (triggerSelector == null || !triggerSelector.IsWritable)
                {
                    Console.WriteLine("Unable to set trigger selector (enum retrieval). Aborting...{0}", Environment.NewLine);
                    return -1;
                }

                SpinnakerNET.GenApi.IEnumEntry triggerSelectorFrameStart = triggerSelector.GetEntryByName("FrameStart");
                if (triggerSelectorFrameStart == null || !triggerSelectorFrameStart.IsReadable)
                {
                    Console.WriteLine("Unable to set trigger selector (entry retrieval). Aborting...{0}", Environment.NewLine);
                    return -1;
                }

                // Frame start is selected so that each trigger starts exactly one frame.
                triggerSelector.Value = triggerSelectorFrameStart.Value;

                Console.WriteLine("Trigger selector set to frame start...");

                // Select trigger source
                SpinnakerNET.GenApi.IEnum triggerSource = nodeMap.GetNode<SpinnakerNET.GenApi.IEnum>("TriggerSource");
                if (triggerSource == null || !triggerSource.IsWritable)
                {
                    Console.WriteLine("Unable to set trigger source (enum retrieval). Aborting...{0}", Environment.NewLine);
                    return -1;
                }

                if (chosenTrigger == triggerType.Software)
                {
                    // Set trigger source to software
                    SpinnakerNET.GenApi.IEnumEntry triggerSourceSoftware = triggerSource.GetEntryByName("Software");
                    if (triggerSourceSoftware == null || !triggerSourceSoftware.IsReadable)
                    {
                        Console.WriteLine("Unable to set trigger source (entry retrieval). Aborting...{0}", Environment.NewLine);
                        return -1;
                    }

                    triggerSource.Value = triggerSourceSoftware.Value;

                    Console.WriteLine("Trigger source set to software...");
                }
                else if (chosenTrigger == triggerType.Hardware)
                {
                    // Set trigger source to hardware line 0
                    SpinnakerNET.GenApi.IEnumEntry triggerSourceHardware = triggerSource.GetEntryByName("Line0");
                    if (triggerSourceHardware == null || !triggerSourceHardware.IsReadable)
                    {
                        Console.WriteLine("Unable to set trigger source (entry retrieval). Aborting...{0}", Environment.NewLine);
                        return -1;
                    }

                    triggerSource.Value = triggerSourceHardware.Value;

                    Console.WriteLine("Trigger source set to hardware...");
                }

                // Turn trigger mode on
                SpinnakerNET.GenApi.IEnumEntry triggerModeOn = triggerMode.GetEntryByName("On");
                if (triggerModeOn == null || !triggerModeOn.IsReadable)
                {
                    Console.WriteLine("Unable to enable trigger mode (entry retrieval). Aborting...{0}", Environment.NewLine);
                    return -1;
                }

                // Trigger mode is switched on last, once selector and source are set; from here on
                // the camera delivers a frame only when a trigger arrives.
                triggerMode.Value = triggerModeOn.Value;

                Console.WriteLine("Trigger mode turned back on...{0}", Environment.NewLine);

            }
            catch (SpinnakerNET.SpinnakerException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                result = -1;
            }

            return result;
        }

        // This function retrieves a single image using the trigger. In this example,
        // only a single image is captured and made available for acquisition - as such,
        // attempting to acquire two images for a single trigger execution would cause
        // the example to hang. This is different from other examples, whereby a
        // constant stream of images are being captured and made available for image
        // acquisition.

        public static int GrabNextImageByTrigger(ref SpinnakerNET.GenApi.INodeMap nodeMap, ref SpinnakerNET.IManagedCamera cam)
        {
            int result = 0;

            try
            {
                // Only execute one software trigger if software trigger was chosen
                switch (chosenTrigger)
                {
                    // Software Trigger
                    case triggerType.Software:
                        Console.WriteLine("Press the Enter key to initiate software trigger.");
                        // This blocks until Enter is pressed, so each of the ten frames waits for
                        // the user.
                        Console.ReadLine();

                        SpinnakerNET.GenApi.ICommand triggerSoftware = nodeMap.GetNode<SpinnakerNET.GenApi.ICommand>("TriggerSoftware");
                        // Without a writable TriggerSoftware command no frame is triggered, so the
                        // caller's GetNextImage would time out.
                        if (triggerSoftware == null || !triggerSoftware.IsWritable)
                        {
                            Console.WriteLine("Unable to execute trigger. Aborting...{0}", Environment.NewLine);
                            return -1;
                        }

                        triggerSoftware.Execute();

                        break;

                    // Hardware Trigger
                    case triggerType.Hardware:
                        Console.WriteLine("Use the hardware to trigger image acquisition.");
                        break;
                }

            }
            catch (SpinnakerNET.SpinnakerException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                result = -1;
            }

            return result;
        }

        // This function returns the camera to a normal state by turning trigger mode
        // off.

        public static int ResetTrigger(ref SpinnakerNET.GenApi.INodeMap nodeMap)
        {
            int result = 0;

            try
            {
                // In order to access the node entries, they have to be casted to their
                // respective type
                SpinnakerNET.GenApi.IEnum triggerMode = nodeMap.GetNode<SpinnakerNET.GenApi.IEnum>("TriggerMode");
                if (triggerMode == null || !triggerMode.IsWritable)
                {
                    Console.WriteLine("Unable to disable trigger mode (enum retrieval). Aborting...{0}", Environment.NewLine);
                    return -1;
                }

                SpinnakerNET.GenApi.IEnumEntry triggerModeOff = triggerMode.GetEntryByName("Off");
                if (triggerModeOff == null || !triggerModeOff.IsReadable)
                {
                    Console.WriteLine("Unable to disable trigger mode (entry retrieval). Aborting...{0}", Environment.NewLine);
                    return -1;
                }

                triggerMode.Value = triggerModeOff.Value;

                Console.WriteLine("Trigger mode disabled...{0}", Environment.NewLine);

            }
            catch (SpinnakerNET.SpinnakerException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                result = -1;
            }

            return result;
        }

        // This function prints the device information of the camera from the transport
        // layer; please see NodeMapInfo_CSharp example for more in-depth
        // comments on printing device information from the nodemap.

        public static int PrintDeviceInfo(ref SpinnakerNET.GenApi.INodeMap nodeMap)
        {
            int result = 0;

            Console.WriteLine("{0}*** DEVICE INFORMATION ***{0}", Environment.NewLine);

            try
            {
                SpinnakerNET.GenApi.ICategory category = nodeMap.GetNode<SpinnakerNET.GenApi.ICategory>("DeviceInformation");

                if (category != null && category.IsReadable)
                {
                    // An unreadable child still gets its name printed, followed by a placeholder,
                    // so the list shows every field.
                    foreach (SpinnakerNET.GenApi.INode n in category.Children)
                    {
                        Console.Write("{0}: ", n.DisplayName);
                        if (n.IsReadable)
                        {
                            Console.WriteLine("{0}", n);
                        }
                        else
                        {
                            Console.WriteLine("Node not available");
                        }
                    }
                }
                else
                {
                    Console.WriteLine("Device control information not available.");
                }
            }
            catch (SpinnakerNET.SpinnakerException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                result = -1;
            }

            return result;
        }

        // This function sets continuous acquisition, then grabs, converts and saves
        // one image per trigger.

        public static int AcquireImages(ref SpinnakerNET.IManagedCamera cam, ref SpinnakerNET.GenApi.INodeMap nodeMap, ref SpinnakerNET.GenApi.INodeMap nodeMapGenTL)
        {
            int result = 0;
            const int NUM_IMAGES = 10;

            Console.WriteLine("{0}*** IMAGE ACQUISITION ***{0}", Environment.NewLine);

            try
            {
                // Set acquisition mode to continuous
                SpinnakerNET.GenApi.IEnum iAcquisitionMode = nodeMap.GetNode<SpinnakerNET.GenApi.IEnum>("AcquisitionMode");
                if (iAcquisitionMode == null || !iAcquisitionMode.IsWritable)
                {
                    Console.WriteLine("Unable to set acquisition mode to continuous (node retrieval). Aborting...{0}", Environment.NewLine);
                    return -1;
                }

                SpinnakerNET.GenApi.IEnumEntry iAcquisitionModeContinuous = iAcquisitionMode.GetEntryByName("Continuous");
                if (iAcquisitionModeContinuous == null || !iAcquisitionModeContinuous.IsReadable)
                {
                    Console.WriteLine("Unable to set acquisition mode to continuous (entry retrieval). Aborting...{0}", Environment.NewLine);
                    return -1;
                }

                // The mode is written through its symbolic name, while the trigger nodes are
                // written through the entry's integer value; both forms select the same entry.
                iAcquisitionMode.Value = iAcquisitionModeContinuous.Symbolic;

                Console.WriteLine("Acquisition mode set to continuous...");

                // Begin acquiring images
                cam.BeginAcquisition();

                Console.WriteLine("Acquiring images...");

                // Retrieve device serial number for filename
                String deviceSerialNumber = "";

                SpinnakerNET.GenApi.IString iDeviceSerialNumber = nodeMapGenTL.GetNode<SpinnakerNET.GenApi.IString>("DeviceSerialNumber");
                if (iDeviceSerialNumber != null && iDeviceSerialNumber.IsReadable)
                {
                    deviceSerialNumber = iDeviceSerialNumber.Value;

                    Console.WriteLine("Device serial number retrieved as {0}...", deviceSerialNumber);
                }

                Console.WriteLine();

                // Retrieve, convert, and save images
                for (int imageCnt = 0; imageCnt < NUM_IMAGES; imageCnt++)
                {
                    try
                    {
                        // Execute single software trigger if software trigger is chosen
                        result = result + GrabNextImageByTrigger(ref nodeMap, ref cam);

                        // Check image retrieval status
                        using (var rawImage = cam.GetNextImage(1000))
                        {
                            if (rawImage.IsIncomplete)
                            {
                                Console.WriteLine("Image incomplete with image status {0}...", rawImage.ImageStatus);
                            }
                            else
                            {
                                UInt32 width = rawImage.Width;
                                UInt32 height = rawImage.Height;

                                Console.WriteLine("Grabbed image {0}, width = {1}, height = {2}", imageCnt, width, height);

                                // Convert image to mono 8
                                using (var convertedImage = rawImage.Convert(SpinnakerNET.PixelFormatEnums.Mono8))
                                {
                                    // Create a unique filename
                                    String filename = "Trigger-VB-";
                                    // The serial number stays empty when the node is missing or
                                    // unreadable, and then it is left out of the name.
                                    if (deviceSerialNumber != "")
                                    {
                                        filename = filename + deviceSerialNumber + "-";
                                    }
                                    // The frame index alone makes the name unique within one
                                    // camera. Without a serial number every camera writes the same
                                    // names, for example "Trigger-VB-3.jpg", so each camera
                                    // overwrites the files of the one before.
                                    filename = filename + imageCnt + ".jpg";

                                    // Save image
                                    convertedImage.Save(filename);

                                    Console.WriteLine("Image saved at {0}{1}", filename, Environment.NewLine);
                                }
                            }
                        }
                    }
                    catch (SpinnakerNET.SpinnakerException ex)
                    {
                        Console.WriteLine("Error: {0}", ex.Message);
                        result = -1;
                    }
                }

                // End acquisition
                cam.EndAcquisition();
            }
            catch (SpinnakerNET.SpinnakerException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                result = -1;
            }

            return result;
        }

        // This function runs the example on a single camera: it prints the device
        // information, configures the trigger, acquires images and resets the trigger.

        public static int RunSingleCamera(ref SpinnakerNET.IManagedCamera cam)
        {
            int result = 0;

            try
            {
                // Retrieve TL device nodemap
                SpinnakerNET.GenApi.INodeMap nodeMapTLDevice = cam.GetTLDeviceNodeMap();

                // Print device information
                result = PrintDeviceInfo(ref nodeMapTLDevice);

                // Initialize camera
                cam.Init();

                // Retrieve GenICam nodemap
                SpinnakerNET.GenApi.INodeMap nodeMap = cam.GetNodeMap();

                // Configure trigger
                int err = ConfigureTrigger(ref nodeMap);
                // On a configuration failure the camera is returned without ResetTrigger or DeInit
                // being called.
                if (err < 0)
                {
                    return err;
                }

                // Acquire images
                result = result + AcquireImages(ref cam, ref nodeMap, ref nodeMapTLDevice);

                // Reset trigger
                result = result + ResetTrigger(ref nodeMap);

                // Deinitialize camera
                cam.DeInit();
            }
            catch (SpinnakerNET.SpinnakerException ex)
            {
                Console.WriteLine("Error: {0}", ex.Message);
                result = -1;
            }

            return result;
        }

        // Example entry point; please see Enumeration_CSharp example for more
        // in-depth comments on preparing and cleaning up the system.

        [STAThread]
        public static int Main(string[] cmdArgs)
        {
            // Result is held as an object and added through the Visual Basic runtime helper;
            // Conversions.ToInteger turns the total back into the exit code at the end.
            object result = 0;

            Program p = new Program();

            // Retrieve singleton reference to system object
            SpinnakerNET.ManagedSystem system = new SpinnakerNET.ManagedSystem();

            // Print out current library version
            SpinnakerNET.LibraryVersion spinnakerLibraryVersion = system.GetLibraryVersion();
            Console.WriteLine("Spinnaker library version: {0}.{1}.{2}.{3}", spinnakerLibraryVersion.major, spinnakerLibraryVersion.minor, spinnakerLibraryVersion.type, spinnakerLibraryVersion.build);

            // Retrieve list of cameras from the system
            List<SpinnakerNET.IManagedCamera> camList = system.GetCameras();

            Console.WriteLine("Number of cameras detected: {0}{1}{1}", camList.Count, Environment.NewLine);

            // Finish if there are no cameras
            if (camList.Count == 0)
            {
                // Clear camera list before releasing system
                camList.Clear();
                // Release system
                system.Dispose();

                Console.WriteLine("Not enough cameras!");
                Console.WriteLine("Done! Press Enter to exit...");
                Console.ReadLine();

                return -1;
            }

            int i = 0;
            foreach (SpinnakerNET.IManagedCamera cam in camList)
            {
                // A separate local is needed because the foreach variable cannot be passed by ref.
                SpinnakerNET.IManagedCamera camera = cam;
                // Disposing the camera at the end of each iteration releases it before the next
                // camera is run.
                using (cam)
                {
                    Console.WriteLine("Running example for camera {0}...", i);

                    try
                    {
                        result = Microsoft.VisualBasic.CompilerServices.Operators.AddObject(result, RunSingleCamera(ref camera));
                    }
                    catch (SpinnakerNET.SpinnakerException ex)
                    {
                        Console.WriteLine("Error: {0}", ex.Message);
                        // An exception here replaces the running total with -1 rather than adding
                        // to it.
                        result = -1;
                    }

                    Console.WriteLine("Camera {0} example complete...{1}", i, Environment.NewLine);
                }
                i++;
            }

            // Clear camera list before releasing system
            camList.Clear();

            // Release system
            system.Dispose();

            Console.WriteLine("{0}Done! Press Enter to exit...", Environment.NewLine);
            Console.ReadLine();

            return Conversions.ToInteger(result);
        }
    }
}
