using System;
using SpinnakerNET.GenApi;

namespace SpinnakerNET
{
    /// <summary>
    /// This class is documented for completeness but this header and its members should not be used to
    /// directly manipulate a camera.
    /// </summary>
    public class ManagedTransportLayerStream : IDisposable
    {
        /// <summary>
        /// Builds one typed wrapper per stream feature from the given node map. Each feature is
        /// looked up in its own try block, so a feature the transport layer lacks leaves only that
        /// property null and the others still get built. Callers must null-check every property
        /// before use.
        /// </summary>
        public ManagedTransportLayerStream(SpinnakerNET.GenApi.NodeMap pNodeMapTLDevice)
        {
            // This variable is reused by every lookup below. Each block assigns it before reading
            // it, so a value left over from an earlier block is never read.
            Node node = null;
            IntPtr nodeStreamId;
            try
            {
                // If this lookup throws, or returns null so that reading Handle throws, the catch
                // below leaves the property null instead of failing the whole constructor.
                node = pNodeMapTLDevice.GetNode<Node>("StreamID");
                nodeStreamId = node.Handle;
                // The wrapper gets both the map and the raw handle, so it refers to a node owned
                // by that map rather than holding a copy of its value.
                StreamID = new SpinnakerNET.GenApi.StringNode(pNodeMapTLDevice, nodeStreamId);
            }
            catch (System.Exception)
            {
                // A null property means the feature could not be resolved when this object was
                // built. The constructor never retries it.
                StreamID = null;
            }

            IntPtr nodeStreamType;
            try
            {
                // Each remaining block follows the same pattern. Only the feature name and the
                // wrapper type change: Enumeration, Integer, BoolNode or StringNode.
                node = pNodeMapTLDevice.GetNode<Node>("StreamType");
                nodeStreamType = node.Handle;
                // The wrapper type must match the node's interface type. A mismatch that makes the
                // constructor throw also ends in null, not an exception.
                StreamType = new SpinnakerNET.GenApi.Enumeration(pNodeMapTLDevice, nodeStreamType);
            }
            catch (System.Exception)
            {
                StreamType = null;
            }

            IntPtr nodeStreamMode;
            try
            {
                // If the node is absent, StreamMode is null, which callers cannot tell apart from
                // a failed lookup.
                node = pNodeMapTLDevice.GetNode<Node>("StreamMode");
                nodeStreamMode = node.Handle;
                StreamMode = new SpinnakerNET.GenApi.Enumeration(pNodeMapTLDevice, nodeStreamMode);
            }
            catch (System.Exception)
            {
                StreamMode = null;
            }

            IntPtr nodeStreamBufferCountManual;
            try
            {
                // This node only takes effect when StreamBufferCountMode is Manual. It is read
                // independently here, so either one may be null while the other is not.
                node = pNodeMapTLDevice.GetNode<Node>("StreamBufferCountManual");
                nodeStreamBufferCountManual = node.Handle;
                StreamBufferCountManual = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamBufferCountManual);
            }
            catch (System.Exception)
            {
                StreamBufferCountManual = null;
            }

            IntPtr nodeStreamBufferCountResult;
            try
            {
                // StreamBufferCountResult reports the count the grab actually allocated and may
                // differ from the manual request. Treat it as read-back, not as an echo of
                // StreamBufferCountManual.
                node = pNodeMapTLDevice.GetNode<Node>("StreamBufferCountResult");
                nodeStreamBufferCountResult = node.Handle;
                StreamBufferCountResult = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamBufferCountResult);
            }
            catch (System.Exception)
            {
                StreamBufferCountResult = null;
            }

