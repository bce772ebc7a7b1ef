/*
 * Tests SpinnakerNET's event handlers, logging, image statistics, polarization and video writing.
 * Small handler subclasses record each callback in a list that the tests compare with expected
 * sequences. Image builds an image from raw bytes, and AviFrames reads the frames back out of a
 * written AVI file. Tests that change a shared simulated camera put it back in finally: trigger
 * mode off, the camera reconnected, the logging level reset. Later tests in the collection depend
 * on that state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Spinnaker.GenTL;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using SpinnakerNET.Video;
using Xunit;

namespace Tests
{
    /// <summary>
    /// SpinnakerNET's events, logging, statistics, polarization and video over its simulated
    /// cameras, which the other SpinnakerNET tests share: the two classes run one after the other.
    /// </summary>
    [Collection("Simulated cameras")]
    public class SpinnakerNETEventsTests
    {
        /// <summary>
        /// Records each delivered frame's ID and releases the image right after reading it.
        /// </summary>
        private class ImageListener : ManagedImageEventHandler
        {
            public readonly List<ulong> FrameIds = new List<ulong>();

            protected override void OnImageEvent(ManagedImage image)
            {
                FrameIds.Add(image.FrameID);
                image.Dispose();
            }
        }

        private class SystemListener : ManagedSystemEventHandler
        {
            public readonly List<string> Events = new List<string>();

            protected override void OnInterfaceArrival(string interfaceID)
            {
                // Arrivals get "+" and removals "-", so one list keeps both kinds in the order
                // they came.
                Events.Add("+" + interfaceID);
            }

            protected override void OnInterfaceRemoval(string interfaceID)
            {
                Events.Add("-" + interfaceID);
            }
        }

        private class InterfaceListener : ManagedInterfaceEventHandler
        {
            public readonly List<string> Events = new List<string>();

            protected override void OnDeviceArrival(ulong serialNumber)
            {
                Events.Add("+" + serialNumber);
            }

            protected override void OnDeviceRemoval(ulong serialNumber)
            {
                Events.Add("-" + serialNumber);
            }
        }

        private class LogListener : ManagedLoggingEventHandler
        {
            /// <summary>
            /// Keeps each event object whole so tests can read its level, logger name and message.
            /// </summary>
            public readonly List<ManagedLoggingEventData> Events = new List<ManagedLoggingEventData>();

            public override void OnLogEvent(ManagedLoggingEventData loggingEvent)
            {
                Events.Add(loggingEvent);
            }
        }

        /// <summary>
        /// An image of the format holding the bytes.
        /// </summary>
        private static ManagedImage Image(uint width, uint height, PixelFormatEnums format, params byte[] pixels)
        {
            // ResetImage sizes the buffer for width, height and format; a 2 by 2 RGB8 image takes
            // 12 bytes.
            ManagedImage image = new ManagedImage();
            image.ResetImage(width, height, 0, 0, format);
            // Copies pixels.Length bytes into the buffer, so callers must pass no more bytes than
            // the buffer holds.
            Marshal.Copy(pixels, 0, image.DataPtr, pixels.Length);
            return image;
        }

        [Fact]
        public void RegisteredImageHandlerReceivesEachTriggeredFrameInsteadOfGetNextImage()
        {
            ManagedSystem system = new ManagedSystem();
            // The second camera is used; the other tests here use the first.
            IManagedCamera camera = system.GetCameras()[1];
            INodeMap nodeMap = camera.Init();
            ImageListener listener = new ImageListener();
            try
            {
                // The source is set before the mode is switched on, and each TriggerSoftware then
                // yields one frame.
                nodeMap.GetNode<IEnum>("TriggerSource").Value = "Software";
                nodeMap.GetNode<IEnum>("TriggerMode").Value = "On";
                camera.RegisterEventHandler(listener);
                camera.BeginAcquisition();
                for (int i = 0; i < 5; i++)
                {
                    nodeMap.GetNode<ICommand>("TriggerSoftware").Execute();
                }
                // The count is checked right after the loop with no wait, so the test relies on
                // each frame reaching the handler by the time Execute returns.
                Assert.Equal(5, listener.FrameIds.Count);
                for (int i = 1; i < 5; i++)
                {
                    // The five IDs are consecutive, e.g. 7, 8, 9, 10, 11.
                    Assert.Equal(listener.FrameIds[0] + (ulong)i, listener.FrameIds[i]);
                }
                // While a handler is registered, frames go to it and GetNextImage gets none within
                // 100 ms.
                Assert.Throws<SpinnakerException>(() => camera.GetNextImage(100));

                camera.UnregisterEventHandler(listener);
                nodeMap.GetNode<ICommand>("TriggerSoftware").Execute();
                using (IManagedImage image = camera.GetNextImage(1000))
                {
                    // After unregistering, the next frame comes through GetNextImage with the ID
                    // after the handler's last one.
                    Assert.Equal(listener.FrameIds[4] + 1, image.FrameID);
                }
                Assert.Equal(5, listener.FrameIds.Count);
            }
            finally
            {
                camera.EndAcquisition();
                // Trigger mode is turned off again so later tests on this camera run without a
                // trigger.
                nodeMap.GetNode<IEnum>("TriggerMode").Value = "Off";
                camera.DeInit();
                system.Dispose();
            }
        }

        [Fact]
        public void SimulatedRemovalAndArrivalReachTheHandlersRegisteredOnTheSystem()
        {
            ManagedSystem system = new ManagedSystem();
            SystemListener systemListener = new SystemListener();
            InterfaceListener interfaceListener = new InterfaceListener();
            system.RegisterEventHandler(systemListener);
            system.RegisterInterfaceEventHandler(interfaceListener);
            IManagedCamera camera = system.GetCameras()[1];
            try
            {
                // Camera 20000002 is the second camera; its removal reaches the interface handler,
                // not the system handler.
                SimulatedDevices.DisconnectCamera("20000002");
                Assert.Equal(new[] { "-20000002" }, interfaceListener.Events);
                Assert.False(camera.IsValid());
                Assert.Single(system.GetCameras());

                SimulatedDevices.ConnectCamera("20000002");
                // Interface arrival and removal reach the system handler in the order they happen.
                SimulatedDevices.ConnectInterface("GigE Interface 1");
                SimulatedDevices.DisconnectInterface("GigE Interface 1");
                Assert.Equal(new[] { "-20000002", "+20000002" }, interfaceListener.Events);
                Assert.Equal(new[] { "+GigE Interface 1", "-GigE Interface 1" }, systemListener.Events);
                Assert.True(camera.IsValid());
                Assert.Equal(2, system.GetCameras().Count);

                system.UnregisterInterfaceEventHandler(interfaceListener);
                SimulatedDevices.DisconnectCamera("20000002");
                // After unregistering, the removal adds nothing: the count stays 2.
                Assert.Equal(2, interfaceListener.Events.Count);
            }
            finally
            {
                // The camera is reconnected so later tests find both cameras again.
                SimulatedDevices.ConnectCamera("20000002");
                system.UnregisterEventHandler(systemListener);
                system.GetCameras();
                system.Dispose();
            }
        }

        [Fact]
        public void StatisticsOfAKnownImageFollowItsPixelsPerEnabledChannel()
        {
            // Pixels as R, G, B: red 10, 50, 10, 30 (mean 25), green 20 each, blue 30, 90, 30, 50
            // (mean 50).
            using (ManagedImage image = Image(2, 2, PixelFormatEnums.RGB8, 10, 20, 30, 50, 20, 90, 10, 20, 30, 30, 20, 50))
            using (ManagedImageStatistics statistics = new ManagedImageStatistics())
            {
                image.CalculateStatistics(statistics);
                // rangeMin starts at 1 so the asserted 0 shows GetStatistics wrote it.
                uint rangeMin = 1, rangeMax = 0, min = 0, max = 0, values = 0;
                float mean = 0;
                int[] histogram = new int[256];
                statistics.GetStatistics(StatisticsChannel.Red, ref rangeMin, ref rangeMax, ref min, ref max, ref values, ref mean, histogram);
                Assert.Equal(new uint[] { 0, 255, 10, 50, 256 }, new[] { rangeMin, rangeMax, min, max, values });
                Assert.Equal(25f, mean);
                Assert.Equal(2, histogram[10]);
                // Red values 30 and 50 appear once each, while 10 appears twice.
                Assert.Equal(2, histogram[30] + histogram[50]);
                statistics.GetMean(StatisticsChannel.Blue, ref mean);
                Assert.Equal(50f, mean);

                // Grey only turns off the colour channels; the red mean reads 0 after
                // recalculating.
                statistics.EnableGreyOnly();
                image.CalculateStatistics(statistics);
                Assert.False(statistics.GetChannelStatus(StatisticsChannel.Red));
                statistics.GetMean(StatisticsChannel.Red, ref mean);
                Assert.Equal(0f, mean);
                statistics.GetMean(StatisticsChannel.Grey, ref mean);
                // The range is loose so that it does not pin the exact weighting used for grey.
                Assert.InRange(mean, 22f, 34f);
            }
        }

        [Fact]
        public void PolarizationOfAKnownCellGivesItsStokesDegreeAndAngle()
        {
            // 90 and 45 degrees over 135 and 0: S0 = 200, S1 = 200, S2 = 0, fully polarized at 0
            // degrees.
            using (ManagedImage cell = Image(2, 2, PixelFormatEnums.Polarized8, 0, 100, 100, 200))
            {
                // Disposes each result, checks it is 1 pixel wide (the 2 by 2 cell halves), and
                // returns its single byte.
                Func<IManagedImage, byte> only = image =>
                {
                    using (image)
                    {
                        Assert.Equal(1u, image.Width);
                        return image.ManagedData[0];
                    }
                };
                // S0 of 200 is asserted as 100 in the 8-bit result.
                Assert.Equal(100, only(ManagedImageUtilityPolarization.CreateStokesS0(cell)));
                // A fully polarized cell gives 255 for the degree of polarization.
                Assert.Equal(255, only(cell.ExtractPolarization(PolarizationAlgorithm.MONO_RAW_DOLP, PolarizationResolution.HALF_POLARIZATION)));
                // An angle of 0 degrees is asserted to come out as 128.
                Assert.Equal(128, only(ManagedImageUtilityPolarization.CreateAolp(cell)));
                Assert.Equal(0, only(ManagedImageUtilityPolarization.CreateGlareReduced(cell)));
                using (IManagedImage full = cell.ExtractPolarization(PolarizationAlgorithm.STOKES_S1_GRAYSCALE, PolarizationResolution.FULL_POLARIZATION))
                {
                    // Full resolution keeps all four pixels, each 228.
                    Assert.Equal(new byte[] { 228, 228, 228, 228 }, full.ManagedData);
                }
                // A Mono8 image has no polarization data, so extraction throws.
                Assert.Throws<SpinnakerException>(() => Image(2, 2, PixelFormatEnums.Mono8, 0, 0, 0, 0).ExtractPolarization(PolarizationAlgorithm.DOLP_GRAYSCALE, PolarizationResolution.FULL_RESOLUTION));
            }
        }

        /// <summary>
        /// The frames of an AVI file: the chunks of its movi list, after checking that its main
        /// header counts as many.
        /// </summary>
        private static List<byte[]> AviFrames(string path)
        {
            // The first 12 bytes are RIFF, the file size and AVI followed by a space.
            byte[] avi = File.ReadAllBytes(path);
            Assert.Equal("RIFF", Encoding.ASCII.GetString(avi, 0, 4));
            Assert.Equal("AVI ", Encoding.ASCII.GetString(avi, 8, 4));
            // ASCII decoding gives one character per byte, so the string index is also the byte
            // offset.
            int movi = Encoding.ASCII.GetString(avi).IndexOf("movi", StringComparison.Ordinal);
            // The four bytes before movi are the list's size, counted from the movi tag itself, so
            // movi plus that size is the list's end.
            int end = movi + BitConverter.ToInt32(avi, movi - 4);
            List<byte[]> frames = new List<byte[]>();
            // Each chunk is a 4-byte ID, a 4-byte size, then the data padded to an even length: a
            // 101-byte chunk moves on by 8 + 101 + 1 = 110.
            for (int at = movi + 4; at < end; at += 8 + frames[frames.Count - 1].Length + frames[frames.Count - 1].Length % 2)
            {
                frames.Add(new byte[BitConverter.ToInt32(avi, at + 4)]);
                Array.Copy(avi, at + 8, frames[frames.Count - 1], 0, frames[frames.Count - 1].Length);
            }
            // Offset 48 is the total frame count in the avih main header, after the RIFF header
            // (12), the hdrl list header (12), the avih ID and size (8), and four 4-byte fields.
            Assert.Equal(frames.Count, BitConverter.ToInt32(avi, 48));
            return frames;
        }

        [Fact]
        public void RecordedVideoHoldsEachAppendedFrameAndSplitsAtItsMaximumSize()
        {
            // The name has no extension; the writer adds .avi, or -0000.avi and so on when the
            // file is split.
            string name = Path.Combine(Path.GetTempPath(), "video-" + Guid.NewGuid().ToString("N"));
            byte[] pixels = new byte[640 * 480];
            for (int i = 0; i < pixels.Length; i++)
            {
                // Each pixel is its column divided by 3, so every row is the same and column 300
                // holds 100.
                pixels[i] = (byte)(i % 640 / 3);
            }
            using (ManagedImage frame = Image(640, 480, PixelFormatEnums.Mono8, pixels))
            using (ManagedSpinVideo video = new ManagedSpinVideo())
            {
                video.Open(name, new MJPGOption { quality = 90 });
                for (int i = 0; i < 3; i++)
                {
                    video.Append(frame);
                }
                video.Close();
                List<byte[]> jpegs = AviFrames(name + ".avi");
                Assert.Equal(3, jpegs.Count);
                using (Bitmap decoded = new Bitmap(new MemoryStream(jpegs[2])))
                {
                    Assert.Equal(640, decoded.Width);
                    // JPEG is lossy, so the red value at column 300 is checked only to lie within
                    // 5 of 100.
                    Assert.InRange(decoded.GetPixel(300, 200).R, 95, 105);
                }

                // With a size limit of 1, each appended frame starts a new file: three parts for
                // three frames, and no fourth.
                video.SetMaximumFileSize(1);
                video.Open(name, new AviOption());
                for (int i = 0; i < 3; i++)
                {
                    video.Append(frame);
                }
                video.Close();
                for (int part = 0; part < 3; part++)
                {
                    byte[] rows = AviFrames(name + "-000" + part + ".avi")[0];
                    // The uncompressed option stores 3 bytes per pixel even though the source is
                    // Mono8.
                    Assert.Equal(640 * 480 * 3, rows.Length);
                    // Every row is the same, so row 479, column 300 holds 100 like any other row.
                    Assert.Equal(100, rows[(479 * 640 + 300) * 3]);
                }
                Assert.False(File.Exists(name + "-0003.avi"));
            }
            // Removes every file starting with the generated name, both the single file and the
            // parts.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(name), Path.GetFileName(name) + "*"))
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LoggingEventsReachTheHandlerFromThePriorityUp()
        {
            ManagedSystem system = new ManagedSystem();
            IManagedCamera camera = system.GetCameras()[0];
            LogListener listener = new LogListener();
            system.RegisterLoggingEventHandler(listener);
            try
            {
                // The level is set before Init, so none of Init's messages are delivered and only
                // the one error is recorded.
                system.SetLoggingEventPriorityLevel(ManagedLoggingLevel.LOG_LEVEL_WARN);
                camera.Init();
                // Asking for an image with no acquisition running throws and logs one ERROR event
                // from the SpinnakerCallback logger.
                Assert.Throws<SpinnakerException>(() => camera.GetNextImage(0));
                Assert.Single(listener.Events);
                Assert.Equal(ManagedLoggingLevel.LOG_LEVEL_ERROR, listener.Events[0].Level);
                Assert.Equal("SpinnakerCallback", listener.Events[0].Logger);

                system.SetLoggingEventPriorityLevel(ManagedLoggingLevel.LOG_LEVEL_INFO);
                camera.DeInit();
                Assert.Equal(2, listener.Events.Count);
                // At INFO, DeInit logs a message that names the camera's serial number.
                Assert.Equal(ManagedLoggingLevel.LOG_LEVEL_INFO, listener.Events[1].Level);
                Assert.Contains("20000001", listener.Events[1].Message);

                system.UnregisterLoggingEventHandler(listener);
                camera.Init();
                camera.DeInit();
                // After unregistering, a further Init and DeInit add nothing to the count.
                Assert.Equal(2, listener.Events.Count);
            }
            finally
            {
                system.UnregisterLoggingEventHandler(listener);
                // The level is left at DEBUG for the tests that follow.
                system.SetLoggingEventPriorityLevel(ManagedLoggingLevel.LOG_LEVEL_DEBUG);
                system.Dispose();
            }
        }
    }
}
