/*
 * Defines two value types that carry per-frame data for the WPF controls. ImageInfo is a plain
 * record of a frame's size, pixel format, bits per pixel, timestamp, frame id and compression
 * ratio, with a copy constructor. ChunkImageInferenceInfo converts inference results from managed
 * chunk data into GUI-side fields and a list of bounding boxes, falling back to zeroes when there
 * is no chunk data.
 */
namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Image information
    /// </summary>
    struct ImageInfo
    {
        /// <summary>
        /// Width
        /// </summary>
        public uint Width;

        /// <summary>
        /// Height
        /// </summary>
        public uint Height;

        /// <summary>
        /// Pixel Format 
        /// </summary>
        public string PixelFormat;

        /// <summary>
        /// Bits Per Pixel
        /// </summary>
        public uint BPP;

        /// <summary>
        /// timestamp
        /// </summary>
        public ulong Timestamp;

        /// <summary>
        /// FrameID
        /// </summary>
        public ulong FrameId;

        /// <summary>
        /// Compression Ratio
        /// </summary>
        public string CompressionRatio;

        /// <summary>
        /// ImageInfo
        /// </summary>
        /// <param name="info">constructor can transfer information</param>
        public ImageInfo(ImageInfo info)
        {
            // Every field is copied one by one. Because ImageInfo is a struct, plain assignment
            // would also copy it, and the two string fields end up referring to the same string
            // instances rather than duplicates.
            this.Width = info.Width;
            this.Height = info.Height;
            this.PixelFormat = info.PixelFormat;
            this.BPP = info.BPP;
            this.Timestamp = info.Timestamp;
            this.FrameId = info.FrameId;
            this.CompressionRatio = info.CompressionRatio;
        }
    }

    /// <summary>
    /// Holds the confidence, result and frame id of an inference, plus the boxes copied out of the
    /// chunk data's bounding-box result.
    /// </summary>
    struct ChunkImageInferenceInfo
    {
        /// <summary>
        /// InferenceConfodence.
        /// </summary>
        public double InferenceConfidence;

        /// <summary>
        /// InferenceResult.
        /// </summary>
        public long InferenceResult;

        /// <summary>
        /// InferenceFrameID.
        /// </summary>
        public long InferenceFrameId;

        /// <summary>
        /// All boxes.
        /// </summary>
        public System.Collections.Generic.List<ChunkImageInferenceBoundingBox> Boxes;

        /// <summary>
        /// ImageInferenceInfo construct.
        /// </summary>
        /// <param name="info">construct use.</param>
        public ChunkImageInferenceInfo(ManagedChunkData info)
        {
            // With null chunk data the else branch zeroes the scalars and still creates an empty
            // Boxes list, so Boxes is non-null after either branch and callers can enumerate it
            // without a check.
            if (info != null)
            {
                InferenceConfidence = info.InferenceConfidence;
                InferenceResult = info.InferenceResult;
                InferenceFrameId = info.InferenceFrameId;
                Boxes = new System.Collections.Generic.List<ChunkImageInferenceBoundingBox>();
                // The result is read once and then queried by index, so each box is fetched
                // through GetBoxAt rather than enumerated.
                ManagedInferenceBoundingBoxResult result = info.InferenceBoundingBoxResult;
                // Indices run from 0 to BoxCount minus 1 and boxes are appended in that order. For
                // example, a BoxCount of 3 fetches indices 0, 1 and 2 and yields three entries in
                // the same order.
                for (short i = 0; i < result.BoxCount; i++)
                {
                    ManagedInferenceBoundingBox box = result.GetBoxAt(i);
                    # pragma warning disable SA1129 // using the structure initializer caused compilation problems.
                    // The new struct starts with default values, so any field that is not assigned
                    // below keeps its zero or default value.
                    var convertedBox = new ChunkImageInferenceBoundingBox();
                    convertedBox.CircleCenterY = box.CircleCenterY;
                    convertedBox.Confidence = box.Confidence;
                    convertedBox.RectangleTopLeftX = box.RectangleTopLeftX;
                    convertedBox.RectangleTopLeftY = box.RectangleTopLeftY;
                    convertedBox.RectangleBottomRightX = box.RectangleBottomRightX;
                    convertedBox.RectangleBottomRightY = box.RectangleBottomRightY;
                    convertedBox.CircleCenterX = box.CircleCenterX;
                    convertedBox.ClassId = box.ClassId;
                    convertedBox.BoxType = box.BoxType;
                    convertedBox.RotatedRectangleTopLeftX = box.RotatedRectangleTopLeftX;
                    convertedBox.RotatedRectangleTopLeftY = box.RotatedRectangleTopLeftY;
                    convertedBox.RotatedRectangleBottomRightX = box.RotatedRectangleBottomRightX;
                    convertedBox.RotatedRectangleBottomRightY = box.RotatedRectangleBottomRightY;
                    convertedBox.RotatedRectangleRotationAngle = box.RotatedRectangleRotationAngle;
                    convertedBox.CircleRadius = box.CircleRadius;
                    Boxes.Add(convertedBox);
                    # pragma warning restore SA1129
                }
            }
            else
            {
                InferenceConfidence = 0.0;
                InferenceResult = 0;
                InferenceFrameId = 0;
                Boxes = new System.Collections.Generic.List<ChunkImageInferenceBoundingBox>();
            }
        }
    }
}
