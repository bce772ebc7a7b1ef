namespace SpinnakerNET
{
    using System;

    /// <summary>
    /// Structure describing options available when saving PNG image.
    /// <p>This class is implemented just to use with the <see cref="ImageData.Save"/>
    /// and <see cref="ImagePtr.Save"/> functions; its only function is to provide
    /// a basic container for options available when writing a given file type.
    /// All of the options shown below have been designed to mimic the forms
    /// they will eventually take when supported within the library.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class PngOption
    {
        /// <summary>
        /// Controls whether the saved PNG is interlaced. It defaults to false.
        /// </summary>
        public bool interlaced { get; set; }              ///< Whether the image is interlaced
        /// <summary>
        /// The documented range is 0 to 9. This class does not check the value, so anything beyond
        /// that range passes through unchanged.
        /// </summary>
        public uint compressionLevel { get; set; }        ///< Compression level of saved file. For PNG, this value is between 0 and 9 inclusively.
                                                          ///< Equals 6 by default

        public PngOption() {
            // The default level of 6 is applied here, because an unset uint would otherwise be 0.
            compressionLevel = 6;
        }
    }

    /// <summary>
    /// Structure describing options available when saving PPM image.
    /// <p>This class is implemented just to use with the <see cref="ImageData.Save"/>
    /// and <see cref="ImagePtr.Save"/> functions; its only function is to provide
    /// a basic container for options available when writing a given file type.
    /// All of the options shown below have been designed to mimic the forms
    /// they will eventually take when supported within the library.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class PpmOption
    {
        /// <summary>
        /// When true, the PPM file is written in binary form; when false, in ASCII.
        /// </summary>
        public bool binaryFile { get; set; }               ///< Whether the file is binary or in ASCII form. Equals true by default

        public PpmOption() {
            // Set explicitly because a bool would otherwise default to false, the ASCII form.
            binaryFile = true;
        }
    }

    /// <summary>
    /// Structure describing options available when saving PGM image.
    /// <p>This class is implemented just to use with the <see cref="ImageData.Save"/>
    /// and <see cref="ImagePtr.Save"/> functions; its only function is to provide
    /// a basic container for options available when writing a given file type.
    /// All of the options shown below have been designed to mimic the forms
    /// they will eventually take when supported within the library.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class PgmOption
    {
        /// <summary>
        /// Same meaning as in PpmOption: true selects binary PGM, false selects ASCII.
        /// </summary>
        public bool binaryFile { get; set; }               ///< Whether the file is binary or in ASCII form. Equals true by default

        public PgmOption() {
            // Set explicitly so the default is binary rather than the bool default of false.
            binaryFile = true;
        }
    }

    /// <summary>
    /// Structure describing options available when saving TIFF image.
    /// <p>This class is implemented just to use with the <see cref="ImageData.Save"/>
    /// and <see cref="ImagePtr.Save"/> functions; its only function is to provide
    /// a basic container for options available when writing a given file type.
    /// All of the options shown below have been designed to mimic the forms
    /// they will eventually take when supported within the library.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class TiffOption
    {
        /// <summary>
        /// The numeric values are fixed. Code that passes the method on as a number relies on them,
        /// so the members must not be renumbered.
        /// </summary>
        public enum CompressionMethod                    ///< Compression method
        {
            Jpeg = 8,
            Lzw = 7,
            CcittFax4 = 6,
            CcittFax3 = 5,
            AdobeDeflate = 4,
            Deflate = 3,
            PackBits = 2,
            None = 1
        };
        public CompressionMethod compression { get; set; }

        public TiffOption() {
            // LZW is the default method. The default value of the enum, 0, matches no member, so
            // this assignment is required.
            compression = CompressionMethod.Lzw;
        }
    }

    /// <summary>
    /// Structure describing options available when saving JPEG image.
    /// <p>This class is implemented just to use with the <see cref="ImageData.Save"/>
    /// and <see cref="ImagePtr.Save"/> functions; its only function is to provide
    /// a basic container for options available when writing a given file type.
    /// All of the options shown below have been designed to mimic the forms
    /// they will eventually take when supported within the library.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class JpegOption
    {
        /// <summary>
        /// Selects progressive JPEG when true and baseline when false; it defaults to baseline.
        /// </summary>
        public bool progressive { get; set; }              ///< Whether the compression is baseline, or progressive
        /// <summary>
        /// The documented range is 0 to 100 and is not enforced here.
        /// </summary>
        public uint quality { get; set; }                  ///< Quality of saved file.
                                                           ///< Value taken between 0 and 100 (inclusively), 75 by default.

        public JpegOption() {
            // Without this assignment the quality would be 0, the bottom of the range.
            quality = 75;
        }
    }

    /// <summary>
    /// Structure describing options available when saving JPEG 2000 image.
    /// <p>This class is implemented just to use with the <see cref="ImageData.Save"/>
    /// and <see cref="ImagePtr.Save"/> functions; its only function is to provide
    /// a basic container for options available when writing a given file type.
    /// All of the options shown below have been designed to mimic the forms
    /// they will eventually take when supported within the library.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class Jpg2Option
    {
        /// <summary>
        /// The documented range is 1 to 1000, so 0, the uint default, is outside it. That is why
        /// the constructor sets 16.
        /// </summary>
        public uint quality { get; set; }                  ///< Quality of saved file.
                                                           ///< Value taken between 1 and 1000 (inclusively), 16 by default.
        public Jpg2Option() {
            // The default quality is 16.
            quality = 16;
        }
    }

    /// <summary>
    /// Structure describing options available when saving BMP image.
    /// <p>This class is implemented just to use with the <see cref="ImageData.Save"/>
    /// and <see cref="ImagePtr.Save"/> functions; its only function is to provide
    /// a basic container for options available when writing a given file type.
    /// All of the options shown below have been designed to mimic the forms
    /// they will eventually take when supported within the library.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class BmpOption
    {
        /// <summary>
        /// Selects whether the saved BMP uses 8-bit indexed colour; it defaults to false.
        /// </summary>
        public bool indexedColor_8bit { get; set; }        ///< Whether an 8-bit color indexation is used. Equals false by default
        public BmpOption() {
            // Redundant with the bool default of false, but it makes that default visible.
            indexedColor_8bit = false;
        }
    }

    /// <summary>
    /// Structure describing options available when creating AVI video.
    /// <p>This class is implemented just to use with the <see cref="ImageData.Save"/>
    /// and <see cref="ImagePtr.Save"/> functions; its only function is to provide
    /// a basic container for options available when writing a given file type.
    /// All of the options shown below have been designed to mimic the forms
    /// they will eventually take when supported within the library.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class AviOption
    {
        /// <summary>
        /// The frame rate is in frames per second. A float allows fractional rates such as 29.97.
        /// </summary>
        public float frameRate { get; set; }               ///< Frame rate of created video. Equals 15 (frame per second) by default.
        /// <summary>
        /// A value of 0 or less means the video takes the width of the first image, so the default
        /// of 0 keeps the source size.
        /// </summary>
        public int width { get; set; }                     ///< If filled with a positive value, force created video to have a given width.
                                                           ///< Else, use the width of the first image of the stack.  Equals 0 by default.
        public int height { get; set; }                    ///< If filled with a positive value, force created video to have a given height.
                                                           ///< Else, use the height of the first image of the stack.  Equals 0 by default.

        public AviOption() {
            // The default frame rate is 15 frames per second. Width and height of 0 mean the size
            // comes from the first frame.
            frameRate = 15;
            width = 0;
            height = 0;
        }
    }

    /// <summary>
    /// Structure describing options available when creating MJPG video.
    /// <p>This class is implemented just to use with the <see cref="ImageData.Save"/>
    /// and <see cref="ImagePtr.Save"/> functions; its only function is to provide
    /// a basic container for options available when writing a given file type.
    /// All of the options shown below have been designed to mimic the forms
    /// they will eventually take when supported within the library.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class MJPGOption
    {
        /// <summary>
        /// Same meaning as frameRate in AviOption: frames per second, 15 by default.
        /// </summary>
        public float frameRate { get; set; }               ///< Frame rate of created video.
                                                           ///< Equals 15 (frame per second) by default.
        public int quality { get; set; }                   ///< Quality of one compressed image.
                                                           ///< Value taken between 0 and 100 (inclusively), 75 by default.
        public int width { get; set; }                     ///< If filled with a positive value, force created video to have a given width.
                                                           ///< Else, use the width of the first image of the stack.  Equals 0 by default.
        public int height { get; set; }                    ///< If filled with a positive value, force created video to have a given height.
                                                           ///< Else, use the height of the first image of the stack.  Equals 0 by default.

        public MJPGOption() {
            // The defaults are 15 frames per second and quality 75. Width and height of 0 mean the
            // size comes from the first frame.
            frameRate = 15;
            quality = 75;
            width = 0;
            height = 0;
        }
    }

    /// <summary>
    /// Structure describing options available when creating H264 video.
    /// <p>This class is implemented just to use with the <see cref="ImageData.Save"/>
    /// and <see cref="ImagePtr.Save"/> functions; its only function is to provide
    /// a basic container for options available when writing a given file type.
    /// All of the options shown below have been designed to mimic the forms
    /// they will eventually take when supported within the library.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class H264Option
    {
        public float frameRate { get; set; }               ///< Frame rate of created video. Equals 15 (frame per second) by default.
        public int width { get; set; }                     ///< If filled with a positive value, force created video to have a given width.
                                                           ///< Else, use the width of the first image of the stack.  Equals 0 by default.
        public int height { get; set; }                    ///< If filled with a positive value, force created video to have a given height.
                                                           ///< Else, use the height of the first image of the stack.  Equals 0 by default.
        public int bitrate { get; set; }                   ///< Target bitrate of created video (in bits per second).
                                                           ///< Equals 1000000 (1 Mbps) by default.

        public H264Option() {
            // Width and height of 0 mean the size comes from the first image, as in the other
            // video options.
            frameRate = 15;
            width = 0;
            height = 0;
            bitrate = 1000000;                             // bitrate [b/s]
        }
    }

    /// <summary>
    /// Structure describing version of SPINNAKER library
    /// <p>This class holds SPINNAKER library version information.</p>
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class LibraryVersion
    {
        /// <summary>
        /// Plain fields with no defaults beyond 0. They are meaningful only after they have been
        /// filled in from the loaded library.
        /// </summary>
        public int major { get; set; }                     ///< Major version value of loaded SPINNAKER library
        public int minor { get; set; }                     ///< Minor version value of loaded SPINNAKER library
        public int type { get; set; }                      ///< Type version value of loaded SPINNAKER library
        public int build { get; set; }                     ///< Build version value of loaded SPINNAKER library

        public LibraryVersion()
        {
        }
    }

    /// <summary>
    /// Structure describing the result of an action command for one responding device.
    /// </summary>
    /// <remarks>
    /// This structure has no defined functions related to the underlying unmanaged code.
    /// </remarks>
    public class ActionCommandResult
    {
        /// <summary>
        /// The device address starts at 0 until it is filled from the response.
        /// </summary>
        public UInt32 DeviceAddress { get; set; }         ///< Returned device address from ActionCommand
        /// <summary>
        /// The status is not set in the constructor, so it holds the enum's zero value until it is
        /// assigned.
        /// </summary>
        public ActionCommandStatus Status { get; set; }   ///< Status of responded device from ActionCommand

        public ActionCommandResult()
        {
            DeviceAddress = 0;
        }
    }
} // end of namespace SpinnakerNET
