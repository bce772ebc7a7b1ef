namespace SpinnakerNET.GenApi
{
    using System.Runtime.ExceptionServices;
    using System.Security.Permissions;
    using Spinnaker.GenApi;

    /// <summary>
    /// This class models the integer node within the GenICam provider object.  Integer types can
    /// take on many different formats and offsets.  The exact type of the integer bit will depend on 
    /// the device node and not on this wrapper class.  Due to the flexible nature of the native integer
    /// types (which allows for multiple registers, arrays, etc.) many different register properties
    /// of the underlying node will be exposed to the integer wrapper node.
    /// </summary>
    /// <remarks>
    /// <para>
    /// It is primarily through this method that the user may retrieve integer values from within GenICam device
    /// providers.  Specifically, the casts to and from this class are it's primary means
    /// for accessing data.  Refer to the native Spinnaker API manual for additional documentation about all the
    /// members of this class.
    /// </para>
    /// </remarks>
    public partial class Integer
        : Node,
            IInteger
    {
            #region Class_Members
            // This is the Spinnaker.GenApi.IInteger reference COM pointer to the underlying IInteger
            // object that the user wishes to manipulate.
            private unsafe Spinnaker.GenApi.IInteger* integerNodeHandle;

            // This member represents the Boolean representation setting of the underlying Spinnaker.GenApi.IInteger
            // node handle member...which is set privately from within the C# wrapper environment.
            private bool asBoolean;
            #endregion

            #region Class_Construction_And_Destruction

            /// <summary>
            /// This constructor creates a new instance of the integer class.  This method is typically
            /// called internally by Spinnaker.GenApi.NodeMap::GetNode method.
            /// </summary>
            /// <param name="map">The Spinnaker.GenApi.NodeMap object reference that contains this
            /// object type.  It is important since it allows for querying, invalidating and
            /// registering underlying dependencies within it.  The class thus defined
            /// within the C# context can then be served out as an object of type
            /// Spinnaker.GenApi.INode.</param>
            /// <param name="handle">The underlying pointer to the native Spinnaker.GenApi.IInteger object
            /// that we wish to expose the interface for within the .NET interop system.</param>
            public unsafe Integer(
                    NodeMap map,
                    System.IntPtr handle
            ) : base(map, handle)
            {
                // The IInteger view is taken before the representation is read, because reading
                // Representation needs a valid integer node.
                integerNodeHandle = integer_node.To_IIntegerPtr(handle);

                // The flag is false until the representation has been read below. If the read
                // throws, the half-built object is disposed.
                asBoolean = false;

                bool constructed = false;
                try
                {
                    if (integerNodeHandle ==  null)
                    {
                        throw new System.InvalidCastException("The given handle is not a valid IInteger object");
                    }
                    // Reading Representation queries the node. Any exception from that query
                    // reaches the finally block with constructed still false, which disposes the
                    // base.
                    asBoolean = ((Representation == Representation.Boolean) ? true : false);

                    constructed = true;
                } finally
                {
                    if (constructed == false)
                    {
                        base.Dispose(true);
                    }
                }
            }

            /// <summary>
            /// This method is called by the C# garbage collector to clean up the COM object.
            /// </summary>
            ~Integer()
            {
                dtor();
            }

            /// <summary>
            /// The handle is cleared before the base dispose runs, so later reads of Value through
            /// this wrapper fail.
            /// </summary>
            private unsafe void dtor() {
                integerNodeHandle = null;
                this.Disposed = true;
            }

            #endregion
            #region IDisposable_Methods
            [HandleProcessCorruptedStateExceptions]
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Dispose resources held inside managed code in this class body.
                    try { dtor(); }
                    finally
                    {
                        base.Dispose(true);
                    }
                }
                else
                {
                    try { dtor(); }
                    finally
                    {
                        base.Dispose(false);
                    }
                }
            }
            #endregion

            #region Cast_Operators
            /// <summary>
            /// This operator converts an Spinnaker.GenApi.Integer object
            /// to a long integer value.
            /// </summary>
            /// <remarks>
            /// This cast operator gives the native long integer value of the
            /// Spinnaker.GenApi.Integer.
            /// </remarks>
            /// <param name="obj">An Spinnaker.GenApi.Integer object.</param>
            /// <returns>A long value representing the value of the node accessed through the given
            /// SpinnakerNET.GenApi.Integer object.</returns>
            public static implicit operator long(Integer obj)
            {
                // Reads the node each time the conversion is used. A null Integer throws
                // NullReferenceException.
                return obj.Value;
            }

            /// <summary>
            /// This method assigns a given long value to the Value of this
            /// SpinnakerNET.GenApi.Integer object.
            /// </summary>
            /// <param name="value">A long value to pass through to the underlying node.</param>
            /// <returns>This SpinnakerNET.GenApi.Integer object that has been updated with
            /// the given long integer value.</returns>
            public Integer op_Assign(System.Int64 value)
            {

                Value = value;

                return this;
            }
            #endregion
    } // end of class Integer


    /* IntReg represents a C# wrapper object for the native Spinnaker API.
     * This class is nearly identical to Integer.  Please see the comments
     * for that class to discover redundancies.
     */
    public partial class IntReg
        : Register,
            IInteger
    {
        #region Class_Members

        /// <summary>
        /// These fields shadow nothing in Register. They are a separate IInteger view of the same
        /// native handle.
        /// </summary>
        private unsafe Spinnaker.GenApi.IInteger* integerNodeHandle;
        private bool asBoolean;

        #endregion
        #region Class_Construction_And_Destruction

        /// <summary>
        /// This constructor creates a new instance of the IntReg class.  This method is typically
        /// called internally by Spinnaker.GenApi.NodeMap::GetNode method.
        /// </summary>
        /// <param name="map">The Spinnaker.GenApi.NodeMap object reference that contains this
        /// object type.  It is important since it allows for querying, invalidating and
        /// registering underlying dependencies within it.  The class thus defined
        /// within the C# context can then be served out as an object of type
        /// Spinnaker.GenApi.INode.</param>
        /// <param name="handle">The underlying pointer to the native Spinnaker.GenApi.IInteger object
        /// that we wish to expose the interface for within the .NET interop system.</param>
        public unsafe IntReg(
                NodeMap map,
                System.IntPtr handle
        ) : base(map, handle)
        {
            // Register has already checked that the handle is a register. This converts the same
            // handle to its IInteger view.
            integerNodeHandle = integer_node.To_IIntegerPtr(handle);

            asBoolean = false;

            bool constructed = false;
            try
            {
                if (integerNodeHandle ==  null)
                {
                    throw new System.InvalidCastException("The given handle is not a valid IInteger object");
                }
                // As in Integer, reading Representation can throw, in which case the finally block
                // disposes the base.
                asBoolean = ((Representation == Representation.Boolean) ? true : false);

                constructed = true;
            } finally
            {
                if (constructed == false)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// This method is called by the C# garbage collector to clean up the COM object.
        /// </summary>
        ~IntReg()
        {
            dtor();
        }

        /// <summary>
        /// Clears only the integer view. Register's Dispose, called next, clears the register view
        /// and marks the node disposed.
        /// </summary>
        private unsafe void dtor() {
            integerNodeHandle = null;
            this.Disposed = true;
        }

        #endregion
        #region IDisposable_Methods
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose resources held inside managed code in this class body.
                try { dtor(); }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try { dtor(); }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion

        #region Cast_Operators
        /// <summary>
        /// This operator converts an Spinnaker.GenApi.IntReg object
        /// to a long integer value.
        /// </summary>
        /// <remarks>
        /// This cast operator gives the native long integer value of the
        /// Spinnaker.GenApi.IntReg.
        /// </remarks>
        /// <param name="obj">An Spinnaker.GenApi.IntReg object.</param>
        /// <returns>A long value representing the value of the node accessed through the given
        /// SpinnakerNET.GenApi.IntReg object.</returns>
        public static implicit operator long(IntReg obj)
        {
            // Each use reads the value again from the node. A null IntReg throws
            // NullReferenceException.
            return obj.Value;
        }

        /// <summary>
        /// This method assigns a given long value to the Value of this
        /// SpinnakerNET.GenApi.IntReg object.
        /// </summary>
        /// <param name="value">A long value to pass through to the underlying node.</param>
        /// <returns>This SpinnakerNET.GenApi.IntReg object that has been updated with
        /// the given long integer value.</returns>
        public IntReg op_Assign(System.Int64 value)
        {

            // The cast is a no-op, because the value is already Int64. The assignment goes through
            // the Value setter.
            Value = (System.Int64) value;

            return this;
        }
        #endregion
    } // end of class IntReg
} // end of namespace SpinnakerNET.GenApi
