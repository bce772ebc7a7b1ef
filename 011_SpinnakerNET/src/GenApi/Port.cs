namespace SpinnakerNET.GenApi
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using Spinnaker.GenApi;


    /// <summary>
    /// The Port interface abstracts all register-based external data source (port). This is primarily used with
    /// PortReg or PortReg2 and not intended to be used directly.
    /// </summary>
    /// <remarks><para>It inherits from INode and ISelector nodes as described in the native API Programming guide.
    /// The user must first convert from INode to IPort using the QueryInterface method before it may be used to
    /// read from or write to a port node object.  Refer to the GenICam Standard Feature Naming Convention for 
    /// details.
    /// </para>
    /// <para>
    /// In addition to inheriting methods from the INode interface, the IPort interface also implements methods
    /// such as Read and Write. 
    /// </para>
    /// </remarks>
    /// <seealso cref="SpinnakerNET.GenApi.PortNode" />
    public abstract partial class Port
        : IPort,
            System.IDisposable
        {
            #region Class_Members

            /// <summary>
            /// This is a pointer into native memory. It is deleted in dtor only when managed is
            /// true, which the constructor never sets, so by default the port does not own it.
            /// </summary>
            private unsafe Spinnaker.GenApi.IPort* portHandle;
            private System.Boolean managed;
            #endregion

            #region Class_Methods

            // This function reads a byte array from the register specified by the given address.
            // Params:
            // address - Start address to begin a read operation.
            // buffer  - The buffer containing values read from the port.  
            // Returns:
            // None
            public abstract void Read (
                System.Int64 address,
                [MarshalAs(UnmanagedType.LPArray)]
                System.Byte[] buffer
            );

            // This function reads a byte array from the register specified by the given address.  This method
            // provides a variation on the base IPort.Read which takes the advantage of IntPtr instead of
            // just a byte array.  
            // Params:
            // buffer  - The address of an unmanaged memory address to place the read data.
            // address - Start address to begin a read operation.
            // length  - The length of the buffer in bytes.
            // Returns:
            // None
            public abstract void Read (
                System.IntPtr buffer,
                System.Int64 address,
                System.Int64 length
            );

            // This function writes a byte array to the register specified by the given address.
            // Params:
            // address - Start address to begin a write operation.
            // buffer  - The buffer containing values to be written to the port.  
            // Returns:
            // None
            public abstract void Write    (
                System.Int64 address,
                [MarshalAs(UnmanagedType.LPArray)]
                System.Byte[] buffer
            );


            // This function writes a byte array to the register specified by the given address.  This method
            // provides a variation on the base IPort.Write which takes the advantage of IntPtr instead of
            // just a byte array.
            // Params:
            // buffer  - The address of an unmanaged memory address to write data from.
            // address - Start address to begin a write operation.
            // length  - The length of the buffer in bytes.
            // Returns:
            // None
            public abstract void Write    (
                System.IntPtr buffer,
                System.Int64 address,
                System.Int64 length
            );
        #endregion

            #region Class_Construction_And_Destruction

            /// <summary>
            /// Construct an IPort from a native IntPtr.
            /// </summary>
            /// <param name="handle">
            /// A pointer to a spinnaker native IPort object.
            /// </param>
            protected unsafe Port(System.IntPtr handle)
            {
                // The handle is converted before the null check. A handle of the wrong type gives
                // null and makes the constructor throw.
                portHandle = Spinnaker.GenApi.Port.To_IPortPtr(handle);

                // The native object belongs to whoever created the handle, so dtor leaves it in
                // place unless managed is set to true.
                managed = false;
                if (portHandle == null)
                {
                    throw new System.InvalidCastException("Given handle is not a valid IPort object.");
                }
            }


            /// <summary>
            /// This method is called by the C# garbage collector to clean up the COM object.
            /// </summary>
            ~Port()
            {
                dtor();
            }

            // Destructor cleans up unmanaged resources.
            private unsafe void dtor() {

                // Deletion needs both ownership and a live pointer. Clearing the pointer
                // afterwards makes a second call, from Dispose and then the finalizer, do nothing.
                if (managed && portHandle != null) {
                    Spinnaker.GenApi.Port.delete(portHandle);
                }

                portHandle = null;
            }
            #endregion

            #region Class_Properties

            /// <summary>
            /// Gets the AccessMode of the Port object; the Port may have many different
            /// access modes depending on the port type; for instance, master-only or
            /// device-only.  This property is virtual and must be implemented by the 
            /// specialized Port class.
            /// </summary>
            public virtual unsafe AccessMode AccessMode {
                // The access mode is derived only from whether a native pointer is present: NI
                // once the port is released, RW otherwise. Nothing is queried from the device.
                get {
                    AccessMode accessMode;

                    accessMode = AccessMode.NI;

                    if (portHandle != null) {
                        accessMode = AccessMode.RW;
                    }

                    return accessMode;
                }
            }

            /// <summary>
            /// This node represents the unmanaged handle to the underlying
            /// native Spinnaker object.  It is never used outside of the 
            /// wrapper library.
            /// </summary>
            /// <remarks>
            /// <para>
            /// This property holds the native Spinnaker object handle
            /// for the instance of this class.  Often times methods within
            /// the C# wrapper library need to dig into the native Spinnaker
            /// library to call their equivalent methods.  For instance, for 
            /// methods that take a Spinnaker.GenApi.INode parameter, we must
            /// have some way to extract the native Spinnaker handle that
            /// can be used to call the native methods directly.  This property
            /// is primary used within the IEnum, Command, and Register classes
            /// to extract or allow them to be extracted.
            /// </para>
            /// <para>
            /// It is never the user's responsibility to manage the memory that
            /// the handle refers to.  There is no need to call IntPtr.Free on the
            /// resulting value returned by the Handle property.  It is a shared
            /// reference and will be disposed by the process that created it.
            /// Some methods will create and manage unmanaged resources but will
            /// not make use of the Handle property since it falls outside of the
            /// scope of the managed instances scope.
            /// </para>
            /// </remarks>
            public unsafe System.IntPtr Handle {
                get {
                    System.IntPtr handle;

                    // This is a raw copy of the pointer. It becomes IntPtr.Zero after dispose and
                    // is not owned by the caller.
                    handle = (System.IntPtr)portHandle;

                    return handle;
                }
                protected set {
                    if (Spinnaker.GenApi.Port.isNull(value)) {
                        throw new System.InvalidCastException("Given handle is not a valid IPort object.");
                    }

                    portHandle = Spinnaker.GenApi.Port.To_IPortPtr(value);
                }
            }
            #endregion


            #region Helper_Functions

            /// <summary>
            /// This method is called internally to convert an existing native instance
            /// of a Spinnaker.GenApi.IPort to a C# SpinnakerNET.GenApi.Port object 
            /// reference.
            /// </summary>
            /// <param name="handle"> A Spinnaker.GenApi.IPort object instance pointer.</param>
            /// <returns> A SpinnakerNET.GenApi.Port object reference.</returns>
            public static Port FromHandle (
                System.IntPtr handle
            ) {
                Port port;

                // Every call creates a fresh wrapper, so two calls with the same handle return two
                // distinct objects that compare unequal by reference.
                port = new Helper.PortWrapper(handle);

                return port;
            }

            #endregion

            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose(System.Boolean disposing)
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

            /// <summary>
            /// This is the usual dispose pattern. Explicit Dispose and the finalizer share dtor,
            /// and dtor tolerates being called twice.
            /// </summary>
            public void Dispose() {
                this.Dispose(true);
                System.GC.SuppressFinalize(this);
            }
    } // end of class Port

    /// <summary>
    /// Abstract port whose data transfers are based on unmanaged memory addresses.
    /// </summary>
    public abstract class IntPtrPort
        : Port
        {
            /// <summary>
            /// Derived ports supply the IntPtr forms of Read and Write themselves. This class only
            /// narrows the base type.
            /// </summary>
            public IntPtrPort()
            {
            }
    } // end of class IntPtrPort

    /// <summary>
    /// Abstract port whose data transfers are based on byte arrays.  The IntPtr
    /// variations of Read and Write copy through a byte array.
    /// </summary>
    public abstract class ArrayPort
        : Port
        {
            /// <summary>
            /// Bridges the IntPtr read to the byte-array read through a temporary buffer. The
            /// length must fit in Int32, because the cast is unchecked.
            /// </summary>
            public sealed override void Read (
                System.IntPtr buffer,
                System.Int64 address,
                System.Int64 length
            ) {
                System.Byte[] data = null;

                // A length of zero allocates an empty array and copies nothing. A negative length
                // makes the allocation throw OverflowException.
                data = new System.Byte[(int)length];

                Read(address, data);

                // The copy happens only after Read returns. If Read throws, the destination memory
                // is left unchanged.
                Marshal.Copy(data, 0, buffer, (int)length);
            }

            /// <summary>
            /// Sealed so that every IntPtr write goes through the array overload. Subclasses then
            /// implement only the byte-array forms.
            /// </summary>
            public sealed override void Write (
                System.IntPtr buffer,
                System.Int64 address,
                System.Int64 length
            ) {
                System.Byte[] data = null;

                data = new System.Byte[(int)length];

                // The unmanaged bytes are copied out first, so later changes to the source memory
                // do not affect the data being written.
                Marshal.Copy(buffer, data, 0, (int)length);

                Write(address, data);
            }

            public ArrayPort()
            {
            }
    } // end of class ArrayPort

    /// <summary>
    /// This class models a port node within the node map.
    /// </summary>
    public partial class PortNode
        : Node,
            IPort
        {
            #region Class_Members

            /// <summary>
            /// This second pointer is the IPort view of the same handle the base Node wraps. It is
            /// used only while the node is alive.
            /// </summary>
            private unsafe Spinnaker.GenApi.IPort* portHandle;

            #endregion

            #region Class_Construction_And_Destruction

            public unsafe PortNode(NodeMap map,
                    System.IntPtr handle) :
                base(map, handle)
            {
                // Converts the handle to its IPort view; the base constructor has already checked
                // that it is an INode.
                portHandle = Spinnaker.GenApi.Port.To_IPortPtr(handle);

                bool constructed = false;

                // If the IPort cast fails, the finally block disposes the base part before the
                // exception leaves, so no half-built node keeps its native state.
                try
                {
                    if (portHandle != null)
                    {
                        constructed = true;
                    }
                    else
                    {
                        throw new System.InvalidCastException("The given handle is not a valid IPort object");
                    }
                } finally
                {
                    if (constructed == false)
                    {
                        base.Dispose(true);
                    }
                }
            }

            /// <summary>
            /// Clears only the port view and marks the node disposed. The base Dispose releases the
            /// remaining state.
            /// </summary>
            private unsafe void dtor() {
                portHandle = null;
                this.Disposed = true;
            }

            #endregion

            /// <summary>
            /// Ports have no string form, so this always throws NotImplementedException.
            /// CheckStatus runs first, which means a disposed node reports the disposal instead.
            /// </summary>
            public virtual void FromString(string value)
            {
                CheckStatus();

                throw new System.NotImplementedException("Not implemented on IPort.");
            }

            public override string ToString()
            {
                CheckStatus();

                return DisplayName;
            }

            #region IDisposable_Methods
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected override void Dispose(bool disposing)
            {
                // The local dtor runs in try and the base dispose in finally, so base cleanup
                // happens even if local cleanup throws.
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
    } // end of class PortNode
} // end of namespace SpinnakerNET.GenApi
