/*
 * Declares an IList of interfaces that adds a UInt32 size and a UInt32 index lookup, with Item as
 * the default member.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spinnaker;

namespace SpinnakerNET
{
[System.Reflection.DefaultMember("Item")]
public interface IManagedInterfaceList : IList<IManagedInterface>
{
    UInt32 GetSize();

    IManagedInterface GetByIndex(UInt32 index);
}
}
