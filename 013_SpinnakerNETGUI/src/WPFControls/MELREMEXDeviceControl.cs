/*
 * Shows and edits a GigE camera's IP settings through GenICam nodes in a WinForms user control.
 * Connect initializes the camera if needed and takes the configuration nodes from the device node
 * map and the force-IP nodes from the transport-layer device node map. It then fills three address
 * boxes and three assignment check boxes and subscribes to node updates. UpdateControlStatus is
 * the single path from node values to the UI: it runs on connect, on node update events, and after
 * the Persistent IP box changes. The flags _populatingCameras and _skipUpdate keep handlers from
 * writing back values the control itself is setting, and Disconnect removes the callbacks and
 * undoes any Init this control performed.
 */
namespace SpinnakerNET.GUI.WPFControls
{
    using System;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Net;
    using log4net;

    using SpinnakerNET;
    using SpinnakerNET.GenApi;


    /// <summary>
    /// The three address editors are IPAddressControl instances added at run time into the empty
    /// panels panel4, panel5 and panel6; the designer code does not place them.
    /// </summary>
    internal class MELREMEXDeviceControl : UserControl
    {
        private GroupBox groupBox4;
        private CheckBox checkBoxIpLLA;
        private CheckBox checkBoxIpDHCP;
        private CheckBox checkBoxIpPersistent;
        private GroupBox groupBox3;
        private Label label16;
        private Label label17;
        private Button buttonSetPersistentIpAddress;
        private Button buttonSetPersAndCurrIPAddress;
        private Label label18;
        private Panel panel6;
        private Panel panel5;
        private Panel panel4;

        /// <summary>
        /// Set by Connect and cleared to null when connecting fails in the outer catch.
        /// </summary>
        private IManagedCamera _camera;
        /// <summary>
        /// Device node map, taken from GetNodeMap when the camera is already initialized or from
        /// Init otherwise; the current-configuration and persistent-address nodes come from it.
        /// </summary>
        private INodeMap _nodeMap;
        /// <summary>
        /// Transport-layer device node map; holds the force-IP integer nodes and the
        /// GevDeviceForceIP command used by the combined button.
        /// </summary>
        private INodeMap _TLNodeMap;
        /// <summary>
        /// Dotted-text editors read and written through IPAddressInString; node integers are
        /// converted with LongToIPV4String and IPV4ToLongString.
        /// </summary>
        private IPAddressControl _persistentIPAddressControl;
        private IPAddressControl _persistentSubnetControl;
        private IPAddressControl _persistentGatewayControl;
        /// <summary>
        /// Filled by RetrieveGeniCamGevData; a field stays at its earlier value (null on first
        /// connect) if the lookup throws before reaching it, which is why reads and writes go
        /// through IsReadable and IsWriteable.
        /// </summary>
        private IBool _GevCurrentIPConfigurationDHCP;
        private IBool _GevCurrentIPConfigurationLLA;
        private IBool _GevCurrentIPConfigurationPersistentIP;
        private IInteger _GevPersistentIPAddress;
        private IInteger _GevPersistentSubnetMask;
        private IInteger _GevPersistentDefaultGateway;
        /// <summary>
        /// Written only by the combined button, and each one only after its persistent counterpart
        /// proved writable.
        /// </summary>
        private IInteger _GevForceIPAddress;
        private IInteger _GevForceSubnetMask;
        private IInteger _GevForceDefaultGateway;
        private ILog log;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set from the constructor, DisableControls and EnableControls; while true, Disconnect
        /// does nothing at all.
        /// </summary>
        private bool m_isBad = false;
        /// <summary>
        /// True throughout both constructors so panel4_Leave ignores focus changes that happen
        /// while the UI is built.
        /// </summary>
        private bool _initializing = true;
        /// <summary>
        /// True while PopulateBadCameraData or PopulateGoodCameraData run, so the check-box
        /// handlers return instead of writing to the camera.
        /// </summary>
        private bool _populatingCameras = false;
        /// <summary>
        /// True while a button handler writes nodes, so node update events arriving mid-write make
        /// UpdateControlStatus return instead of overwriting the boxes being saved.
        /// </summary>
        private bool _skipUpdate = false;
        /// <summary>
        /// True when this control called Init, or just before the combined button forces a
        /// disconnect; Disconnect calls DeInit only when it is set.
        /// </summary>
        private bool _deinitRequired = false;

        /// <summary>
        /// Builds the UI without a camera; until Connect runs the node fields stay null, so every
        /// IsWriteable guard fails and no write reaches a device.
        /// </summary>
        public MELREMEXDeviceControl()
        {
            _initializing = true;
            this.log = LogManager.GetLogger(typeof(MELREMEXDeviceControl));
            InitializeComponent();
            populateIPControls();
            _initializing = false;
        }


        ~MELREMEXDeviceControl()
        {
        }

