using System;
using Spinnaker;
using SpinnakerNET.Internal;

namespace SpinnakerNET
{
    /// <summary>
    /// Records images into AVI files: uncompressed (AviOption), Motion JPEG (MJPGOption), or, for
    /// H264Option, Motion JPEG as well, since no H.264 encoder is at hand. fileName needs no
    /// extension; ".avi" is added.
    /// </summary>
    public partial class ManagedAVIRecorder
    {
        public unsafe ManagedAVIRecorder()
        {
            m_pAVIRecorder = (AVIRecorder*)NativeHeap.Alloc(new SimulatedVideo());
        }

        internal unsafe SimulatedVideo Native
        {
            get
            {
                if (m_pAVIRecorder == null)
                {
                    throw new ObjectDisposedException(ToString());
                }
                return NativeHeap.Get<SimulatedVideo>(m_pAVIRecorder);
            }
        }

        public void AVIOpen(string fileName, AviOption option)
        {
            Native.Open(fileName, false, 0, option.frameRate, option.width, option.height);
        }

        public void AVIOpen(string fileName, MJPGOption option)
        {
            Native.Open(fileName, true, option.quality, option.frameRate, option.width, option.height);
        }

        public void AVIOpen(string fileName, H264Option option)
        {
            Native.Open(fileName, true, 75, option.frameRate, option.width, option.height);
        }

        public void AVIAppend(IManagedImage image)
        {
            Native.Append(((ManagedImage)image).Native);
        }

        public void AVIClose()
        {
            Native.Close();
        }

        /// <summary>
        /// Finishes an open file and frees the native recorder.
        /// </summary>
        private unsafe void DestroyRecorder()
        {
            if (m_pAVIRecorder != null)
            {
                Native.Close();
                NativeHeap.Free(m_pAVIRecorder);
                m_pAVIRecorder = null;
            }
        }
    }
}

namespace SpinnakerNET.Video
{
    /// <summary>
    /// The AVI recorder under the names the GUI library calls.
    /// </summary>
    public class ManagedSpinVideo : ManagedAVIRecorder
    {
        public void Open(string fileName, AviOption option)
        {
            AVIOpen(fileName, option);
        }

        public void Open(string fileName, MJPGOption option)
        {
            AVIOpen(fileName, option);
        }

        public void Open(string fileName, H264Option option)
        {
            AVIOpen(fileName, option);
        }

        public void Append(IManagedImage image)
        {
            AVIAppend(image);
        }

        public void Close()
        {
            AVIClose();
        }

        /// <summary>
        /// Files of the recordings opened from now on grow to at most size megabytes, and the
        /// recording goes on in the next numbered part (name-0000.avi, name-0001.avi, ...); 0 sets
        /// no limit and one file, name.avi.
        /// </summary>
        public void SetMaximumFileSize(UInt32 size)
        {
            Native.MaximumFileSize = size;
        }
    }
}
