// Stand-in for the cameras and the native transport layer that finds them: one system with one
// USB3 Vision interface and two cameras with distinct serial numbers. Each camera has a
// transport-layer device node map readable before Init, a stream node map, and a device node map
// with its features and their access rules, a look-up table and a file that its file access nodes
// write and read. While it acquires, a camera delivers one frame per software trigger when
// TriggerMode is On and a steady stream at its frame rate when it is Off; frame pixels follow
// from the frame number, the pixel position and the camera, through the look-up table while
// LUTEnable is on. The events reach the handlers registered for them: each frame the image
// handlers of its camera (instead of GetNextImage), the end of each exposure the device event
// handlers where EventNotification is On, and the arrival and removal of cameras and interfaces,
// which SimulatedDevices' calls simulate, the interface and system handlers. Operations and
// errors go to the native logger.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using SpinnakerNET;
using SpinnakerNET.GenApi;
using SpinnakerNET.Internal;
using Spinnaker.GenApi;

namespace Spinnaker.GenTL
{
    /// <summary>
    /// The system: the library's singleton, with its interfaces and its transport-layer node map.
    /// </summary>
    internal sealed class SimulatedSystem
    {
        /// <summary>
        /// The library version: major, minor, type and build.
        /// </summary>
        internal static readonly int[] Version = { 1, 0, 0, 0 };
        internal static readonly SimulatedSystem Instance = new SimulatedSystem();
        internal readonly List<SimulatedInterface> Interfaces = new List<SimulatedInterface>();
        internal readonly SimulatedNodeMap NodeMap = new SimulatedNodeMap("Simulated Transport Layer", Vendor, "GenTL");
        internal readonly IntPtr Handle;

        /// <summary>
        /// The system's handlers of interface arrival and removal, and the interface handlers
        /// registered on the system, which hear of the cameras on every interface.
        /// </summary>
        internal readonly List<SimulatedEventHandler> EventHandlers = new List<SimulatedEventHandler>();
        internal readonly List<SimulatedEventHandler> InterfaceEventHandlers = new List<SimulatedEventHandler>();
        internal const string Vendor = "Simulated Cameras";

        private SimulatedSystem()
        {
            Handle = NativeHeap.Alloc(this);
            SimulatedInterface usb = new SimulatedInterface("USB3 Interface 0");
            usb.Cameras.Add(new SimulatedCamera(usb, "20000001", 0));
            usb.Cameras.Add(new SimulatedCamera(usb, "20000002", 100));
            usb.UpdateCameras();
            Interfaces.Add(usb);
            NodeMap.Add(Text("TLID", "SimulatedTL"), "SystemInformation");
            NodeMap.Add(Text("TLVendorName", Vendor), "SystemInformation");
            NodeMap.Add(Text("TLModelName", NodeMap.ModelName), "SystemInformation");
            NodeMap.Add(Text("TLVersion", string.Join(".", Version)), "SystemInformation");
            NodeMap.Add(Text("TLDisplayName", Vendor + " " + NodeMap.ModelName), "SystemInformation");
            NodeMap.AddEnum("TLType", "SystemInformation", typeof(TLTypeEnum), "USB3Vision", "USB3Vision").Access = AccessMode.RO;
            NodeMap.Add(new SimulatedNode("InterfaceUpdateList", NodeKind.Command), "InterfaceEnumeration");
            SimulatedNode selector = NodeMap.Add(new SimulatedNode("InterfaceSelector", NodeKind.Integer) { Max = Interfaces.Count - 1 }, "InterfaceEnumeration");
            selector.Selected.Add(NodeMap.Add(Text("InterfaceID", null, () => Interfaces[(int)selector.Value].Id), "InterfaceEnumeration"));
            selector.Selected.Add(NodeMap.Add(Text("InterfaceDisplayName", null, () => Interfaces[(int)selector.Value].Id), "InterfaceEnumeration"));
        }

        /// <summary>
        /// The cameras of every interface, as they stood at the interface's last update.
        /// </summary>
        internal List<SimulatedCamera> Cameras
        {
            get { return Interfaces.SelectMany(i => i.Listed).ToList(); }
        }

        /// <summary>
        /// A read-only string feature with a fixed or a live value.
        /// </summary>
        internal static SimulatedNode Text(string name, string value, Func<string> read = null, NodeKind kind = NodeKind.String)
        {
            return new SimulatedNode(name, kind) { Text = value ?? "", ReadText = read, Access = AccessMode.RO };
        }
    }

    /// <summary>
    /// An interface with the cameras on it. Listed is the camera list as of the last update,
    /// which is what the library hands out.
    /// </summary>
    internal sealed class SimulatedInterface
    {
        internal SimulatedInterface(string id)
        {
            Id = id;
            Handle = NativeHeap.Alloc(this);
            NodeMap = new SimulatedNodeMap(id, SimulatedSystem.Vendor, "GenTL");
            NodeMap.Add(SimulatedSystem.Text("InterfaceID", id, null, NodeKind.StringReg), "InterfaceInformation");
            NodeMap.Add(SimulatedSystem.Text("InterfaceDisplayName", id, null, NodeKind.StringReg), "InterfaceInformation");
            NodeMap.AddEnum("InterfaceType", "InterfaceInformation", typeof(InterfaceTypeEnum), "USB3Vision", "USB3Vision").Access = AccessMode.RO;
            NodeMap.Add(new SimulatedNode("DeviceUpdateList", NodeKind.Command) { Executed = () => UpdateCameras() }, "DeviceEnumeration");
            NodeMap.Add(new SimulatedNode("DeviceCount", NodeKind.Integer) { Access = AccessMode.RO, Read = () => Listed.Count }, "DeviceEnumeration");
            SimulatedNode selector = NodeMap.Add(new SimulatedNode("DeviceSelector", NodeKind.Integer) { Rule = () => Listed.Count > 0 ? AccessMode.RW : AccessMode.NA }, "DeviceEnumeration");
            selector.Selected.Add(NodeMap.Add(SimulatedSystem.Text("DeviceID", null, () => Listed[(int)selector.Value].DeviceId), "DeviceEnumeration"));
            selector.Selected.Add(NodeMap.Add(SimulatedSystem.Text("DeviceVendorName", SimulatedSystem.Vendor), "DeviceEnumeration"));
            selector.Selected.Add(NodeMap.Add(SimulatedSystem.Text("DeviceModelName", SimulatedCamera.Model), "DeviceEnumeration"));
            selector.Selected.Add(NodeMap.Add(SimulatedSystem.Text("DeviceSerialNumber", null, () => Listed[(int)selector.Value].SerialNumber), "DeviceEnumeration"));
        }