        /// <summary>
        /// Order matters: InitializeComponent creates the panels, populateIPControls puts the
        /// editors in them, and only then can Connect fill those editors.
        /// </summary>
        public MELREMEXDeviceControl(ManagedCamera camera, bool isBad)
        {
            _initializing = true;
            m_isBad = isBad;
            this.log = LogManager.GetLogger(typeof(MELREMEXDeviceControl));
            InitializeComponent();
            populateIPControls();
            Connect(camera, isBad);
            _initializing = false;
        }

        /// <summary>
        /// Disposes the designer container, if any, before the base class releases the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The LLA box starts disabled, and only panel4 has a Leave handler, which
        /// supplies a default subnet mask.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.checkBoxIpLLA = new System.Windows.Forms.CheckBox();
            this.checkBoxIpDHCP = new System.Windows.Forms.CheckBox();
            this.checkBoxIpPersistent = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label16 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label17 = new System.Windows.Forms.Label();
            this.buttonSetPersistentIpAddress = new System.Windows.Forms.Button();
            this.buttonSetPersAndCurrIPAddress = new System.Windows.Forms.Button();
            this.label18 = new System.Windows.Forms.Label();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.checkBoxIpLLA);
            this.groupBox4.Controls.Add(this.checkBoxIpDHCP);
            this.groupBox4.Controls.Add(this.checkBoxIpPersistent);
            this.groupBox4.Location = new System.Drawing.Point(3, 153);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(335, 55);
            this.groupBox4.TabIndex = 48;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "IP Address Assignment Configuration";
            // 
            // checkBoxIpLLA
            // 
            this.checkBoxIpLLA.AutoSize = true;
            this.checkBoxIpLLA.Enabled = false;
            this.checkBoxIpLLA.Location = new System.Drawing.Point(8, 24);
            this.checkBoxIpLLA.Name = "checkBoxIpLLA";
            this.checkBoxIpLLA.Size = new System.Drawing.Size(45, 17);
            this.checkBoxIpLLA.TabIndex = 33;
            this.checkBoxIpLLA.Text = "LLA";
            this.checkBoxIpLLA.UseVisualStyleBackColor = true;
            this.checkBoxIpLLA.CheckedChanged += new System.EventHandler(this.checkBoxIpLLA_CheckedChanged);
            // 
            // checkBoxIpDHCP
            // 
            this.checkBoxIpDHCP.AutoSize = true;
            this.checkBoxIpDHCP.Location = new System.Drawing.Point(75, 24);
            this.checkBoxIpDHCP.Name = "checkBoxIpDHCP";
            this.checkBoxIpDHCP.Size = new System.Drawing.Size(56, 17);
            this.checkBoxIpDHCP.TabIndex = 35;
            this.checkBoxIpDHCP.Text = "DHCP";
            this.checkBoxIpDHCP.UseVisualStyleBackColor = true;
            this.checkBoxIpDHCP.CheckedChanged += new System.EventHandler(this.checkBoxIpDHCP_CheckedChanged);
            // 
            // checkBoxIpPersistent
            // 
            this.checkBoxIpPersistent.AutoSize = true;
            this.checkBoxIpPersistent.Location = new System.Drawing.Point(137, 24);
            this.checkBoxIpPersistent.Name = "checkBoxIpPersistent";
            this.checkBoxIpPersistent.Size = new System.Drawing.Size(85, 17);
            this.checkBoxIpPersistent.TabIndex = 36;
            this.checkBoxIpPersistent.Text = "Persistent IP";
            this.checkBoxIpPersistent.UseVisualStyleBackColor = true;
            this.checkBoxIpPersistent.CheckedChanged += new System.EventHandler(this.checkBoxIpPersistent_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.panel6);
            this.groupBox3.Controls.Add(this.panel5);
            this.groupBox3.Controls.Add(this.label16);
            this.groupBox3.Controls.Add(this.panel4);
            this.groupBox3.Controls.Add(this.label17);
            this.groupBox3.Controls.Add(this.buttonSetPersistentIpAddress);
            this.groupBox3.Controls.Add(this.buttonSetPersAndCurrIPAddress);
            this.groupBox3.Controls.Add(this.label18);
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(335, 144);
            this.groupBox3.TabIndex = 47;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Persistent IP Configuration";
            // 
            // panel6
            // 
            this.panel6.Location = new System.Drawing.Point(96, 69);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(216, 25);
            this.panel6.TabIndex = 2;
            // 
            // panel5
            // 
            this.panel5.Location = new System.Drawing.Point(96, 43);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(216, 25);
            this.panel5.TabIndex = 1;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(8, 24);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(61, 13);
            this.label16.TabIndex = 14;
            this.label16.Text = "IP Address:";
            // 
            // panel4
            // 
            this.panel4.Location = new System.Drawing.Point(96, 17);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(216, 25);
            this.panel4.TabIndex = 0;
            this.panel4.Leave += new System.EventHandler(this.panel4_Leave);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(8, 48);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(73, 13);
            this.label17.TabIndex = 16;
            this.label17.Text = "Subnet Mask:";
            // 
            // buttonSetPersistentIpAddress
            // 
            this.buttonSetPersistentIpAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSetPersistentIpAddress.Location = new System.Drawing.Point(179, 98);
            this.buttonSetPersistentIpAddress.Name = "buttonSetPersistentIpAddress";
            this.buttonSetPersistentIpAddress.Size = new System.Drawing.Size(138, 33);
            this.buttonSetPersistentIpAddress.TabIndex = 4;
            this.buttonSetPersistentIpAddress.Text = "Set Persistent\nIP Configuration";
            this.buttonSetPersistentIpAddress.UseVisualStyleBackColor = true;
            this.buttonSetPersistentIpAddress.Click += new System.EventHandler(this.buttonSetPersistentIpAddress_Click);
            // 
            // buttonSetPersAndCurrIPAddress
            // 
            this.buttonSetPersAndCurrIPAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSetPersAndCurrIPAddress.Location = new System.Drawing.Point(15, 98);
            this.buttonSetPersAndCurrIPAddress.Name = "buttonSetPersAndCurrIPAddress";
            this.buttonSetPersAndCurrIPAddress.Size = new System.Drawing.Size(138, 33);
            this.buttonSetPersAndCurrIPAddress.TabIndex = 4;
            this.buttonSetPersAndCurrIPAddress.Text = "Set Current and Persistent\nIP Configuration";
            this.buttonSetPersAndCurrIPAddress.UseVisualStyleBackColor = true;
            this.buttonSetPersAndCurrIPAddress.Click += new System.EventHandler(this.buttonSetPersAndCurrIPAddress_Click);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(8, 72);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(89, 13);
            this.label18.TabIndex = 38;
            this.label18.Text = "Default Gateway:";
            // 
            // MELREMEXDeviceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox4);
            this.Name = "MELREMEXDeviceControl";
            this.Size = new System.Drawing.Size(341, 215);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Must run after InitializeComponent because the panels must exist, and before any
        /// Populate method because those methods dereference the editor fields.
        /// </summary>
        private void populateIPControls()
        {
            this._persistentGatewayControl = new IPAddressControl();
            this._persistentIPAddressControl = new IPAddressControl();
            this._persistentSubnetControl = new IPAddressControl();

            this.panel4.Controls.Add(_persistentIPAddressControl);
            this.panel5.Controls.Add(_persistentSubnetControl);
            this.panel6.Controls.Add(_persistentGatewayControl);
        }

