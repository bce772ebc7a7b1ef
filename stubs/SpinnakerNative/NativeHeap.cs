// Stand-in for the native camera library's heap, its errors, its logger and the static helpers
// that SpinnakerNET calls in it (Spinnaker.Module1, SpinnakerNET.Module1, NativeMethods,
// Spinnaker.GenApi.Node and Port, integer_node, registry_node, SpinnakerNET.Helper). A native
// pointer is the value of a GCHandle to the simulated object behind it; NativeHeap maps it back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using SpinnakerNET;
using SpinnakerNET.Internal;

namespace SpinnakerNET.Internal
{
    /// <summary>
    /// Gives each simulated native object an address, so that SpinnakerNET holds it through its
    /// native pointer types, and maps the address back to the object.
    /// </summary>
    internal static unsafe class NativeHeap
    {
        /// <summary>
        /// The address stays valid until Free; the object lives at least as long.
        /// </summary>
        internal static IntPtr Alloc(object target)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(target));
        }

        /// <summary>
        /// Gives null for a null address or an object of another type, as a native dynamic cast.
        /// </summary>
        internal static T Get<T>(void* address) where T : class
        {
            return address == null ? null : GCHandle.FromIntPtr((IntPtr)address).Target as T;
        }

        internal static void Free(void* address)
        {
            if (address != null)
            {
                GCHandle.FromIntPtr((IntPtr)address).Free();
            }
        }
    }

    /// <summary>
    /// The errors of the native library, as SpinnakerNET hands them on: a SpinnakerException with
    /// the error code, the native source location and the library's build time under the Native.*
    /// data keys.
    /// </summary>
    internal static class NativeError
    {
        internal static SpinnakerException Of(Error code, string message, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            SpinnakerException exception = new SpinnakerException(message, code);
            DateTime built = File.GetLastWriteTime(typeof(NativeError).Assembly.Location);
            exception.Data["Native.FileName"] = Path.GetFileName(file);
            exception.Data["Native.LineNumber"] = line;
            exception.Data["Native.BuildDate"] = built.ToString("MMM dd yyyy", CultureInfo.InvariantCulture);
            exception.Data["Native.BuildTime"] = built.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            exception.Data["Native.ErrorMessage"] = message;
            Spinnaker.Module1.Log(ManagedLoggingLevel.LOG_LEVEL_ERROR, message);
            return exception;
        }
    }
}

namespace Spinnaker
{
    /// <summary>
    /// Native allocation and the logging redirectors of the native logger.
    /// </summary>
    internal static unsafe class Module1
    {
        /// <summary>
        /// The delegates of the logging redirectors, by redirector address; the native logger
        /// calls each with the data of an event.
        /// </summary>
        internal static readonly Dictionary<IntPtr, OnLoggingEventDelegate> LoggingRedirectors = new Dictionary<IntPtr, OnLoggingEventDelegate>();

        internal static void* @new(ulong size)
        {
            return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
        }

        internal static void delete(void* block)
        {
            lock (LoggingRedirectors)
            {
                LoggingRedirectors.Remove((IntPtr)block);
            }
            Marshal.FreeHGlobal((IntPtr)block);
        }

        /// <summary>
        /// Logs one event of the native library: it reaches the logging redirectors and the
        /// registered logging handlers when its level is at or above the logger's priority, that
        /// is when its number is at most the priority's (OFF lets none through).
        /// </summary>
        internal static void Log(ManagedLoggingLevel level, string message)
        {
            ManagedLogger logger = ManagedLogger.Instance;
            if (level < ManagedLoggingLevel.LOG_LEVEL_FATAL || level > logger.GetLoggingCallbackPriority())
            {
                return;
            }
            LoggingEventData data = new LoggingEventData
            {
                Message = message,
                Logger = "SpinnakerCallback",
                Level = level,
                Timestamp = DateTime.Now,
                ThreadName = Thread.CurrentThread.Name ?? Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture),
                Domain = AppDomain.CurrentDomain.FriendlyName,
            };
            lock (LoggingRedirectors)
            {
                IntPtr handle = NativeHeap.Alloc(data);
                foreach (OnLoggingEventDelegate redirector in new List<OnLoggingEventDelegate>(LoggingRedirectors.Values))
                {
                    redirector((LoggingEventDataPtr*)handle);
                }
                NativeHeap.Free((void*)handle);
                logger.Log(new ManagedLoggingEventData(data.Message, data.Logger, data.Level, data.Timestamp, data.ThreadName, null, data.Domain, null));
            }
        }

        internal static SpinnakerNET.LoggingEventRedirector* ManagedLoggingEventNew(SpinnakerNET.LoggingEventRedirector* block, OnLoggingEventDelegate onLoggingEvent, int references)
        {
            lock (LoggingRedirectors)
            {
                LoggingRedirectors[(IntPtr)block] = onLoggingEvent;
            }
            return block;
        }
    }
}

