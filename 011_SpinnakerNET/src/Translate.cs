using System;
using SpinnakerNET.GenApi;
using Spinnaker;

namespace SpinnakerNET
{
    /// <summary>
    /// A utility class for translating managed types into their native counterparts.
    /// </summary>
    unsafe internal sealed class Translate
    {
        /// <summary>
        /// Translates the given Jpg2Option into its native counterpart.
        /// </summary>
        /// <param name="mgd">The given Jpg2Option to translate.</param>
        /// <param name="pNative">The pointer to the native Jpg2Option.</param>
        internal static unsafe void ToNative(Jpg2Option mgd, JPG2Option* pNative)
        {
            (*pNative).quality = (System.UInt32)mgd.quality;
        }

        /// <summary>
        /// Translates the given TiffOption into its native counterpart.
        /// </summary>
        /// <param name="mgd">The given TiffOption to translate.</param>
        /// <param name="pNative">The pointer to the native TiffOption.</param>
        internal static unsafe void ToNative(TiffOption mgd, TIFFOption* pNative)
        {
            (*pNative).compression = translate(mgd.compression);
        }

        /// <summary>
        /// Translates the given PgmOption into its native counterpart.
        /// </summary>
        /// <param name="mgd">The given PgmOption to translate.</param>
        /// <param name="pNative">The pointer to the native PgmOption.</param>
        internal static unsafe void ToNative(PgmOption mgd, PGMOption* pNative)
        {
            (*pNative).binaryFile = mgd.binaryFile;
        }

        /// <summary>
        /// Translates the given PpmOption into its native counterpart.
        /// </summary>
        /// <param name="mgd">The given PpmOption to translate.</param>
        /// <param name="pNative">The pointer to the native PpmOption.</param>
        internal static unsafe void ToNative(PpmOption mgd, PPMOption* pNative)
        {
            (*pNative).binaryFile = mgd.binaryFile;
        }

        /// <summary>
        /// Translates the given BmpOption into its native counterpart.
        /// </summary>
        /// <param name="mgd">The given BmpOption to translate.</param>
        /// <param name="pNative">The pointer to the native BmpOption.</param>
        internal static unsafe void ToNative(BmpOption mgd, BMPOption* pNative)
        {
            (*pNative).indexedColor_8bit = mgd.indexedColor_8bit;
        }

        /// <summary>
        /// Translates StatisticsChannel into its native counterpart.
        /// </summary>
        /// <param name="channel">The StatisticsChannel to translate.</param>
        /// <returns>The native StatisticsChannel.</returns>
        internal static Spinnaker.StatisticsChannel translate(StatisticsChannel channel)
        {
            // The cast keeps the numeric value unchanged, so each managed member must have the
            // same underlying value as its native member. A managed value with no native match
            // passes through as an undefined native value rather than failing.
            Spinnaker.StatisticsChannel native = (Spinnaker.StatisticsChannel)channel;
            return native;
        }

        /// <summary>
        /// Translates TiffOption.CompressionMethod into its native counterpart.
        /// </summary>
        /// <param name="method">The TiffOption.CompressionMethod to translate.</param>
        /// <returns>The native TiffOption.CompressionMethod.</returns>
        internal static Spinnaker.TIFFOption.CompressionMethod translate(TiffOption.CompressionMethod method)
        {
            // The compression method is converted by numeric value alone, so the managed and
            // native enums must keep their members in the same numbering.
            Spinnaker.TIFFOption.CompressionMethod native = (Spinnaker.TIFFOption.CompressionMethod)method;
            return native;
        }

        /// <summary>
        /// Translates ImageFileFormat into its native counterpart.
        /// </summary>
        /// <param name="fileFmt">The file format to translate.</param>
        /// <returns>The native file format.</returns>
        internal static Spinnaker.ImageFileFormat translate(ImageFileFormat fileFmt)
        {
            // The file format is converted by numeric value, not by name. Adding or reordering a
            // managed member without doing the same on the native side silently selects a
            // different format.
            Spinnaker.ImageFileFormat native = (Spinnaker.ImageFileFormat)fileFmt;
            return native;
        }

        /// <summary>
        /// The private constructor prevents instances, since every member is static.
        /// </summary>
        private Translate()
        {
        }
    };
}
