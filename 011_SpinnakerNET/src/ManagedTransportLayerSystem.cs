/*
 * Looks up ten named features from the system's transport-layer node map, once at construction,
 * and keeps each as a typed node property. Nothing refreshes them from the map later, but the
 * properties are virtual and settable, so a derived class or caller can replace any node
 * afterwards.
 */
using SpinnakerNET.GenApi;

namespace SpinnakerNET
{
    /// <summary>
    /// The features of the system's transport-layer node map as typed nodes; a feature the map
    /// lacks is null.
    /// </summary>
    public class ManagedTransportLayerSystem
    {
        public ManagedTransportLayerSystem(NodeMap pNodeMapTLSystem)
        {
            TLID = pNodeMapTLSystem.GetNode<StringNode>("TLID");
            TLVendorName = pNodeMapTLSystem.GetNode<StringNode>("TLVendorName");
            TLModelName = pNodeMapTLSystem.GetNode<StringNode>("TLModelName");
            TLVersion = pNodeMapTLSystem.GetNode<StringNode>("TLVersion");
            TLDisplayName = pNodeMapTLSystem.GetNode<StringNode>("TLDisplayName");
            // TLType is fetched as an Enumeration, InterfaceUpdateList as a Command and
            // InterfaceSelector as an Integer, unlike the string nodes around them.
            TLType = pNodeMapTLSystem.GetNode<Enumeration>("TLType");
            InterfaceUpdateList = pNodeMapTLSystem.GetNode<Command>("InterfaceUpdateList");
            InterfaceSelector = pNodeMapTLSystem.GetNode<Integer>("InterfaceSelector");
            InterfaceID = pNodeMapTLSystem.GetNode<StringNode>("InterfaceID");
            InterfaceDisplayName = pNodeMapTLSystem.GetNode<StringNode>("InterfaceDisplayName");
        }

        public virtual StringNode TLID { get; set; }

        public virtual StringNode TLVendorName { get; set; }

        public virtual StringNode TLModelName { get; set; }

        public virtual StringNode TLVersion { get; set; }

        public virtual StringNode TLDisplayName { get; set; }

        public virtual Enumeration TLType { get; set; }

        public virtual Command InterfaceUpdateList { get; set; }

        public virtual Integer InterfaceSelector { get; set; }

        public virtual StringNode InterfaceID { get; set; }

        public virtual StringNode InterfaceDisplayName { get; set; }
    }
}
