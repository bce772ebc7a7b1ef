/*
 * Tests SpinnakerNET against simulated cameras that keep their state between tests, and the xUnit
 * collection runs them one at a time. WithCamera opens the camera at index 1, runs a test body and
 * restores its trigger, pixel format and initialization even when an assertion fails.
 * StartTriggered arms software triggering. The tests cover the Trigger_VB example's saved JPEGs,
 * two camera objects with one serial sharing a node map, enum lookups and locked nodes, trigger
 * timeouts, and Mono16-to-Mono8 conversion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using Xunit;

namespace Tests
{
    /// <summary>
    /// SpinnakerNET over its simulated cameras. The cameras keep their settings across tests, so
    /// each test puts back what it changes.
    /// </summary>
    [Collection("Simulated cameras")]
    public class SpinnakerNETTests
    {
        /// <summary>
        /// Runs body on an initialized camera, then stops it, turns its trigger off, gives it back
        /// its Mono8 format and deinitializes it.
        /// </summary>
        private static void WithCamera(Action<IManagedCamera, INodeMap> body)
        {
            ManagedSystem system = new ManagedSystem();
            // Index 1 needs at least two cameras in the list.
            IManagedCamera camera = system.GetCameras()[1];
            camera.Init();
            INodeMap nodeMap = camera.GetNodeMap();
            try
            {
                body(camera, nodeMap);
            }
            finally
            {
                // The body may throw before it starts acquiring, so acquisition is ended only if
                // it is running.
                if (camera.IsStreaming())
                {
                    camera.EndAcquisition();
                }
                nodeMap.GetNode<IEnum>("TriggerMode").Value = "Off";
                nodeMap.GetNode<IEnum>("PixelFormat").Value = "Mono8";
                camera.DeInit();
                camera.Dispose();
                system.Dispose();
            }
        }

        /// <summary>
        /// Turns on the software trigger and starts acquiring.
        /// </summary>
        private static void StartTriggered(IManagedCamera camera, INodeMap nodeMap)
        {
            // TriggerMode is switched Off first because TriggerSource refuses writes while
            // TriggerMode is On, as the enum test asserts.
            nodeMap.GetNode<IEnum>("TriggerMode").Value = "Off";
            nodeMap.GetNode<IEnum>("TriggerSource").Value = "Software";
            nodeMap.GetNode<IEnum>("TriggerMode").Value = "On";
            camera.BeginAcquisition();
        }

        [Fact]
        public void TriggerExampleSavesTenDistinctImagesPerCameraAndResetsTheTrigger()
        {
            // A fresh folder per run means the file count checked at the end sees only this run's
            // images.
            string folder = Path.Combine(Path.GetTempPath(), "trigger-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string workingFolder = Environment.CurrentDirectory;
            TextReader input = Console.In;
            try
            {
                Environment.CurrentDirectory = folder;
                // Thirty newlines answer any console prompts the example waits on, so Main does
                // not block; a return of 0 is its success code.
                Console.SetIn(new StringReader(new string('\n', 30)));
                Assert.Equal(0, Trigger_VB.Trigger_VB.Program.Main(new string[0]));
            }
            finally
            {
                // The real stdin and working directory are put back even if Main throws, so later
                // tests are unaffected.
                Console.SetIn(input);
                Environment.CurrentDirectory = workingFolder;
            }

            HashSet<string> images = new HashSet<string>();
            ManagedSystem system = new ManagedSystem();
            foreach (IManagedCamera camera in system.GetCameras())
            {
                string serialNumber = camera.TLDevice.DeviceSerialNumber.Value;
                for (int n = 0; n < 10; n++)
                {
                    // Images are named by serial and index 0 to 9, so a missing file makes the
                    // Bitmap constructor throw.
                    using (Bitmap image = new Bitmap(Path.Combine(folder, "Trigger-VB-" + serialNumber + "-" + n + ".jpg")))
                    {
                        // Converting to 24bpp RGB gives every file the same byte layout, and
                        // Stride times Height includes any row padding.
                        BitmapData pixels = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                        byte[] bytes = new byte[pixels.Stride * pixels.Height];
                        Marshal.Copy(pixels.Scan0, bytes, 0, bytes.Length);
                        image.UnlockBits(pixels);
                        // The Base64 text of the pixels is the set key, so Add returns false for
                        // any frame identical to one already seen, from either camera.
                        Assert.True(images.Add(Convert.ToBase64String(bytes)), "image " + n + " of camera " + serialNumber + " repeats another");
                    }
                }
                // The node map can only be read after Init, and this confirms the example set
                // TriggerMode back to Off.
                camera.Init();
                Assert.Equal("Off", (string)camera.GetNodeMap().GetNode<IEnum>("TriggerMode").Value);
                camera.DeInit();
            }
            system.Dispose();
            // Twenty is ten images for each of the two cameras, so any extra file fails the test.
            Assert.Equal(20, Directory.GetFiles(folder).Length);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EveryObjectOfACameraSeesItsOneNodeMapFromInitToDeInit()
        {
            ManagedSystem system = new ManagedSystem();
            IManagedCamera first = system.GetCameras().GetBySerial("20000001");
            first.Init();
            // The second object has the same serial and is never initialized itself.
            IManagedCamera second = system.GetCameras().GetBySerial("20000001");
            IInteger width = first.GetNodeMap().GetNode<IInteger>("Width");
            long sensorWidth = width.Value;
            try
            {
                // Writing through the uninitialized second object and reading through the node
                // taken from the first shows both see one node map.
                second.GetNodeMap().GetNode<IInteger>("Width").Value = sensorWidth - 2;
                Assert.Equal(sensorWidth - 2, width.Value);
            }
            finally
            {
                width.Value = sensorWidth;
                // DeInit through the second object ends the Init done on the first, so afterwards
                // both GetNodeMap calls throw and the held node refuses writes.
                second.DeInit();
            }
            Assert.Throws<SpinnakerException>(() => first.GetNodeMap());
            Assert.Throws<SpinnakerException>(() => second.GetNodeMap());
            Assert.Throws<InvalidOperationException>(() => width.Value = sensorWidth - 2);
            system.Dispose();
        }

        [Fact]
        public void EnumEntrySelectedByNameReadsBackAndLockedNodesRefuseWrites()
        {
            WithCamera((camera, nodeMap) =>
            {
                IEnum pixelFormat = nodeMap.GetNode<IEnum>("PixelFormat");
                pixelFormat.Value = pixelFormat.GetEntryByName("Mono16").Symbolic;
                Assert.Equal("Mono16", (string)pixelFormat.Value);
                // Value converts to both the symbolic name and the numeric entry value.
                Assert.Equal((long)PixelFormatEnums.Mono16, (long)pixelFormat.Value);

                // Unknown names return null on lookup, but assigning an unknown name throws.
                Assert.Null(pixelFormat.GetEntryByName("NoSuchFormat"));
                Assert.Throws<SpinnakerException>(() => pixelFormat.Value = "NoSuchFormat");
                Assert.Null(nodeMap.GetNode<IEnum>("NoSuchNode"));

                // With TriggerMode On, TriggerSource becomes read-only; WithCamera sets
                // TriggerMode back to Off.
                nodeMap.GetNode<IEnum>("TriggerMode").Value = "On";
                IEnum triggerSource = nodeMap.GetNode<IEnum>("TriggerSource");
                Assert.False(triggerSource.IsWritable);
                Assert.Throws<SpinnakerException>(() => triggerSource.Value = "Line0");
            });
        }

        [Fact]
        public void GetNextImageTimesOutWhileTriggerModeIsOnAndNoTriggerWasSent()
        {
            WithCamera((camera, nodeMap) =>
            {
                StartTriggered(camera, nodeMap);
                // No trigger was sent, so the 200 ms wait fails with the timeout error code.
                SpinnakerException timeout = Assert.Throws<SpinnakerException>(() => camera.GetNextImage(200));
                Assert.Equal(Error.SPINNAKER_ERR_TIMEOUT, timeout.ErrorCode);

                nodeMap.GetNode<ICommand>("TriggerSoftware").Execute();
                using (IManagedImage image = camera.GetNextImage(1000))
                {
                    Assert.False(image.IsIncomplete);
                }
                // One software trigger yields exactly one frame, so the next wait times out again.
                Assert.Throws<SpinnakerException>(() => camera.GetNextImage(200));
            });
        }

        [Fact]
        public void KnownMono16FrameConvertsToItsHighBytesInMono8()
        {
            WithCamera((camera, nodeMap) =>
            {
                nodeMap.GetNode<IEnum>("PixelFormat").Value = "Mono16";
                StartTriggered(camera, nodeMap);
                nodeMap.GetNode<ICommand>("TriggerSoftware").Execute();
                using (IManagedImage raw = camera.GetNextImage(1000))
                using (IManagedImage mono8 = raw.Convert(PixelFormatEnums.Mono8))
                {
                    Assert.Equal(PixelFormatEnums.Mono8, mono8.PixelFormat);
                    // Mono8 uses one byte per pixel, so a 640 by 480 frame gives 307200 bytes.
                    Assert.Equal(raw.Width * raw.Height, mono8.DataSize);
                    byte[] wide = raw.ManagedData;
                    byte[] narrow = mono8.ManagedData;
                    for (int i = 0; i < narrow.Length; i++)
                    {
                        // Pixel i takes bytes 2i and 2i+1 in the Mono16 buffer; with the high byte
                        // second, a pixel stored as AB 12 must convert to 12.
                        Assert.Equal(wide[2 * i + 1], narrow[i]);
                    }
                    // A uniform frame would pass the loop trivially, so the first and last pixels
                    // must differ.
                    Assert.NotEqual(narrow[0], narrow[narrow.Length - 1]);
                }
            });
        }
    }
}