namespace Spinnaker
{
    /// <summary>
    /// The data of one logging event, as the native logger hands it to a redirector.
    /// </summary>
    internal sealed class LoggingEventData
    {
        internal string Message;
        internal string Logger;
        internal ManagedLoggingLevel Level;
        internal DateTime Timestamp;
        internal string ThreadName;
        internal string Domain;
    }
}

namespace SpinnakerNET
{
    /// <summary>
    /// The C runtime's allocation.
    /// </summary>
    internal static unsafe class Module1
    {
        internal static void* malloc(ulong size)
        {
            return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
        }

        internal static void free(void* block)
        {
            Marshal.FreeHGlobal((IntPtr)block);
        }
    }

    /// <summary>
    /// Native helpers of events and inference results. A native event is a SimulatedEventHandler;
    /// an inference result is an InferenceBoundingBox[], and a box lies in memory of its own.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        internal static sbyte* GetDeviceEventMessage(Spinnaker.Event* nativeEvent)
        {
            return (sbyte*)NativeHeap.Get<Spinnaker.GenTL.SimulatedEventHandler>(nativeEvent).Message;
        }

        internal static string ManagedString(sbyte* text)
        {
            return Helper.ToManagedString(text);
        }

        /// <summary>
        /// The version of the inference chunk's layout.
        /// </summary>
        internal static sbyte GetVersion(Spinnaker.InferenceBoundingBoxResult* result)
        {
            return 1;
        }

        internal static short GetNumBoundingBox(Spinnaker.InferenceBoundingBoxResult* result)
        {
            return (short)NativeHeap.Get<Spinnaker.InferenceBoundingBox[]>(result).Length;
        }

        internal static sbyte GetBoundingBoxSize(Spinnaker.InferenceBoundingBoxResult* result)
        {
            return (sbyte)sizeof(Spinnaker.InferenceBoundingBox);
        }

        internal static void Delete(Spinnaker.InferenceBoundingBoxResult* result)
        {
            NativeHeap.Free(result);
        }

        internal static void Delete(Spinnaker.InferenceBoundingBox* box)
        {
            Marshal.FreeHGlobal((IntPtr)box);
        }
    }

    /// <summary>
    /// Reads the message of a device event handler's last event.
    /// </summary>
    internal static unsafe class Helper
    {
        internal static sbyte* GetDeviceEventMessage(Spinnaker.EventHandler* handler)
        {
            return (sbyte*)NativeHeap.Get<Spinnaker.GenTL.SimulatedEventHandler>(handler).Message;
        }

        internal static string ToManagedString(sbyte* text)
        {
            return text == null ? null : new string(text);
        }
    }
}

namespace Spinnaker.GenApi
{
    /// <summary>
    /// The casts of a node handle to its views; each gives null where the node lacks the view.
    /// </summary>
    internal static unsafe class Node
    {
        internal static INode* To_INodePtr(IntPtr handle)
        {
            return NativeHeap.Get<SimulatedNode>((void*)handle) != null ? (INode*)handle : null;
        }

        internal static ISelector* To_ISelectorPtr(IntPtr handle)
        {
            SimulatedNode node = NativeHeap.Get<SimulatedNode>((void*)handle);
            return node != null && node.Selected.Count > 0 ? (ISelector*)handle : null;
        }

        /// <summary>
        /// True for a handle that is no live node.
        /// </summary>
        internal static bool isNull(IntPtr handle)
        {
            return To_INodePtr(handle) == null;
        }
    }

    internal static unsafe class Port
    {
        internal static IPort* To_IPortPtr(IntPtr handle)
        {
            SimulatedNode node = NativeHeap.Get<SimulatedNode>((void*)handle);
            return node != null && node.Kind == NodeKind.Port ? (IPort*)handle : null;
        }

        /// <summary>
        /// A port node belongs to its node map, which outlives every port wrapper.
        /// </summary>
        internal static void delete(IPort* port)
        {
        }

        /// <summary>
        /// True for a handle that is no live port.
        /// </summary>
        internal static bool isNull(IntPtr handle)
        {
            return To_IPortPtr(handle) == null;
        }
    }

    internal static unsafe class integer_node
    {
        internal static IInteger* To_IIntegerPtr(IntPtr handle)
        {
            SimulatedNode node = NativeHeap.Get<SimulatedNode>((void*)handle);
            return node != null && (node.Kind == NodeKind.Integer || node.Kind == NodeKind.IntReg) ? (IInteger*)handle : null;
        }
    }

    internal static unsafe class registry_node
    {
        internal static IRegister* To_IRegisterPtr(IntPtr handle)
        {
            SimulatedNode node = NativeHeap.Get<SimulatedNode>((void*)handle);
            return node != null && node.IsRegister ? (IRegister*)handle : null;
        }
    }
}
