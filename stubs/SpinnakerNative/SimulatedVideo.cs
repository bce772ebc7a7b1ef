// Stand-in for the native video recorder of the camera library: it writes AVI files (RIFF with an
// idx1 index) holding each appended frame as 24-bit uncompressed rows or as Motion JPEG, encoded by
// System.Drawing's JPEG encoder. No package served here encodes H.264, so an H.264 recording is
// written as Motion JPEG. With a maximum file size, the recording goes on in numbered parts.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SpinnakerNET;
using SpinnakerNET.Internal;
using GdiEncoder = System.Drawing.Imaging.Encoder;
using GdiPixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Spinnaker
{
    /// <summary>
    /// One recording: Open names it and its codec, Append writes a frame, Close finishes the file.
    /// A width or height of 0 takes the first frame's; frames of another size are scaled to it.
    /// </summary>
    internal sealed class SimulatedVideo
    {
        /// <summary>
        /// The size a file may reach, in megabytes; 0 for no limit.
        /// </summary>
        internal uint MaximumFileSize;
        private string baseName;
        private bool motionJpeg;
        private long quality;
        private float frameRate;
        private int width;
        private int height;
        private int part;
        private BinaryWriter file;
        private long moviStart;
        private readonly List<uint> offsets = new List<uint>();
        private readonly List<uint> sizes = new List<uint>();

        internal void Open(string fileName, bool motionJpeg, int quality, float frameRate, int width, int height)
        {
            if (file != null)
            {
                throw NativeError.Of(Error.SPINNAKER_ERR_RESOURCE_IN_USE, "A video is already open: " + baseName);
            }
            baseName = fileName.EndsWith(".avi", StringComparison.OrdinalIgnoreCase) ? fileName.Substring(0, fileName.Length - 4) : fileName;
            this.motionJpeg = motionJpeg;
            this.quality = quality;
            this.frameRate = frameRate > 0 ? frameRate : 15;
            this.width = width;
            this.height = height;
            part = 0;
            Create();
        }

        internal void Append(SimulatedImage image)
        {
            if (file == null)
            {
                throw NativeError.Of(Error.SPINNAKER_ERR_IO, "No video is open");
            }
            byte[] frame = Encode(image);
            if (MaximumFileSize > 0 && sizes.Count > 0 && file.BaseStream.Length + frame.Length + 16 * (sizes.Count + 1) + 16 > MaximumFileSize * 1048576L)
            {
                Finish();
                part++;
                Create();
            }
            if (sizes.Count == 0 && file.BaseStream.Length == 0)
            {
                WriteHeaders();
            }
            offsets.Add((uint)(file.BaseStream.Position - moviStart));
            sizes.Add((uint)frame.Length);
            Chunk(motionJpeg ? "00dc" : "00db", frame);
        }

        internal void Close()
        {
            if (file != null)
            {
                Finish();
            }
        }

        private void Create()
        {
            string name = MaximumFileSize > 0 ? baseName + "-" + part.ToString("0000") + ".avi" : baseName + ".avi";
            try
            {
                file = new BinaryWriter(File.Create(name));
            }
            catch (Exception exception)
            {
                throw NativeError.Of(Error.SPINNAKER_ERR_IO, "Cannot create video file " + name + ": " + exception.Message);
            }
            offsets.Clear();
            sizes.Clear();
        }

        /// <summary>
        /// The frame as the codec stores it: a JPEG, or rows of BGR from the bottom up, each padded
        /// to four bytes. The first frame fixes a size of 0.
        /// </summary>
        private byte[] Encode(SimulatedImage image)
        {
            width = width > 0 ? width : image.Width;
            height = height > 0 ? height : image.Height;
            using (Bitmap converted = image.ToBitmap(false))
            using (Bitmap frame = converted.Width == width && converted.Height == height ? (Bitmap)converted.Clone() : new Bitmap(converted, width, height))
            {
                if (motionJpeg)
                {
                    using (MemoryStream jpeg = new MemoryStream())
                    {
                        EncoderParameters parameters = new EncoderParameters(1);
                        parameters.Param[0] = new EncoderParameter(GdiEncoder.Quality, quality);
                        frame.Save(jpeg, Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid), parameters);
                        return jpeg.ToArray();
                    }
                }
                int row = (width * 3 + 3) & ~3;
                byte[] rows = new byte[row * height];
                BitmapData locked = frame.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, GdiPixelFormat.Format24bppRgb);
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(locked.Scan0 + (height - 1 - y) * locked.Stride, rows, y * row, width * 3);
                }
                frame.UnlockBits(locked);
                return rows;
            }
        }

        /// <summary>
        /// RIFF AVI with one video stream: the header list (main header, stream header and its
        /// bitmap format), then the movi list the frames go into. Frame counts and list sizes
        /// are filled in by Finish.
        /// </summary>
        private void WriteHeaders()
        {
            uint frameSize = motionJpeg ? 0 : (uint)(((width * 3 + 3) & ~3) * height);
            Tag("RIFF");
            file.Write(0);
            Tag("AVI ");
            Tag("LIST");
            file.Write(4 + 64 + 12 + 64 + 48);
            Tag("hdrl");
            Tag("avih");
            file.Write(56);
            file.Write((int)Math.Round(1000000 / frameRate));
            file.Write(0);
            file.Write(0);
            file.Write(0x10);
            file.Write(0);
            file.Write(0);
            file.Write(1);
            file.Write(frameSize);
            file.Write(width);
            file.Write(height);
            file.Write(new byte[16]);
            Tag("LIST");
            file.Write(4 + 64 + 48);
            Tag("strl");
            Tag("strh");
            file.Write(56);
            Tag("vids");
            Tag(motionJpeg ? "MJPG" : "DIB ");
            file.Write(0);
            file.Write(0);
            file.Write(0);
            file.Write(1000);
            file.Write((int)Math.Round(frameRate * 1000));
            file.Write(0);
            file.Write(0);
            file.Write(frameSize);
            file.Write(-1);
            file.Write(0);
            file.Write((short)0);
            file.Write((short)0);
            file.Write((short)width);
            file.Write((short)height);
            Tag("strf");
            file.Write(40);
            file.Write(40);
            file.Write(width);
            file.Write(height);
            file.Write((short)1);
            file.Write((short)24);
            if (motionJpeg)
            {
                Tag("MJPG");
            }
            else
            {
                file.Write(0);
            }
            file.Write(width * height * 3);
            file.Write(new byte[16]);
            Tag("LIST");
            file.Write(0);
            moviStart = file.BaseStream.Position;
            Tag("movi");
        }

        /// <summary>
        /// Writes the index and the counts and sizes that the headers left open, and closes the
        /// file.
        /// </summary>
        private void Finish()
        {
            if (file.BaseStream.Length == 0)
            {
                WriteHeaders();
            }
            long moviEnd = file.BaseStream.Position;
            Tag("idx1");
            file.Write(16 * sizes.Count);
            for (int i = 0; i < sizes.Count; i++)
            {
                Tag(motionJpeg ? "00dc" : "00db");
                file.Write(0x10);
                file.Write(offsets[i]);
                file.Write(sizes[i]);
            }
            long end = file.BaseStream.Position;
            file.Seek(4, SeekOrigin.Begin);
            file.Write((uint)(end - 8));
            file.Seek(48, SeekOrigin.Begin);
            file.Write(sizes.Count);
            file.Seek(140, SeekOrigin.Begin);
            file.Write(sizes.Count);
            file.Seek((int)moviStart - 4, SeekOrigin.Begin);
            file.Write((uint)(moviEnd - moviStart));
            file.Close();
            file = null;
        }

        private void Chunk(string id, byte[] data)
        {
            Tag(id);
            file.Write(data.Length);
            file.Write(data);
            if (data.Length % 2 == 1)
            {
                file.Write((byte)0);
            }
        }

        private void Tag(string fourCC)
        {
            file.Write(Encoding.ASCII.GetBytes(fourCC));
        }
    }
}
