/*
 * Exposes common camera features as typed nodes of the device node map, plus Init and DeInit that
 * build and dispose that map through the base class. Every feature property goes through Feature,
 * which checks IsInitialized before asking GetNodeMap for the node by its feature name. Between
 * Init and DeInit, all objects of the camera read the same map. A node taken before DeInit belongs
 * to the map that DeInitBase disposes.
 */
using SpinnakerNET.GenApi;

namespace SpinnakerNET
{
    /// <summary>
    /// A camera of the system, as ManagedSystem and ManagedInterface hand it out.
    /// </summary>
    public partial class ManagedCamera : ManagedCameraBase, IManagedCamera
    {
        /// <summary>
        /// Only the library builds cameras from a native pointer. The base constructor creates the
        /// transport-layer node maps at once, so TLDevice is readable before Init.
        /// </summary>
        internal unsafe ManagedCamera(Spinnaker.CameraBase* camera)
            : base(camera)
        {
        }

        /// <summary>
        /// Opens the camera for control; its device node map is there from now until DeInit.
        /// </summary>
        public INodeMap Init()
        {
            // Returns the map that Feature later reads, built on the first Init.
            return InitBase();
        }

        public void DeInit()
        {
            DeInitBase();
        }

        /// <summary>
        /// The device node map's feature of that name, or null before Init or where the camera
        /// lacks it.
        /// </summary>
        private T Feature<T>(string name) where T : class, INode
        {
            // The IsInitialized check comes first because GetNodeMap throws
            // SPINNAKER_ERR_NOT_INITIALIZED when no map exists. With the check, that case yields
            // null instead of an exception.
            return IsInitialized() ? GetNodeMap().GetNode<T>(name) : null;
        }

        /// <summary>
        /// Like each property below, this looks the node up again on every read, so callers should
        /// check each result for null.
        /// </summary>
        public Float AcquisitionFrameRate
        {
            get { return Feature<Float>("AcquisitionFrameRate"); }
        }

        public IBool AcquisitionFrameRateEnable
        {
            get { return Feature<IBool>("AcquisitionFrameRateEnable"); }
        }

        public IEnum AcquisitionMode
        {
            get { return Feature<IEnum>("AcquisitionMode"); }
        }

        public Float AcquisitionResultingFrameRate
        {
            get { return Feature<Float>("AcquisitionResultingFrameRate"); }
        }

        public IEnum AdcBitDepth
        {
            get { return Feature<IEnum>("AdcBitDepth"); }
        }

        public IEnum BalanceWhiteAuto
        {
            get { return Feature<IEnum>("BalanceWhiteAuto"); }
        }

        public IInteger DeviceMaxThroughput
        {
            get { return Feature<IInteger>("DeviceMaxThroughput"); }
        }

        public StringNode DeviceModelName
        {
            get { return Feature<StringNode>("DeviceModelName"); }
        }

        public IString DeviceSerialNumber
        {
            get { return Feature<IString>("DeviceSerialNumber"); }
        }

        public IEnum ExposureAuto
        {
            get { return Feature<IEnum>("ExposureAuto"); }
        }

        public IEnum ExposureMode
        {
            get { return Feature<IEnum>("ExposureMode"); }
        }

        public IFloat ExposureTime
        {
            get { return Feature<IFloat>("ExposureTime"); }
        }

        public IEnum GainAuto
        {
            get { return Feature<IEnum>("GainAuto"); }
        }

        public IInteger GevSCPSPacketSize
        {
            get { return Feature<IInteger>("GevSCPSPacketSize"); }
        }

        public IEnum PixelFormat
        {
            get { return Feature<IEnum>("PixelFormat"); }
        }
    }
}
