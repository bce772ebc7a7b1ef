/*
 * Holds the text shown for image stream statistics and turns polarized camera images into images
 * that can be displayed. ImageStreamInformation keeps each statistic as a string and raises
 * PropertyChanged on every set, so bound views refresh; its copy constructor takes a snapshot of
 * another instance. Polarization stores the chosen method and the camera's support kind, and
 * derives from the support kind whether the sensor is color. GetPolarizationImage dispatches on
 * the method. Most branches chain library helpers and dispose their intermediates, while the quad
 * and Stokes branches copy bytes by hand through unsafe pointers into a new ManagedImage that the
 * caller owns.
 */
using SpinnakerNET.GenApi;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SpinnakerNET.GUI
{
    internal class ImageStreamInformation : INotifyPropertyChanged
    {
        /// <summary>
        /// CursorPosition and PixelValue start with their label text and the other statistics start
        /// empty; ProcessedFPS and NodeMap are not assigned here, so they stay null.
        /// </summary>
        public ImageStreamInformation()
        {
            CursorPosition = "Cursor Position";
            PixelValue = "Pixel Value";
            ZoomLevel = string.Empty;
            DisplaySize = string.Empty;
            ConvertedDisplayedFPS = string.Empty;
            RequestedFPS = string.Empty;
            ReceivedFPS = string.Empty;
            CameraLeaderFPS = string.Empty;
            Seconds = string.Empty;
            Milliseconds = string.Empty;
            Height = string.Empty;
            Width = string.Empty;
            PixelFormat = string.Empty;
            BPP = string.Empty;
            FrameID = string.Empty;
            Timestamp = string.Empty;
            CompressionRatio = string.Empty;

        }

        /// <summary>
        /// Copies every string statistic from Info but not NodeMap. The setters call
        /// NotifyPropertyChanged, but no handler can be attached to an object that is still being
        /// constructed, so no events fire while copying.
        /// </summary>
        public ImageStreamInformation(ImageStreamInformation Info)
        {
            BPP = Info.BPP;
            CursorPosition = Info.CursorPosition;
            PixelValue = Info.PixelValue;
            ConvertedDisplayedFPS = Info.ConvertedDisplayedFPS;
            DisplaySize = Info.DisplaySize;
            Height = Info.Height;
            Milliseconds = Info.Milliseconds;
            PixelFormat = Info.PixelFormat;
            ProcessedFPS = Info.ProcessedFPS;
            ReceivedFPS = Info.ReceivedFPS;
            CameraLeaderFPS = Info.CameraLeaderFPS;
            RequestedFPS = Info.RequestedFPS;
            Seconds = Info.Seconds;
            Width = Info.Width;
            ZoomLevel = Info.ZoomLevel;
            FrameID = Info.FrameID;
            Timestamp = Info.Timestamp;
            CompressionRatio = Info.CompressionRatio;
        }
        public NodeMap NodeMap { get; set; }


        #region public properties
        /// <summary>
        /// Every property in this region follows one pattern: the setter stores the value and
        /// raises PropertyChanged with the property's own name, even when the value has not
        /// changed. The name string must match the property name exactly, or listeners keyed on
        /// that name will not react.
        /// </summary>
        public string CursorPosition
        {
            get { return _CursorPosition; }
            set
            {
                _CursorPosition = value;
                NotifyPropertyChanged("CursorPosition");
            }
        }
        private string _CursorPosition;

        public string PixelValue
        {
            get { return _pixelValue; }
            set
            {
                _pixelValue = value;
                NotifyPropertyChanged("PixelValue");
            }
        }
        private string _pixelValue;
    

        public string ZoomLevel
        {
            get { return _ZoomLevel; }
            set
            {
                _ZoomLevel = value;
                NotifyPropertyChanged("ZoomLevel");
            }
        }
        private string _ZoomLevel;

        public string DisplaySize
        {
            get { return _DisplaySize; }
            set
            {
                _DisplaySize = value;
                NotifyPropertyChanged("DisplaySize");
            }
        }
        private string _DisplaySize;

        public string ProcessedFPS
        {
            get { return _ProcessedFPS; }
            set
            {
                _ProcessedFPS = value;
                NotifyPropertyChanged("ProcessedFPS");
            }
        }
        private string _ProcessedFPS;

        public string ConvertedDisplayedFPS
        {
            get { return _ConvertedDisplayedFPS; }
            set
            {
                _ConvertedDisplayedFPS = value;
                NotifyPropertyChanged("ConvertedDisplayedFPS");
            }
        }
        private string _ConvertedDisplayedFPS;

        public string RequestedFPS
        {
            get { return _RequestedFPS; }
            set
            {
                _RequestedFPS = value;
                NotifyPropertyChanged("RequestedFPS");
            }
        }

        private string _RequestedFPS;

        public string ReceivedFPS
        {
            get { return _ReceivedFPS; }
            set
            {
                _ReceivedFPS = value;
                NotifyPropertyChanged("ReceivedFPS");
            }
        }

        private string _ReceivedFPS;

        public string CameraLeaderFPS
        {
            get { return _CameraLeaderFPS; }
            set
            {
                _CameraLeaderFPS = value;
                NotifyPropertyChanged("CameraLeaderFPS");
            }
        }
        private string _CameraLeaderFPS;

        public string Seconds
        {
            get { return _Seconds; }
            set
            {
                _Seconds = value;
                NotifyPropertyChanged("Seconds");
            }
        }
        private string _Seconds;

        public string Milliseconds
        {
            get { return _Milliseconds; }
            set
            {
                _Milliseconds = value;
                NotifyPropertyChanged("Milliseconds");
            }
        }
        private string _Milliseconds;

        public string Height
        {
            get { return _Height; }
            set
            {
                _Height = value;
                NotifyPropertyChanged("Height");
            }
        }
        private string _Height;

        public string Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                NotifyPropertyChanged("Width");
            }
        }
        private string _Width;

        public string PixelFormat
        {
            get { return _PixelFormat; }
            set
            {
                _PixelFormat = value;
                NotifyPropertyChanged("PixelFormat");
            }
        }
        private string _PixelFormat;

        public string BPP
        {
            get { return _BPP; }
            set
            {
                _BPP = value;
                NotifyPropertyChanged("BPP");
            }
        }
        private string _BPP;

        public string FrameID
        {
            get { return _frameID; }
            set
            {
                _frameID = value;
                NotifyPropertyChanged("FrameID");
            }
        }

        private string _frameID;

        public string CompressionRatio
        {
            get { return _compressionRatio; }
            set
            {
                _compressionRatio = value;
                NotifyPropertyChanged("CompressionRatio");
            }
        }

        private string _compressionRatio;

        public string Timestamp
        {
            get { return _timestamp; }
            set
            {
                _timestamp = value;
                NotifyPropertyChanged("Timestamp");
            }
        }

        private string _timestamp;

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given property name; with no handler attached the event
        /// field is null and the call does nothing.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }

    /// <summary>
    /// Holds only enum and bool fields, so the finalizer has nothing to release; each image
    /// returned by GetPolarizationImage is left for the caller to dispose.
    /// </summary>
    class Polarization
    {
        /// <summary>
        /// With these defaults a new instance takes the POLAR_OFF branch and, not being color,
        /// returns a Mono8 conversion until the method and support are set.
        /// </summary>
        private PolarizationMethod _polarizationMethod = PolarizationMethod.POLAR_OFF;
        private PolarizationSupport _polarizationSuport = PolarizationSupport.POLARSUPPORT_NOT_AVAILABLE;
        private bool _isColorPolar = false;

        ~Polarization()
        {
        }

        public PolarizationMethod PolarizationMethod
        {
            get
            {
                return _polarizationMethod;
            }
            set
            {
                _polarizationMethod = value;
            }
        }

        /// <summary>
        /// Set this before calling GetPolarizationImage, because the setter recomputes
        /// _isColorPolar, which chooses between color and mono output formats in most branches.
        /// </summary>
        public PolarizationSupport PolarizationSupport
        {
            get
            {
                return _polarizationSuport;
            }
            set
            {
                _polarizationSuport = value;
                // True only for POLARSUPPORT_COLOR; any other support value, including not
                // available, counts as mono.
                _isColorPolar = (value == PolarizationSupport.POLARSUPPORT_COLOR) ? true : false;
            }
        }

        /// <summary>
        /// Read-only; it changes only through the PolarizationSupport setter.
        /// </summary>
        public bool IsColorPolar
        {
            get
            {
                return _isColorPolar;
            }
        }

        // # Not disposing sourceImage here
        public IManagedImage GetPolarizationImage(IManagedImage sourceImage)
        {
            // Each case returns a newly created image and disposes the intermediates it creates
            // itself, so the caller owns the result and must dispose it.
            switch (_polarizationMethod)
            {
                case PolarizationMethod.POLAR_OFF:
                    // Even with no processing the image is converted, to BGRa8 on color sensors or
                    // Mono8 otherwise, so this branch yields an 8-bit format.
                    return sourceImage.Convert(IsColorPolar ? PixelFormatEnums.BGRa8 : PixelFormatEnums.Mono8);
                case PolarizationMethod.POLAR_QUAD:
                    return GetQuadImage(sourceImage);
                case PolarizationMethod.POLAR_GLARE_REDUCTION:
                    return ManagedImageUtilityPolarization.CreateGlareReduced(sourceImage);
                case PolarizationMethod.POLAR_DOLP:
                    {
                        // The raw DoLP image is normalized to RGB8 or Mono8 for display, then
                        // disposed because only the normalized copy is returned.
                        IManagedImage dolpImg = ManagedImageUtilityPolarization.CreateDolp(sourceImage);
                        IManagedImage dolpNormalized = ManagedImageUtility.CreateNormalized(dolpImg, IsColorPolar ? PixelFormatEnums.RGB8 : PixelFormatEnums.Mono8);
                        dolpImg.Dispose();
                        return dolpNormalized;
                    }
                case PolarizationMethod.POLAR_AOLP:
                    {
                        // Same steps as the DoLP branch, using the AoLP image.
                        IManagedImage aolpImg = ManagedImageUtilityPolarization.CreateAolp(sourceImage);
                        IManagedImage aolpNormalized = ManagedImageUtility.CreateNormalized(aolpImg, IsColorPolar ? PixelFormatEnums.RGB8 : PixelFormatEnums.Mono8);
                        aolpImg.Dispose();
                        return aolpNormalized;
                    }
                case PolarizationMethod.POLAR_DOLP_SCALED:
                    {
                        IManagedImage dolpImg = ManagedImageUtilityPolarization.CreateDolp(sourceImage);
                        IManagedImage dolpNormalized = ManagedImageUtility.CreateNormalized(dolpImg, IsColorPolar ? PixelFormatEnums.RGB8 : PixelFormatEnums.Mono8);
                        // Same as POLAR_DOLP, then scaled with nearest-neighbour and a factor
                        // argument of 2; both earlier images are disposed only after the scaled
                        // one exists, since it is built from the normalized image.
                        IManagedImage dolpScaledImg = ManagedImageUtility.CreateScaled(dolpNormalized, ManagedImageUtility.ImageScalingAlgorithm.ImageScalingAlgorithm_Nearest_Neighbor, 2);
                        dolpImg.Dispose();
                        dolpNormalized.Dispose();
                        return dolpScaledImg;
                    }
                case PolarizationMethod.POLAR_AOLP_SCALED:
                    {
                        IManagedImage aolpImg = ManagedImageUtilityPolarization.CreateAolp(sourceImage);
                        IManagedImage aolpNormalized = ManagedImageUtility.CreateNormalized(aolpImg, IsColorPolar ? PixelFormatEnums.RGB8 : PixelFormatEnums.Mono8);
                        // Same steps as the scaled DoLP branch, using the AoLP image.
                        IManagedImage aolpScaledImg = ManagedImageUtility.CreateScaled(aolpNormalized, ManagedImageUtility.ImageScalingAlgorithm.ImageScalingAlgorithm_Nearest_Neighbor, 2);
                        aolpImg.Dispose();
                        aolpNormalized.Dispose();
                        return aolpScaledImg;
                    }
                case PolarizationMethod.POLAR_STOKES:
                    return GetCombinedStokesImage(sourceImage);
                default:
                    // Any method without a case here throws instead of returning an image.
                    throw new SpinnakerException("Polarization Algorithm is not supported");
            }
        }

        /// <summary>
        /// Places normalized S0, S1 and S2 side by side in one image three times as wide, so the
        /// three Stokes parameters can be viewed together. For a normalized stride of 4 bytes, row
        /// 0 of the output holds S0 bytes at 0 to 3, S1 at 4 to 7 and S2 at 8 to 11, and row 1
        /// starts at 12.
        /// </summary>
        private unsafe IManagedImage GetCombinedStokesImage(IManagedImage sourceImage)
        {
            IManagedImage stokesS0Img = ManagedImageUtilityPolarization.CreateStokesS0(sourceImage);
            IManagedImage stokesS0Normalized = ManagedImageUtility.CreateNormalized(stokesS0Img, IsColorPolar ? PixelFormatEnums.RGB8 : PixelFormatEnums.Mono8);

            IManagedImage stokesS1Img = ManagedImageUtilityPolarization.CreateStokesS1(sourceImage);
            IManagedImage stokesS1Normalized = ManagedImageUtility.CreateNormalized(stokesS1Img, IsColorPolar ? PixelFormatEnums.RGB8 : PixelFormatEnums.Mono8);

            IManagedImage stokesS2Img = ManagedImageUtilityPolarization.CreateStokesS2(sourceImage);
            IManagedImage stokesS2Normalized = ManagedImageUtility.CreateNormalized(stokesS2Img, IsColorPolar ? PixelFormatEnums.RGB8 : PixelFormatEnums.Mono8);

            // The stride and height of S0 drive the loop for all three images; S1 and S2 come from
            // the same source and are normalized to the same format, and the loop reads them with
            // the index used for S0.
            uint normalizedStride = stokesS0Normalized.Stride;
            uint normalizedHeight = stokesS0Normalized.Height;
            ManagedImage pImageCombinedStokes = new ManagedImage();
            // Width times 3 in the pixel format of S0; the index arithmetic below treats each
            // output row as exactly three normalized strides of bytes. The source offsets are
            // carried over.
            pImageCombinedStokes.ResetImage(stokesS0Normalized.Width * 3, normalizedHeight, sourceImage.OffsetX, sourceImage.OffsetY, stokesS0Normalized.PixelFormat);

            // Within a row each write index advances by one stride, so adding two more strides per
            // row brings each index to its panel in the next output row.
            uint imageCombinedStokesStridesSkipped = normalizedStride * 2;

            uint normalizedImageStridesIndex = 0;
            uint imageCombinedStokesStridesSkippedIndex = 0;
            // The S1 and S2 panels begin one and two strides into the first output row.
            uint imageCombinedStokesGreenIndex = normalizedStride;
            uint imageCombinedStokesBlueIndex = 2 * normalizedStride;

            byte* pCombinedStokesImageData = pImageCombinedStokes.NativeData;
            byte* pStokesS0ImageData = stokesS0Normalized.NativeData;
            byte* pStokesS1ImageData = stokesS1Normalized.NativeData;
            byte* pStokesS2ImageData = stokesS2Normalized.NativeData;

            for (uint i = 0; i < normalizedHeight; i++)
            {
                for (uint j = 0; j < normalizedStride; j++)
                {
                    // All three writes read the same source byte position, so the panels stay
                    // aligned pixel for pixel.
                    pCombinedStokesImageData[imageCombinedStokesStridesSkippedIndex++] = pStokesS0ImageData[normalizedImageStridesIndex];
                    pCombinedStokesImageData[imageCombinedStokesGreenIndex++] = pStokesS1ImageData[normalizedImageStridesIndex];
                    pCombinedStokesImageData[imageCombinedStokesBlueIndex++] = pStokesS2ImageData[normalizedImageStridesIndex];
                    normalizedImageStridesIndex++;
                }
                imageCombinedStokesStridesSkippedIndex += imageCombinedStokesStridesSkipped;
                imageCombinedStokesGreenIndex += imageCombinedStokesStridesSkipped;
                imageCombinedStokesBlueIndex += imageCombinedStokesStridesSkipped;
            }

            // Disposed only after the copy loop, because the byte pointers above point into the
            // native buffers of the normalized images.
            stokesS0Img.Dispose();
            stokesS0Normalized.Dispose();
            stokesS1Img.Dispose();
            stokesS1Normalized.Dispose();
            stokesS2Img.Dispose();
            stokesS2Normalized.Dispose();

            return pImageCombinedStokes;
        }

        /// <summary>
        /// Splits each 2x2 cell of the source into four quadrants of an image the same size: the
        /// top-left pixel of each cell goes to the top-left quadrant, top-right to top-right,
        /// bottom-left to bottom-left and bottom-right to bottom-right. For a 4x4 source, the first
        /// cell's pixels 0, 1, 4 and 5 land at 0, 2, 8 and 10.
        /// </summary>
        private unsafe IManagedImage GetQuadImage(IManagedImage sourceImage)
        {
            PixelFormatEnums sourceImagePixelFormat = sourceImage.PixelFormat;
            // Only these two formats are accepted, since the loop copies one byte per pixel; any
            // other format throws before an output image is made.
            bool isMonoTypePolarImage = (sourceImagePixelFormat == PixelFormatEnums.Polarized8) || (sourceImagePixelFormat == PixelFormatEnums.BayerRGPolarized8);

            if (!isMonoTypePolarImage)
            {
                throw new SpinnakerException("Error function has not been implemented. The source image pixel format must be Polarized8 or BayerRGPolarized8");
            }

            uint imageHeight = sourceImage.Height;
            uint imageWidth = sourceImage.Width;

            // Integer division halves the size; each quadrant is quadWidth by quadHeight.
            uint quadHeight = imageHeight / 2;
            uint quadWidth = imageWidth / 2;

            ManagedImage imageQuad = new ManagedImage();
            // The output keeps the source size and offsets; color sensors get BayerRG8 and others
            // get Mono8.
            imageQuad.ResetImage(imageWidth, imageHeight, sourceImage.OffsetX, sourceImage.OffsetY, (_isColorPolar ? PixelFormatEnums.BayerRG8 : PixelFormatEnums.Mono8));

            byte* pImageData = sourceImage.NativeData;
            byte* pDestinationCombinedData = imageQuad.NativeData;

            // The four source indices address the top-left, top-right, bottom-left and
            // bottom-right bytes of the current cell, with the lower pair one row (imageWidth
            // bytes) down.
            uint sourceIndex1 = 0;
            uint sourceIndex2 = 1;
            uint sourceIndex3 = imageWidth;
            uint sourceIndex4 = imageWidth + 1;
            uint targetIndexTopLeft = 0;

            uint targetIndexTopRight = quadWidth;
            // ImageHeightMinusQuadHeight is used as the bottom-left target index: imageWidth *
            // quadHeight is the first byte of output row quadHeight, and bottom-right is quadWidth
            // bytes further on.
            uint ImageHeightMinusQuadHeight = imageWidth * quadHeight;
            uint targetIndexBottomRight = targetIndexTopRight + ImageHeightMinusQuadHeight;

            uint i;
            uint j;

            for (i = 0; i < quadHeight; ++i)
            {
                for (j = 0; j < quadWidth; ++j)
                {
                    pDestinationCombinedData[targetIndexTopLeft] = pImageData[sourceIndex1];
                    pDestinationCombinedData[targetIndexTopRight] = pImageData[sourceIndex2];
                    pDestinationCombinedData[ImageHeightMinusQuadHeight] = pImageData[sourceIndex3];
                    pDestinationCombinedData[targetIndexBottomRight] = pImageData[sourceIndex4];

                    // Step to the next 2x2 cell two bytes to the right, while each target index
                    // moves one byte.
                    sourceIndex1 += 2;
                    sourceIndex2 += 2;
                    sourceIndex3 += 2;
                    sourceIndex4 += 2;

                    ++targetIndexTopLeft;
                    ++targetIndexTopRight;
                    ++ImageHeightMinusQuadHeight;
                    ++targetIndexBottomRight;
                }
                // Each target index advanced quadWidth during the row; another quadWidth brings it
                // to the same quadrant column in the next output row, a total of imageWidth.
                targetIndexTopLeft += quadWidth;
                targetIndexTopRight += quadWidth;
                ImageHeightMinusQuadHeight += quadWidth;
                targetIndexBottomRight += quadWidth;

                // The inner loop already moved each source index by 2 * quadWidth; adding
                // imageWidth skips the row the lower pair read and reaches the next row of cells.
                // For width 4, sourceIndex1 reads 0 and 2, ends the row at 4, then jumps to 8.
                sourceIndex1 += imageWidth;
                sourceIndex2 += imageWidth;
                sourceIndex3 += imageWidth;
                sourceIndex4 += imageWidth;
            }
            return imageQuad;
        }
    }
}
