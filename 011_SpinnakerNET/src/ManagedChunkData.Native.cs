/*
 * Exposes the inference results attached to an image, and their bounding boxes, through managed
 * wrappers. Inference reads the simulated image behind m_NativeChunkData, and where it holds no
 * inference it builds an empty result with a zero-length box array. InferenceBoundingBoxResult
 * registers the box array with NativeHeap and wraps that pointer. GetBoxAt copies one element into
 * memory from Marshal.AllocHGlobal, and the box wrapper reads its fields straight from that copy.
 */
using System;
using System.Runtime.InteropServices;
using Spinnaker;
using SpinnakerNET.Internal;

namespace SpinnakerNET
{
    /// <summary>
    /// The inference results the camera sends with an image; an image without them reads as no
    /// result, with confidence 0 and no boxes.
    /// </summary>
    public partial class ManagedChunkData
    {
        private unsafe SimulatedInference Inference
        {
            // Nothing is cached: each property read fetches the image again, and an image without
            // inference gets a new empty result each time. Boxes is an empty array rather than
            // null, so the box result is always safe to index-check.
            get { return NativeHeap.Get<SimulatedImage>(m_NativeChunkData).Inference ?? new SimulatedInference { Boxes = new InferenceBoundingBox[0] }; }
        }

        public double InferenceConfidence
        {
            get { return Inference.Confidence; }
        }

        public long InferenceResult
        {
            get { return Inference.Result; }
        }

        public long InferenceFrameId
        {
            get { return Inference.FrameId; }
        }

        public unsafe ManagedInferenceBoundingBoxResult InferenceBoundingBoxResult
        {
            // Each read makes a new NativeHeap entry and a new wrapper.
            get { return new ManagedInferenceBoundingBoxResult((Spinnaker.InferenceBoundingBoxResult*)NativeHeap.Alloc(Inference.Boxes)); }
        }
    }

    public partial class ManagedInferenceBoundingBoxResult
    {
        internal unsafe ManagedInferenceBoundingBoxResult(Spinnaker.InferenceBoundingBoxResult* nativeResult)
        {
            m_nativeResult = nativeResult;
        }

        /// <summary>
        /// A copy of box index, 0 to BoxCount - 1, in memory of its own.
        /// </summary>
        public unsafe ManagedInferenceBoundingBox GetBoxAt(Int16 index)
        {
            // The struct is copied by value into this block, so the returned box no longer follows
            // changes to the array element.
            Spinnaker.InferenceBoundingBox* box = (Spinnaker.InferenceBoundingBox*)Marshal.AllocHGlobal(sizeof(Spinnaker.InferenceBoundingBox));
            *box = NativeHeap.Get<Spinnaker.InferenceBoundingBox[]>(m_nativeResult)[index];
            return new ManagedInferenceBoundingBox(box);
        }
    }

    /// <summary>
    /// A box's coordinates are pixels of the image; a rectangle and a rotated rectangle use the
    /// corners, a circle its centre and radius.
    /// </summary>
    public partial class ManagedInferenceBoundingBox
    {
        internal unsafe ManagedInferenceBoundingBox(Spinnaker.InferenceBoundingBox* nativeBoundingBox)
        {
            m_nativeBoundingBox = nativeBoundingBox;
        }

        unsafe public Int16 ClassId
        {
            get { return m_nativeBoundingBox->classId; }
        }

        unsafe public float Confidence
        {
            get { return m_nativeBoundingBox->confidence; }
        }

        unsafe public Int16 RectangleTopLeftX
        {
            get { return m_nativeBoundingBox->topLeftX; }
        }

        unsafe public Int16 RectangleTopLeftY
        {
            get { return m_nativeBoundingBox->topLeftY; }
        }

        unsafe public Int16 RectangleBottomRightX
        {
            get { return m_nativeBoundingBox->bottomRightX; }
        }

        unsafe public Int16 RectangleBottomRightY
        {
            get { return m_nativeBoundingBox->bottomRightY; }
        }

        /// <summary>
        /// The rotated-rectangle corners read the same topLeft and bottomRight fields as the
        /// rectangle getters, so both views of one box give equal coordinates. Only
        /// RotatedRectangleRotationAngle sets the rotated view apart.
        /// </summary>
        unsafe public Int16 RotatedRectangleTopLeftX
        {
            get { return m_nativeBoundingBox->topLeftX; }
        }

        unsafe public Int16 RotatedRectangleTopLeftY
        {
            get { return m_nativeBoundingBox->topLeftY; }
        }

        unsafe public Int16 RotatedRectangleBottomRightX
        {
            get { return m_nativeBoundingBox->bottomRightX; }
        }

        unsafe public Int16 RotatedRectangleBottomRightY
        {
            get { return m_nativeBoundingBox->bottomRightY; }
        }

        /// <summary>
        /// In degrees.
        /// </summary>
        unsafe public float RotatedRectangleRotationAngle
        {
            get { return m_nativeBoundingBox->rotationAngle; }
        }

        /// <summary>
        /// The circle reads its own fields, centerX, centerY and radius, not the corner fields.
        /// </summary>
        unsafe public Int16 CircleCenterX
        {
            get { return m_nativeBoundingBox->centerX; }
        }

        unsafe public Int16 CircleCenterY
        {
            get { return m_nativeBoundingBox->centerY; }
        }

        unsafe public Int16 CircleRadius
        {
            get { return m_nativeBoundingBox->radius; }
        }
    }
}
