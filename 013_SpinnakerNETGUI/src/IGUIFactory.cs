using System.Collections.Generic;
using System.Windows;

namespace SpinnakerNET.GUI
{
    /// <summary>
    /// The GUI factory as its hosts use it: connected to a camera, it builds the dialogs of the
    /// camera's GUI XML and hands them out by name.
    /// </summary>
    public interface IGUIFactory
    {
        bool ConnectGUILibrary(IManagedCamera camera, string guiXmlString = "");

        void DisconnectGUILibrary();

        bool IsConnected();

        List<string> GetDialogNameList();

        List<string> GetDialogRequiredNodes(string dialogName);

        Window GetDialogByName(string dialogName);
    }
}