        #region Initialization



        /// <summary>
        /// Also sets m_isBad, so a later Disconnect skips both callback removal and DeInit; the
        /// three address editors are left as they are.
        /// </summary>
        public void DisableControls()
        {
            try
            {
                this.buttonSetPersistentIpAddress.Enabled = false;
                this.buttonSetPersAndCurrIPAddress.Enabled = false;
                this.checkBoxIpDHCP.Enabled = false;
                this.checkBoxIpLLA.Enabled = false;
                this.checkBoxIpPersistent.Enabled = false;
                this.m_isBad = true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Enables all five controls regardless of node writability and clears m_isBad; the next
        /// UpdateControlStatus puts node-based enabled states back.
        /// </summary>
        public void EnableControls()
        {
            try
            {
                this.buttonSetPersistentIpAddress.Enabled = true;
                this.buttonSetPersAndCurrIPAddress.Enabled = true;
                this.checkBoxIpDHCP.Enabled = true;
                this.checkBoxIpLLA.Enabled = true;
                this.checkBoxIpPersistent.Enabled = true;
                this.m_isBad = false;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Undoes Connect for a good camera: callbacks first, then, only if this control owns
        /// initialization, acquisition is stopped and the camera deinitialized.
        /// </summary>
        public void Disconnect()
        {
            if (!this.m_isBad)
            {
                // Runs while the camera is still initialized, before DeInit below; it catches its
                // own errors.
                UnregisterGeniCamCAllbacks();
                try
                {
                    // With _deinitRequired false (camera was already initialized when Connect
                    // ran), the camera is left initialized for whoever set it up.
                    if (_deinitRequired && (_camera != null))
                    {
                        if (_camera.IsStreaming())
                        {
                            _camera.EndAcquisition();
                        }
                        _camera.DeInit();
                    }
                }
                catch (Exception e)
                {
                    // Failures are only logged at debug level; callers carry on as if the
                    // disconnect succeeded.
                    log.Debug(string.Format("Problem disconnecting camera while changing IP config. {0}", e.Message));
                }
            }
        }

        /// <summary>
        /// With isBad the camera is never touched and placeholders are shown. Otherwise node lookup
        /// happens in the inner try and UI population after it, so a failure in either leads to
        /// PopulateBadCameraData.
        /// </summary>
        public void Connect(IManagedCamera camera, bool isBad = false)
        {
            if (isBad)
            {
                this.PopulateBadCameraData();
            }
            else
            {
                try
                {
                    // camera may be null if its failed to be created, which shouldnt happen.
                    if (camera != null)
                    {
                        try
                        {
                            // set camera object and nodemap
                            this._camera = camera;
                            
                            // Reusing an existing node map leaves _deinitRequired false, so
                            // Disconnect will not DeInit a camera this control did not initialize;
                            // calling Init here makes Disconnect undo it later.
                            if (_camera.IsInitialized())
                            {
                                _deinitRequired = false;
                                this._nodeMap = _camera.GetNodeMap();
                            }
                            else
                            {
                                _deinitRequired = true;
                                this._nodeMap = _camera.Init();
                            }
                            

                            // fill in control values using GenICam
                            this._TLNodeMap = _camera.GetTLDeviceNodeMap();
                            // Swallows its own lookup errors, so missing nodes show up later as
                            // null fields rather than here.
                            this.RetrieveGeniCamGevData();
              
                        }
                        catch(Exception e)
                        {
                            Debug.WriteLine(e.Message);
                            // Any exception from Init, GetNodeMap or GetTLDeviceNodeMap shows
                            // placeholders and returns before callbacks are registered.
                            this.PopulateBadCameraData();
                            return;
                        }
                    }

                    // update controls data from camera
                    this.PopulateGoodCameraData();
                }
                catch (Exception)
                {
                    // Reached if PopulateGoodCameraData throws, for example while registering
                    // callbacks on nodes that were not found; the camera reference is dropped so
                    // later handlers have no camera.
                    Debug.WriteLine("Warning - Failed to connect to camera!");
                    this._camera = null;
                    this.PopulateBadCameraData();
                }
            }
        }

        /// <summary>
        /// Status and persistent nodes come from the device map, force nodes from the
        /// transport-layer map. A throw stops at that point and leaves every later field unchanged.
        /// </summary>
        void RetrieveGeniCamGevData()
        {
            try
            {
                this._GevCurrentIPConfigurationDHCP = this._nodeMap.GetNode<IBool>("GevCurrentIPConfigurationDHCP");
                this._GevCurrentIPConfigurationLLA = this._nodeMap.GetNode<IBool>("GevCurrentIPConfigurationLLA");
                this._GevCurrentIPConfigurationPersistentIP = this._nodeMap.GetNode<IBool>("GevCurrentIPConfigurationPersistentIP");
                this._GevPersistentIPAddress = this._nodeMap.GetNode<IInteger>("GevPersistentIPAddress");
                this._GevPersistentSubnetMask = this._nodeMap.GetNode<IInteger>("GevPersistentSubnetMask");
                this._GevPersistentDefaultGateway = this._nodeMap.GetNode<IInteger>("GevPersistentDefaultGateway");
                this._GevForceIPAddress = this._TLNodeMap.GetNode<IInteger>("GevDeviceForceIPAddress");
                this._GevForceSubnetMask = this._TLNodeMap.GetNode<IInteger>("GevDeviceForceSubnetMask");
                this._GevForceDefaultGateway = this._TLNodeMap.GetNode<IInteger>("GevDeviceForceGateway");
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }
        private void PopulateBadCameraData()
        {
            this._populatingCameras = true;
            this._persistentGatewayControl.IPAddressInString = IPAddress.None.ToString();
            this._persistentIPAddressControl.IPAddressInString = IPAddress.None.ToString();
            this._persistentSubnetControl.IPAddressInString = IPAddress.None.ToString();
            this.checkBoxIpLLA.Enabled = false;
            this.checkBoxIpDHCP.Enabled = false;
            this.checkBoxIpPersistent.Enabled = false;            
            this._populatingCameras = false;
        }

        /// <summary>
        /// The check boxes are refreshed before callbacks are registered, so no Node_Updated
        /// refresh can interleave with this first fill; registration throws if any of the six nodes
        /// is null.
        /// </summary>
        private void PopulateGoodCameraData()
        {
            this._populatingCameras = true;            
            UpdateControlStatus();
            this.RegisterGeniCamCallBacks();
            this._populatingCameras = false;
        }

        /// <summary>
        /// A null node counts as unreadable, so callers need no separate null check.
        /// </summary>
        bool IsReadable(INode node)
        {
            if (node != null)
            {
                if (node.IsReadable)
                {
                    return true;
                }
            }
            return false;
       }

        /// <summary>
        /// A null node counts as unwritable, so write paths simply skip nodes that were never
        /// found.
        /// </summary>
        bool IsWriteable(INode node)
        {
            if (node != null)
            {
                if (node.IsWritable)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion


        // below is the IP level gige camera control

        #region UpdateControlStatus function

        void UpdateControlStatus()
        {
            // While a button handler is writing nodes, refreshes from node events are dropped
            // rather than queued.
            if (this._skipUpdate)
                return;

            // Each block runs only if its node is readable, so a missing node leaves the matching
            // control showing whatever it had. All exceptions end the refresh at that point.
            try
            {
                // update IP configuration status for ui
                if (this.IsReadable(_GevPersistentDefaultGateway))
                {
                    // For example, a node value of 3232235777 (0xC0A80101) is shown as
                    // 192.168.1.1.
                    this._persistentGatewayControl.IPAddressInString = LongToIPV4String(this._GevPersistentDefaultGateway.Value);
                    this._persistentGatewayControl.Enabled = _GevPersistentDefaultGateway.IsWritable;
                }

                if (this.IsReadable(_GevPersistentIPAddress))
                {
                    this._persistentIPAddressControl.IPAddressInString = LongToIPV4String(this._GevPersistentIPAddress.Value);
                    this._persistentIPAddressControl.Enabled = _GevPersistentIPAddress.IsWritable;
                }

                if (this.IsReadable(_GevPersistentSubnetMask))
                {
                    this._persistentSubnetControl.IPAddressInString = LongToIPV4String(this._GevPersistentSubnetMask.Value);
                    this._persistentSubnetControl.Enabled = _GevPersistentSubnetMask.IsWritable;
                }

                if (this.IsReadable(_GevCurrentIPConfigurationLLA))
                {
                    // The handler is detached while Checked is set so the refresh does not write
                    // the same value back to the camera; the DHCP and Persistent IP blocks follow
                    // the same pattern.
                    this.checkBoxIpLLA.CheckedChanged -= new System.EventHandler(this.checkBoxIpLLA_CheckedChanged);
                    this.checkBoxIpLLA.Checked = _GevCurrentIPConfigurationLLA.Value;
                    this.checkBoxIpLLA.Enabled = _GevCurrentIPConfigurationLLA.IsWritable;
                    this.checkBoxIpLLA.CheckedChanged += new System.EventHandler(this.checkBoxIpLLA_CheckedChanged);
                }

                if (this.IsReadable(_GevCurrentIPConfigurationDHCP))
                {
                    this.checkBoxIpDHCP.CheckedChanged -= new System.EventHandler(this.checkBoxIpDHCP_CheckedChanged);
                    this.checkBoxIpDHCP.Checked = _GevCurrentIPConfigurationDHCP.Value;
                    this.checkBoxIpDHCP.Enabled = _GevCurrentIPConfigurationDHCP.IsWritable;
                    this.checkBoxIpDHCP.CheckedChanged += new System.EventHandler(this.checkBoxIpDHCP_CheckedChanged);
                }

                if (this.IsReadable(_GevCurrentIPConfigurationPersistentIP))
                {
                    this.checkBoxIpPersistent.CheckedChanged -= new System.EventHandler(this.checkBoxIpPersistent_CheckedChanged);
                    this.checkBoxIpPersistent.Checked = _GevCurrentIPConfigurationPersistentIP.Value;
                    this.checkBoxIpPersistent.Enabled = _GevCurrentIPConfigurationPersistentIP.IsWritable;
                    this.checkBoxIpPersistent.CheckedChanged += new System.EventHandler(this.checkBoxIpPersistent_CheckedChanged);

                    // Both buttons and all three editors are enabled only when Persistent IP is
                    // writable and checked; this overrides the per-node Enabled values set above
                    // whenever the Persistent IP node is readable.
                    this.buttonSetPersistentIpAddress.Enabled = this.checkBoxIpPersistent.Enabled && this.checkBoxIpPersistent.Checked;
                    this.buttonSetPersAndCurrIPAddress.Enabled = this.checkBoxIpPersistent.Enabled && this.checkBoxIpPersistent.Checked;

                    this._persistentIPAddressControl.Enabled = this.buttonSetPersistentIpAddress.Enabled;
                    this._persistentGatewayControl.Enabled = this.buttonSetPersistentIpAddress.Enabled;
                    this._persistentSubnetControl.Enabled = this.buttonSetPersistentIpAddress.Enabled;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }
        #endregion

        #region CameraCallBacks

        /// <summary>
        /// All six nodes share one handler with no null guard, so a missing node throws here and
        /// Connect's outer catch shows placeholders.
        /// </summary>
        private void RegisterGeniCamCallBacks()
        {
            this._GevPersistentDefaultGateway.Updated += new NodeEventHandler(this.Node_Updated);
            this._GevPersistentIPAddress.Updated += new NodeEventHandler(this.Node_Updated);
            this._GevPersistentSubnetMask.Updated += new NodeEventHandler(this.Node_Updated);
            this._GevCurrentIPConfigurationLLA.Updated += new NodeEventHandler(this.Node_Updated);
            this._GevCurrentIPConfigurationDHCP.Updated += new NodeEventHandler(this.Node_Updated);
            this._GevCurrentIPConfigurationPersistentIP.Updated += new NodeEventHandler(this.Node_Updated);
        }

        /// <summary>
        /// Mirrors the registration. The first null node throws and stops the remaining removals,
        /// and only a debug message is written.
        /// </summary>
        private void UnregisterGeniCamCAllbacks()
        {
            try
            {
                this._GevPersistentDefaultGateway.Updated -= new NodeEventHandler(this.Node_Updated);
                this._GevPersistentIPAddress.Updated -= new NodeEventHandler(this.Node_Updated);
                this._GevPersistentSubnetMask.Updated -= new NodeEventHandler(this.Node_Updated);
                this._GevCurrentIPConfigurationLLA.Updated -= new NodeEventHandler(this.Node_Updated);
                this._GevCurrentIPConfigurationDHCP.Updated -= new NodeEventHandler(this.Node_Updated);
                this._GevCurrentIPConfigurationPersistentIP.Updated -= new NodeEventHandler(this.Node_Updated);
            }
            catch (Exception)
            {
                Debug.WriteLine("Problem unregistering GenICam Callbacks in MELREMEXDeviceControl");
            }
        }

        /// <summary>
        /// Which node changed is ignored; every update refreshes all six controls.
        /// </summary>
        private void Node_Updated(INode node)
        {
            // Node updates may arrive on a non-UI thread, so the refresh is
            // marshalled to the UI thread through a delegate when required.
            if (this.checkBoxIpDHCP.InvokeRequired)
            {
                // Invoke waits until the UI thread has finished the refresh, so the thread raising
                // the node event is blocked until then.
                UpdateControlDelegate MyDelegate = new UpdateControlDelegate(UpdateControlStatus);
                this.Invoke(MyDelegate);
                return;
            }
            else
            {
                UpdateControlStatus();
            }

        }
        #endregion

        #region UI Callbacks

        /// <summary>
        /// Writes only the persistent address, mask and gateway nodes; the camera keeps its current
        /// address until it next applies persistent settings.
        /// </summary>
        private void buttonSetPersistentIpAddress_Click(object sender, EventArgs e)
        {
            // validate address - check config and show info to user
            String errMsg = string.Empty;
            // The three editors are validated together; any non-empty errMsg aborts before config
            // is used.
            IPConfiguration config =
                IPAddressValidator.ValidateIPConfig(
                this._persistentIPAddressControl.IPAddressInString,
                this._persistentSubnetControl.IPAddressInString,
                this._persistentGatewayControl.IPAddressInString, ref errMsg);

            if (errMsg.Length != 0)
            {
                MessageBox.Show(errMsg, "Invalid entry", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return;
            }

            // if everything checks out, then ask for confirmartion
            String userPrompt = String.Format("Camera configuration settings\r\nIP address: {0}\r\nSubnet mask: {1}\r\nDefault gateway: {2}.\r\nDo you want to proceed?", config.Address.ToString(), config.NetMask.ToString(), config.Gateway.ToString());
            // Only an explicit No aborts; the dialog offers no other choice.
            DialogResult response = MessageBox.Show(userPrompt, "Confirm persistent IP settings for camera", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            // check if the user wants to abort
            if (response == DialogResult.No)
            {
                return;
            }

            // if they still want to proceed, then print attempt log
            Debug.WriteLine(String.Format("Attempting to set IP: {0}, subnet mask: {1}, default gateway: {2}", config.Address, config.NetMask, config.Gateway));

            // if user doesnt change their mind.. set the IP configurations of the camera here
            bool failed = false;
            try
            {
                // block camera update events until finished
                this._skipUpdate = true;    

                // set persistent IP address
                string ipAddressString = IPV4ToLongString(this._persistentIPAddressControl.IPAddressInString);
                long ipAddressLong;
                long.TryParse(ipAddressString, out ipAddressLong);

                // Each node is written only if writable; unwritable ones are skipped silently, and
                // the success message still appears.
                if (IsWriteable(_GevPersistentIPAddress))
                {
                    _GevPersistentIPAddress.Value = ipAddressLong;  
                }

                // set persistent subnet
                string subnetString = IPV4ToLongString(this._persistentSubnetControl.IPAddressInString);
                long.TryParse(subnetString, out ipAddressLong);

                if (IsWriteable(_GevPersistentSubnetMask))
                {
                    _GevPersistentSubnetMask.Value = ipAddressLong;
                }

                // set persistent gateway
                string gatewayString = IPV4ToLongString(this._persistentGatewayControl.IPAddressInString);
                long.TryParse(gatewayString, out ipAddressLong);

                if (IsWriteable(_GevPersistentDefaultGateway))
                {
                    _GevPersistentDefaultGateway.Value = ipAddressLong;
                }

            }
            catch (Exception ex)
            {                
                MessageBox.Show(string.Format("There was an error writing the persistent IP configuration to the camera. Error: {0}", ex.Message)
                    , "Error writing persistent IP configuration to camera",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                // The catch covers all three writes, so an error on the mask or gateway leaves
                // earlier writes already applied on the camera.
                failed = true;
            }
            finally
            {
                // allow camera update events again
                this._skipUpdate = false;
            }
            // _skipUpdate has already been cleared in finally, whichever path was taken.
            if (failed)
            {
                return;
            }
            MessageBox.Show(String.Format("Camera configuration was set successfully."), "Success writing persistent IP configuration to camera", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        /// <summary>
        /// Writes the persistent values and, where possible, the transport-layer force values, then
        /// deinitializes the camera and executes GevDeviceForceIP to apply the address now.
        /// </summary>
        private void buttonSetPersAndCurrIPAddress_Click(object sender, EventArgs e)
        {
            // validate address - check config and show info to user
            String errMsg = string.Empty;
            IPConfiguration config =
                IPAddressValidator.ValidateIPConfig(
                this._persistentIPAddressControl.IPAddressInString,
                this._persistentSubnetControl.IPAddressInString,
                this._persistentGatewayControl.IPAddressInString, ref errMsg);

            if (errMsg.Length != 0)
            {
                MessageBox.Show(errMsg, "Invalid entry", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return;
            }

            // if everything checks out, then ask for confirmartion
            String userPrompt = String.Format("Camera configuration settings\r\nIP address: {0}\r\nSubnet mask: {1}\r\nDefault gateway: {2}.\r\n\r\nThis action will deinitialize the camera\r\n\r\nDo you want to proceed?", config.Address.ToString(), config.NetMask.ToString(), config.Gateway.ToString());
            // Anything other than Yes aborts, including closing the dialog.
            DialogResult response = MessageBox.Show(userPrompt, "Confirm IP settings for camera", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            // check if the user wants to abort
            if (response != DialogResult.Yes)
            {
                return;
            }

            // if they still want to proceed, then print attempt log
            Debug.WriteLine(String.Format("Attempting to set IP: {0}, subnet mask: {1}, default gateway: {2}", config.Address, config.NetMask, config.Gateway));

            // if user doesnt change their mind.. set the IP configurations of the camera here
            bool failed = false;

            // Shared scratch values for the three address/force pairs below.
            string ipAddressString;
            long ipAddressLong;
            string subnetString;
            string gatewayString;

            // set persistent IP
            try
            {
                // block camera update events until finished
                this._skipUpdate = true;

                // deal with persistent ip address
                ipAddressString = IPV4ToLongString(this._persistentIPAddressControl.IPAddressInString);
                long.TryParse(ipAddressString, out ipAddressLong);
                // A force value is written only when the matching persistent write was possible,
                // so persistent and forced settings stay in step.
                if (IsWriteable(_GevPersistentIPAddress))
                {
                    _GevPersistentIPAddress.Value = ipAddressLong;
                    if (IsWriteable(_GevForceIPAddress))
                    {
                        _GevForceIPAddress.Value = ipAddressLong;
                    }
                }

                // deal with persistent subnet
                subnetString = IPV4ToLongString(this._persistentSubnetControl.IPAddressInString);
                long.TryParse(subnetString, out ipAddressLong);
                if (IsWriteable(_GevPersistentSubnetMask))
                {
                    _GevPersistentSubnetMask.Value = ipAddressLong;
                    if (IsWriteable(_GevForceSubnetMask))
                    {
                        _GevForceSubnetMask.Value = ipAddressLong;
                    }
                }

                // deal with persistent gateway
                gatewayString = IPV4ToLongString(this._persistentGatewayControl.IPAddressInString);
                long.TryParse(gatewayString, out ipAddressLong);
                if (IsWriteable(_GevPersistentDefaultGateway))
                {
                    _GevPersistentDefaultGateway.Value = ipAddressLong;
                    if (IsWriteable(_GevForceDefaultGateway))
                    {
                        _GevForceDefaultGateway.Value = ipAddressLong;
                    }
               
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("There was an error writing the persistent IP configuration to the camera. Error: {0}", ex.Message)
                    , "Error writing IP configuration to camera",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                failed = true;
            }
            finally
            {
                // allow camera update events again
                this._skipUpdate = false;
            }
            // On failure nothing has been deinitialized yet, so the camera and control stay
            // connected.
            if (failed)
            {
                return;
            }


            
            // now deinitialize camera
            try
            {
                // if this is a device that is being used in SpinView we need to close SpinView for it to work.
                // it relies on the nodemap which is now gone...
                // we need to tell SpinView something has changed...
                if (_camera.IsInitialized())
                {
                    // Forces DeInit even when another owner initialized the camera. Disconnect
                    // catches its own errors, so this catch mainly covers IsInitialized.
                    this._deinitRequired = true;
                    this.Disconnect();
                }
            }
            catch (Exception ex)
            {
                userPrompt = string.Format("There was an error deinitializing the camera.\nError:{0}\n \nPersistent IP configuration was set; however, current IP configuration was not set.", ex.Message);
                response = MessageBox.Show(userPrompt, "Failed to Deinitialize the Camera", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // now pass the current IP configuration to the camera persistently
            ICommand ForceIP;
            try
            {
                // The command is looked up in the transport-layer map saved at connect time, not
                // in the device map that DeInit released.
                ForceIP = this._TLNodeMap.GetNode<ICommand>("GevDeviceForceIP");
            }
            catch
            {
                MessageBox.Show("There was an error getting the Gev Device Force IP node. Persistent IP configuration was set; however, current IP configuration was not set"
                    , "Failed to get command node",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return;
            }
                
            try
            {
                // execute this command to cause the camera to send the persistent ip address
                // to the GEV Transport Layer
                ForceIP.Execute();   
            }
            catch
            {
                // The persistent values were already written, so only the current address was not
                // applied.
                MessageBox.Show("There was an error setting the current IP configuration. Persistent IP configuration was set."
                    , "Failed to set current IP configuration",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return;
            }

            // After success the callbacks are gone and the camera is deinitialized; a new Connect
            // is needed to show live values again.
            MessageBox.Show(String.Format("Camera configuration was set successfully."), "Success writing IP configuration to camera", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
        }


        /// <summary>
        /// Write errors are only written to debug output, unlike the DHCP and Persistent IP
        /// handlers, which show a message box.
        /// </summary>
        private void checkBoxIpLLA_CheckedChanged(object sender, EventArgs e)
        {
            if (this._populatingCameras)
                return;

            if (this.IsWriteable(this._GevCurrentIPConfigurationLLA))
            {
                try
                {
                    this._GevCurrentIPConfigurationLLA.Value = this.checkBoxIpLLA.Checked;
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Skipped during population; otherwise the box state is written straight to the DHCP node
        /// if it is writable.
        /// </summary>
        private void checkBoxIpDHCP_CheckedChanged(object sender, EventArgs e)
        {
            if (this._populatingCameras)
                return;

            try
            {
                if (this.IsWriteable(this._GevCurrentIPConfigurationDHCP))
                {
                    this._GevCurrentIPConfigurationDHCP.Value = this.checkBoxIpDHCP.Checked;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("There was an error writing the IP configuration to the camera. Error: {0}", ex.Message)
                    , "Error writing IP configuration to camera",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Calls UpdateControlStatus after writing so the buttons and editors follow the new
        /// Persistent IP state at once.
        /// </summary>
        private void checkBoxIpPersistent_CheckedChanged(object sender, EventArgs e)
        {
            if (this._populatingCameras)
                return;

            try
            {
                if (this.IsWriteable(this._GevCurrentIPConfigurationPersistentIP))
                {
                    this._GevCurrentIPConfigurationPersistentIP.Value = this.checkBoxIpPersistent.Checked;
                }
                UpdateControlStatus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("There was an error writing the IP configuration to the camera. Error: {0}", ex.Message)
                    , "Error writing IP configuration to camera",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
            }
        }
        #endregion

        private void panel4_Leave(object sender, EventArgs e)
        {
            if (this._initializing)
                return;

            Debug.WriteLine("focus lost");

            if (this._persistentSubnetControl.IPAddressInString == "0.0.0.0")
            {
                this._persistentSubnetControl.IPAddressInString = "255.255.0.0";
            }
        }






        #region Utility

        /// <summary>
        /// Parameterless signature lets Node_Updated hand UpdateControlStatus to Invoke.
        /// </summary>
        internal delegate void UpdateControlDelegate();


        /// <summary>
        ///     Converts a long to the IP string equivalent.
        /// </summary>
        /// <param name="longIP">The long IP.</param>
        /// <returns></returns>
        private string LongToIPV4String(long longIP)
        {
            // Peels octets from the most significant end by dividing by 256^3, 256^2, 256 and 1
            // and subtracting each quotient's share.
            string ipString = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                int num = (int)(longIP / Math.Pow(256, (3 - i)));
                longIP = longIP - (long)(num * Math.Pow(256, (3 - i)));
                if (i == 0)
                    ipString = num.ToString();
                else
                    ipString = ipString + "." + num.ToString();
            }

            return ipString;
        }

        /// <summary>
        ///     Converts a given IP address to a 64bit equivalent.
        /// </summary>
        /// <param name="ip">The IP address.</param>
        /// <returns></returns>
        private string IPV4ToLongString(string ip)
        {
            string[] ipBytes;
            double num = 0;
            if (!string.IsNullOrEmpty(ip))
            {
                ipBytes = ip.Split('.');
                for (int i = ipBytes.Length - 1; i >= 0; i--)
                {
                    // Each part is reduced modulo 256, so a part of "300" contributes 44; a
                    // non-numeric part makes int.Parse throw a FormatException.
                    num += ((int.Parse(ipBytes[i]) % 256) * Math.Pow(256, (3 - i)));
                }
            }

            return ((long)num).ToString();
        }

        #endregion
    }
}
