using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SpinnakerNET.GUI.WinFormControls
{
    /// <summary>
    /// Fast pixel reads of a bitmap: LockBits copies its pixels out once, GetPixel reads the
    /// copy, UnlockBits lets the bitmap go. Takes 8-bit indexed (through the palette), 24-bit and
    /// 32-bit bitmaps.
    /// </summary>
    class LockBitmap
    {
        private readonly Bitmap _source;
        private BitmapData _data;
        private byte[] _pixels;
        private int _bytesPerPixel;
        private Color[] _palette;

        public LockBitmap(Bitmap source)
        {
            _source = source;
        }

        public void LockBits()
        {
            int depth = Image.GetPixelFormatSize(_source.PixelFormat);
            if (depth != 8 && depth != 24 && depth != 32)
            {
                throw new ArgumentException("Only 8, 24 and 32 bits per pixel are supported.");
            }
            _bytesPerPixel = depth / 8;
            _palette = depth == 8 ? _source.Palette.Entries : null;
            _data = _source.LockBits(new Rectangle(0, 0, _source.Width, _source.Height), ImageLockMode.ReadOnly, _source.PixelFormat);
            _pixels = new byte[_data.Stride * _source.Height];
            Marshal.Copy(_data.Scan0, _pixels, 0, _pixels.Length);
        }

        public void UnlockBits()
        {
            _source.UnlockBits(_data);
        }

        /// <summary>
        /// The colour at (x, y) as it was when the bits were locked; throws
        /// IndexOutOfRangeException outside the bitmap.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (x < 0 || x >= _data.Width || y < 0 || y >= _data.Height)
            {
                throw new IndexOutOfRangeException(String.Format("Pixel ({0}, {1}) is outside the bitmap.", x, y));
            }
            int i = y * _data.Stride + x * _bytesPerPixel;
            switch (_bytesPerPixel)
            {
                case 1:
                    return _palette[_pixels[i]];
                case 3:
                    return Color.FromArgb(_pixels[i + 2], _pixels[i + 1], _pixels[i]);
                default:
                    return Color.FromArgb(_pixels[i + 3], _pixels[i + 2], _pixels[i + 1], _pixels[i]);
            }
        }
    }
}
