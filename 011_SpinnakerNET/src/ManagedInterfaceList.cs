/*
 * Gives the list of interfaces an unsigned size and index by casting to and from int around the
 * base List.
 */
using System;
using System.Collections.Generic;

namespace SpinnakerNET
{
    /// <summary>
    /// The interfaces of a system.
    /// </summary>
    public class ManagedInterfaceList : List<IManagedInterface>, IManagedInterfaceList
    {
        public UInt32 GetSize()
        {
            return (UInt32)Count;
        }

        public IManagedInterface GetByIndex(UInt32 index)
        {
            return this[(int)index];
        }
    }
}
