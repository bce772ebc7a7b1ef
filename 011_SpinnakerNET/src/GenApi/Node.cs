namespace SpinnakerNET.GenApi
{
    using System;
    using System.Security.Permissions;
    using Spinnaker.GenApi;


    /// <summary>
    /// Represents the base class for all specialized node classes within the GenApi namespace.
    /// This class cannot be used directly and must be implicitly converted to a specialized class
    /// before use.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class is a wrapper class which represents the base class for all specialized nodes within the GenApi 
    /// namespace. This class is will faithfully wrap the native Spinnaker API: INode class. 
    /// Refer to the native API manual for more information about the various native nodes. The API manual contains
    /// detailed information about each node's access mode, visibility, class, description, name, tool-tip as 
    /// well as type specific information.
    /// </para>
    /// <para>
    /// Unlike many methods within the API, the name of each node within the NodeMap is its key string that 
    /// is used to retrieve it from its camera's node map. For example, Gain represents the full wrapper node
    /// for its respective native node.  Refer to the native API manual
    /// for more information about the naming convention of the nodes and their respective usage.
    /// </para>
    /// <para>
    /// It is through this class that the entire C# API will inter-operate with 
    /// the native Spinnaker API implementation.  This class will wrap all the methods
    /// from the native INode API and mirror the documentation from the native API manual.
    /// </para>
    /// <para>
    /// <list type="bullet">
    /// <listheader>
    /// <term>Methods</term>
    /// <description>Description</description>
    /// </listheader>
    /// <item>
    /// <term>GetNodeMap</term>
    /// <description>
    /// Gets reference to NodeMap that contains this INode object. It is through this 
    /// object that users may access the complete interface of the camera and the user
    /// may access the node map interface.
    /// </description>
    /// </item>
    /// <item> <term>get/set_Updated</term>
    /// <description>
    /// This event is raised when an invalidation of this INode object has been internally 
    /// detected.  
    /// </description>
    /// </item>
    /// </list>
    /// </para>
    /// </remarks>
    /// <seealso cref="SpinnakerNET.GenApi.NodeMap" />
    public partial class Node
        : INode,
            System.IDisposable
        {
            #region Class_Members

            // Defines.
            // These fields represent the C# wrapper values for the native Spinnaker API
            // verify read/write attributes used for each node.
            private System.Boolean verifyWriteVal;
            private System.Boolean verifyReadVal;

            // Class variables.
            // This is the node map that owns the instance.
            private NodeMap nodeMap;

            // Native Objects.
            // This is the pointer to the native Spinnaker INode object.
            private unsafe Spinnaker.GenApi.INode* nodeHandle;
            // This is the pointer to the native Spinnaker INode's selector...if it has one.  
            private unsafe Spinnaker.GenApi.ISelector* selectorHandle;

            private System.Boolean disposed;

            private unsafe SpinnakerNET.GenApi.Helper.NodeUpdatedHelper* updateHelper;

            private NodeEventHandler updatedEvent;
            #endregion

            #region Class_Construction_And_Destruction

            /// <summary>
            /// This constructor creates a new instance of the Node object.
            /// Since this class is a base class instances of this class is not
            /// intended to be used directly.  Instead an instance of a derived class
            /// is returned.
            /// </summary>
            /// <param name="map">Node map reference.</param>
            /// <param name="handle">An Spinnaker.GenApi.INode instance handle.</param>
            public unsafe Node(NodeMap map, System.IntPtr handle)
            {
                // The node keeps the owning map so that CheckStatus can refuse access once the map
                // itself has been disposed.
                nodeMap = map;

                // The native cast gives null when the handle is not an INode. That null is checked
                // only after all fields are set, just below.
                nodeHandle = Spinnaker.GenApi.Node.To_INodePtr(handle);

                // A selector pointer is taken from the same handle. It may be null, since not
                // every node is a selector, and it is not checked.
                selectorHandle = Spinnaker.GenApi.Node.To_ISelectorPtr(handle);

                updateHelper = null;

                // By default reads are not verified and writes are, so each write is checked
                // unless the caller turns VerifyWrite off.
                VerifyRead = false;
                VerifyWrite = true;

                // The exception is thrown from the constructor, so the caller never gets the
                // object. The finalizer can still run on the partly built instance.
                if (nodeHandle ==  null)
                {
                    throw new System.InvalidCastException("The given handle is not a valid INode object");
                }
            }


            /// <summary>
            /// This method is called by the C# garbage collector to clean up the COM object.
            /// </summary>
            ~Node()
            {
                dtor();
            }
            #endregion

            #region Class_Properties

            /// <summary>
            /// Every access goes through CheckStatus, so reading the map from a disposed node, or
            /// from a node whose map is disposed, throws InvalidOperationException.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public virtual NodeMap NodeMap {
                get {
                    CheckStatus();

                    return nodeMap;
                }

                protected set { nodeMap = value; }
            }

            public virtual System.Boolean VerifyWrite {
                get {
                    return verifyWriteVal;
                }

                set { verifyWriteVal = value; }
            }

            public virtual System.Boolean VerifyRead {
                get {
                    return verifyReadVal;
                }

                set { verifyReadVal = value; }
            }

            /// <summary>
            /// Invokes the Updated subscribers synchronously on the caller's thread. The event is
            /// copied to no local, so subscribers must not be removed from another thread while it
            /// runs.
            /// </summary>
            public virtual void raise_Updated(INode node)
            {
                if (updatedEvent != null)
                {
                    updatedEvent(node);
                }
            }


            #endregion

            #region Class_Properties
            
            // INTERNAL USE ONLY
            [System.ComponentModel.Browsable(false)]
            public System.Boolean Disposed {
                get { return disposed; }

                protected set { disposed = value; }
            }

            // Internal use only.
            [System.ComponentModel.Browsable(false)]
            public unsafe virtual System.IntPtr Handle {
                get {

                    // The raw native pointer is handed out only while the node and its map are
                    // alive. The pointer is not owned by the caller.
                    CheckStatus();

                    System.IntPtr handle;

                    handle = (System.IntPtr)nodeHandle;

                    return handle;
                }

                protected set {
                    if (!Spinnaker.GenApi.Node.isNull(value))
                    {
                        nodeHandle = Spinnaker.GenApi.Node.To_INodePtr(value);
                    }
                }
            }

            #endregion

            #region Helper_Methods

            /// <summary>
            /// A node is usable only while both it and its owning map are undisposed. A null map
            /// also counts as unusable, so a node built with a null map always throws here.
            /// </summary>
            protected void CheckStatus()
            {
                if (Disposed || nodeMap == null || nodeMap.Disposed)
                {
                    throw new System.InvalidOperationException("Node has been disposed");
                }
            }

            #endregion

            /// <summary>
            /// This attribute lets corrupted-state exceptions raised by native cleanup reach this
            /// managed frame rather than tearing down the process unseen.
            /// </summary>
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose(System.Boolean disposing)
            {
                // Both branches run the same cleanup, so disposing explicitly and finalizing
                // release exactly the same native state.
                if (disposing)
                {
                    // Dispose resources held inside managed code in this class body.
                    dtor();
                }
                else
                {
                    dtor();
                }
            }

            public void Dispose() {
                this.Dispose(true);
                // Suppressing finalization after an explicit Dispose stops the finalizer from
                // running dtor a second time.
                System.GC.SuppressFinalize(this);
            }
    } // end of class Node
} // end of namespace SpinnakerNET.GenApi
