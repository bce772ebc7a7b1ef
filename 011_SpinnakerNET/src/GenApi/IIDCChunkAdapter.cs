/*
 * Specializes ChunkAdapter and chains disposal: its own cleanup runs first, then
 * ChunkAdapter.Dispose with the same flag.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GenApi
{
    public partial class IIDCChunkAdapter: ChunkAdapter
    {

        #region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Finally keeps the base cleanup running even if the local cleanup throws; the base in
            // turn runs its own DisposeUnmanagedResources.
            if (bDisposing)
                try
                {
                    DisposeUnmanagedResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            else
                try
                {
                    DisposeUnmanagedResources();
                }
                finally
                {
                    base.Dispose(false);
                }
        }
        #endregion

    }
}
