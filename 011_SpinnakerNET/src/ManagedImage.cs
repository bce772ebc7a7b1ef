using System;
using System.Drawing;
using System.Runtime.InteropServices;
#if WPF
using System.Windows.Media.Imaging;
#endif

namespace SpinnakerNET
{
    public unsafe partial class ManagedImage : IManagedImage
    {
        private Spinnaker.ImagePtr* m_pNativeImagePtr;
        private Bitmap m_bitmap;
        private byte[] m_data;
#if WPF
        private BitmapSource m_bitmapsource;
        private WriteableBitmap m_writeablebitmap;
#endif

        /// <summary>
        /// The pixel buffer is copied once into a managed array, and the same array is returned on
        /// every later call. Changes to the native data after the first read are not reflected, and
        /// changes made by a caller to the array are seen by every later caller.
        /// </summary>
        public virtual byte[] ManagedData
        {
            get
            {
                if (m_data == null)
                {
                    // The casts assume DataSize fits in an int. A larger size would overflow
                    // before the allocation.
                    m_data = new byte[(int)DataSize];
                    Marshal.Copy(DataPtr, m_data, 0, (int)DataSize);
                }

                return m_data;
            }
        }

#if WPF
        public virtual BitmapSource bitmapsource
        {
            get
            {
                return m_bitmapsource;
            }
        }

        public virtual WriteableBitmap writeableBitmap
        {
            get
            {
                return m_writeablebitmap;
            }
        }
#endif

        /// <summary>
        /// The bitmap is refreshed on every read, unlike ManagedData, which is copied only once.
        /// </summary>
        public virtual Bitmap bitmap
        {
            get
            {
                UpdateBitmap();

                return m_bitmap;
            }
        }

        internal Spinnaker.ImagePtr* GetNativeImagePointer()
        {
            return m_pNativeImagePtr;
        }

        /// <summary>
        /// Native image resources are released only on an explicit Dispose. A call with disposing
        /// false releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DestroyImage();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
