/*
 * Shows one network adapter's speed, MTU, MAC address, DHCP state, IPv4 address and subnet mask,
 * and lets the user give it a new static address and mask. The adapter is passed to the
 * constructor or to SetAdapter and kept in m_adapter. PopulateNetworkInterfaceData takes speed and
 * MTU from .NET, takes the MAC, DHCP, IP and mask from the WMI configuration entry with the same
 * MAC address, and parses netsh output when the adapter is down. Setting an address goes through
 * validation, a confirm dialog, an elevated netsh call and a re-read to check the result, and then
 * RefreshRequired is raised. If populating fails, every field is blanked and the interactive
 * controls are disabled.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using System.ComponentModel;

namespace SpinnakerNET.GUI.WPFControls
{
  class NetworkInterfaceControl : UserControl
  {
    private System.Windows.Forms.Button buttonSetIpAddress;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.TextBox textBoxDhcpStatus;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.TextBox textBoxMacAddress;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TextBox textBoxMTU;
    private System.Windows.Forms.TextBox textBoxSpeed;
    private System.Windows.Forms.Button buttonOpenNetworkConnections;
    private Panel panel1;
    private Panel panel2;
    /// <summary>
    /// The adapter being shown. The click handlers and both netsh helpers read it, so SetAdapter
    /// must run before any of them.
    /// </summary>
    private NetworkInterface m_adapter;
    private IPAddressControl ipAddressControl;
    private IPAddressControl subnetAddressControl;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Forms Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.panel2 = new System.Windows.Forms.Panel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.buttonOpenNetworkConnections = new System.Windows.Forms.Button();
      this.buttonSetIpAddress = new System.Windows.Forms.Button();
      this.label9 = new System.Windows.Forms.Label();
      this.textBoxDhcpStatus = new System.Windows.Forms.TextBox();
      this.label8 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.textBoxMacAddress = new System.Windows.Forms.TextBox();
      this.label5 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.textBoxMTU = new System.Windows.Forms.TextBox();
      this.textBoxSpeed = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // panel2
      // 
      this.panel2.Location = new System.Drawing.Point(110, 137);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(216, 25);
      this.panel2.TabIndex = 23;
      // 
      // panel1
      // 
      this.panel1.Location = new System.Drawing.Point(110, 113);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(216, 25);
      this.panel1.TabIndex = 22;
      this.panel1.Leave += new System.EventHandler(this.panel1_Leave);
      // 
      // buttonOpenNetworkConnections
      // 
      this.buttonOpenNetworkConnections.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonOpenNetworkConnections.Location = new System.Drawing.Point(334, 42);
      this.buttonOpenNetworkConnections.Name = "buttonOpenNetworkConnections";
      this.buttonOpenNetworkConnections.Size = new System.Drawing.Size(154, 23);
      this.buttonOpenNetworkConnections.TabIndex = 21;
      this.buttonOpenNetworkConnections.Text = "Open Network Connections";
      this.buttonOpenNetworkConnections.UseVisualStyleBackColor = true;
      this.buttonOpenNetworkConnections.Click += new System.EventHandler(this.buttonOpenNetworkConnections_Click);
      // 
      // buttonSetIpAddress
      // 
      this.buttonSetIpAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonSetIpAddress.Location = new System.Drawing.Point(334, 137);
      this.buttonSetIpAddress.Name = "buttonSetIpAddress";
      this.buttonSetIpAddress.Size = new System.Drawing.Size(154, 23);
      this.buttonSetIpAddress.TabIndex = 24;
      this.buttonSetIpAddress.Text = "Set IP Address /  Subnet Mask";
      this.buttonSetIpAddress.UseVisualStyleBackColor = true;
      this.buttonSetIpAddress.Click += new System.EventHandler(this.buttonSetIpAddress_Click);
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(7, 93);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(73, 13);
      this.label9.TabIndex = 18;
      this.label9.Text = "DHCP Status:";
      // 
      // textBoxDhcpStatus
      // 
      this.textBoxDhcpStatus.Location = new System.Drawing.Point(110, 90);
      this.textBoxDhcpStatus.Name = "textBoxDhcpStatus";
      this.textBoxDhcpStatus.ReadOnly = true;
      this.textBoxDhcpStatus.Size = new System.Drawing.Size(216, 20);
      this.textBoxDhcpStatus.TabIndex = 6;
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(7, 141);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(73, 13);
      this.label8.TabIndex = 16;
      this.label8.Text = "Subnet Mask:";
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(7, 117);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(61, 13);
      this.label7.TabIndex = 14;
      this.label7.Text = "IP Address:";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(7, 69);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(74, 13);
      this.label6.TabIndex = 13;
      this.label6.Text = "MAC Address:";
      // 
      // textBoxMacAddress
      // 
      this.textBoxMacAddress.Location = new System.Drawing.Point(110, 66);
      this.textBoxMacAddress.Name = "textBoxMacAddress";
      this.textBoxMacAddress.ReadOnly = true;
      this.textBoxMacAddress.Size = new System.Drawing.Size(216, 20);
      this.textBoxMacAddress.TabIndex = 5;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(7, 45);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(34, 13);
      this.label5.TabIndex = 9;
      this.label5.Text = "MTU:";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(7, 21);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(41, 13);
      this.label4.TabIndex = 8;
      this.label4.Text = "Speed:";
      // 
      // textBoxMTU
      // 
      this.textBoxMTU.Location = new System.Drawing.Point(110, 42);
      this.textBoxMTU.Name = "textBoxMTU";
      this.textBoxMTU.ReadOnly = true;
      this.textBoxMTU.Size = new System.Drawing.Size(216, 20);
      this.textBoxMTU.TabIndex = 4;
      // 
      // textBoxSpeed
      // 
      this.textBoxSpeed.Location = new System.Drawing.Point(110, 18);
      this.textBoxSpeed.Name = "textBoxSpeed";
      this.textBoxSpeed.ReadOnly = true;
      this.textBoxSpeed.Size = new System.Drawing.Size(377, 20);
      this.textBoxSpeed.TabIndex = 3;
      // 
      // NetworkInterfaceControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.textBoxSpeed);
      this.Controls.Add(this.buttonOpenNetworkConnections);
      this.Controls.Add(this.textBoxMTU);
      this.Controls.Add(this.buttonSetIpAddress);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label9);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.textBoxDhcpStatus);
      this.Controls.Add(this.textBoxMacAddress);
      this.Controls.Add(this.label8);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.label7);
      this.Name = "NetworkInterfaceControl";
      this.Size = new System.Drawing.Size(505, 189);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
        
    /// <summary>
    /// Raised after every confirmed attempt to set the address, whether or not it worked, so the
    /// owner can re-read its adapters.
    /// </summary>
    public event EventHandler RefreshRequired;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// True while a constructor runs. panel1_Leave checks it so that focus changes during setup do
    /// not rewrite the subnet mask.
    /// </summary>
    bool m_initializing = true;

    // Tooltips
    ToolTip t1 = new ToolTip();
    ToolTip t2 = new ToolTip();
    ToolTip t3 = new ToolTip();

    public NetworkInterfaceControl()
    {
      // The parameterless form shows blank, disabled fields until SetAdapter is called.
      m_initializing = true;
      InitializeComponent();
      // The IP controls are created here rather than in InitializeComponent. Both populate and
      // blank set their values, so this call must come before either one.
      AddIPControls();
      BlankNetworkInterfaceData();
      m_initializing = false;
    }

    public NetworkInterfaceControl(NetworkInterface adapter)
    {
      m_initializing = true;
      InitializeComponent();
      AddIPControls();
      // Any exception inside populate leaves the control blank and disabled rather than reaching
      // the caller.
      SetAdapter(adapter);
      m_initializing = false;
    }

    public void SetAdapter(NetworkInterface adapter)
    {
      m_adapter = adapter;
      // Replaces every displayed value from the new adapter. If any lookup throws, the fields are
      // blanked instead.
      PopulateNetworkInterfaceData(adapter);
    }

    private void AddIPControls()
    {
      ipAddressControl = new IPAddressControl();
      subnetAddressControl = new IPAddressControl();
      // The panels only position the runtime-created IP controls. Leaving panel1 fires the
      // subnet-default handler.
      panel1.Controls.Add(ipAddressControl);
      panel2.Controls.Add(subnetAddressControl);
    }

    private void RefreshAdapter()
    {
      PopulateNetworkInterfaceData(m_adapter);
    }

    private void SetIPAddressUsingWMI(PhysicalAddress macAddress, IPAddress ipAddress, IPAddress subnetMask)
    {
      // Get WMI object values
      ManagementObject mObj = GetMatchingNetworkConfigMObj(macAddress.ToString());
      // Throws if no configuration entry has this MAC, because GetMatchingNetworkConfigMObj
      // returns null in that case. EnableStatic takes arrays, so a single address and mask are
      // wrapped in one-element string arrays.
      ManagementBaseObject newIP = mObj.GetMethodParameters("EnableStatic");

      // Set Adapter IP Address and Subnet Mask
      newIP["IPAddress"] = new string[] { ipAddress.ToString() };
      newIP["SubnetMask"] = new string[] { subnetMask.ToString() };

      // Invoke WMI method to set IP and subnet mask
      // Uses static IP address instead of DHCP
      ManagementBaseObject result = mObj.InvokeMethod("EnableStatic", newIP, null);

      // Determine success or failure
      UInt32 returnVal = (UInt32)result["returnValue"];
      Debug.WriteLine("Return value was " + returnVal);
      // WMI's returnValue is read as follows: 0 means applied, 1 means applied but needs a reboot,
      // the hex value below is reported as missing privileges, and anything else is shown as a
      // numeric error.
      if (returnVal == 0)
      {
        Debug.WriteLine("Successfully set IP and subnet mask");
        string successMsg = String.Format("Successfully set IP address to {0} and subnet mask to {1}.", ipAddress.ToString(), subnetMask.ToString());
        MessageBox.Show(successMsg, "Successfully set IP address and subnet mask.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      else if (returnVal == 1)
      {
        Debug.WriteLine("Successfully set IP and subnet mask. Reboot required.");
        string successMsg = String.Format("Successfully set IP address to {0} and subnet mask to {1}. A reboot is required for the changes to take effect.", ipAddress.ToString(), subnetMask.ToString());
        MessageBox.Show(successMsg, "Successfully set IP address and subnet mask. Reboot required.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      else if (returnVal == (UInt32)0x80041003)
      {
        Debug.WriteLine("Insufficient privileges.");
        MessageBox.Show("Insufficient privileges. Please run the application as Administrator.", "Insufficient privileges.", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      else
      {
        Debug.WriteLine("Error setting IP and subnet mask. Return value: " + returnVal);
        MessageBox.Show("Failed to set IP address and subnet mask. Error code: " + returnVal, "Error setting IP address and subnet mask.", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
    
    private void SetIPAddressUsingNetsh(IPAddress ipAddress, IPAddress subnetMask)
    {
      // Use Netsh to set the IP address and subnet mask
      bool success = true;
      string errorText = String.Empty;
      string fileName = "netsh";
      string args1 = String.Format(@"interface ip set address ""{0}"" static {1} {2}", m_adapter.Name.Replace("\"", String.Empty), ipAddress.ToString(), subnetMask.ToString());
      Process p1 = new Process();
      ProcessStartInfo psi = new ProcessStartInfo(fileName, args1);
      // Shell execute is what lets the runas verb request elevation, so no output can be captured
      // here. Success is judged afterwards by reading the settings back.
      psi.UseShellExecute = true;
      psi.CreateNoWindow = true;
      psi.WindowStyle = ProcessWindowStyle.Hidden;
      p1.StartInfo = psi;
      // Elevate permissions 
      p1.StartInfo.Verb = "runas";

      string output = String.Empty;
      try
      {
        p1.Start();
        p1.WaitForExit();
      }
      catch (Exception ex)
      {
        success = false;
        // A start failure, such as the user declining the elevation prompt, is kept as text for
        // the error dialog.
        errorText = ex.Message;
      }

      bool verify = true;
      string physAddr = m_adapter.GetPhysicalAddress().ToString();
      ManagementObject mObjAdapt = GetMatchingNetworkAdapterMObj(physAddr);
      ManagementObject mObjConfig = GetMatchingNetworkConfigMObj(physAddr);
      // If the adapter is up, WMI reports the live address, and its first IPAddress and IPSubnet
      // entries are compared as strings with what the user typed. If the adapter is down, WMI
      // shows nothing, so netsh is read back instead. For any other status, verify stays true.
      if (m_adapter.OperationalStatus == OperationalStatus.Up)
      {
        // Verify that the IP address changed
        string[] ipAddrs = (mObjConfig != null) ? (string[])mObjConfig["IPAddress"] : null;
        if (ipAddrs == null || ipAddrs.Length == 0 || ipAddressControl.IPAddressInString != ipAddrs[0].ToString())
        {
          verify = false;
        }

        // Verify that the subnet mask is the same
        string[] ipSubs = (mObjConfig != null) ? (string[])mObjConfig["IPSubnet"] : null;
        if (ipSubs == null || ipSubs.Length == 0 || subnetAddressControl.IPAddressInString != ipSubs[0].ToString())
        {
          verify = false;
        }
      }
      else if (m_adapter.OperationalStatus == OperationalStatus.Down)
      {
        IPAddress ipAddressInNetsh;
        IPAddress subnetMaskInNetsh;
        GetIpAddressUsingNetsh(out ipAddressInNetsh, out subnetMaskInNetsh);
        // Equals on IPAddress compares address values. An unparsed netsh result is IPAddress.None
        // and so fails against a normal address.
        if (!Equals(ipAddressInNetsh, ipAddress) || !Equals(subnetMaskInNetsh, subnetMask))
        {
          verify = false;
        }
      }

      // Success needs both a clean start of netsh and a matching read-back. The error dialog
      // includes the exception text only when there was one.
      if (success && verify)
      {
        Debug.WriteLine("Successfully set IP and subnet mask");
        string successMsg = String.Format("Successfully set IP address to {0} and subnet mask to {1}.", ipAddress.ToString(), subnetMask.ToString());
        MessageBox.Show(successMsg, "Successfully set IP address and subnet mask.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      else
      {
        Debug.WriteLine("Error setting IP and subnet mask. ");
        if (errorText.Length > 0)
        {
          MessageBox.Show("Failed to set IP address and subnet mask. Error text: " + errorText, "Error setting IP address and subnet mask.", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
          MessageBox.Show("Failed to set IP address and subnet mask.", "Error setting IP address and subnet mask.", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    // Uses Netsh to Show IP Address and Subnet Mask
    // This is used when the network adapter is disconnected
    // so that the result from WMI is blank
    // And when we are unable to enumerate the adapter in .NET
    private void GetIpAddressUsingNetsh(out IPAddress ipAddress, out IPAddress subnetMask)
    {
      // Both outputs start as IPAddress.None and are replaced only when a regex match parses, so
      // callers always get a non-null value.
      ipAddress = IPAddress.None;
      subnetMask = IPAddress.None;

      string fileName = "netsh";
      // Reads the settings netsh stores for the named interface. These settings are visible even
      // while the adapter is disconnected.
      string args = String.Format(@"interface ip show address ""{0}""", m_adapter.Name.Replace("\"", String.Empty));

      Process p1 = new Process();
      ProcessStartInfo psi = new ProcessStartInfo(fileName, args);
      psi.UseShellExecute = false;
      psi.CreateNoWindow = true;
      psi.WindowStyle = ProcessWindowStyle.Hidden;
      psi.RedirectStandardOutput = true;
      p1.StartInfo = psi;
      p1.StartInfo.Verb = "runas";

      string output = String.Empty;
      try
      {
        p1.Start();
        p1.WaitForExit();
        // Output is read only after the process ends. If starting fails, output stays empty and no
        // pattern matches.
        output = p1.StandardOutput.ReadToEnd();
      }
      catch (Exception ex)
      {
        Debug.WriteLine(ex.Message);
      }

      int exitCode = p1.ExitCode;
      Debug.WriteLine("Return value was " + exitCode);
      Debug.WriteLine("netsh output was: " + output);
      // Pulls the first four dot-separated digit runs out of a line that one of the patterns below
      // has already matched.
      Regex ipRegex = new Regex(@"[\d]+.[\d]+.[\d]+.[\d]+");

      // Get the IP address
      Regex ipAddrPattern = new Regex(@"IP Address:[ ]+[\d]+.[\d]+.[\d]+.[\d]+\r\n");
      Match ipAddrMatchResult = ipAddrPattern.Match(output);
      if (ipAddrMatchResult.Success)
      {
        // Get the IP address text
        Match ipMatchResult = ipRegex.Match(ipAddrMatchResult.Value);
        if (ipMatchResult.Success)
        {
          Debug.WriteLine(ipMatchResult.Value);
          IPAddress.TryParse(ipMatchResult.Value, out ipAddress);
        }
      }

      // Get the subnet mask
      // (different Windows versions show the subnet mask differently)
      string subnetPattern = @"SubnetMask:[ ]+[\d]+.[\d]+.[\d]+.[\d]+\r\n";
      string subnetPatternComputed = @"Subnet Prefix:[ ]+[\d]+.[\d]+.[\d]+.[\d]+\/[\d]+ \(mask [\d]+.[\d]+.[\d]+.[\d]+\)\r\n";
      // Only major version 5, minor 1 or 2, switches to the SubnetMask: wording. Every other
      // version, including 6.0 and 6.1, whose branches assign the same pattern, matches the Subnet
      // Prefix: form.
      string pattern = subnetPatternComputed;
      Regex subnetRegex = new Regex(pattern);

      // The netsh subnet line is worded differently across Windows versions. Versions not listed
      // here keep the "Subnet Prefix:" pattern set above.
      Version windowsVersion = Environment.OSVersion.Version;
      // XP or Server 2003
      if (windowsVersion.Major == 5 && (windowsVersion.Minor == 1 || windowsVersion.Minor == 2))
      {
        subnetRegex = new Regex(subnetPattern);
      }
      // Vista
      else if (windowsVersion.Major == 6 && windowsVersion.Minor == 0)
      {
        subnetRegex = new Regex(subnetPatternComputed);
      }
      // Windows 7
      else if (windowsVersion.Major == 6 && windowsVersion.Minor == 1)
      {
        subnetRegex = new Regex(pattern);
      }

      Match subMatchResult = subnetRegex.Match(output);
      if (subMatchResult.Success)
      {
        // The mask is the last address on the line; the "Subnet Prefix:" wording shows the
        // prefix before it.
        Match subMatchResult1 = new Regex(ipRegex.ToString(), RegexOptions.RightToLeft).Match(subMatchResult.Value);
        if (subMatchResult1.Success)
        {
          Debug.WriteLine(subMatchResult1.Value);
          IPAddress.TryParse(subMatchResult1.Value, out subnetMask);
        }
      }
    }

    private void buttonOpenNetworkConnections_Click(object sender, EventArgs e)
    {
      // Looks up the WMI adapter by MAC and passes its PnP device ID to the devmgr.dll
      // property-sheet entry point, which opens the adapter's device properties. A null lookup
      // throws here.
      string physAddr = m_adapter.GetPhysicalAddress().ToString();
      ManagementObject mObj = GetMatchingNetworkAdapterMObj(physAddr);
      string pnpId = (string)mObj["PNPDeviceID"];

      string cmdLine = "rundll32.exe";
      string args = "devmgr.dll,DeviceProperties_RunDLL /DeviceID " + pnpId;
      System.Diagnostics.Process.Start(cmdLine, args);
    }

    private void buttonSetIpAddress_Click(object sender, EventArgs e)
    {
      string msg = String.Empty;
      // No gateway is passed. Any problem comes back as text in msg, and an empty msg means
      // ipConfig holds the parsed address and mask.
      IPConfiguration ipConfig = IPAddressValidator.ValidateIPConfig(ipAddressControl.IPAddressInString, subnetAddressControl.IPAddressInString, null, ref msg);

      // Show the error message when there is a problem with the IP address or Subnet Mask
      // The default gateway isn't supported for GigE device networking.
      if (msg.Length != 0)
      {
        MessageBox.Show(msg, "Invalid entry", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      else
      {
        Debug.WriteLine(String.Format("Attempting to set IP: {0} and subnet mask: {1}", ipConfig.Address, ipConfig.NetMask));

        // Show a dialog to confirm
        string physAddr = m_adapter.GetPhysicalAddress().ToString();
        ManagementObject mObj = GetMatchingNetworkAdapterMObj(physAddr);
        // The WMI adapter Description makes the confirm dialog name the adapter the way Windows
        // lists it.
        string message = String.Format("Setting IP address: {0} and subnet mask: {1} to adapter {2}.\r\nDo you want to proceed?", ipConfig.Address.ToString(), ipConfig.NetMask.ToString(), (string)mObj["Description"]);
        DialogResult dr = MessageBox.Show(message, "Confirm IP settings", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (dr == DialogResult.No)
        {
          return;
        }

        // Use netsh to set the IP address and subnet mask
        SetIPAddressUsingNetsh(ipConfig.Address, ipConfig.NetMask);

        if (RefreshRequired != null)
        {
          RefreshRequired(this, new EventArgs());
        }
      }
    }

    /// <summary>
    /// Reads the colours set by PopulateNetworkInterfaceData, so it must run after they are
    /// assigned.
    /// </summary>
    private void UpdateToolTips()
    {
      // Configure tooltips
      if (textBoxSpeed.ForeColor == Color.Green)
      {
        t2.SetToolTip(this.textBoxSpeed, "Adequate Bandwidth for GigE Vision");
        t2.SetToolTip(this.label4, "Adequate Bandwidth for GigE Vision");
      }
      else
      {
        t2.SetToolTip(this.textBoxSpeed, "Inadequate Bandwidth for GigE Vision");
        t2.SetToolTip(this.label4, "Inadequate Bandwidth for GigE Vision");
      }

      if (textBoxMTU.ForeColor == Color.Green)
      {
        t3.SetToolTip(this.textBoxMTU, "Jumbo Packet Enabled");
        t3.SetToolTip(this.label5, "Jumbo Packet Enabled");
      }
      else
      {
        t3.SetToolTip(this.textBoxMTU, "Packet Size too Small. Please Enable Jumbo Packet");
        t3.SetToolTip(this.label5, "Packet Size too Small. Please Enable Jumbo Packet");
      }
    }

    private void PopulateNetworkInterfaceData(NetworkInterface adapter)
    {
      try
      {
        // The layout is suspended while the fields are rewritten.
        this.SuspendLayout();

        // Get WMI object values
        string physAddr = adapter.GetPhysicalAddress().ToString();
        ManagementObject mObjAdapt = GetMatchingNetworkAdapterMObj(physAddr);
        ManagementObject mObjConfig = GetMatchingNetworkConfigMObj(physAddr);

        // Set Adapter Speed
        textBoxSpeed.ForeColor = (adapter.Speed == 1000000000L) ? Color.Green : Color.Red;
        textBoxSpeed.BackColor = textBoxSpeed.BackColor;
        textBoxSpeed.Text = FormatNetworkSpeed(adapter.Speed);

        // Set Adapter MTU
        int mtu = (int)adapter.GetIPProperties().GetIPv4Properties().Mtu;
        textBoxMTU.ForeColor = (mtu == 9000) ? Color.Green : Color.Red;
        textBoxMTU.BackColor = textBoxMTU.BackColor;
        textBoxMTU.Text = mtu.ToString();

        // Set the MAC address
        textBoxMacAddress.Text = (string)mObjConfig["MACAddress"];

        // Set the DHCP Status
        textBoxDhcpStatus.Text = (bool)mObjConfig["DHCPEnabled"] ? "Enabled" : "Disabled";

        // For statuses other than Up and Down, the IP controls keep their previous values.
        if (adapter.OperationalStatus == OperationalStatus.Up)
        {
          // Set the IP Address
          string[] ipAddrs = (string[])mObjConfig["IPAddress"];
          // The first entry of IPAddress is shown. Unknown is shown when WMI returns no array.
          ipAddressControl.IPAddressInString = (ipAddrs != null) ? ipAddrs[0].ToString() : "Unknown";

          // Set the SubnetMask
          string[] ipSubs = (string[])mObjConfig["IPSubnet"];
          subnetAddressControl.IPAddressInString = (ipSubs != null) ? ipSubs[0].ToString() : "Unknown";
        }
        else if (adapter.OperationalStatus == OperationalStatus.Down)
        {
          // Get IP Address and Subnet Mask
          IPAddress ipAddress;
          IPAddress subnetMask;
          GetIpAddressUsingNetsh(out ipAddress, out subnetMask);
          // Set as IPAddress values. If netsh parsing fails, IPAddress.None is shown.
          ipAddressControl.IPAddressInByte = ipAddress;
          subnetAddressControl.IPAddressInByte = subnetMask;
        }

        // Enable user-interactive controls
        ipAddressControl.Enabled = true;
        subnetAddressControl.Enabled = true;
        buttonOpenNetworkConnections.Enabled = true;
        buttonSetIpAddress.Enabled = true;

        // Update the tool tips
        UpdateToolTips();

        this.ResumeLayout();
      }
      catch (Exception ex)
      {
        // Should be "System.NullReferenceException" or "System.Management.ManagementException"
        Debug.WriteLine("PopulateNetworkInterfaceData exception: " + ex.ToString());
        // Any failure above, such as a missing WMI entry or a null adapter, ends with blank,
        // disabled fields.
        BlankNetworkInterfaceData();
      }
    }

    // clear all of the textbox data. This is normally
    // used when there is a problem getting valid data
    private void BlankNetworkInterfaceData()
    {
      textBoxSpeed.Text = String.Empty;
      textBoxMTU.Text = String.Empty;
      textBoxMacAddress.Text = String.Empty;
      textBoxDhcpStatus.Text = String.Empty;
      // Also used by the parameterless constructor, so the IP controls must already exist.
      ipAddressControl.IPAddressInString = String.Empty;
      subnetAddressControl.IPAddressInString = String.Empty;

      // Enable user-interactive controls
      ipAddressControl.Enabled = false;
      subnetAddressControl.Enabled = false;
      buttonOpenNetworkConnections.Enabled = false;
      buttonSetIpAddress.Enabled = false;
    }

    // Match the networkinterface with the associated Win32_NetworkAdapter
    // The MAC address is used as the unique identifier
    private ManagementObject GetMatchingNetworkAdapterMObj(string macAddress)
    {
      ManagementClass mClass = new ManagementClass("Win32_NetworkAdapter");
      ManagementObjectCollection mObjCol = mClass.GetInstances();
      // Returns the first instance whose MAC matches after colons are removed, or null if none
      // does. Entries with no MAC are skipped before AdapterTypeID is read.
      foreach (ManagementObject mObj in mObjCol)
      {
        string ma = (string)mObj["MACAddress"];
        if (String.IsNullOrEmpty(ma))
        {
          continue;
        }
        if ((UInt16)mObj["AdapterTypeID"] != 0)  // Type 0 == Ethernet 802
        {
          continue;
        }
        if (ma.Replace(":", String.Empty) == macAddress)
        {
          return mObj;
        }
      }
      return null;
    }

    // Match the networkinterface with the associated Win32_NetworkAdapterConfiguration
    // The MAC address is used as the unique identifier
    private ManagementObject GetMatchingNetworkConfigMObj(string macAddress)
    {
      // Same MAC match as the adapter lookup, but on configuration entries and with no
      // adapter-type filter. This entry holds the IP, mask, DHCP state and the EnableStatic
      // method.
      ManagementClass mClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
      ManagementObjectCollection mObjCol = mClass.GetInstances();
      foreach (ManagementObject mObj in mObjCol)
      {
        string ma = (string)mObj["MACAddress"];
        if (String.IsNullOrEmpty(ma))
        {
          continue;
        }
        if (ma.Replace(":", String.Empty) == macAddress)
        {
          return mObj;
        }
      }
      return null;
    }

    private string FormatNetworkSpeed(long networkSpeed)
    {
      // Only exactly 1 Gbps gets its own text. Other speeds are truncated to whole Mbps, so
      // 100000000 gives 100 Mbps and 1500000 gives 1 Mbps.
      switch (networkSpeed)
      {
        case 1000000000L:
          return "1.0 Gbps (Gigabit)";
      }

      return String.Format("{0} Mbps", networkSpeed / 1000000);
    }

    private void panel1_Leave(object sender, EventArgs e)
    {
      if (!m_initializing)
      {
        // If the ipAddress is set to 0.0.0.0 then also set the subnet mask back to default
        if (subnetAddressControl.IPAddressInString == "0.0.0.0")
        {
          subnetAddressControl.IPAddressInString = "255.255.0.0";
        }
      }
    }
  }
}