        internal readonly string Id;
        internal readonly IntPtr Handle;
        internal readonly SimulatedNodeMap NodeMap;
        internal readonly List<SimulatedCamera> Cameras = new List<SimulatedCamera>();
        internal List<SimulatedCamera> Listed = new List<SimulatedCamera>();
        internal readonly List<SimulatedEventHandler> EventHandlers = new List<SimulatedEventHandler>();

        /// <summary>
        /// Takes the cameras now present as the list; true when it differs from the last one.
        /// </summary>
        internal bool UpdateCameras()
        {
            bool changed = !Listed.SequenceEqual(Cameras);
            Listed = new List<SimulatedCamera>(Cameras);
            NodeMap["DeviceSelector"].Max = Math.Max(Listed.Count - 1, 0);
            return changed;
        }
    }

    /// <summary>
    /// A handler registered on a camera or an interface; Message holds the ANSI text of the last
    /// device event it was given.
    /// </summary>
    internal sealed class SimulatedEventHandler
    {
        internal object Handler;
        internal string EventName;
        internal IntPtr Message;

        /// <summary>
        /// Adds the handler, for the named event or for all where the name is null, and gives it
        /// the address of its native end.
        /// </summary>
        internal static unsafe void Register(List<SimulatedEventHandler> handlers, ManagedEventHandler handler, string eventName)
        {
            SimulatedEventHandler registration = new SimulatedEventHandler { Handler = handler, EventName = eventName };
            lock (handlers)
            {
                handlers.Add(registration);
            }
            handler.m_pNativeEvent = (EventHandler*)NativeHeap.Alloc(registration);
        }

        internal static unsafe void Unregister(List<SimulatedEventHandler> handlers, ManagedEventHandler handler)
        {
            lock (handlers)
            {
                foreach (SimulatedEventHandler registration in handlers.FindAll(registration => registration.Handler == handler))
                {
                    Marshal.FreeHGlobal(registration.Message);
                    handlers.Remove(registration);
                }
            }
            NativeHeap.Free(handler.m_pNativeEvent);
            handler.m_pNativeEvent = null;
        }

        /// <summary>
        /// The registrations of handlers of type T for the named event, those for all events
        /// included.
        /// </summary>
        internal static List<SimulatedEventHandler> Of<T>(List<SimulatedEventHandler> handlers, string eventName = null)
        {
            lock (handlers)
            {
                return handlers.FindAll(registration => registration.Handler is T && (registration.EventName == null || registration.EventName == eventName));
            }
        }
    }

    /// <summary>
    /// The calls that plug and unplug the simulated hardware. Each raises the arrival or removal
    /// events at once, on the calling thread, and logs it; the cameras of an interface list it
    /// at their next update.
    /// </summary>
    public static class SimulatedDevices
    {
        private static readonly List<SimulatedCamera> unplugged = new List<SimulatedCamera>();

        /// <summary>
        /// Plugs in the camera with this serial number (digits): one that was unplugged comes back
        /// with its settings, on its interface while that is there; another is a new camera on the
        /// first interface.
        /// </summary>
        public static void ConnectCamera(string serialNumber)
        {
            SimulatedSystem system = SimulatedSystem.Instance;
            SimulatedCamera camera = unplugged.Find(c => c.SerialNumber == serialNumber);
            if (camera == null && system.Interfaces.Exists(i => i.Cameras.Exists(c => c.SerialNumber == serialNumber)))
            {
                return;
            }
            SimulatedInterface owner = camera != null && system.Interfaces.Contains(camera.Interface) ? camera.Interface : system.Interfaces[0];
            camera = camera ?? new SimulatedCamera(owner, serialNumber, (int)(ulong.Parse(serialNumber) % 256));
            unplugged.Remove(camera);
            camera.Interface = owner;
            owner.Cameras.Add(camera);
            Module1.Log(ManagedLoggingLevel.LOG_LEVEL_NOTICE, "Camera " + serialNumber + " arrived on " + owner.Id);
            foreach (SimulatedEventHandler registration in SimulatedEventHandler.Of<ManagedInterfaceEventHandler>(owner.EventHandlers).Concat(SimulatedEventHandler.Of<ManagedInterfaceEventHandler>(system.InterfaceEventHandlers)))
            {
                ((ManagedInterfaceEventHandler)registration.Handler).CallOnDeviceArrival(ulong.Parse(serialNumber));
            }
        }

        /// <summary>
        /// Unplugs the camera with this serial number; a camera that was streaming stops.
        /// </summary>
        public static void DisconnectCamera(string serialNumber)
        {
            SimulatedSystem system = SimulatedSystem.Instance;
            SimulatedCamera camera = system.Interfaces.SelectMany(i => i.Cameras).FirstOrDefault(c => c.SerialNumber == serialNumber);
            if (camera == null)
            {
                return;
            }
            if (camera.Streaming)
            {
                camera.EndAcquisition();
            }
            camera.Interface.Cameras.Remove(camera);
            unplugged.Add(camera);
            Module1.Log(ManagedLoggingLevel.LOG_LEVEL_NOTICE, "Camera " + serialNumber + " was removed from " + camera.Interface.Id);
            foreach (SimulatedEventHandler registration in SimulatedEventHandler.Of<ManagedInterfaceEventHandler>(camera.Interface.EventHandlers).Concat(SimulatedEventHandler.Of<ManagedInterfaceEventHandler>(system.InterfaceEventHandlers)))
            {
                ((ManagedInterfaceEventHandler)registration.Handler).CallOnDeviceRemoval(ulong.Parse(serialNumber));
            }
        }

