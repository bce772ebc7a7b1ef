namespace SpinnakerNET.GenApi
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Security.Permissions;
    using Spinnaker.GenApi;

    /// <summary>
    /// This class models a register object within GenICam.  It is useful to know that later
    /// on in this document, references to lists and lists of registers are mentioned.  Both
    /// of these classes deal in the respective instance collection of objects of type
    /// Spinnaker::GenApi::IRegister.
    /// </summary>
    public partial class Register
        : Node,
        IRegister
        {
            #region Class_Members

            // This member is a COM reference pointer of type Spinnaker::GenApi::IRegister to an object of this type.
            private unsafe Spinnaker.GenApi.IRegister* registerHandle;

            #endregion

            #region Class_Construction_And_Destruction

            /// <summary>
            /// This constructor creates a new instance of the Register class.  This method is typically
            /// called internally by the underlying Spinnaker::GenApi::NodeMap::get_Node method.
            /// </summary>
            /// <param name="map">The Spinnaker::GenApi::NodeMap object reference that contains this
            /// type of object.  It may be used for querying, invalidating and registering underlying dependencies within
            /// the node map after register has been constructed.  The class thus defined
            /// within the C# context can then be served out as an object of type
            /// SpinnakerNET.GenApi.INode.</param>
            /// <param name="handle">The underlying pointer to the native Spinnaker::GenApi::IRegister object
            /// that we wish to expose the interface for within the .NET interop system.</param>
            public unsafe Register(NodeMap map,
                    System.IntPtr handle) :
                base(map, handle)
            {
                // The handle is viewed as an IRegister through registry_node. A null result means
                // the node is not a register.
                registerHandle = registry_node.To_IRegisterPtr(handle);

                bool constructed = false;

                // When the cast fails, the base part is disposed before the exception propagates,
                // which also marks the node disposed.
                try
                {
                    if (registerHandle != null)
                    {
                        constructed = true;
                    }
                    else
                    {
                        throw new System.InvalidCastException("The given handle is not a valid IRegistry object");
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
            /// This method is called by the C# garbage collector to clean up the COM object.
            /// </summary>
            ~Register()
            {
                dtor();
            }

            /// <summary>
            /// Only the register view is cleared here. Base Node cleanup follows in Dispose.
            /// </summary>
            private unsafe void dtor()  {
                registerHandle = null;
                this.Disposed = true;
            }

            #endregion
            #region IDisposable_Methods
            [HandleProcessCorruptedStateExceptions]
            protected override void Dispose(bool disposing)
            {
                // The base dispose sits in finally so that it runs even if local cleanup throws.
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

            /// <summary>
            /// This operator converts a Spinnaker.GenApi.Register object
            /// to a string.
            /// </summary>
            /// <remarks>
            /// <para>This cast operator gives the string value of the
            /// Spinnaker.GenApi.Register object as returned by its ToString method:</para>
            /// <code lang="C#">
            /// using SpinnakerNET;
            ///    
            /// //  Register cast to a string.
            /// string text = register;
            /// </code>
            /// </remarks>
            /// <param name="obj">An SpinnakerNET.GenApi.Register object.</param>
            /// <returns>A string cast of the given SpinnakerNET.GenApi.Register object.</returns>
            public static implicit operator string(Register obj)
            {
                // A null Register makes this conversion throw NullReferenceException, because
                // ToString is called without a check.
                string @string;

                @string = obj.ToString();

                return @string;
            }
    } // end of class Register
} // end of namespace SpinnakerNET.GenApi
