/*
 * Groups one RowColChannelStats each for grey, red, green and blue, all created empty with the
 * instance.
 */
namespace SpinnakerNET.GUI.WinFormControls
{
    class RowColStats
    {
        public RowColChannelStats Grey = new RowColChannelStats();
        public RowColChannelStats Red = new RowColChannelStats();
        public RowColChannelStats Green = new RowColChannelStats();
        public RowColChannelStats Blue = new RowColChannelStats();
    }
}
