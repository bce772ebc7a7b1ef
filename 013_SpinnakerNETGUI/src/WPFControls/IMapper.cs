using System;
using SpinnakerNET.GenApi;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// Turns node values into the text a control shows, and text a user enters back into the form
    /// the node takes, after the representation rules of the GUI XML.
    /// </summary>
    interface IMapper
    {
        void Disconnect();

        string FormatNodeValueToString(string nodeName, Type nodeType, INodeMap nodeMap, string representation = "", int enumIndex = 0, int decimalPlaces = 2);

        string FormatNodeValueToString(string nodeName, string representation = "", int decimalPlaces = 2);

        string ConvertStringToNodeFormat(string nodeName, string input);
    }
}
