/*
 * Owns a native inference bounding box: it reads the box type straight from native memory and
 * deletes the native object when disposed with a true flag.
 */
using System;
using System.Runtime.InteropServices;

namespace SpinnakerNET
{
    /// <summary>
    /// Managed inference bounding box
    /// </summary>
    public partial class ManagedInferenceBoundingBox : IDisposable
    {
        unsafe private Spinnaker.InferenceBoundingBox* m_nativeBoundingBox;

        unsafe void DisposeUnmanagedResources()
        {
            if (m_nativeBoundingBox != null)
            {
                unsafe
                {
                    // The field is cleared before the delete, so a second Dispose finds null and
                    // never deletes twice.
                    Spinnaker.InferenceBoundingBox* pObj = m_nativeBoundingBox;
                    m_nativeBoundingBox = null;
                    if (pObj != null)
                        NativeMethods.Delete(pObj);
                }
            }
        }

        unsafe public InferenceBoundingBoxType BoxType
        {
            // Reads the first 32-bit integer stored at the native box and casts it to the enum
            // type.
            get { return (InferenceBoundingBoxType)(*(int*)m_nativeBoundingBox); }
        }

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
