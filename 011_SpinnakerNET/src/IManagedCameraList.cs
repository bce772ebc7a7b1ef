using System;
using System.Collections;
using System.Collections.Generic;
using Spinnaker;


namespace SpinnakerNET
{
/// <summary>
/// Indexer named "Item" so the list can be indexed like a C# collection.
/// </summary>
[System.Reflection.DefaultMember("Item")]
public interface IManagedCameraList : IList<IManagedCamera>
{
    /// <summary>
    /// GetByIndex and RemoveByIndex take a UInt32 position, not the int of IList.
    /// </summary>
    IManagedCamera GetByIndex(UInt32 index);

    IManagedCamera GetBySerial(string serialNumber);

    void RemoveByIndex(UInt32 index);

    void RemoveBySerial(string serialNumber);

    /// <summary>
    /// Adds the cameras of otherList to the end of this list.
    /// </summary>
    void Append(IManagedCameraList otherList);

    // this lacks a Sort, since this can be done in C# with LINQ
}
}
