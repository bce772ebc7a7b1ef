/*
 * Owns a native bounding box result. Its properties query the native object's version, box count
 * and box size through NativeMethods, and Dispose(true) deletes it.
 */
using System;
using System.Runtime.InteropServices;

namespace SpinnakerNET
{
    /// <summary>
    /// Manages an inference bounding box result.
    /// </summary>
    public partial class ManagedInferenceBoundingBoxResult : IDisposable
    {
        unsafe private Spinnaker.InferenceBoundingBoxResult* m_nativeResult;

        unsafe void DisposeUnmanagedResources()
        {
            if (m_nativeResult != null)
            {
                unsafe
                {
                    // The native result is deleted first and the field cleared after, so a second
                    // Dispose sees null and skips the delete.
                    Spinnaker.InferenceBoundingBoxResult* pObj = m_nativeResult;
                    if (pObj != null)
                        NativeMethods.Delete(m_nativeResult);
                    m_nativeResult = null;
                }
            }
        }

        unsafe public SByte Version
        {
            get { return NativeMethods.GetVersion(m_nativeResult); }
        }

        /// <summary>
        /// Each read calls into native code again; nothing is cached.
        /// </summary>
        unsafe public Int16 BoxCount
        {
            get { return NativeMethods.GetNumBoundingBox(m_nativeResult); }
        }

        unsafe public SByte BoxSize
        {
            get { return NativeMethods.GetBoundingBoxSize(m_nativeResult); }
        }

        /// <summary>
        /// With a false flag nothing is deleted.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                DisposeUnmanagedResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