        /// <summary>
        /// Plugs in an interface with this ID, with no cameras on it.
        /// </summary>
        public static void ConnectInterface(string interfaceId)
        {
            SimulatedSystem system = SimulatedSystem.Instance;
            if (system.Interfaces.Exists(i => i.Id == interfaceId))
            {
                return;
            }
            system.Interfaces.Add(new SimulatedInterface(interfaceId));
            system.NodeMap["InterfaceSelector"].Max = system.Interfaces.Count - 1;
            Module1.Log(ManagedLoggingLevel.LOG_LEVEL_NOTICE, "Interface " + interfaceId + " arrived");
            foreach (SimulatedEventHandler registration in SimulatedEventHandler.Of<ManagedSystemEventHandler>(system.EventHandlers))
            {
                ((ManagedSystemEventHandler)registration.Handler).CallOnInterfaceArrival(interfaceId);
            }
        }

        /// <summary>
        /// Unplugs the interface with this ID, after unplugging its cameras.
        /// </summary>
        public static void DisconnectInterface(string interfaceId)
        {
            SimulatedSystem system = SimulatedSystem.Instance;
            SimulatedInterface gone = system.Interfaces.Find(i => i.Id == interfaceId);
            if (gone == null)
            {
                return;
            }
            foreach (SimulatedCamera camera in gone.Cameras.ToArray())
            {
                DisconnectCamera(camera.SerialNumber);
            }
            system.Interfaces.Remove(gone);
            system.NodeMap["InterfaceSelector"].Max = Math.Max(system.Interfaces.Count - 1, 0);
            Module1.Log(ManagedLoggingLevel.LOG_LEVEL_NOTICE, "Interface " + interfaceId + " was removed");
            foreach (SimulatedEventHandler registration in SimulatedEventHandler.Of<ManagedSystemEventHandler>(system.EventHandlers))
            {
                ((ManagedSystemEventHandler)registration.Handler).CallOnInterfaceRemoval(interfaceId);
            }
        }
    }

    /// <summary>
    /// A camera. Its settings last as long as the process, across Init and DeInit.
    /// </summary>
    internal sealed unsafe class SimulatedCamera
    {
        internal const string Model = "Simulated USB3 Camera";
        internal const int SensorWidth = 640;
        internal const int SensorHeight = 480;

        internal SimulatedCamera(SimulatedInterface owner, string serialNumber, int seed)
        {
            Interface = owner;
            SerialNumber = serialNumber;
            this.seed = seed;
            Handle = NativeHeap.Alloc(this);
            TLDeviceNodeMap = TransportLayerDevice();
            TLStreamNodeMap = Stream();
            NodeMap = Device();
        }

        internal SimulatedInterface Interface;
        internal readonly string SerialNumber;
        internal readonly IntPtr Handle;
        internal readonly SimulatedNodeMap TLDeviceNodeMap;
        internal readonly SimulatedNodeMap TLStreamNodeMap;
        internal readonly SimulatedNodeMap NodeMap;
        internal readonly List<SimulatedEventHandler> EventHandlers = new List<SimulatedEventHandler>();
        internal bool Initialized;
        /// <summary>
        /// The managed device node map while the camera is initialized, shared by every managed
        /// object of this camera.
        /// </summary>
        internal SpinnakerNET.GenApi.NodeMap DeviceNodeMap;
        internal bool Streaming;
        internal BufferOwnership Ownership;
        internal IntPtr[] UserBuffers;
        internal ulong UserBufferSize;
        private readonly int seed;
        private readonly object sync = new object();
        private readonly LinkedList<SimulatedImage> output = new LinkedList<SimulatedImage>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private Timer timer;
        private ulong frameId;
        private ulong bufferId;
        private long acquired;
        private long delivered;
        private long lost;

        internal string DeviceId
        {
            get { return "USB3-" + SerialNumber; }
        }

        internal void Init()
        {
            Initialized = true;
            Module1.Log(ManagedLoggingLevel.LOG_LEVEL_INFO, "Camera " + SerialNumber + " initialized");
        }

        internal void DeInit()
        {
            if (Streaming)
            {
                EndAcquisition();
            }
            Initialized = false;
            Module1.Log(ManagedLoggingLevel.LOG_LEVEL_INFO, "Camera " + SerialNumber + " deinitialized");
        }

        internal void BeginAcquisition()
        {
            lock (sync)
            {
                if (!Initialized)
                {
                    throw NativeError.Of(Error.SPINNAKER_ERR_NOT_INITIALIZED, "Camera " + SerialNumber + " is not initialized");
                }
                if (Streaming)
                {
                    throw NativeError.Of(Error.SPINNAKER_ERR_RESOURCE_IN_USE, "Camera " + SerialNumber + " is already streaming");
                }
                Streaming = true;
                acquired = 0;
                timer = new Timer(FreeRun, null, Period, Timeout.Infinite);
            }
            Module1.Log(ManagedLoggingLevel.LOG_LEVEL_INFO, "Camera " + SerialNumber + " started acquisition");
        }

        internal void EndAcquisition()
        {
            lock (sync)
            {
                if (!Streaming)
                {
                    throw NativeError.Of(Error.SPINNAKER_ERR_NOT_INITIALIZED, "Camera " + SerialNumber + " is not streaming");
                }
                Streaming = false;
                timer.Dispose();
                foreach (SimulatedImage image in output)
                {
                    image.Free();
                }
                output.Clear();
                Monitor.PulseAll(sync);
            }
            Module1.Log(ManagedLoggingLevel.LOG_LEVEL_INFO, "Camera " + SerialNumber + " ended acquisition");
        }

