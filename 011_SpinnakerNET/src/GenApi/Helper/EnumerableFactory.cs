namespace SpinnakerNET.GenApi.Helper
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// This interface defines a factory capable of generating structures of type
    /// <see cref="INode"/> using some derived casting method.  It is important to
    /// remember that this class is intended to be as abstract as possible; in essence,
    /// the factory only knows that it is mass producing types of INode.
    ///
    /// <p>This class models the abstract base class EnumerableFactory implemented in the
    /// Spinnaker wrapper library.</p>
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class is defined in the SpinnakerNET.GenApi.Helper namespace for use only by
    /// the C# wrapper library.
    /// </para>
    /// <para>
    /// This class models most of the methods you may be familiar with from using the 
    /// System.Collections.IEnumerable interface.  Since the collections that are
    /// being iterated over can change and the structures returned from those delegates
    /// can change, we have made the decision to use the most abstract pieces of those
    /// parameters as possible.
    /// </para>
    /// </remarks>
    public abstract class EnumerableFactory : IEnumerable
    {
        // This method returns the proper enumerator based on the state of the 
        // class from which this member function was called.
        protected abstract IEnumerator<KeyValuePair<string, INode>> DoGetEnumerator();

        /// <summary>
        /// This member is the inherited concrete realization of the IEnumerator
        /// GetEnumerator() method.  This method returns an enumerator over
        /// <see cref="System.Collections.Generic.KeyValuePair"/> items of type
        /// <see cref="INode"/>[StringKey, INodeValue].
        /// </summary>
        /// <returns>A custom enumerator object of <see cref="System.Collections.Generic.KeyValuePair"/>
        /// of type
        /// <see cref="INode"/>[StringKey, INodeValue].</returns>
        public virtual IEnumerator GetEnumerator()
        {
            // The typed enumerator is returned through the non-generic interface, so non-generic
            // callers get boxed KeyValuePair items.
            IEnumerator enumerator;

            enumerator = DoGetEnumerator();

            return enumerator;
        }
    } // end of class EnumerableFactory

    /// <summary>
    /// This method defines the abstract class for a map of nodes to support one of the many IEnumerable patterns
    /// supported by Spinnaker using an enumerator of type
    /// <see cref="System.Collections.Generic.KeyValuePair"/>[ <see cref="System.String"/>,
    /// <see cref="SpinnakerNET.GenApi.INode"/>
    /// ].  This class models the abstract base class "NodeEnumerableFactory" implemented in the Spinnaker wrapper library.
    /// <example>
    /// For example, the following loops iterate through a node map:
    /// <ul>
    /// <li>Using IEnumerator:</li>
    /// 
    /// <code lang="C#">
    /// IEnumerator enumerator;
    /// 
    ///	// Retrieve an enumerator over the node map.
    ///enumerator = nodeMap.GetEnumerator();
    ///
    ///for (;enumerator.MoveNext();)
    ///{
    /// KeyValuePair<string, INode> keyValuePair = (KeyValuePair<string,INode>)enumerator.Current;
    ///
    ///.. Do something with the key and value members of the key pair..
    ///}
    ///</code>
    /// 
    /// <li>Using KeyValuePair<string, INode> and foreach:
    /// 
    /// <code lang="C#">
    ///// Iterate through the node map.
    ///foreach (KeyValuePair<string, INode> keyValuePair in nodeMap)
    ///{
    ///.. Do something with the key and value members of the key pair..
    ///}
    ///</code></li></ul>
    /// </example>
    /// </summary>
    public abstract class NodeEnumerableFactory : EnumerableFactory, IEnumerable<KeyValuePair<string, INode> >
    {
        /// <summary>
        /// This member is the implementation of the IEnumerable
        /// GetEnumerator() method.  This method returns enumerators of type
        /// <see cref="System.Collections.Generic.KeyValuePair"/> of type
        /// <see cref="INode"/>[StringKey, INodeValue].  This method hides its parent implementation
        /// when a KeyValuePair<string, INode> enumerator is wanted instead of the generic one returned by IEnumerator.
        /// </summary>
        /// <returns>A custom enumerator object of <see cref="System.Collections.Generic.KeyValuePair"/> of type
        /// <see cref="INode"/>[StringKey, INodeValue].</returns>
        public virtual new IEnumerator<KeyValuePair<string, INode> > GetEnumerator()
        {
            // Both overloads return the same kind of enumerator. This one avoids the cast that
            // non-generic callers must make on each item.
            IEnumerator<KeyValuePair<string, INode> > enumerator =
            DoGetEnumerator();

            return enumerator;
        }

    } // end of class NodeEnumerableFactory
} // end of namespace SpinnakerNET.GenApi.Helper
