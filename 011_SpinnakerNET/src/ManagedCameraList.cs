using System;
using System.Collections.Generic;

namespace SpinnakerNET
{
    /// <summary>
    /// The cameras of a system or an interface, as a list that callers also take as
    /// List&lt;IManagedCamera&gt;.
    /// </summary>
    public class ManagedCameraList : List<IManagedCamera>, IManagedCameraList
    {
        public IManagedCamera GetByIndex(UInt32 index)
        {
            return this[(int)index];
        }

        /// <summary>
        /// The camera whose transport-layer serial number is the one given, or null.
        /// </summary>
        public IManagedCamera GetBySerial(string serialNumber)
        {
            return Find(camera => camera.TLDevice.DeviceSerialNumber.Value == serialNumber);
        }

        public void RemoveByIndex(UInt32 index)
        {
            RemoveAt((int)index);
        }

        public void RemoveBySerial(string serialNumber)
        {
            Remove(GetBySerial(serialNumber));
        }

        public void Append(IManagedCameraList otherList)
        {
            AddRange(otherList);
        }
    }
}
