/*
 * Moves a whole file between a device file slot, picked through the FileSelector combo box, and
 * the local disk, using the GenICam FileAccess nodes. Connect looks up the nodes once and stores
 * them in fields. The download and upload handlers then open the device file, move it in chunks
 * the size of FileAccessBuffer, and close it. Every file operation follows the same pattern: set
 * FileOperationSelector (and FileOpenMode when opening), run FileOperationExecute, then check that
 * FileOperationStatus reads "success". Connect must succeed before any handler runs, because the
 * handlers use the node fields without looking them up again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SpinnakerNET.GenApi;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;
using Visibility = System.Windows.Visibility;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    ///     Control for Genicam FileAccess feature.
    /// </summary>
    public partial class FileAccessControl : BaseClass
    {
        private static readonly log4net.ILog log =
            log4net.LogManager.GetLogger(typeof(FileAccessControl));

        //Node name mapping
        const string _fileSelectorNodeName = "FileSelector";
        const string _fileOpenModeNodeName = "FileOpenMode";
        const string _fileAccessOffsetNodeName = "FileAccessOffset";
        const string _fileAccessLengthNodeName = "FileAccessLength";
        const string _fileOperationStatusNodeName = "FileOperationStatus";
        const string _fileOperationResultNodeName = "FileOperationResult";
        const string _fileSizeNodeName = "FileSize";
        const string _fileOperationSelectorNodeName = "FileOperationSelector";
        const string _fileOperationExecuteNodeName = "FileOperationExecute";
        const string _fileAccessBufferNodeName = "FileAccessBuffer";


        /// <summary>
        /// Boolean node behind the "write to DDR" checkbox. The checkbox always shows the inverse
        /// of this node, so checked means the node is false.
        /// </summary>
        const string _fileWriteToFlashNodeName = "FileWriteToFlash";

        const string _fileSystemCommandSelectorNodeName = "FileSystemCommand";
        const string _fileSystemCommandExecuteNodeName = "FileSystemCommandExecute";

        /// <summary>
        /// String node that holds a file name. It is used only when the FileSelector integer value
        /// equals the number below: downloads offer its value as the save name, and uploads store
        /// the uploaded file's name in it.
        /// </summary>
        const string _inferenceNetworkName = "InferenceNetworkName";
        const Int64 _fileSelectorInferenceNetworkNumber = 11;
        //FileAccess Control Nodes
        SpinnakerNET.GenApi.Enumeration _fileSelectorNode;
        SpinnakerNET.GenApi.Enumeration _fileOpenModeNode;
        SpinnakerNET.GenApi.Integer _fileAccessOffsetNode;
        SpinnakerNET.GenApi.Integer _fileAccessLengthNode;
        SpinnakerNET.GenApi.Enumeration _fileOperationStatusNode;
        SpinnakerNET.GenApi.Integer _fileOperationResultNode;
        SpinnakerNET.GenApi.Integer _fileSizeNode;
        SpinnakerNET.GenApi.Enumeration _fileOperationSelectorNode;
        SpinnakerNET.GenApi.Command _fileOperationExecuteNode;
        /// <summary>
        /// Register node used as the transfer window. Its Length sets the chunk size, and
        /// Read/Write move one chunk between the host and the device.
        /// </summary>
        SpinnakerNET.GenApi.Register _fileAccessBufferNode;
        //TLParamsLocked bulking parameter
        SpinnakerNET.GenApi.Integer _TLParamsLocked;

        /// <summary>
        /// May be null, or not readable and writable, for the selected file. In that case the DDR
        /// checkbox stays collapsed and disabled.
        /// </summary>
        SpinnakerNET.GenApi.BoolNode _fileWriteToFlashNode;

        SpinnakerNET.GenApi.Enumeration _fileSystemCommandSelectorNode;
        SpinnakerNET.GenApi.Command _fileSystemCommandExecuteNode;

        /// <summary>
        /// A single instance of each dialog is created in the constructor and reused for every
        /// click. The save dialog's FileName is overwritten before each download.
        /// </summary>
        Microsoft.Win32.OpenFileDialog m_openFileDialog;

        Microsoft.Win32.SaveFileDialog m_saveFileDialog;

        /// <summary>
        /// Setter raises NotifyPropertyChanged so bound UI updates. It is set to Visible only when
        /// FileWriteToFlash is both readable and writable.
        /// </summary>
        public Visibility IsWriteToDDRAvailable
        {
            get
            {
                return isWriteToDDRAvailable;
            }
            set
            {
                isWriteToDDRAvailable = value;
                NotifyPropertyChanged("IsWriteToDDRAvailable");
            }
        }

        public bool IsWriteToDDREnabled
        {
            get
            {
                return isWriteToDDREnabled;
            }
            set
            {
                isWriteToDDREnabled = value;
                NotifyPropertyChanged("IsWriteToDDREnabled");
            }
        }

        /// <summary>
        /// Stays at collapsed/disabled until Connect or a file selection change finds a usable
        /// FileWriteToFlash node.
        /// </summary>
        private Visibility isWriteToDDRAvailable = Visibility.Collapsed;
        private bool isWriteToDDREnabled = false;

        /// <summary>
        /// The FileAccessControl constructor.
        /// </summary>
        public FileAccessControl()
        {
            // Must run first, because chk_writeToDDR and cboFileSelector are used later in Connect
            // and in the handlers.
            InitializeComponent();

            m_openFileDialog = new OpenFileDialog();
            m_saveFileDialog = new SaveFileDialog();
        }

        /// <summary>
        /// Connects data and methods with current class.
        /// </summary>
        /// <param name="nodemap">GenApi node map.</param>
        /// <param name="nodename">Node name of current feature.</param>
        /// <param name="namelabel">UI display for current feature.</param>
        public override void Connect(INodeMap nodemap, string nodename, string namelabel = "")
        {
            // Checked outside the try block, so a null node map throws straight to the caller
            // instead of being turned into "not supported".
            if (nodemap == null)
            {
                throw new Exception("NodeMap is null.");
            }

            try
            {
                _nodeMap = nodemap;

                // Missing nodes come back as null here. The check below relies on that to decide
                // whether the device supports FileAccess.
                _fileSelectorNode = nodemap.GetNode<SpinnakerNET.GenApi.Enumeration>(_fileSelectorNodeName);
                _fileOpenModeNode = nodemap.GetNode<SpinnakerNET.GenApi.Enumeration>(_fileOpenModeNodeName);
                _fileAccessOffsetNode = nodemap.GetNode<SpinnakerNET.GenApi.Integer>(_fileAccessOffsetNodeName);
                _fileAccessLengthNode = nodemap.GetNode<SpinnakerNET.GenApi.Integer>(_fileAccessLengthNodeName);
                _fileOperationStatusNode = nodemap.GetNode<SpinnakerNET.GenApi.Enumeration>(_fileOperationStatusNodeName);
                _fileOperationResultNode = nodemap.GetNode<SpinnakerNET.GenApi.Integer>(_fileOperationResultNodeName);
                _fileSizeNode = nodemap.GetNode<SpinnakerNET.GenApi.Integer>(_fileSizeNodeName);
                _fileOperationSelectorNode = nodemap.GetNode<SpinnakerNET.GenApi.Enumeration>(_fileOperationSelectorNodeName);
                _fileOperationExecuteNode = nodemap.GetNode<SpinnakerNET.GenApi.Command>(_fileOperationExecuteNodeName);
                _fileAccessBufferNode = nodemap.GetNode<SpinnakerNET.GenApi.Register>(_fileAccessBufferNodeName);

                _fileWriteToFlashNode = nodemap.GetNode<SpinnakerNET.GenApi.BoolNode>(_fileWriteToFlashNodeName);
                _fileSystemCommandSelectorNode = nodemap.GetNode<SpinnakerNET.GenApi.Enumeration>(_fileSystemCommandSelectorNodeName);
                _fileSystemCommandExecuteNode = nodemap.GetNode<SpinnakerNET.GenApi.Command>(_fileSystemCommandExecuteNodeName);

                _TLParamsLocked = nodemap.GetNode<SpinnakerNET.GenApi.Integer>("TLParamsLocked");

                // Only these six nodes are required at this point. Offset, length, result, size,
                // flash and file-system nodes may be null without failing Connect.
                if (_fileSelectorNode == null
                    || _fileOpenModeNode == null
                    || _fileOperationStatusNode == null
                    || _fileOperationSelectorNode == null
                    || _fileOperationExecuteNode == null
                    || _fileAccessBufferNode == null
                    )
                {
                    IsEnabled = false;
                    _featureAvailable = false;
                    // This throw, like any other exception inside the outer try, lands in the bare
                    // catch below. That catch clears _featureAvailable, and the failure is raised
                    // again later as a generic "not supported" exception.
                    throw new Exception(string.Format("FileAccess is not supported by current device"));
                }

                try
                {
                    if (_fileWriteToFlashNode != null
                        && _fileWriteToFlashNode.IsWritable
                        && _fileWriteToFlashNode.IsReadable)
                    {
                        IsWriteToDDRAvailable = Visibility.Visible;
                        IsWriteToDDREnabled = true;
                        // Inverse mapping: a node value of false (not writing to flash) shows the
                        // checkbox as checked.
                        chk_writeToDDR.IsChecked = !_fileWriteToFlashNode.Value;
                    }
                    else
                    {
                        IsWriteToDDRAvailable = Visibility.Collapsed;
                        IsWriteToDDREnabled = false;
                    }
                }
                catch (SpinnakerException ex)
                {
                    log.Error(
                            string.Format("{0}There was a problem reading Write To Flash node.", FormattedSerialNumber),
                            ex);

                    // Rethrown into the outer catch, so a failed flash-node read also marks the
                    // feature as unavailable.
                    throw ex;
                }

                // The combo box binds itself to FileSelector. Its own label is hidden, and the
                // group box header shows the name instead.
                cboFileSelector.Connect(nodemap, _fileSelectorNodeName);
                cboFileSelector.NameLabelVisibility = Visibility.Collapsed;

                _featureAvailable = true;
            }
            catch
            {
                _featureAvailable = false;
            }

            // Filled in even when the feature is unavailable, so the exception thrown below
            // already carries the FormattedSerialNumber prefix.
            if (string.IsNullOrWhiteSpace(_serialNumber))
            {
                _serialNumber = RetrieveSerialNumber(nodemap);
            }

            if (string.IsNullOrWhiteSpace(_deviceModelName))
            {
                _deviceModelName = RetrieveModelName(nodemap);
            }

            if (!_featureAvailable)
            {
                log.Debug(string.Format("{0}FileAccess is not supported by current device.", FormattedSerialNumber));

                throw new Exception(string.Format("{0}FileAccess is not supported by current device.", FormattedSerialNumber));
            }

            // Events and callbacks are registered only after a successful connect. Disconnect
            // undoes them in the reverse order.
            RegisterInterfaceEvents();
            RegisterGenICamCallbacks();

            // The initial enabled state comes from whether TLParamsLocked is writable. Later
            // changes arrive through TLParamsLocked_Updated.
            if (_TLParamsLocked != null)
            {
                IsEnabled = _TLParamsLocked.IsWritable;
            }
        }

        /// <summary>
        /// Free all data associated with current instance.
        /// </summary>
        public override void Disconnect()
        {
            cboFileSelector.Disconnect();
            UnregisterGenICamCallbacks();
            UnregisterInterfaceEvents();
            base.Disconnect();
        }

        /// <summary>
        /// Subscribes only when the node exists. _callbackRegistered records this so the unregister
        /// step does nothing if nothing was subscribed.
        /// </summary>
        void RegisterGenICamCallbacks()
        {
            if (_TLParamsLocked != null)
            {
                _TLParamsLocked.Updated += new SpinnakerNET.GenApi.NodeEventHandler(TLParamsLocked_Updated);
                _callbackRegistered = true;
            }
        }

        void TLParamsLocked_Updated(INode node)
        {
            if (_TLParamsLocked.IsAvailable
                && _TLParamsLocked.IsReadable)
            {
                // A value of exactly 1 disables the control. Any other value enables it.
                IsEnabled = _TLParamsLocked.Value == 1 ? false : true;
            }
        }

        void UnregisterGenICamCallbacks()
        {
            if (_TLParamsLocked != null
                && _callbackRegistered)
            {
                // Removing a new delegate instance works because delegates compare equal by target
                // and method.
                _TLParamsLocked.Updated -= new SpinnakerNET.GenApi.NodeEventHandler(TLParamsLocked_Updated);
                _callbackRegistered = false;
            }
        }

        /// <summary>
        /// Refreshes current interface controls.
        /// </summary>
        public override void Refresh()
        {
            // Only the file selector combo is refreshed. The DDR checkbox is re-read on selection
            // change instead.
            cboFileSelector.Refresh();
        }

        /// <summary>
        /// Finds the first entry whose DisplayName matches targetSelection, ignoring case (via
        /// ToLower), and selects it. For example, "close" selects an entry displayed as "Close". If
        /// nothing matches, the node is left unchanged and no error is raised. Only a null node or
        /// an empty string throws.
        /// </summary>
        void ToggleEnumerationNode(IEnum node, string targetSelection)
        {
            if (node == null)
            {
                throw new SpinnakerException(string.Format("{0}IEnum is null.", FormattedSerialNumber));
            }

            if (string.IsNullOrEmpty(targetSelection))
            {
                throw new SpinnakerException(string.Format("{0}Input string is empty.", FormattedSerialNumber));
            }

            foreach (var item in node.Entries)
            {
                if (item.DisplayName.ToLower() == targetSelection.ToLower())
                {
                    node.Value = item.Value;
                    return;
                }
            }
        }

        /// <summary>
        /// Checks whether enum node's value matches the expected string.
        /// </summary>
        /// <param name="node">Enum node in node map.</param>
        /// <param name="expected">Target query string.</param>
        bool CheckNodeStatus(IEnum node, string expected)
        {
            if (node == null)
            {
                throw new SpinnakerException(string.Format("{0}IEnum is null.", FormattedSerialNumber));
            }

            if (string.IsNullOrEmpty(expected))
            {
                throw new SpinnakerException(string.Format("{0}Expected value string is empty.", FormattedSerialNumber));
            }

            // Compares the current entry's string, not its DisplayName, with expected, ignoring
            // case. A mismatch is only logged and returns false, so callers decide whether it is
            // fatal.
            if (node.Value.String.ToLower() != expected.ToLower())
            {
                log.Debug(string.Format("{2}{0}'s value didn't match {1}.", node.DisplayName, expected, FormattedSerialNumber));
                return false;
            }

            return true;
        }

        #region FileAccess Methods

        bool CloseFile()
        {
            log.Debug(string.Format("{0}Closing File Node.", FormattedSerialNumber));
            //close
            ToggleEnumerationNode(_fileOperationSelectorNode, "close");
            // Runs the selected operation on the file currently chosen by FileSelector. The status
            // is read only after this call returns.
            _fileOperationExecuteNode.Execute();
            return CheckNodeStatus(_fileOperationStatusNode, "success");
        }

        bool OpenFileToRead()
        {
            log.Debug(string.Format("{0}Opening FileNode to perform Read operation.", FormattedSerialNumber));
            //open and read
            ToggleEnumerationNode(_fileOperationSelectorNode, "open");
            // The open mode is set after the operation selector and before Execute, so the open
            // uses "read" mode.
            ToggleEnumerationNode(_fileOpenModeNode, "read");
            _fileOperationExecuteNode.Execute();
            return CheckNodeStatus(_fileOperationStatusNode, "success");
        }

        bool OpenFileToWrite()
        {
            log.Debug(string.Format("{0}Opening FileNode to perform Write operation.", FormattedSerialNumber));
            //open and write
            ToggleEnumerationNode(_fileOperationSelectorNode, "open");
            ToggleEnumerationNode(_fileOpenModeNode, "write");
            _fileOperationExecuteNode.Execute();
            return CheckNodeStatus(_fileOperationStatusNode, "success");
        }

        bool ExecuteReadCommand()
        {
            log.Debug(string.Format("{0}Executing Read Command.", FormattedSerialNumber));
            ToggleEnumerationNode(_fileOperationSelectorNode, "read");
            _fileOperationExecuteNode.Execute();
            return CheckNodeStatus(_fileOperationStatusNode, "success");
        }

        bool ExecuteWriteCommand()
        {
            log.Debug(string.Format("{0}Executing Write Command.", FormattedSerialNumber));
            ToggleEnumerationNode(_fileOperationSelectorNode, "write");
            _fileOperationExecuteNode.Execute();
            return CheckNodeStatus(_fileOperationStatusNode, "success");
        }

        #endregion //end of FileAccess Methods

        #region GUI Event Handlers

        void WriteToDDR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Writes only when the value actually changes. The value is then read back, so if
                // the device refuses the change the checkbox shows the real state.
                if (_fileWriteToFlashNode.Value)
                {
                    _fileWriteToFlashNode.Value = false;
                }

                if (_fileWriteToFlashNode.IsReadable)
                {
                    chk_writeToDDR.IsChecked = !_fileWriteToFlashNode.Value;
                }
            }
            catch (SpinnakerException ex)
            {
                log.Error(
                        string.Format("{0}There was a problem disabling Write To Flash node.", FormattedSerialNumber),
                        ex);

                throw ex;
            }
        }

        void WriteToDDR_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Mirror of the checked handler: unchecking asks the device to write to flash. The
                // read-back keeps the checkbox in step with the node.
                if (!_fileWriteToFlashNode.Value)
                {
                    _fileWriteToFlashNode.Value = true;
                }

                if (_fileWriteToFlashNode.IsReadable)
                {
                    chk_writeToDDR.IsChecked = !_fileWriteToFlashNode.Value;
                }
            }
            catch (SpinnakerException ex)
            {
                log.Error(
                        string.Format("{0}There was a problem enabling Write To Flash node.", FormattedSerialNumber),
                        ex);

                throw ex;
            }
        }

        void cboFileSelector_SelectionChange(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs again on every file selection, because the flash node's readability and
                // writability are checked against the newly selected file.
                if (_fileWriteToFlashNode != null
                        && _fileWriteToFlashNode.IsWritable
                        && _fileWriteToFlashNode.IsReadable)
                {
                    IsWriteToDDRAvailable = Visibility.Visible;
                    IsWriteToDDREnabled = true;
                    chk_writeToDDR.IsChecked = !_fileWriteToFlashNode.Value;
                }
                else
                {
                    IsWriteToDDRAvailable = Visibility.Collapsed;
                    IsWriteToDDREnabled = false;
                }
            }
            catch (SpinnakerException ex)
            {
                log.Error(
                        string.Format("{0}There was a problem reading Write To Flash node.", FormattedSerialNumber),
                        ex);

                throw ex;
            }
        }

        void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            // Computed before the dialog opens. It is an empty string unless the inference-network
            // slot is selected, in which case the dialog offers that node's value as the file
            // name.
            string saveFileNameAndExtension = CreateSaveFileNameAndExtension();

            try
            {
                m_saveFileDialog.FileName = saveFileNameAndExtension;

                // Canceling returns before any device command runs. The finally block still resets
                // the cursor, which is harmless here.
                if ((bool)!m_saveFileDialog.ShowDialog())		// user canceled, nothing to save, return
                    return;

                List<byte> validByteList = new List<byte>();
                //Start to upload from camera
                if (!OpenFileToRead())
                {
                    if (!CloseFile())
                    {
                        throw new SpinnakerException(string.Format("{1}Problem closing file node to open it later. Status = {0}", _fileOperationStatusNode.Value.String, FormattedSerialNumber));
                    }
                    else
                    {
                        if (!OpenFileToRead())
                        {
                            throw new SpinnakerException(string.Format("{1}Problem opening file node. Status = {0}", _fileOperationStatusNode.Value.String, FormattedSerialNumber));
                        }
                    }
                }

                // The device-reported size decides how many reads are made.
                long fileSize = _fileSizeNode.Value;
                log.Debug(string.Format("{1}File Size = {0}", fileSize, FormattedSerialNumber));

                Int64 fileAccessLength = _fileAccessLengthNode.Value;
                // 256 is the fallback chunk size when the buffer register's Length cannot be read.
                Int64 AccessBufferLength = 256;
                try
                {
                    AccessBufferLength = _fileAccessBufferNode.Length;
                }
                catch { }
                // Raises FileAccessLength to the buffer length when it is smaller and writable.
                // The value is then read back, so the loop uses whatever the node actually
                // accepted. If the update fails, the old length is kept and only logged.
                if (fileAccessLength < AccessBufferLength && _fileAccessLengthNode.IsWritable)
                {
                    try
                    {
                        _fileAccessLengthNode.Value = AccessBufferLength;
                        fileAccessLength = _fileAccessLengthNode.Value;
                    }
                    catch (Exception ex)
                    {
                        log.Debug(string.Format("{0}Problem updating FileAccessNode", FormattedSerialNumber), ex);
                    }

                }

                log.Debug(string.Format("{1}File Access Length = {0}", fileAccessLength, FormattedSerialNumber));
                log.Debug(string.Format("{1}File Access Offset = {0}", _fileAccessOffsetNode.Value, FormattedSerialNumber));

                // Resets the offset so reading starts at the beginning of the file. The loop never
                // sets the offset again, so successive reads rely on the device advancing it after
                // each read.
                if (_fileAccessOffsetNode.Value != 0 && _fileAccessOffsetNode.IsWritable)
                {
                    _fileAccessOffsetNode.Value = 0;
                    log.Debug(string.Format("{1}Set File Access Offset to {0}", _fileAccessOffsetNode.Value, FormattedSerialNumber));
                }

                //Calculate the file size and FileAccess Length set, number of read operation can be determined
                Int64 numberOfRead = fileSize / fileAccessLength + (fileSize % fileAccessLength == 0 ? 0 : 1);
                // The number of reads just computed is the ceiling of fileSize / fileAccessLength.
                // For example, 1000 bytes with a length of 256 gives 3 + 1 = 4 reads, 1024 bytes
                // gives exactly 4, and a size of 0 gives no reads.
                log.Debug(string.Format("{1}Expected number of Read operations to perform: {0}", numberOfRead, FormattedSerialNumber));

                // Wait cursor for the whole loop. The finally block clears it on success, failure
                // or cancel.
                Mouse.OverrideCursor = Cursors.Wait;

                for (Int64 i = 0; i < numberOfRead; ++i)
                {
                    //Read Buffer
                    ExecuteReadCommand();
                    // Number of bytes the device reports as valid for this read. The final pass is
                    // usually shorter than the buffer.
                    Int64 validDataLength = _fileOperationResultNode.Value;
                    log.Debug(string.Format("{1}Read {0} bytes.", validDataLength, FormattedSerialNumber));
                    log.Debug(string.Format("{1}File Access Buffer length: {0}", _fileAccessBufferNode.Length, FormattedSerialNumber));

                    byte[] fileBuffer = null;
                    // The register always returns its full length, so bytes past the valid count
                    // are removed below. For example, the 4th read of a 1000-byte file has 232
                    // valid bytes, and 24 bytes of a 256-byte buffer are dropped.
                    _fileAccessBufferNode.Read(out fileBuffer);
                    List<byte> tempFileBuffer = new List<byte>(fileBuffer);
                    if (tempFileBuffer.Count > validDataLength)
                    {
                        tempFileBuffer.RemoveRange((int)validDataLength, (int)(tempFileBuffer.Count - validDataLength));
                        log.Debug(string.Format("{1}Valid data length: {0}", tempFileBuffer.Count, FormattedSerialNumber));
                    }
                    validByteList.AddRange(tempFileBuffer);
                    log.Debug(string.Format("{1}Total bytes Read: {0} of {2}", validByteList.Count, FormattedSerialNumber, fileSize));
                }

                // The whole file is built up in memory and written in one call, replacing any
                // existing file at that path.
                File.WriteAllBytes(m_saveFileDialog.FileName, validByteList.ToArray());

                // The local file is already saved at this point, so a failed close is only logged.
                if (!CloseFile())
                {
                    log.Debug(string.Format("{0}Problem closing file.", FormattedSerialNumber));
                }


            }
            catch (SpinnakerException ex)
            {
                log.Error(
                        string.Format("{0}There was a problem downloading file from device.", FormattedSerialNumber),
                        ex);

                throw ex;
            }
            catch (Exception ex)
            {
                // Any exception that is not a SpinnakerException is logged and wrapped in a
                // SpinnakerException, so callers only see that one type.
                log.Error(
                        string.Format("{0}There was a problem downloading file from device.", FormattedSerialNumber),
                        ex);

                throw new SpinnakerException(
                        string.Format("{0}There was a problem downloading file from device.", FormattedSerialNumber),
                        ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Returns the InferenceNetworkName value unchanged when the selected file slot's integer
        /// value is 11 and the node exists and is readable. In every other case, including lookup
        /// or read failures (which are logged), it returns an empty string.
        /// </summary>
        string CreateSaveFileNameAndExtension()
        {
            string saveFileNameAndExtension = "";

            if (_fileSelectorNode.Value.Int == _fileSelectorInferenceNetworkNumber)
            {
                StringReg fileNameSourceNode = null;

                try
                {
                    fileNameSourceNode = NodeMap.GetNode<StringReg>(_inferenceNetworkName);

                    if (fileNameSourceNode == null)
                    {
                        return saveFileNameAndExtension;
                    }

                    if (!fileNameSourceNode.IsAvailable || !fileNameSourceNode.IsReadable)
                    {
                        return saveFileNameAndExtension;
                    }
                }
                catch (SpinnakerException ex)
                {
                    log.Error(
                            string.Format("{0}There was a problem accessing node Inference Network.", FormattedSerialNumber),
                            ex);

                    return saveFileNameAndExtension;
                }

                try
                {
                    return fileNameSourceNode.Value;
                }
                catch (Exception ex)
                {
                    log.Error(
                            string.Format("{0}There was a problem reading or parsing value of node Inference Network.", FormattedSerialNumber),
                            ex);

                    return saveFileNameAndExtension;
                }
            }
            else
            {
                return saveFileNameAndExtension;
            }
        }

        /// <summary>
        /// Upload path: read the local file, open the device file for writing, send chunks padded
        /// to 4 bytes at the end, optionally record the file name, then close.
        /// </summary>
        void UploadButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string selectedFileName = "";

                if ((bool)!m_openFileDialog.ShowDialog())		// user canceled, nothing to save, return
                    return;

                selectedFileName = m_openFileDialog.FileName;

                if (string.IsNullOrEmpty(selectedFileName))
                {
                    throw new SpinnakerException(string.Format("{0}Problem opening file. File name is empty.", FormattedSerialNumber));
                }

                //Read out the file bytes
                Byte[] bytesRead = File.ReadAllBytes(selectedFileName);
                // An empty file is only logged. The device file is still opened and closed, but
                // zero writes run because the write count works out to 0.
                if (bytesRead.Length == 0)
                {
                    log.Debug(string.Format("{0}Empty file. No data will be written to camera.", FormattedSerialNumber));
                }

                // Same close-and-retry-once pattern as the download.
                if (!OpenFileToWrite())
                {
                    if (!CloseFile())
                    {
                        throw new SpinnakerException(string.Format("{1}Problem opening file node. Status = {0}", _fileOperationStatusNode.Value.String, FormattedSerialNumber));
                    }
                    else
                    {
                        if (!OpenFileToWrite())
                        {
                            throw new SpinnakerException(string.Format("{1}Problem opening file node. Status = {0}", _fileOperationStatusNode.Value.String, FormattedSerialNumber));
                        }
                    }
                }

                // The local file's length, not any device value, decides how many writes are made.
                Int64 fileSize = bytesRead.Length;

                //If Access Length is smaller than expected length, edit it to AccessBufferLength
                Int64 fileAccessLength = _fileAccessLengthNode.Value;

                Int64 AccessBufferLength = 256;
                try
                {
                    AccessBufferLength = _fileAccessBufferNode.Length;
                }
                catch { }
                // Same widening of FileAccessLength to the buffer length as in the download. This
                // matters when an earlier upload left it set to a short final length.
                if (fileAccessLength < AccessBufferLength && _fileAccessLengthNode.IsWritable)
                {
                    try
                    {
                        _fileAccessLengthNode.Value = AccessBufferLength;
                        fileAccessLength = _fileAccessLengthNode.Value;
                    }
                    catch (Exception ex)
                    {
                        log.Debug(string.Format("{0}Problem updating FileAccessNode", FormattedSerialNumber), ex);
                    }
                }

                log.Debug(string.Format("{1}File Access Length = {0}", fileAccessLength, FormattedSerialNumber));
                log.Debug(string.Format("{1}File Access Offset = {0}", _fileAccessOffsetNode.Value, FormattedSerialNumber));

                // The offset starts at 0. Afterwards only the device moves it, and it is logged
                // after each write.
                if (_fileAccessOffsetNode.Value != 0 && _fileAccessOffsetNode.IsWritable)
                {
                    _fileAccessOffsetNode.Value = 0;
                    log.Debug(string.Format("{1}Set File Access Offset to {0}", _fileAccessOffsetNode.Value, FormattedSerialNumber));
                }

                //Calculate the file size and FileAccess Length set, number of write operation can be determined
                Int64 numberOfWrite = fileSize / fileAccessLength + (fileSize % fileAccessLength == 0 ? 0 : 1);
                // Ceiling division as in the download. For example, 1001 bytes with a length of
                // 256 gives 3 + 1 = 4 writes.
                log.Debug(string.Format("{1}Expected number of write operations to perform: {0}", numberOfWrite, FormattedSerialNumber));

                Mouse.OverrideCursor = Cursors.Wait;

                // byteBufferOffset indexes the next unsent byte of bytesRead. remainingBytesInFile
                // is recomputed from the device-reported counts after each write. The padding
                // fields are set only once the remaining data is shorter than a chunk.
                int byteBufferOffset = 0;
                int remainingBytesInFile = (int)fileSize;
                int bytesWritten = 0;
                bool needsAlignment = false;
                int paddingRequired = 0;
                for (Int64 i = 0; i < numberOfWrite; ++i)
                {
                    //Pad the remaining bytes to a 4-byte boundary if they are fewer than access length
                    if (fileAccessLength > remainingBytesInFile)
                    {
                        // Rounds the final short chunk up to a multiple of 4. For example, with
                        // 233 bytes left, 233 % 4 = 1, so paddingRequired = 3 and the chunk array
                        // is 236 bytes. With 232 bytes left, no padding is added.
                        int requiredAligningFactor = remainingBytesInFile % 4;

                        if (requiredAligningFactor != 0)
                        {
                            needsAlignment = true;
                            paddingRequired = 4 - requiredAligningFactor;
                        }
                    }

                    //Take some bytes
                    Byte[] bytesToWrite = new Byte[fileAccessLength <= remainingBytesInFile ?
                                                                    fileAccessLength : remainingBytesInFile + paddingRequired];

                    // Copies only real file bytes, the smaller of the chunk length and the bytes
                    // remaining. Any padding slots at the end are filled next.
                    Array.Copy(bytesRead, byteBufferOffset,
                            bytesToWrite, 0,
                            fileAccessLength <= remainingBytesInFile ? fileAccessLength : remainingBytesInFile);

                    if (needsAlignment)
                    {
                        for (int j = 0; j < paddingRequired; ++j)
                        {
                            // Padding bytes are written as 0xFF, starting right after the real
                            // data.
                            bytesToWrite[remainingBytesInFile + j] = 0xFF;
                        }
                    }

                    // Advances only by the real bytes copied, never by the padding.
                    byteBufferOffset += (int)(fileAccessLength <= remainingBytesInFile ? fileAccessLength : remainingBytesInFile);

                    // The chunk is loaded into the buffer register before the write command reads
                    // it.
                    _fileAccessBufferNode.Write(bytesToWrite);

                    if (fileAccessLength > remainingBytesInFile)
                    {
                        // For the final short chunk, FileAccessLength is set to the unpadded count
                        // (233 in the example above), so only real bytes are written even though
                        // the buffer holds the padding. This length stays on the node after the
                        // upload.
                        _fileAccessLengthNode.Value = remainingBytesInFile;
                    }

                    ExecuteWriteCommand();
                    // The device-reported count, not the chunk size, updates bytesWritten and so
                    // decides what counts as remaining.
                    Int64 recordedBytesWritten = _fileOperationResultNode.Value;
                    log.Debug(string.Format("{1}Written {0} bytes.", recordedBytesWritten, FormattedSerialNumber));
                    log.Debug(string.Format("{1}File Access Offset: {0}", _fileAccessOffsetNode.Value, FormattedSerialNumber));


                    bytesWritten += (int)recordedBytesWritten;
                    log.Debug(string.Format("{1}Total bytes written: {0} of {2}", bytesWritten, FormattedSerialNumber, fileSize));

                    remainingBytesInFile = bytesRead.Length - bytesWritten;
                    log.Debug(string.Format("{1}Total bytes left to be written: {0}", remainingBytesInFile, FormattedSerialNumber));
                }

                // After all chunks are sent, and before closing, the file name is stored when the
                // inference-network slot is selected.
                if (_fileSelectorNode.Value.Int == _fileSelectorInferenceNetworkNumber)
                {
                    //Write to InferenceNetworkName node
                    WriteToInterfaceNetworkNameNode(selectedFileName);
                }

                // The data has already been written, so a failed close is only logged.
                if (!CloseFile())
                {
                    log.Debug(string.Format("{0}Problem closing file.", FormattedSerialNumber));
                }

            }
            catch (SpinnakerException ex)
            {
                log.Error(
                        string.Format("{0}There was a problem uploading file to device.", FormattedSerialNumber),
                        ex);

                throw ex;
            }
            catch (Exception ex)
            {
                log.Error(
                        string.Format("{0}There was a problem uploading file to device.", FormattedSerialNumber),
                        ex);

                throw new SpinnakerException(
                        string.Format("{0}There was a problem uploading file to device.", FormattedSerialNumber),
                        ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        void WriteToInterfaceNetworkNameNode(string fileName)
        {
            StringReg fileNameSinkNode = null;

            try
            {
                // If the node is missing, GetNode yields null and the IsAvailable call throws. The
                // general catch below then logs it and returns.
                fileNameSinkNode = NodeMap.GetNode<StringReg>(_inferenceNetworkName);

                if (!fileNameSinkNode.IsAvailable || !fileNameSinkNode.IsWritable)
                {
                    return;
                }
            }
            catch (SpinnakerException ex)
            {
                log.Error(
                        string.Format("{0}There was a problem accessing node Inference Network.", FormattedSerialNumber),
                        ex);

                return;
            }
            catch (Exception ex)
            {
                log.Error(
                        string.Format("{0}There was a problem accessing node Inference Network..", FormattedSerialNumber),
                        ex);

                return;
            }

            // Keeps only the part after the last backslash. For example, "dir\model.bin" becomes
            // "model.bin". With no backslash, the index is -1 and the whole name is kept.
            int locationOfLastOfEscapeChar = fileName.LastIndexOf(@"\");

            try
            {
                fileNameSinkNode.Value = fileName.Substring(locationOfLastOfEscapeChar + 1);
            }
            catch (Exception ex)
            {
                // A failed name write is only logged, so the upload itself still completes without
                // an exception.
                log.Error(
                        string.Format("{0}There was a problem writing to node Inference Network.", FormattedSerialNumber),
                        ex);

                return;
            }
        }

        #endregion //GUI Events handlers

        /// <summary>
        /// Sets the display value for current control.
        /// </summary>
        /// <param name="nameLabel">The display name of current control.</param>
        public override void SetControlNameLabel(string nameLabel)
        {
            // Updates both the visible group box header and the stored label.
            gpbox.Header = nameLabel;
            ControlNameLabel = nameLabel;
        }

        /// <summary>
        /// Gets the display value for current control.
        /// </summary>
        public override string GetControlNameLabel()
        {
            return ControlNameLabel;
        }

        /// <summary>
        /// Toggles visibility of current control's name.
        /// </summary>
        /// <param name="visibility">Accepts visible or hidden.</param>
        public override void SetNameLabelVisibility(Visibility visibility)
        {
            switch (visibility)
            {
                // Hiding the label blanks the header by passing an empty label, which also clears
                // ControlNameLabel. Visible reapplies whatever ControlNameLabel holds at that
                // moment.
                case Visibility.Collapsed:
                case Visibility.Hidden:
                    SetControlNameLabel("");
                    break;
                case Visibility.Visible:
                default:
                    SetControlNameLabel(ControlNameLabel);
                    break;
            }

            // Stored after the header has been updated, whichever branch ran.
            NameLabelVisibility = visibility;
        }
    }
}
