using System;
using SpinnakerNET;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// A copy of one bounding box of a frame's inference result, kept after the chunk data is
    /// gone: a rectangle by its corners, a rotated rectangle by its corners and angle (degrees),
    /// or a circle by its centre and radius, with the class and its confidence (0 to 1).
    /// </summary>
    struct ChunkImageInferenceBoundingBox
    {
        public InferenceBoundingBoxType BoxType;
        public Int16 ClassId;
        public float Confidence;
        public Int16 RectangleTopLeftX;
        public Int16 RectangleTopLeftY;
        public Int16 RectangleBottomRightX;
        public Int16 RectangleBottomRightY;
        public Int16 RotatedRectangleTopLeftX;
        public Int16 RotatedRectangleTopLeftY;
        public Int16 RotatedRectangleBottomRightX;
        public Int16 RotatedRectangleBottomRightY;
        public float RotatedRectangleRotationAngle;
        public Int16 CircleCenterX;
        public Int16 CircleCenterY;
        public Int16 CircleRadius;
    }
}
