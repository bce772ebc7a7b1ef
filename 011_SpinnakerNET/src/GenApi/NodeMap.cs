namespace SpinnakerNET.GenApi
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using Spinnaker.GenApi;
    using SpinnakerNET.GenApi.Helper;

    /// <summary>
    /// This class defines a node map, through which elements of INode may be retrieved,
    /// extracted and operated on.
    /// <p>
    /// The <see cref="SpinnakerNET.GenApi.NodeMap.GetNode"/> method retrieves a node by its name and
    /// casts it to the requested node type.  The map itself is read-only; the methods that would modify
    /// it throw a System.NotSupportedException.  To check for the existence of a node use the
    /// ContainsKey or TryGetValue methods.
    /// </p>
    /// <p>
    /// The properties of this class allow the user to enumerate the map's keys or values.  Additionally
    /// the map may be iterated over using an IEnumerable object or by using the
    /// foreach construct with a KeyValuePair object as the value.  It is important to note that
    /// there is no guaranteed order to this enumeration (since we are dealing with a dictionary).
    /// </p>
    /// </summary>
    public partial class NodeMap
        : NodeEnumerableFactory,
            INodeMap,
            IDeviceInfo,
            System.IDisposable
    {
            #region Class_Members

            // Native handles.
            // This handle represents the native Spinnaker::GenApi::INodeMap object pointer.
            // This member gives the wrapper class access to the native Spinnaker::GenApi::INodeMap object.
            private unsafe Spinnaker.GenApi.INodeMap* nodeMapHandle;

            /// <summary>
            /// The device-info pointer starts null. Nothing shown here sets it.
            /// </summary>
            private unsafe Spinnaker.GenApi.IDeviceInfo* deviceInfo;

            // Internal use.
            // This member represents the pointer to the native Spinnaker::GenApi::NodeMap object.
            private unsafe Spinnaker.GenApi.NodeMap* nodeMapPtr;

            /// <summary>
            /// Nodes read this flag through NodeMap.Disposed. Once it is true, every node from this
            /// map fails CheckStatus.
            /// </summary>
            private bool disposed;

            // Native objects.
            // This member is a dictionary, containing reference(s) to INode objects
            // keyed by their names.
            private Dictionary<System.String, INode> nodeDict;

            // This member is a dictionary, containing reference(s) to Port objects
            // keyed by their names.
            private Dictionary<System.String, Port> portDict;

            #endregion
            
            #region Class_Construction_And_Destruction

            /// <summary>
            /// This constructor creates a new NodeMap instance.  This constructor is typically called
            /// by the Camera class.
            /// </summary>
            public unsafe NodeMap()
            {
	           // A new map starts empty with null native pointers. Lookups on it find nothing
	           // until it is filled.
	           nodeMapHandle  = null;
	           deviceInfo     = null;
	           nodeMapPtr     = null;
	           disposed       = false;
	           nodeDict       = new Dictionary<System.String, INode>();
	           portDict       = new Dictionary<System.String, Port>();
            }


            /// <summary>
            /// This method is called by the C# garbage collector to clean up the COM object.
            /// </summary>
            ~NodeMap()
            {
                dtor();
            }


        #endregion

        #region Class_Properties

        /// <summary>
        /// Nodes read this flag to refuse access once their map is gone.
        /// </summary>
        public bool Disposed {
            get {
                return disposed;
            }

            protected set {
                disposed = value;
            }
        }

        public unsafe System.IntPtr Handle
        {
            get {
                System.IntPtr handle;

                // Returns IntPtr.Zero until a native map is attached. The caller does not own the
                // pointer.
                handle = (System.IntPtr) nodeMapHandle;

                return handle;
            }
        }

        #endregion

        #region Class_Methods
        // This member function casts the class to its respective node.
        // Params:
        // name -- The name of the node that will be retrieved.
        public virtual NodeType GetNode<NodeType>(string name)
			where NodeType : INode
        {
            // An unknown name gives null. A node of a different type makes the cast throw
            // InvalidCastException.
            CheckStatus();

            NodeType node = (NodeType) this[name];
            return node;
        }
        #endregion

        #region NodeMap_Interface_Realization
        // This member allows the class object to support the indexing operator.
        public INode this[string key]
        {
	        // An unknown name gives null, which callers test for.
	        get {
		        INode node;
		        TryGetValue(key, out node);
		        return node;
	        }

	        // Assignment through the indexer always throws, which keeps the map read-only through
	        // every entry point.
	        set {
		        throw new System.NotSupportedException ("Dictionary is read-only.");
	        }

        }// end of member function SpinnakerNET.GenApi.this[string key]
        // Returns the keys in the map.
        public System.Collections.Generic.ICollection<string> Keys
        {
	        // This member contains the keys in NodeMap.
	        // Returns:
	        // An ICollection object reference whose generic type is <System.String>.
	        // This casted object is used to enumerate keys.
	        get {
		        // Returns the live key collection of the dictionary, not a copy, and it does not
		        // check whether the map is disposed again later.
		        CheckStatus();

		        // Return the dictionaries key set.
		        return nodeDict.Keys;
	        }

        } // end of member function SpinnakerNET.GenApi.Keys

        // Returns the values in the map.
        public System.Collections.Generic.ICollection<INode> Values
        {
	        // This member returns the nodes in NodeMap.
	        // Returns:
	        // An ICollection object reference whose generic type is
	        // SpinnakerNET.GenApi.INode.  This return object is used to enumerate nodes,
	        // specifically in foreach loops.
	        get {
		        // Returns the live value collection. Enumerating it after the map changes throws
		        // InvalidOperationException, as with any Dictionary.
		        CheckStatus();
		        // Return the dictionaries value set.
		        return nodeDict.Values;
	        }
        } // end of member function SpinnakerNET.GenApi.NodeMap.Values
        #endregion

        #region  ICollection_Realization
        // Adding to the collection is not supported; the NodeMap is read-only.
        public void Add(System.Collections.Generic.KeyValuePair<string, INode> item)
        {
	        // Every mutating member throws NotSupportedException, which matches IsReadOnly
	        // returning true.
	        throw new System.NotSupportedException ("Collection is read-only.");
        }

        // Adding a key value pair is not supported; the NodeMap is read-only.
        public void Add (string key, INode value)
        {
	        throw new System.NotSupportedException ("Dictionary is read-only.");
        }

        // This member checks for the presence of a key within NodeMap.
        // Params: 
        // key - System.String reference conataining the key to search for.
        // Returns: 
        // True indicates the node exists within the NodeMap; otherwise, false indicates the node
        // referred to by key does not exist within NodeMap.
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ContainsKey(string key)
        {
	        CheckStatus();

	        // Lookup is case-sensitive and ordinal, since the dictionary uses the default string
	        // comparer. A null key throws ArgumentNullException.
	        return nodeDict.ContainsKey (key);
        }

        // Removing an item is not supported; the NodeMap is read-only.
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(KeyValuePair<string, INode> item)
        {
	        throw new System.NotSupportedException ("Collection is read-only.");
        }

        // Removing a key is not supported; the NodeMap is read-only.
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(string key)
        {
	        throw new System.NotSupportedException ("Dictionary is read-only.");
        }

        // This member retrieves the node stored under the given key.
        // Params:
        // key - System.String reference containing the key to search for.
        // value - Receives the node if it exists.
        // Returns:
        // True if the node exists within the NodeMap; otherwise, false.
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool TryGetValue(string key, out INode value)
        {
	        CheckStatus();

	        // A missing key returns false and sets value to null, without throwing.
	        return nodeDict.TryGetValue (key, out value);
        }
        
        // Gets the count of entries, both invisible and visible, in the NodeMap.
        // Returns:
        // Integer indicating count of all entries in the NodeMap, including those that
        // may be currently hidden given the existing access mode.
        public System.Int32 Count        
        {
            get {
                // The count includes every stored node, whatever its visibility or access mode.
                CheckStatus();
                // Return the count of the dictionary's key set.
                return nodeDict.Count;
            }
        } // end of member function SpinnakerNET.GenApi.NodeMap.Count

        // This member is a getter property that indicates the node map is write protected.
        // Returns:
        // A Boolean value indicating that the NodeMap is write protected.  This value will always return
        // true; modifications to the map are not and should not be allowed.
        public bool IsReadOnly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                // This is a constant true. It does not depend on whether the map is disposed.
                return true;
            }

        } // end of member function SpinnakerNET.GenApi.NodeMap.IsReadOnly

        // Clearing the collection is not supported; the NodeMap is read-only.
        public void Clear()
        {
	        throw new System.NotSupportedException ("Collection is read-only.");
        }

        // This member signals to the caller whether or not a value exists in the NodeMap.
        // Params:
        // item - A reference to an INode object.
        // Returns:
        // Boolean value indicating whether or not the node exists in the calling instances' node map.
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(System.Collections.Generic.KeyValuePair<string, INode> item)
        {
            CheckStatus();

            // Matches only when both the key and the same node, as judged by the default equality
            // of INode, are present.
            return ((ICollection<KeyValuePair<string, INode>>)nodeDict).Contains (item);
        }

        // This member copies values from the NodeMap into another buffer.
        // Params:
        // target - An array of objects of type KeyValuePair[string, INodeValue]
        // to copy the contents of the NodeMap into.
        // arrayIndex - Start index on which to copy values from NodeMap to the array target.
        // Returns:
        // None.  This method's results is an array filled with the contents of an NodeMap.
        public void CopyTo(KeyValuePair<string, INode>[] target, System.Int32 arrayIndex)
        {
	        // Throws ArgumentException when the target is too small from arrayIndex onward,
	        // following ICollection.CopyTo.
	        CheckStatus();

	        ((ICollection<KeyValuePair<string, INode>>)nodeDict).CopyTo(target, arrayIndex);
        }
        #endregion

        #region NodeEnumerableFactory_Interface_Realization
        // This member returns an enumerator for the NodeMap dictionary.
        // Returns: 
        // A dictionary enumerator of type KeyValuePair<string, INode>.  This
        // object may then be iterated over using foreach or while statements using
        // the generic foreach and while exit conditions that C# supports.
        protected override IEnumerator<KeyValuePair<string, INode> >
        DoGetEnumerator()
        {
	        // The map is checked once, when the enumerator is created. Disposing the map during
	        // enumeration does not stop the enumerator.
	        CheckStatus();

	        // Dictionary's struct enumerator is boxed here to fit the interface. The iteration
	        // order is not defined.
	        IEnumerator<KeyValuePair<string, INode> > value
	            = (IEnumerator<KeyValuePair<string, INode> >) (nodeDict.GetEnumerator());

	        return value;
        }
        #endregion

        #region IDisposable_Implementation

        /// <summary>
        /// Allows native cleanup faults in dtor to surface here instead of being swallowed
        /// silently.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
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
            System.GC.SuppressFinalize(this);
        }

        #endregion

    } // end of class NodeMap
} // end of namespace SpinnakerNET.GenApi
