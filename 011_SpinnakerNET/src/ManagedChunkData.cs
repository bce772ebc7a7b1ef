/*
 * Holds a native chunk data pointer passed in by internal code. Its cleanup step is empty, so
 * disposing frees nothing native.
 */
using System;
using System.Runtime.InteropServices;

namespace SpinnakerNET
{
    public partial class ManagedChunkData : IDisposable
    {
        unsafe private Spinnaker.ChunkData* m_NativeChunkData;

        void DisposeUnmanagedResources()
        {
        }

        unsafe internal ManagedChunkData( Spinnaker.ChunkData* nativeChunkData)
        {
            // The pointer is stored as given, without a null check or copy.
            m_NativeChunkData = nativeChunkData;
        }

        #region IDisposable Members

        /// <summary>
        /// A false flag skips even that empty cleanup.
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
        #endregion
    }
}