            IntPtr nodeStreamBufferCountMax;
            try
            {
                // StreamBufferCountMax is an upper bound. Keep any manual count at or below it
                // when it is present.
                node = pNodeMapTLDevice.GetNode<Node>("StreamBufferCountMax");
                nodeStreamBufferCountMax = node.Handle;
                StreamBufferCountMax = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamBufferCountMax);
            }
            catch (System.Exception)
            {
                StreamBufferCountMax = null;
            }

            IntPtr nodeStreamBufferCountMode;
            try
            {
                // When this mode is automatic, the manual count above is not what decides the
                // allocation.
                node = pNodeMapTLDevice.GetNode<Node>("StreamBufferCountMode");
                nodeStreamBufferCountMode = node.Handle;
                StreamBufferCountMode = new SpinnakerNET.GenApi.Enumeration(pNodeMapTLDevice, nodeStreamBufferCountMode);
            }
            catch (System.Exception)
            {
                StreamBufferCountMode = null;
            }

            IntPtr nodeStreamBufferHandlingMode;
            try
            {
                // The handling mode decides whether old frames are kept, overwritten or discarded.
                // Changing it alters the order and completeness of delivered frames.
                node = pNodeMapTLDevice.GetNode<Node>("StreamBufferHandlingMode");
                nodeStreamBufferHandlingMode = node.Handle;
                StreamBufferHandlingMode = new SpinnakerNET.GenApi.Enumeration(pNodeMapTLDevice, nodeStreamBufferHandlingMode);
            }
            catch (System.Exception)
            {
                StreamBufferHandlingMode = null;
            }

            IntPtr nodeStreamAnnounceBufferMinimum;
            try
            {
                // StreamAnnounceBufferMinimum is compared with StreamAnnouncedBufferCount. Both
                // are resolved separately, so either can be missing.
                node = pNodeMapTLDevice.GetNode<Node>("StreamAnnounceBufferMinimum");
                nodeStreamAnnounceBufferMinimum = node.Handle;
                StreamAnnounceBufferMinimum = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamAnnounceBufferMinimum);
            }
            catch (System.Exception)
            {
                StreamAnnounceBufferMinimum = null;
            }

            IntPtr nodeStreamAnnouncedBufferCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamAnnouncedBufferCount");
                nodeStreamAnnouncedBufferCount = node.Handle;
                StreamAnnouncedBufferCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamAnnouncedBufferCount);
            }
            catch (System.Exception)
            {
                StreamAnnouncedBufferCount = null;
            }

            IntPtr nodeStreamStartedFrameCount;
            try
            {
                // The frame counters from here down are statistics. A null wrapper means the
                // statistic is unavailable, not zero.
                node = pNodeMapTLDevice.GetNode<Node>("StreamStartedFrameCount");
                nodeStreamStartedFrameCount = node.Handle;
                StreamStartedFrameCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamStartedFrameCount);
            }
            catch (System.Exception)
            {
                StreamStartedFrameCount = null;
            }

            IntPtr nodeStreamDeliveredFrameCount;
            try
            {
                // The documented counters wrap at int64 maximum + 1. Differences taken across a
                // wrap can come out negative, for example (long.MinValue) - (long.MaxValue) wraps
                // to 1.
                node = pNodeMapTLDevice.GetNode<Node>("StreamDeliveredFrameCount");
                nodeStreamDeliveredFrameCount = node.Handle;
                StreamDeliveredFrameCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamDeliveredFrameCount);
            }
            catch (System.Exception)
            {
                StreamDeliveredFrameCount = null;
            }

            IntPtr nodeStreamReceivedFrameCount;
            try
            {
                // For GigE Vision, failed buffers are counted in StreamFailedBufferCount rather
                // than here, so a total of frames out of the transport layer needs both values.
                node = pNodeMapTLDevice.GetNode<Node>("StreamReceivedFrameCount");
                nodeStreamReceivedFrameCount = node.Handle;
                StreamReceivedFrameCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamReceivedFrameCount);
            }
            catch (System.Exception)
            {
                StreamReceivedFrameCount = null;
            }

            IntPtr nodeStreamIncompleteFrameCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamIncompleteFrameCount");
                nodeStreamIncompleteFrameCount = node.Handle;
                StreamIncompleteFrameCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamIncompleteFrameCount);
            }
            catch (System.Exception)
            {
                StreamIncompleteFrameCount = null;
            }

            IntPtr nodeStreamLostFrameCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamLostFrameCount");
                nodeStreamLostFrameCount = node.Handle;
                StreamLostFrameCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamLostFrameCount);
            }
            catch (System.Exception)
            {
                StreamLostFrameCount = null;
            }

            IntPtr nodeStreamDroppedFrameCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamDroppedFrameCount");
                nodeStreamDroppedFrameCount = node.Handle;
                StreamDroppedFrameCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamDroppedFrameCount);
            }
            catch (System.Exception)
            {
                StreamDroppedFrameCount = null;
            }

            IntPtr nodeStreamInputBufferCount;
            try
            {
                // The input and output buffer counts describe pools that change during grabbing.
                // Consecutive reads are not a consistent snapshot of each other.
                node = pNodeMapTLDevice.GetNode<Node>("StreamInputBufferCount");
                nodeStreamInputBufferCount = node.Handle;
                StreamInputBufferCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamInputBufferCount);
            }
            catch (System.Exception)
            {
                StreamInputBufferCount = null;
            }

            IntPtr nodeStreamOutputBufferCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamOutputBufferCount");
                nodeStreamOutputBufferCount = node.Handle;
                StreamOutputBufferCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamOutputBufferCount);
            }
            catch (System.Exception)
            {
                StreamOutputBufferCount = null;
            }

            IntPtr nodeStreamIsGrabbing;
            try
            {
                // StreamIsGrabbing is resolved once here. Its wrapper is read live through the
                // node each time it is used; only the lookup itself is done once.
                node = pNodeMapTLDevice.GetNode<Node>("StreamIsGrabbing");
                nodeStreamIsGrabbing = node.Handle;
                StreamIsGrabbing = new SpinnakerNET.GenApi.BoolNode(pNodeMapTLDevice, nodeStreamIsGrabbing);
            }
            catch (System.Exception)
            {
                StreamIsGrabbing = null;
            }

            IntPtr nodeStreamChunkCountMaximum;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamChunkCountMaximum");
                nodeStreamChunkCountMaximum = node.Handle;
                StreamChunkCountMaximum = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamChunkCountMaximum);
            }
            catch (System.Exception)
            {
                StreamChunkCountMaximum = null;
            }

            IntPtr nodeStreamBufferAlignment;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamBufferAlignment");
                nodeStreamBufferAlignment = node.Handle;
                StreamBufferAlignment = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamBufferAlignment);
            }
            catch (System.Exception)
            {
                StreamBufferAlignment = null;
            }

            IntPtr nodeStreamCRCCheckEnable;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamCRCCheckEnable");
                nodeStreamCRCCheckEnable = node.Handle;
                StreamCRCCheckEnable = new SpinnakerNET.GenApi.BoolNode(pNodeMapTLDevice, nodeStreamCRCCheckEnable);
            }
            catch (System.Exception)
            {
                StreamCRCCheckEnable = null;
            }

            IntPtr nodeStreamReceivedPacketCount;
            try
            {
                // The packet counters reset per acquisition, according to their own descriptions.
                // Compare values only within one acquisition.
                node = pNodeMapTLDevice.GetNode<Node>("StreamReceivedPacketCount");
                nodeStreamReceivedPacketCount = node.Handle;
                StreamReceivedPacketCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamReceivedPacketCount);
            }
            catch (System.Exception)
            {
                StreamReceivedPacketCount = null;
            }

            IntPtr nodeStreamMissedPacketCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamMissedPacketCount");
                nodeStreamMissedPacketCount = node.Handle;
                StreamMissedPacketCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamMissedPacketCount);
            }
            catch (System.Exception)
            {
                StreamMissedPacketCount = null;
            }

            IntPtr nodeStreamPacketResendEnable;
            try
            {
                // There are two sets of resend controls: the Stream* nodes and the Gev* nodes
                // further down. Each is resolved on its own, so code should not assume both sets
                // exist together.
                node = pNodeMapTLDevice.GetNode<Node>("StreamPacketResendEnable");
                nodeStreamPacketResendEnable = node.Handle;
                StreamPacketResendEnable = new SpinnakerNET.GenApi.BoolNode(pNodeMapTLDevice, nodeStreamPacketResendEnable);
            }
            catch (System.Exception)
            {
                StreamPacketResendEnable = null;
            }

            IntPtr nodeStreamPacketResendTimeout;
            try
            {
                // The descriptions give this timeout in milliseconds.
                node = pNodeMapTLDevice.GetNode<Node>("StreamPacketResendTimeout");
                nodeStreamPacketResendTimeout = node.Handle;
                StreamPacketResendTimeout = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamPacketResendTimeout);
            }
            catch (System.Exception)
            {
                StreamPacketResendTimeout = null;
            }

            IntPtr nodeStreamPacketResendMaxRequests;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamPacketResendMaxRequests");
                nodeStreamPacketResendMaxRequests = node.Handle;
                StreamPacketResendMaxRequests = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamPacketResendMaxRequests);
            }
            catch (System.Exception)
            {
                StreamPacketResendMaxRequests = null;
            }

            IntPtr nodeStreamPacketResendRequestCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamPacketResendRequestCount");
                nodeStreamPacketResendRequestCount = node.Handle;
                StreamPacketResendRequestCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamPacketResendRequestCount);
            }
            catch (System.Exception)
            {
                StreamPacketResendRequestCount = null;
            }

            IntPtr nodeStreamPacketResendRequestSuccessCount;
            try
            {
                // The success count covers only approved requests, so it can be lower than
                // StreamPacketResendRequestCount even when every request was received.
                node = pNodeMapTLDevice.GetNode<Node>("StreamPacketResendRequestSuccessCount");
                nodeStreamPacketResendRequestSuccessCount = node.Handle;
                StreamPacketResendRequestSuccessCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamPacketResendRequestSuccessCount);
            }
            catch (System.Exception)
            {
                StreamPacketResendRequestSuccessCount = null;
            }

            IntPtr nodeStreamPacketResendRequestedPacketCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamPacketResendRequestedPacketCount");
                nodeStreamPacketResendRequestedPacketCount = node.Handle;
                StreamPacketResendRequestedPacketCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamPacketResendRequestedPacketCount);
            }
            catch (System.Exception)
            {
                StreamPacketResendRequestedPacketCount = null;
            }

            IntPtr nodeStreamPacketResendReceivedPacketCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("StreamPacketResendReceivedPacketCount");
                nodeStreamPacketResendReceivedPacketCount = node.Handle;
                StreamPacketResendReceivedPacketCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamPacketResendReceivedPacketCount);
            }
            catch (System.Exception)
            {
                StreamPacketResendReceivedPacketCount = null;
            }

            IntPtr nodeGevPacketResendMode;
            try
            {
                // GevPacketResendMode is wrapped as a BoolNode, although its description speaks of
                // Off and On.
                node = pNodeMapTLDevice.GetNode<Node>("GevPacketResendMode");
                nodeGevPacketResendMode = node.Handle;
                GevPacketResendMode = new SpinnakerNET.GenApi.BoolNode(pNodeMapTLDevice, nodeGevPacketResendMode);
            }
            catch (System.Exception)
            {
                GevPacketResendMode = null;
            }

            IntPtr nodeGevMaximumNumberResendRequests;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevMaximumNumberResendRequests");
                nodeGevMaximumNumberResendRequests = node.Handle;
                GevMaximumNumberResendRequests = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeGevMaximumNumberResendRequests);
            }
            catch (System.Exception)
            {
                GevMaximumNumberResendRequests = null;
            }

            IntPtr nodeGevPacketResendTimeout;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevPacketResendTimeout");
                nodeGevPacketResendTimeout = node.Handle;
                // This timeout is in milliseconds, per its description. It is separate from
                // StreamPacketResendTimeout.
                GevPacketResendTimeout = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeGevPacketResendTimeout);
            }
            catch (System.Exception)
            {
                GevPacketResendTimeout = null;
            }

            IntPtr nodeGevTotalPacketCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevTotalPacketCount");
                nodeGevTotalPacketCount = node.Handle;
                GevTotalPacketCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeGevTotalPacketCount);
            }
            catch (System.Exception)
            {
                GevTotalPacketCount = null;
            }

            IntPtr nodeGevFailedPacketCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevFailedPacketCount");
                nodeGevFailedPacketCount = node.Handle;
                GevFailedPacketCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeGevFailedPacketCount);
            }
            catch (System.Exception)
            {
                GevFailedPacketCount = null;
            }

            IntPtr nodeGevResendPacketCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevResendPacketCount");
                nodeGevResendPacketCount = node.Handle;
                GevResendPacketCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeGevResendPacketCount);
            }
            catch (System.Exception)
            {
                GevResendPacketCount = null;
            }

            IntPtr nodeStreamFailedBufferCount;
            try
            {
                // The description marks StreamFailedBufferCount as GigE Vision specific. On other
                // transports expect null here.
                node = pNodeMapTLDevice.GetNode<Node>("StreamFailedBufferCount");
                nodeStreamFailedBufferCount = node.Handle;
                StreamFailedBufferCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamFailedBufferCount);
            }
            catch (System.Exception)
            {
                StreamFailedBufferCount = null;
            }

            IntPtr nodeGevResendRequestCount;
            try
            {
                node = pNodeMapTLDevice.GetNode<Node>("GevResendRequestCount");
                nodeGevResendRequestCount = node.Handle;
                GevResendRequestCount = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeGevResendRequestCount);
            }
            catch (System.Exception)
            {
                GevResendRequestCount = null;
            }

            IntPtr nodeStreamBlockTransferSize;
            try
            {
                // This is the last lookup. After the constructor returns, every property holds
                // either a wrapper or null, never a partly built value.
                node = pNodeMapTLDevice.GetNode<Node>("StreamBlockTransferSize");
                nodeStreamBlockTransferSize = node.Handle;
                StreamBlockTransferSize = new SpinnakerNET.GenApi.Integer(pNodeMapTLDevice, nodeStreamBlockTransferSize);
            }
            catch (System.Exception)
            {
                StreamBlockTransferSize = null;
            }
        }

        /// <summary>
        /// Returns the value of the "StreamID" IString node.
        /// This is just an identifier, uniquely identifying the stream for the application. The stream ID is not guaranteed to be persistent between reboots, or even between connections.
        /// </summary>
        public virtual SpinnakerNET.GenApi.StringNode StreamID
        {
            // The setters exist so a derived class or caller can replace a wrapper, including with
            // null. Readers must tolerate a value that changes after construction.
            get { return m_StreamID; }
            set { m_StreamID = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamType" IEnumeration node.
        /// Every stream must provide this information.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Enumeration StreamType
        {
            get { return m_StreamType; }
            set { m_StreamType = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamMode" IEnumeration node.
        /// The Streaming mode can be:
        /// - Single -> only one transmitter is connected.
        /// - Multipoint -> several transmitters are using the same data channel.
        /// - Multicast -> several receivers are using the same data channel, with our without the possibility of acknowledging packets (if it's a Multipoint / Multicast stream then an application could decide to use a broadcast).
        /// </summary>
        public virtual SpinnakerNET.GenApi.Enumeration StreamMode
        {
            get { return m_StreamMode; }
            set { m_StreamMode = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamBufferCountManual" IInteger node.
        /// When StreamBufferCountMode is set to Manual, then this is the number of buffers to el allocated. Please note that the NEW_BUFFER events will be sent only after the buffer is announced, which means at the beginning all the buffers are going to be announced, and later on the grab or acquisition engine is going to recycle the buffers. Therefore, the NEW_BUFFER events will NOT BE BALANCED. If you want balanced events, please consider subscribing to the BUFFER_READY events. Please note that this might change in a future version where the NEW_BUFFER events will refer to the announcing.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamBufferCountManual
        {
            get { return m_StreamBufferCountManual; }
            set { m_StreamBufferCountManual = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamBufferCountResult" IInteger node.
        /// This is the number of buffers allocated by the grab.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamBufferCountResult
        {
            get { return m_StreamBufferCountResult; }
            set { m_StreamBufferCountResult = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamBufferCountMax" IInteger node.
        /// This is the maximum number of buffers, not a recommendation.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamBufferCountMax
        {
            get { return m_StreamBufferCountMax; }
            set { m_StreamBufferCountMax = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamBufferCountMode" IEnumeration node.
        /// If this is set to automatic, then the needed number of buffers will be estimated by the grab engine in order to achieve the best stream thoroughput, depending on the transport layer. This estimation might depend for example on:
        /// - Port bandwidth.
        /// - Packet latency.
        /// - Packet size.
        /// - Activity on the bus.
        /// While in manual mode, the application will have to state the exact number of buffers it wants for the grab. In this second case, the possible thoroughput side-effects are the apllication's responsibility.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Enumeration StreamBufferCountMode
        {
            get { return m_StreamBufferCountMode; }
            set { m_StreamBufferCountMode = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamBufferHandlingMode" IEnumeration node.
        /// This enumeration is used to determine in which order grabbed frames are handled. 
        /// The following modes are available:
        /// - **OldestFirst**: In this mode every filled buffer (without only the newest) is added to the output queue in the order they were generated by the underlying grab engine. This way, all images generated by the hardware are in the same order in the output queue.
        /// - **OldestFirstOverwrite**: This mode is identical to OldestFirst but older unqueued buffers are allowed to be overwritten by the grab engine if more filled buffers are available than the buffer pool is large.
        /// - **NewestOnly**: In this mode the grab engine always writes into the last buffer. Older buffers are discarded.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Enumeration StreamBufferHandlingMode
        {
            get { return m_StreamBufferHandlingMode; }
            set { m_StreamBufferHandlingMode = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamAnnounceBufferMinimum" IInteger node.
        /// Returns the total number of buffers required to be announced. At this time, this behave the same but the actual requirement might change in a future version as more than one buffer might be needed at once or none as some transport layers will allow buffer writing into the GenTL directly.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamAnnounceBufferMinimum
        {
            get { return m_StreamAnnounceBufferMinimum; }
            set { m_StreamAnnounceBufferMinimum = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamAnnouncedBufferCount" IInteger node.
        /// Returns the number of buffers that has already been announced.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamAnnouncedBufferCount
        {
            get { return m_StreamAnnouncedBufferCount; }
            set { m_StreamAnnouncedBufferCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamStartedFrameCount" IInteger node.
        /// The number of frames for which acquisition has started at the indicated stream. This does not include frames already in progress. When GrabStop or AcquisitionStop is called, the result is the total amount of frames started during the session.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamStartedFrameCount
        {
            get { return m_StreamStartedFrameCount; }
            set { m_StreamStartedFrameCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamDeliveredFrameCount" IInteger node.
        /// The number of buffers (one image equals one buffer) grabbed, since the start of the session. This result overflows in maximum int64 + 1.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamDeliveredFrameCount
        {
            get { return m_StreamDeliveredFrameCount; }
            set { m_StreamDeliveredFrameCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamReceivedFrameCount" IInteger node.
        /// 
        ///               The number of filled buffers coming out of the transport layer, since the stream was initialized. This result
        ///               overflows in maximum int64 + 1. In GigE Vision, this result does not include the failed buffers, which are
        ///               accounted for in a separate result.
        ///             
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamReceivedFrameCount
        {
            get { return m_StreamReceivedFrameCount; }
            set { m_StreamReceivedFrameCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamIncompleteFrameCount" IInteger node.
        /// The number of incomplete buffers. This result overflows in maximum int64 + 1.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamIncompleteFrameCount
        {
            get { return m_StreamIncompleteFrameCount; }
            set { m_StreamIncompleteFrameCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamLostFrameCount" IInteger node.
        /// Indicates the number of frames lost during an acquisition sequence. This result overflows in maximum int64 + 1.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamLostFrameCount
        {
            get { return m_StreamLostFrameCount; }
            set { m_StreamLostFrameCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamDroppedFrameCount" IInteger node.
        /// This is the count of dropped frames of an acquisition process. This result overflows in maximum int64 + 1.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamDroppedFrameCount
        {
            get { return m_StreamDroppedFrameCount; }
            set { m_StreamDroppedFrameCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamInputBufferCount" IInteger node.
        /// The number of buffers in the input buffer pool. This is the number of buffers that can be scheduled. Scheduling can occur, but is not limited to the following cases: GrabStart, BufferDiscarded and BufferFilled events.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamInputBufferCount
        {
            get { return m_StreamInputBufferCount; }
            set { m_StreamInputBufferCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamOutputBufferCount" IInteger node.
        /// The number of buffers in the output buffer pool. This is the number of buffers that have been filled and ready for the user.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamOutputBufferCount
        {
            get { return m_StreamOutputBufferCount; }
            set { m_StreamOutputBufferCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamIsGrabbing" IBool node.
        /// Returns whether the stream is grabbing.
        /// </summary>
        public virtual SpinnakerNET.GenApi.BoolNode StreamIsGrabbing
        {
            get { return m_StreamIsGrabbing; }
            set { m_StreamIsGrabbing = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamChunkCountMaximum" IInteger node.
        /// This function returns the maximum number of chunks handled from the underlying grab engine (see StreamHoleFillingChunkCount feature). For example, if StreamChunkCountMaximum = 3 then 1, 2 and 3 chunks can be handled. Most grab engines might handle the data as one chunk, therefore the chunk functionality is considered as unsupported. For cameras that support multi part implementation (GEV/U3V), only one out of the many parts of the payload can be considered as image. For other parts implementation, currently a special library has to be written for each specific implementation for better segmenting the buffer, creating valid parts of it. For instance, if a special camera with a special implementation provides the image, the histogram and some color statistics in the same buffer, the image will be considered as payload and the histogram and some color statistics as chunks. For GEV/U3V, the chunk data from the parts implementation contains all the data sent by the camera except the image, which is the payload.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamChunkCountMaximum
        {
            get { return m_StreamChunkCountMaximum; }
            set { m_StreamChunkCountMaximum = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamBufferAlignment" IInteger node.
        /// Buffer size requirement to ensure proper alignment. Tl Buffers need to be aligned to a certain number of bytes. This feature seems meaningless because the internal allocation is made on 8 byte boundaries for performance reasons anyway. But Genicam is genicam... Let's try to nail this down: At the time of this writing, it seems that the underlying graber implementation usually reduces the needed chunk size to a multiple of a constant value.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamBufferAlignment
        {
            get { return m_StreamBufferAlignment; }
            set { m_StreamBufferAlignment = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamCRCCheckEnable" IBool node.
        /// This value represents whether CRC check is enable or not.
        /// </summary>
        public virtual SpinnakerNET.GenApi.BoolNode StreamCRCCheckEnable
        {
            get { return m_StreamCRCCheckEnable; }
            set { m_StreamCRCCheckEnable = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamReceivedPacketCount" IInteger node.
        /// Indicates the number of packets received since the last acquisition.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamReceivedPacketCount
        {
            get { return m_StreamReceivedPacketCount; }
            set { m_StreamReceivedPacketCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamMissedPacketCount" IInteger node.
        /// Indicates the number of missed packets since the last acquisition.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamMissedPacketCount
        {
            get { return m_StreamMissedPacketCount; }
            set { m_StreamMissedPacketCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamPacketResendEnable" IBool node.
        /// Indicates if the packet resend mechanism should be used.
        /// </summary>
        public virtual SpinnakerNET.GenApi.BoolNode StreamPacketResendEnable
        {
            get { return m_StreamPacketResendEnable; }
            set { m_StreamPacketResendEnable = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamPacketResendTimeout" IInteger node.
        /// Indicates the time (in ms) before a 'packet resend request' is emitted.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamPacketResendTimeout
        {
            get { return m_StreamPacketResendTimeout; }
            set { m_StreamPacketResendTimeout = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamPacketResendMaxRequests" IInteger node.
        /// Indicates the maximum number of 'packet resend request' that can be emitted for each packet in the events stream.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamPacketResendMaxRequests
        {
            get { return m_StreamPacketResendMaxRequests; }
            set { m_StreamPacketResendMaxRequests = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamPacketResendRequestCount" IInteger node.
        /// Indicates the number of packet resend request that has been emitted since the last acquisition.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamPacketResendRequestCount
        {
            get { return m_StreamPacketResendRequestCount; }
            set { m_StreamPacketResendRequestCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamPacketResendRequestSuccessCount" IInteger node.
        /// Indicates the number of packet resend request that has been emitted by the device AND APPROVED. (Attention: although the packet resend request has been received actually, this count does not include the ones that are asked by the device NOT APPROVED).
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamPacketResendRequestSuccessCount
        {
            get { return m_StreamPacketResendRequestSuccessCount; }
            set { m_StreamPacketResendRequestSuccessCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamPacketResendRequestedPacketCount" IInteger node.
        /// Indicates the sum of all the 'missing packet' replayed in the packet resend requests.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamPacketResendRequestedPacketCount
        {
            get { return m_StreamPacketResendRequestedPacketCount; }
            set { m_StreamPacketResendRequestedPacketCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamPacketResendReceivedPacketCount" IInteger node.
        /// Indicates the number of packet resended received since the last acquisition.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamPacketResendReceivedPacketCount
        {
            get { return m_StreamPacketResendReceivedPacketCount; }
            set { m_StreamPacketResendReceivedPacketCount = value; }
        }

        /// <summary>
        /// Returns the value of the "GevPacketResendMode" IBool node.
        /// This value represents the Packet resend mode: Off: Packet resend mode turned off, On: Packet resend mode turned on.
        /// </summary>
        public virtual SpinnakerNET.GenApi.BoolNode GevPacketResendMode
        {
            get { return m_GevPacketResendMode; }
            set { m_GevPacketResendMode = value; }
        }

        /// <summary>
        /// Returns the value of the "GevMaximumNumberResendRequests" IInteger node.
        /// This value represents the maximum number of resend requests.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer GevMaximumNumberResendRequests
        {
            get { return m_GevMaximumNumberResendRequests; }
            set { m_GevMaximumNumberResendRequests = value; }
        }

        /// <summary>
        /// Returns the value of the "GevPacketResendTimeout" IInteger node.
        /// This value represents the packet resend timeout in ms.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer GevPacketResendTimeout
        {
            get { return m_GevPacketResendTimeout; }
            set { m_GevPacketResendTimeout = value; }
        }

        /// <summary>
        /// Returns the value of the "GevTotalPacketCount" IInteger node.
        /// This value represents the total number of packets received.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer GevTotalPacketCount
        {
            get { return m_GevTotalPacketCount; }
            set { m_GevTotalPacketCount = value; }
        }

        /// <summary>
        /// Returns the value of the "GevFailedPacketCount" IInteger node.
        /// This value represents the number of failed packets received.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer GevFailedPacketCount
        {
            get { return m_GevFailedPacketCount; }
            set { m_GevFailedPacketCount = value; }
        }

        /// <summary>
        /// Returns the value of the "GevResendPacketCount" IInteger node.
        /// This value represents the number of resend packets received.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer GevResendPacketCount
        {
            get { return m_GevResendPacketCount; }
            set { m_GevResendPacketCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamFailedBufferCount" IInteger node.
        /// This is the number of incomplete buffers and missed packets of an image or packet resend request. Remarks: GigE Vision specific.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamFailedBufferCount
        {
            get { return m_StreamFailedBufferCount; }
            set { m_StreamFailedBufferCount = value; }
        }

        /// <summary>
        /// Returns the value of the "GevResendRequestCount" IInteger node.
        /// This value represents the number of resend requests.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer GevResendRequestCount
        {
            get { return m_GevResendRequestCount; }
            set { m_GevResendRequestCount = value; }
        }

        /// <summary>
        /// Returns the value of the "StreamBlockTransferSize" IInteger node.
        /// This value is the block size used while reading payload data from a device.
        /// </summary>
        public virtual SpinnakerNET.GenApi.Integer StreamBlockTransferSize
        {
            get { return m_StreamBlockTransferSize; }
            set { m_StreamBlockTransferSize = value; }
        }

        private SpinnakerNET.GenApi.StringNode m_StreamID;
        private SpinnakerNET.GenApi.Enumeration m_StreamType;
        private SpinnakerNET.GenApi.Enumeration m_StreamMode;
        private SpinnakerNET.GenApi.Integer m_StreamBufferCountManual;
        private SpinnakerNET.GenApi.Integer m_StreamBufferCountResult;
        private SpinnakerNET.GenApi.Integer m_StreamBufferCountMax;
        private SpinnakerNET.GenApi.Enumeration m_StreamBufferCountMode;
        private SpinnakerNET.GenApi.Enumeration m_StreamBufferHandlingMode;
        private SpinnakerNET.GenApi.Integer m_StreamAnnounceBufferMinimum;
        private SpinnakerNET.GenApi.Integer m_StreamAnnouncedBufferCount;
        private SpinnakerNET.GenApi.Integer m_StreamStartedFrameCount;
        private SpinnakerNET.GenApi.Integer m_StreamDeliveredFrameCount;
        private SpinnakerNET.GenApi.Integer m_StreamReceivedFrameCount;
        private SpinnakerNET.GenApi.Integer m_StreamIncompleteFrameCount;
        private SpinnakerNET.GenApi.Integer m_StreamLostFrameCount;
        private SpinnakerNET.GenApi.Integer m_StreamDroppedFrameCount;
        private SpinnakerNET.GenApi.Integer m_StreamInputBufferCount;
        private SpinnakerNET.GenApi.Integer m_StreamOutputBufferCount;
        private SpinnakerNET.GenApi.BoolNode m_StreamIsGrabbing;
        private SpinnakerNET.GenApi.Integer m_StreamChunkCountMaximum;
        private SpinnakerNET.GenApi.Integer m_StreamBufferAlignment;
        private SpinnakerNET.GenApi.BoolNode m_StreamCRCCheckEnable;
        private SpinnakerNET.GenApi.Integer m_StreamReceivedPacketCount;
        private SpinnakerNET.GenApi.Integer m_StreamMissedPacketCount;
        private SpinnakerNET.GenApi.BoolNode m_StreamPacketResendEnable;
        private SpinnakerNET.GenApi.Integer m_StreamPacketResendTimeout;
        private SpinnakerNET.GenApi.Integer m_StreamPacketResendMaxRequests;
        private SpinnakerNET.GenApi.Integer m_StreamPacketResendRequestCount;
        private SpinnakerNET.GenApi.Integer m_StreamPacketResendRequestSuccessCount;
        private SpinnakerNET.GenApi.Integer m_StreamPacketResendRequestedPacketCount;
        private SpinnakerNET.GenApi.Integer m_StreamPacketResendReceivedPacketCount;
        private SpinnakerNET.GenApi.BoolNode m_GevPacketResendMode;
        private SpinnakerNET.GenApi.Integer m_GevMaximumNumberResendRequests;
        private SpinnakerNET.GenApi.Integer m_GevPacketResendTimeout;
        private SpinnakerNET.GenApi.Integer m_GevTotalPacketCount;
        private SpinnakerNET.GenApi.Integer m_GevFailedPacketCount;
        private SpinnakerNET.GenApi.Integer m_GevResendPacketCount;
        private SpinnakerNET.GenApi.Integer m_StreamFailedBufferCount;
        private SpinnakerNET.GenApi.Integer m_GevResendRequestCount;
        private SpinnakerNET.GenApi.Integer m_StreamBlockTransferSize;

        #region IDisposable Members

        /// <summary>
        /// Nothing is released here. The wrappers are not disposed by this class, so disposing it
        /// leaves the node map and its nodes untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // This class has no finalizer, so this call only keeps the usual dispose pattern for
            // derived types.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
