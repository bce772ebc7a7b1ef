/*
 * Running max, min and total; min starts at float.MaxValue so any sample lowers it.
 */
namespace SpinnakerNET.GUI.WinFormControls
{
    class SingleChannelRecord
    {
        public float max = 0.0f;
        public float min = float.MaxValue;
        public float total = 0.0f;
    }
}