        /// <summary>
        /// Waits up to timeout milliseconds for the oldest delivered frame (or, in NewestFirst
        /// handling, the newest).
        /// </summary>
        internal SimulatedImage GetNextImage(ulong timeout)
        {
            Stopwatch waited = Stopwatch.StartNew();
            lock (sync)
            {
                while (output.Count == 0)
                {
                    if (!Streaming)
                    {
                        throw NativeError.Of(Error.SPINNAKER_ERR_NOT_INITIALIZED, "Camera " + SerialNumber + " is not streaming");
                    }
                    long remaining = (long)timeout - waited.ElapsedMilliseconds;
                    if (timeout <= int.MaxValue && remaining <= 0)
                    {
                        throw NativeError.Of(Error.SPINNAKER_ERR_TIMEOUT, "No image arrived from camera " + SerialNumber + " within " + timeout + " ms");
                    }
                    Monitor.Wait(sync, timeout > int.MaxValue ? Timeout.Infinite : (int)remaining);
                }
                SimulatedImage image = output.First.Value;
                output.RemoveFirst();
                image.InUse = true;
                return image;
            }
        }

        /// <summary>
        /// The frame rate the camera runs at: the set one when enabled, else the fastest that the
        /// exposure time allows, up to 60 Hz.
        /// </summary>
        internal double FrameRate
        {
            get
            {
                double fastest = Math.Min(60, 1e6 / NodeMap["ExposureTime"].Value);
                return NodeMap["AcquisitionFrameRateEnable"].Value != 0 ? Math.Min(NodeMap["AcquisitionFrameRate"].Value, fastest) : fastest;
            }
        }

        /// <summary>
        /// The bytes of one frame at the current size and pixel format.
        /// </summary>
        internal long PayloadSize
        {
            get { return (long)NodeMap["Width"].Value * (long)NodeMap["Height"].Value * SimulatedImage.Bits((PixelFormatEnums)(int)NodeMap["PixelFormat"].Value) / 8; }
        }

        private int Period
        {
            get { return (int)(1000 / FrameRate); }
        }

        private bool Is(string enumeration, string entry)
        {
            return NodeMap[enumeration].Value == NodeMap[enumeration].Entry(entry).Value;
        }

