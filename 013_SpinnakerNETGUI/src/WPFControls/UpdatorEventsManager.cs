/*
 * Connects a native firmware updater library to managed code. InitialLibrary hands two managed
 * delegates to the library as its message and progress callbacks and keeps them in a list; when
 * the native side calls them, SendMessage and SetProgress raise the ReceiveUpdatorMessage and
 * ProgressChanged events. StartUpdateFirmware runs the update with command-line style arguments,
 * and GetUpdateErrorMessage reads the library's error text afterward. InitialLibrary must run
 * before an update for callback output to reach the events; with no subscribers, messages go to
 * debug output.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// The native updater's message callback: a line of its log. It returns 1 to go on.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal delegate int UpdatorMessageEventHandler(string message);

    /// <summary>
    /// The native updater's progress callback: the step, the address written, and the percent
    /// done of the whole update and of the step. It returns 1 to go on.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal delegate int UpdatorProgressEventHandler(string action, uint address, int globalPercent, int currentPercent);

    internal class UpdatorEventsManager
    {
        private const String ClassLibraryFilePath = "SpinUpdated_v100.dll";

        #region Import_DLL_Library

        [DllImport(ClassLibraryFilePath, EntryPoint = "SetMessageCallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetMessageCallback(UpdatorMessageEventHandler sendMessageFunction);

        [DllImport(ClassLibraryFilePath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetProgressCallback(UpdatorProgressEventHandler showProgressFunction);

        [DllImport(ClassLibraryFilePath, EntryPoint = "GetErrorMessage", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetErrorMessage();

        /// <summary>
        /// The helper passes a 256-slot array with only its first argc entries filled and the rest
        /// left null.
        /// </summary>
        [DllImport(ClassLibraryFilePath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), HandleProcessCorruptedStateExceptions]
        public static extern int UpdateFirmwareConsole(int argc, string[] argv);

        [DllImport(ClassLibraryFilePath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), HandleProcessCorruptedStateExceptions]
        public static extern int UpdateFirmware(string argv);

        public enum CameraLinkModel
        {
            unknown = 0,
            GZL_CL_22C5,
            GZL_CL_41C6
        }

        #endregion

        public UpdatorEventsManager()
        {
            m_isInitialized = false;
            m_registeredCallbacks = new List<object>();

            m_updatorMessageHandle = null;
            m_updatorProgressHandle = null;
        }

        ~UpdatorEventsManager()
        {
            // A handle that was never registered, such as a null one when InitialLibrary did not
            // run, is not in the list, so Remove returns false and only a debug line is written.
            if (!UnregisterCallback(m_updatorMessageHandle))
            {
                System.Diagnostics.Debug.WriteLine("Error unregistering updator message callback");
            }
            else
            {
                m_updatorMessageHandle = null;
            }

            if (!UnregisterCallback(m_updatorProgressHandle))
            {
                System.Diagnostics.Debug.WriteLine("Error unregistering updator message callback");
            }
            else
            {
                m_updatorProgressHandle = null;
            }
        }

        private List<object> m_registeredCallbacks;
        private object m_updatorMessageHandle;
        private object m_updatorProgressHandle;

        // Public function to register updator message
        public event UpdatorMessageEventHandler ReceiveUpdatorMessage;
        public event UpdatorProgressEventHandler ProgressChanged;
        private bool m_isInitialized;

        /// <summary>
        /// Guarded by m_isInitialized, so a second call only logs and does not register a second
        /// pair of callbacks.
        /// </summary>
        public void InitialLibrary()
        {
            if (!m_isInitialized)
            {
                UpdatorMessageEventHandler sendMessageFunction = SendMessage;
                UpdatorProgressEventHandler showProgressFunction = SetProgress;

                SetMessageCallback(sendMessageFunction);
                SetProgressCallback(showProgressFunction);

                // Holding the same delegates passed to the native library in m_registeredCallbacks
                // keeps them reachable as long as this manager is, which the native function
                // pointers rely on.
                m_updatorMessageHandle = RegisterCallback(sendMessageFunction);
                m_updatorProgressHandle = RegisterCallback(showProgressFunction);

                m_isInitialized = true;
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("The library has been initialized.");
            }
        }

        public int StartUpdateFirmware(int argc, string[] argv)
        {
            if (argv == null)
            {
                // A null argument array returns the same -1 as a failed update, without calling
                // the native library.
                return -1;
            }

            // Resetting the highest reported global percent lets a new run report from the start;
            // otherwise it would be filtered until it passed the previous run's last value.
            m_oldProgress = 0;
            int returnValue = -1;

            try
            {
                returnValue = UpdateFirmwareConsole(argc, argv);
            }
            catch (Exception ex)
            {
                // The rethrown exception keeps only the original message, not its type or stack
                // trace.
                throw new Exception(ex.Message);
            }

            return returnValue;
        }

        internal string GetUpdateErrorMessage()
        {
            // Converts the native ANSI string pointer to a managed string; a null pointer yields
            // null.
            return Marshal.PtrToStringAnsi(GetErrorMessage());
        }

        private int m_oldProgress = 0;

        #region Register_Unregister_Callback_Function
        private object RegisterCallback(object item)
        {
            // Locks on this instance so two threads cannot change the list at once; the item is
            // returned unchanged so the caller can later pass it to UnregisterCallback.
            lock (this)
            {
                m_registeredCallbacks.Add(item);
            }

            return item;
        }

        private bool UnregisterCallback(object item)
        {
            bool removed = false;

            lock (this)
            {
                removed = m_registeredCallbacks.Remove(item);
            }

            return removed;
        }
        #endregion

        #region Callback_Wrapper_Function
        private int SendMessage(string message)
        {
            // The native side gets 1 back whether or not a subscriber received the message.
            if (ReceiveUpdatorMessage != null)
            {
                ReceiveUpdatorMessage(message);
                return 1;
            }
            else
            {
                System.Diagnostics.Debug.WriteLine(message);
            }

            return 1;
        }

        private int SetProgress(string action, uint address, int globalPercent, int currentPercent)
        {
            // Only strictly rising global percentages are forwarded: values 5, 5, 3, 10 after a
            // reset reach subscribers as 5 and 10. The stored value only advances when a
            // subscriber exists.
            if (m_oldProgress < globalPercent)
            {
                if (ProgressChanged != null)
                {
                    ProgressChanged(action, address, globalPercent, currentPercent);
                    m_oldProgress = globalPercent;
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine(String.Format("Action: {0}", action));
                }
            }

            return 1;
        }
        #endregion
    }
}