        private void FreeRun(object state)
        {
            if (Is("TriggerMode", "Off"))
            {
                Deliver();
            }
            lock (sync)
            {
                if (Streaming)
                {
                    timer.Change(Period, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Takes a frame: each registered image handler gets a copy of its own, to dispose, or
        /// else the frame goes to the stream's buffers (Queue). Then the end of its exposure is a
        /// device event where EventNotification is On.
        /// </summary>
        private void Deliver()
        {
            SimulatedImage image;
            List<SimulatedEventHandler> handlers;
            lock (sync)
            {
                long limit = Is("AcquisitionMode", "SingleFrame") ? 1 : Is("AcquisitionMode", "MultiFrame") ? (long)NodeMap["AcquisitionFrameCount"].Value : long.MaxValue;
                if (!Streaming || acquired >= limit)
                {
                    return;
                }
                acquired++;
                image = NewFrame();
                handlers = SimulatedEventHandler.Of<ManagedImageEventHandler>(EventHandlers);
                if (handlers.Count == 0)
                {
                    Queue(image);
                }
                else
                {
                    delivered++;
                }
            }
            ulong frameId = image.FrameID;
            foreach (SimulatedEventHandler registration in handlers)
            {
                SimulatedImage copy = new SimulatedImage { InUse = true };
                image.CopyTo(copy);
                ((ManagedImageEventHandler)registration.Handler).CallOnImageEvent(new ManagedImage((ImagePtr*)NativeHeap.Alloc(copy)));
            }
            if (handlers.Count > 0)
            {
                image.Free();
            }
            if (Is("EventNotification", "On"))
            {
                RaiseDeviceEvent("EventExposureEnd", "ExposureEnd of frame " + frameId);
            }
        }

        /// <summary>
        /// Gives each device event handler registered for the event, or for all, the event's name
        /// and message.
        /// </summary>
        private void RaiseDeviceEvent(string eventName, string message)
        {
            foreach (SimulatedEventHandler registration in SimulatedEventHandler.Of<ManagedDeviceEventHandler>(EventHandlers, eventName))
            {
                Marshal.FreeHGlobal(registration.Message);
                registration.Message = Marshal.StringToHGlobalAnsi(message);
                ((ManagedDeviceEventHandler)registration.Handler).CallOnDeviceEvent(eventName);
            }
        }

        /// <summary>
        /// Takes a frame into the stream's buffers as its buffer handling mode says; a frame that
        /// finds no free buffer, or that pushes one out, counts as lost.
        /// </summary>
        private void Queue(SimulatedImage image)
        {
            string handling = TLStreamNodeMap["StreamBufferHandlingMode"].ValueString();
            if (output.Count >= BufferCount && handling == "OldestFirst")
            {
                image.Free();
                lost++;
                return;
            }
            while (output.Count > 0 && (output.Count >= BufferCount || handling == "NewestOnly"))
            {
                LinkedListNode<SimulatedImage> dropped = handling == "NewestFirst" ? output.Last : output.First;
                dropped.Value.Free();
                output.Remove(dropped);
                lost++;
            }
            if (handling == "NewestFirst")
            {
                output.AddFirst(image);
            }
            else
            {
                output.AddLast(image);
            }
            delivered++;
            Monitor.PulseAll(sync);
        }

        private long BufferCount
        {
            get { return TLStreamNodeMap["StreamBufferCountMode"].ValueString() == "Manual" ? (long)TLStreamNodeMap["StreamBufferCountManual"].Value : 10; }
        }

        /// <summary>
        /// A frame of the current size and format, in the next user buffer when the user owns
        /// the buffers and they are large enough. Each sample is (x + 2y + 7 frame + seed) mod 256
        /// over sensor coordinates, through the look-up table while LUTEnable is on; colour
        /// formats shift green by 85 and blue by 170, and Mono16 puts x xor y in the low byte.
        /// </summary>
        private SimulatedImage NewFrame()
        {
            SimulatedImage image = new SimulatedImage();
            PixelFormatEnums format = (PixelFormatEnums)(int)NodeMap["PixelFormat"].Value;
            int width = (int)NodeMap["Width"].Value;
            int height = (int)NodeMap["Height"].Value;
            int offsetX = (int)NodeMap["OffsetX"].Value;
            int offsetY = (int)NodeMap["OffsetY"].Value;
            IntPtr data = IntPtr.Zero;
            if (Ownership == BufferOwnership.User && UserBuffers != null && UserBufferSize >= (ulong)PayloadSize)
            {
                data = UserBuffers[bufferId % (ulong)UserBuffers.Length];
            }
            image.Reset(width, height, offsetX, offsetY, format, data);
            image.ID = bufferId++;
            image.FrameID = frameId++;
            image.TimeStamp = (ulong)clock.Elapsed.Ticks * 100;
            byte* to = (byte*)image.Data;
            byte[] lut = NodeMap["LUTEnable"].Value != 0 ? NodeMap["LUTValueAll"].ReadBytes() : null;
            for (int y = offsetY; y < offsetY + height; y++)
            {
                for (int x = offsetX; x < offsetX + width; x++)
                {
                    int sample = (x + 2 * y + 7 * (int)image.FrameID + seed) & 0xFF;
                    sample = lut == null ? sample : BitConverter.ToInt32(lut, sample * 4);
                    switch (format)
                    {
                        case PixelFormatEnums.Mono16:
                            *(ushort*)to = (ushort)(sample << 8 | ((x ^ y) & 0xFF));
                            to += 2;
                            break;
                        case PixelFormatEnums.RGB8:
                            *to++ = (byte)sample;
                            *to++ = (byte)(sample + 85);
                            *to++ = (byte)(sample + 170);
                            break;
                        case PixelFormatEnums.BayerRG8:
                            *to++ = (byte)(sample + ((x & 1) == 0 && (y & 1) == 0 ? 0 : (x & 1) == 1 && (y & 1) == 1 ? 170 : 85));
                            break;
                        default:
                            *to++ = (byte)sample;
                            break;
                    }
                }
            }
            if (NodeMap["InferenceEnable"].Value != 0)
            {
                image.Inference = Infer(image, Is("InferenceNetworkTypeSelector", "Detection"));
            }
            return image;
        }

        /// <summary>
        /// The inference the camera runs on a frame when InferenceEnable is on: its network sees
        /// the brightest quarter of the frame, with the quarter's number (0 top left to 3 bottom
        /// right) as the class and its mean brightness as the confidence; a detection network
        /// also gives the quarter as a rectangle box.
        /// </summary>
        private static SimulatedInference Infer(SimulatedImage image, bool detection)
        {
            double[] sums = new double[4];
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    int r, g, b;
                    image.Sample(x, y, true, out r, out g, out b);
                    sums[y * 2 / image.Height * 2 + x * 2 / image.Width] += SimulatedImage.Luma(r, g, b);
                }
            }
            int best = Array.IndexOf(sums, sums.Max());
            int width = image.Width / 2;
            int height = image.Height / 2;
            float confidence = (float)(sums[best] / (width * height) / 65535);
            InferenceBoundingBox box = new InferenceBoundingBox
            {
                boxType = (int)InferenceBoundingBoxType.RECTANGLE,
                classId = (short)best,
                confidence = confidence,
                topLeftX = (short)(best % 2 * width),
                topLeftY = (short)(best / 2 * height),
                bottomRightX = (short)(best % 2 * width + width - 1),
                bottomRightY = (short)(best / 2 * height + height - 1),
            };
            return new SimulatedInference { Result = best, Confidence = confidence, FrameId = (long)image.FrameID, Boxes = detection ? new[] { box } : new InferenceBoundingBox[0] };
        }

        private SimulatedNodeMap TransportLayerDevice()
        {
            SimulatedNodeMap map = new SimulatedNodeMap(Model, SimulatedSystem.Vendor, "GenTL");
            // Its strings are string registers, as a GenTL producer describes them.
            map.Add(SimulatedSystem.Text("DeviceID", DeviceId, null, NodeKind.StringReg), "DeviceInformation");
            map.Add(new SimulatedNode("DeviceSerialNumber", NodeKind.StringReg) { Text = SerialNumber, Length = 16, Access = AccessMode.RO }, "DeviceInformation");
            map.Add(SimulatedSystem.Text("DeviceVendorName", SimulatedSystem.Vendor, null, NodeKind.StringReg), "DeviceInformation");
            map.Add(SimulatedSystem.Text("DeviceModelName", Model, null, NodeKind.StringReg), "DeviceInformation");
            map.AddEnum("DeviceType", "DeviceInformation", typeof(DeviceTypeEnum), "USB3Vision", "USB3Vision").Access = AccessMode.RO;
            map.Add(SimulatedSystem.Text("DeviceDisplayName", SimulatedSystem.Vendor + " " + Model + " (" + SerialNumber + ")", null, NodeKind.StringReg), "DeviceInformation");
            SimulatedNode access = map.AddEnum("DeviceAccessStatus", "DeviceInformation", typeof(DeviceAccessStatusEnum), "ReadWrite", "ReadWrite", "OpenReadWrite");
            access.Access = AccessMode.RO;
            access.Read = () => access.Entry(Initialized ? "OpenReadWrite" : "ReadWrite").Value;
            map.Add(SimulatedSystem.Text("DeviceVersion", "1.0", null, NodeKind.StringReg), "DeviceInformation");
            map.Add(SimulatedSystem.Text("DeviceUserID", null, () => NodeMap["DeviceUserID"].Text, NodeKind.StringReg), "DeviceInformation");
            map.Add(SimulatedSystem.Text("DeviceDriverVersion", string.Join(".", SimulatedSystem.Version), null, NodeKind.StringReg), "DeviceInformation");
            map.Add(new SimulatedNode("DeviceIsUpdater", NodeKind.Boolean) { Access = AccessMode.RO }, "DeviceInformation");
            map.Add(new SimulatedNode("DeviceLinkSpeed", NodeKind.Integer) { Value = 500000000, Max = 500000000, Unit = "Bps", Access = AccessMode.RO }, "DeviceInformation");
            map.AddEnum("DeviceCurrentSpeed", "DeviceInformation", typeof(DeviceCurrentSpeedEnum), "SuperSpeed", "SuperSpeed").Access = AccessMode.RO;
            map.Add(new SimulatedNode("DeviceU3VProtocol", NodeKind.Boolean) { Value = 1, Access = AccessMode.RO }, "DeviceInformation");
            map.AddEnum("DeviceEndianessMechanism", "DeviceInformation", typeof(DeviceEndianessMechanismEnum), "Standard", "Standard").Access = AccessMode.RO;
            map.Add(SimulatedSystem.Text("DeviceInstanceId", Interface.Id + "\\" + SerialNumber, null, NodeKind.StringReg), "DeviceInformation");
            map.Add(SimulatedSystem.Text("DeviceLocation", Interface.Id + ", port " + Interface.Cameras.Count, null, NodeKind.StringReg), "DeviceInformation");
            map.Add(SimulatedSystem.Text("DevicePortId", Interface.Cameras.Count.ToString(), null, NodeKind.StringReg), "DeviceInformation");
            // The GigE Vision force-IP values, which GevDeviceForceIP gives the camera as its
            // current IP configuration.
            SimulatedNode forceAddress = map.Add(new SimulatedNode("GevDeviceForceIPAddress", NodeKind.Integer) { Max = uint.MaxValue }, "DeviceControl");
            SimulatedNode forceMask = map.Add(new SimulatedNode("GevDeviceForceSubnetMask", NodeKind.Integer) { Max = uint.MaxValue }, "DeviceControl");
            SimulatedNode forceGateway = map.Add(new SimulatedNode("GevDeviceForceGateway", NodeKind.Integer) { Max = uint.MaxValue }, "DeviceControl");
            map.Add(new SimulatedNode("GevDeviceForceIP", NodeKind.Command) { Executed = () =>
            {
                NodeMap["GevCurrentIPAddress"].Value = forceAddress.Value;
                NodeMap["GevCurrentSubnetMask"].Value = forceMask.Value;
                NodeMap["GevCurrentDefaultGateway"].Value = forceGateway.Value;
            } }, "DeviceControl");
            return map;
        }

        private SimulatedNodeMap Stream()
        {
            SimulatedNodeMap map = new SimulatedNodeMap(Model, SimulatedSystem.Vendor, "GenTL");
            map.Add(SimulatedSystem.Text("StreamID", "Stream0"), "StreamInformation");
            map.AddEnum("StreamType", "StreamInformation", typeof(StreamTypeEnum), "USB3Vision", "USB3Vision").Access = AccessMode.RO;
            map.AddEnum("StreamBufferCountMode", "BufferHandlingControl", typeof(StreamBufferCountModeEnum), "Manual", "Manual", "Auto");
            map.Add(new SimulatedNode("StreamBufferCountManual", NodeKind.Integer) { Value = 10, Min = 1, Max = 100, Rule = UnlessStreaming }, "BufferHandlingControl");
            map.Add(new SimulatedNode("StreamBufferCountResult", NodeKind.Integer) { Access = AccessMode.RO, Read = () => BufferCount }, "BufferHandlingControl");
            map.AddEnum("StreamBufferHandlingMode", "BufferHandlingControl", typeof(StreamBufferHandlingModeEnum), "OldestFirst", "OldestFirst", "OldestFirstOverwrite", "NewestOnly", "NewestFirst");
            map.Add(new SimulatedNode("StreamDeliveredFrameCount", NodeKind.Integer) { Access = AccessMode.RO, Read = () => delivered }, "StreamDiagnostics");
            map.Add(new SimulatedNode("StreamLostFrameCount", NodeKind.Integer) { Access = AccessMode.RO, Read = () => lost }, "StreamDiagnostics");
            map.Add(new SimulatedNode("StreamIsGrabbing", NodeKind.Boolean) { Access = AccessMode.RO, Read = () => Streaming ? 1 : 0 }, "StreamDiagnostics");
            return map;
        }

        private AccessMode UnlessStreaming()
        {
            return Streaming ? AccessMode.RO : AccessMode.RW;
        }

        private SimulatedNodeMap Device()
        {
            SimulatedNodeMap map = new SimulatedNodeMap(Model, SimulatedSystem.Vendor, "USB");
            Func<AccessMode> triggerOff = () => Is("TriggerMode", "Off") ? AccessMode.RW : AccessMode.RO;
            map.Add(SimulatedSystem.Text("DeviceVendorName", SimulatedSystem.Vendor), "DeviceControl");
            map.Add(SimulatedSystem.Text("DeviceModelName", Model), "DeviceControl");
            map.Add(SimulatedSystem.Text("DeviceSerialNumber", SerialNumber), "DeviceControl");
            map.Add(SimulatedSystem.Text("DeviceVersion", "1.0"), "DeviceControl");
            map.Add(new SimulatedNode("DeviceUserID", NodeKind.String), "DeviceControl");
            map.Add(new SimulatedNode("DeviceMaxThroughput", NodeKind.Integer) { Unit = "Bps", Access = AccessMode.RO, Read = () => (long)(PayloadSize * FrameRate) }, "DeviceControl");
            map.Add(new SimulatedNode("SensorWidth", NodeKind.Integer) { Value = SensorWidth, Max = SensorWidth, Access = AccessMode.RO }, "ImageFormatControl");
            map.Add(new SimulatedNode("SensorHeight", NodeKind.Integer) { Value = SensorHeight, Max = SensorHeight, Access = AccessMode.RO }, "ImageFormatControl");
            map.Add(new SimulatedNode("WidthMax", NodeKind.Integer) { Value = SensorWidth, Max = SensorWidth, Access = AccessMode.RO }, "ImageFormatControl");
            map.Add(new SimulatedNode("HeightMax", NodeKind.Integer) { Value = SensorHeight, Max = SensorHeight, Access = AccessMode.RO }, "ImageFormatControl");
            SimulatedNode width = map.Add(new SimulatedNode("Width", NodeKind.Integer) { Value = SensorWidth, Min = 8, Max = SensorWidth, Increment = 2, Rule = UnlessStreaming }, "ImageFormatControl");
            SimulatedNode height = map.Add(new SimulatedNode("Height", NodeKind.Integer) { Value = SensorHeight, Min = 8, Max = SensorHeight, Increment = 2, Rule = UnlessStreaming }, "ImageFormatControl");
            SimulatedNode offsetX = map.Add(new SimulatedNode("OffsetX", NodeKind.Integer) { Max = 0, Increment = 2, Rule = UnlessStreaming }, "ImageFormatControl");
            SimulatedNode offsetY = map.Add(new SimulatedNode("OffsetY", NodeKind.Integer) { Max = 0, Increment = 2, Rule = UnlessStreaming }, "ImageFormatControl");
            width.Written = () => offsetX.Max = SensorWidth - width.Value;
            height.Written = () => offsetY.Max = SensorHeight - height.Value;
            offsetX.Written = () => width.Max = SensorWidth - offsetX.Value;
            offsetY.Written = () => height.Max = SensorHeight - offsetY.Value;
            map.AddEnum("PixelFormat", "ImageFormatControl", typeof(PixelFormatEnums), "Mono8", "Mono8", "Mono16", "RGB8", "BayerRG8", "Polarized8").Rule = UnlessStreaming;
            map.AddEnum("AdcBitDepth", "ImageFormatControl", null, "Bit8", "Bit8", "Bit10", "Bit12").Rule = UnlessStreaming;
            map.AddEnum("AcquisitionMode", "AcquisitionControl", null, "Continuous", "Continuous", "SingleFrame", "MultiFrame").Rule = UnlessStreaming;
            map.Add(new SimulatedNode("AcquisitionFrameCount", NodeKind.Integer) { Value = 10, Min = 1, Max = 10000, Rule = UnlessStreaming }, "AcquisitionControl");
            SimulatedNode rateEnable = map.Add(new SimulatedNode("AcquisitionFrameRateEnable", NodeKind.Boolean), "AcquisitionControl");
            map.Add(new SimulatedNode("AcquisitionFrameRate", NodeKind.Float) { Value = 30, Min = 1, Max = 60, Unit = "Hz", Rule = () => rateEnable.Value != 0 ? AccessMode.RW : AccessMode.RO }, "AcquisitionControl");
            map.Add(new SimulatedNode("AcquisitionResultingFrameRate", NodeKind.Float) { Max = 60, Unit = "Hz", Access = AccessMode.RO, Read = () => FrameRate }, "AcquisitionControl");
            map.AddEnum("ExposureMode", "AcquisitionControl", typeof(ExposureModeEnums), "Timed", "Timed");
            map.AddEnum("ExposureAuto", "AcquisitionControl", typeof(ExposureAutoEnums), "Off", "Off", "Once", "Continuous");
            map.Add(new SimulatedNode("ExposureTime", NodeKind.Float) { Value = 10000, Min = 10, Max = 1000000, Unit = "us", Rule = () => Is("ExposureAuto", "Off") ? AccessMode.RW : AccessMode.RO }, "AcquisitionControl");
            SimulatedNode selector = map.AddEnum("TriggerSelector", "AcquisitionControl", typeof(TriggerSelectorEnums), "FrameStart", "AcquisitionStart", "FrameStart");
            selector.Rule = triggerOff;
            selector.Selected.Add(map.AddEnum("TriggerMode", "AcquisitionControl", typeof(TriggerModeEnums), "Off", "Off", "On"));
            selector.Selected.Add(map.AddEnum("TriggerSource", "AcquisitionControl", typeof(TriggerSourceEnums), "Line0", "Software", "Line0"));
            map["TriggerSource"].Rule = triggerOff;
            map.Add(new SimulatedNode("TriggerSoftware", NodeKind.Command) { Executed = Deliver, Rule = () => Is("TriggerMode", "On") && Is("TriggerSource", "Software") ? AccessMode.RW : AccessMode.NA }, "AcquisitionControl");
            map.AddEnum("GainAuto", "AnalogControl", typeof(GainAutoEnums), "Off", "Off", "Once", "Continuous");
            map.Add(new SimulatedNode("Gain", NodeKind.Float) { Max = 48, Unit = "dB", Rule = () => Is("GainAuto", "Off") ? AccessMode.RW : AccessMode.RO }, "AnalogControl");
            map.AddEnum("BalanceWhiteAuto", "AnalogControl", null, "Off", "Off", "Once", "Continuous");
            SimulatedNode eventSelector = map.AddEnum("EventSelector", "EventControl", typeof(EventSelectorEnums), "ExposureEnd", "ExposureEnd");
            eventSelector.Selected.Add(map.AddEnum("EventNotification", "EventControl", typeof(EventNotificationEnums), "Off", "Off", "On"));
            map.Add(new SimulatedNode("InferenceEnable", NodeKind.Boolean), "InferenceControl");
            map.AddEnum("InferenceNetworkTypeSelector", "InferenceControl", null, "Detection", "Classification", "Detection");
            // The GigE Vision IP configuration: the methods the camera may take its address by,
            // the address it has, and the persistent one.
            map.Add(new SimulatedNode("GevCurrentIPConfigurationLLA", NodeKind.Boolean) { Value = 1 }, "TransportLayerControl");
            map.Add(new SimulatedNode("GevCurrentIPConfigurationDHCP", NodeKind.Boolean) { Value = 1 }, "TransportLayerControl");
            map.Add(new SimulatedNode("GevCurrentIPConfigurationPersistentIP", NodeKind.Boolean), "TransportLayerControl");
            foreach (string name in new[] { "GevCurrentIPAddress", "GevCurrentSubnetMask", "GevCurrentDefaultGateway" })
            {
                map.Add(new SimulatedNode(name, NodeKind.Integer) { Max = uint.MaxValue, Access = AccessMode.RO }, "TransportLayerControl");
            }
            foreach (string name in new[] { "GevPersistentIPAddress", "GevPersistentSubnetMask", "GevPersistentDefaultGateway" })
            {
                map.Add(new SimulatedNode(name, NodeKind.Integer) { Max = uint.MaxValue }, "TransportLayerControl");
            }
            // The look-up table frames pass through while LUTEnable is on: LUTValue is the entry
            // at LUTIndex, LUTValueAll the whole table in little-endian words, the order in which
            // a USB3 Vision device (one with U3VCPCapability) gives its registers.
            map.Add(new SimulatedNode("U3VCPCapability", NodeKind.Integer) { Access = AccessMode.RO }, "TransportLayerControl");
            map.Add(new SimulatedNode("LUTEnable", NodeKind.Boolean), "LUTControl");
            map.AddEnum("LUTSelector", "LUTControl", typeof(LUTSelectorEnums), "LUT1", "LUT1");
            SimulatedNode lutIndex = map.Add(new SimulatedNode("LUTIndex", NodeKind.Integer) { Max = 255 }, "LUTControl");
            SimulatedNode lutAll = map.Add(new SimulatedNode("LUTValueAll", NodeKind.Register) { Length = 1024, Bytes = Enumerable.Range(0, 256).SelectMany(i => BitConverter.GetBytes(i)).ToArray() }, "LUTControl");
            SimulatedNode lutValue = map.Add(new SimulatedNode("LUTValue", NodeKind.Integer) { Max = 255, Read = () => BitConverter.ToInt32(lutAll.Bytes, (int)lutIndex.Value * 4) }, "LUTControl");
            lutValue.Written = () => BitConverter.GetBytes((int)lutValue.Value).CopyTo(lutAll.Bytes, (int)lutIndex.Value * 4);
            // One file on the camera. FileOperationExecute runs the selected operation: Open (in
            // FileOpenMode, at offset 0; Write empties the file), Write (FileAccessLength bytes of
            // FileAccessBuffer onto the end of the file), Read (up to FileAccessLength bytes from
            // FileAccessOffset into the buffer), Close; each moves the offset by its
            // FileOperationResult bytes and fails when the file is not open for it.
            List<byte> file = new List<byte>();
            string opened = null;
            map.AddEnum("FileSelector", "FileAccessControl", typeof(FileSelectorEnums), "UserFile1", "UserFile1");
            SimulatedNode operation = map.AddEnum("FileOperationSelector", "FileAccessControl", typeof(FileOperationSelectorEnums), "Open", "Open", "Close", "Read", "Write");
            SimulatedNode openMode = map.AddEnum("FileOpenMode", "FileAccessControl", typeof(FileOpenModeEnums), "Read", "Read", "Write");
            SimulatedNode buffer = map.Add(new SimulatedNode("FileAccessBuffer", NodeKind.Register) { Length = 256, Bytes = new byte[256] }, "FileAccessControl");
            SimulatedNode offset = map.Add(new SimulatedNode("FileAccessOffset", NodeKind.Integer), "FileAccessControl");
            SimulatedNode length = map.Add(new SimulatedNode("FileAccessLength", NodeKind.Integer) { Value = 256, Min = 1, Max = 256 }, "FileAccessControl");
            SimulatedNode status = map.AddEnum("FileOperationStatus", "FileAccessControl", typeof(FileOperationStatusEnums), "Success", "Success", "Failure");
            status.Access = AccessMode.RO;
            SimulatedNode result = map.Add(new SimulatedNode("FileOperationResult", NodeKind.Integer) { Access = AccessMode.RO }, "FileAccessControl");
            map.Add(new SimulatedNode("FileSize", NodeKind.Integer) { Access = AccessMode.RO, Read = () => file.Count }, "FileAccessControl");
            map.Add(new SimulatedNode("FileOperationExecute", NodeKind.Command) { Executed = () =>
            {
                string op = operation.ValueString();
                bool ok = op == "Open" ? opened == null : op == "Close" ? opened != null : opened == op;
                result.Value = 0;
                if (ok && op == "Open")
                {
                    opened = openMode.ValueString();
                    offset.Value = 0;
                    if (opened == "Write")
                    {
                        file.Clear();
                    }
                }
                else if (ok && op == "Close")
                {
                    opened = null;
                }
                else if (ok && op == "Write")
                {
                    result.Value = length.Value;
                    file.AddRange(buffer.Bytes.Take((int)length.Value));
                }
                else if (ok && op == "Read")
                {
                    result.Value = Math.Min(length.Value, file.Count - offset.Value);
                    file.CopyTo((int)offset.Value, buffer.Bytes, 0, (int)result.Value);
                }
                offset.Value += result.Value;
                status.Value = status.Entry(ok ? "Success" : "Failure").Value;
            } }, "FileAccessControl");
            return map;
        }
    }
}
