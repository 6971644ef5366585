/*
 * Runs a small tray window that shows which WLAN tweaks are active on each adapter and keeps the
 * user's choices under a per-user registry key. The constructor builds the controls, loads the
 * saved settings and enumerates interfaces once. If "Disable autoconfig" is checked and no device
 * is connected yet, it then runs a waiting timer; otherwise it runs the 2-second enumeration
 * timer, and the waiting timer hands over to that timer once a device connects. A user close only
 * hides the window. Quit clears keepOpen, so the close goes through and Dispose can close the
 * native client handle. Most steps end by trimming the process's memory with MinimizeMemoryUsage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Principal;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Reflection;
using System.IO;
using System.Diagnostics;

namespace WLANOptimizer {
    public partial class Form1 : Form {
    	/// <summary>
    	/// Fires every 2000 ms once a device is connected and re-enumerates the interfaces; it is
    	/// paused around each memory trim.
    	/// </summary>
    	private System.Windows.Forms.Timer timerEnumInterfaces;
	/// <summary>
	/// Fires every 2000 ms until oneDeviceConnected is true, then starts timerEnumInterfaces and
	/// stops itself.
	/// </summary>
	private System.Windows.Forms.Timer timerWaitForConn;
	private System.Windows.Forms.NotifyIcon trayIcon;
	public System.ComponentModel.ComponentResourceManager resources;
	
	/// <summary>
	/// Native WLAN client handle; null means none is held. DisposeManagedResources closes it only
	/// on the Quit path.
	/// </summary>
	public unsafe void* hClient = null;
	public UInt32 error = 0; // operation's return value

	private System.Windows.Forms.TabPage tabPageAbout;
	private System.Windows.Forms.PictureBox pictureBoxPayPal;
	private System.Windows.Forms.ToolTip toolTip;
	private System.Windows.Forms.Button buttonDonate;
	private System.Windows.Forms.GroupBox groupBoxVersionInfo;
	private System.Windows.Forms.TabPage tabPageSettings;
	private System.Windows.Forms.Button buttonApply;
	private System.Windows.Forms.GroupBox groupBoxTweaks;
	private System.Windows.Forms.CheckBox checkBoxAutoConfig;
	private System.Windows.Forms.CheckBox checkBoxBackgroundScan;
	private System.Windows.Forms.CheckBox checkBoxStreamingMode;
	private System.Windows.Forms.CheckBox checkBoxAutorun;
	private System.Windows.Forms.CheckBox checkBoxMinimize;
	private System.Windows.Forms.GroupBox groupBoxStartupSettings;
	private System.Windows.Forms.TabPage tabPageStatus;
	private System.Windows.Forms.GroupBox groupBoxActiveTweaks;
	private System.Windows.Forms.GroupBox groupBoxDeviceList;
	private System.Windows.Forms.ComboBox comboBoxDeviceList;
	private System.Windows.Forms.TabControl tabControl;
	private System.Windows.Forms.StatusStrip statusStrip;
	private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
	private System.Windows.Forms.Label labelStreamingMode;
	private System.Windows.Forms.Label labelBackgroundScan;
	private System.Windows.Forms.Label labelAutoConf;
	private System.Windows.Forms.Label labelCopyright;
	private System.Windows.Forms.LinkLabel labelVersion;
	private System.Windows.Forms.LinkLabel labelFeedback;
	private System.Windows.Forms.PictureBox pictureBoxStreamingMode;
	private System.Windows.Forms.PictureBox pictureBoxBackgroundScan;
	private System.Windows.Forms.PictureBox pictureBoxAutoConfig;
	private System.Windows.Forms.PictureBox pictureBoxUAC;
	private System.Windows.Forms.PictureBox pictureBoxUAC2;
	private System.Windows.Forms.PictureBox pictureBox1;
	private System.Windows.Forms.ToolStripMenuItem menuItemShow;
	private System.Windows.Forms.ToolStripMenuItem menuItemQuit;
	private System.ComponentModel.Container components;

	/// <summary>
	/// Tri-state markers for the three *Enabled fields below, which start as UNKNOWN until a query
	/// sets ON or OFF.
	/// </summary>
	public static int UNKNOWN = -1;
	public static int ON = 1;
	public static int OFF = 0;

	/// <summary>
	/// Read from manifest resources when the type is first initialized, so the icons below exist
	/// before any form is built.
	/// </summary>
	public static Stream blueIconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("blue16.ico");
	public static Stream greyIconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("grey16.ico");
	public static Stream uacIconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("uac16.ico");

	public static Icon blueIcon = new Icon(blueIconStream, 16, 16);
	public static Icon greyIcon = new Icon(greyIconStream, 16, 16);
	
	/// <summary>
	/// Set once in the constructor. It gates the autoconfig checkbox and whether saveSettings
	/// writes AutoConfigDisabled.
	/// </summary>
	public static bool adminRightsAvailable = false;

	public static Font font8 = new Font("Segoe UI", 8.25f);
	public static Font font7 = new Font("Segoe UI", 7f);
	public static Font font6 = new Font("Segoe UI", 6f);

	public static int autoConfigEnabled = UNKNOWN;
	public static int backgroundScanEnabled = UNKNOWN;
	public static int streamingModeEnabled = UNKNOWN;

	/// <summary>
	/// Set by EnumInterfaces when the device list no longer matches the adapters and is rebuilt.
	/// </summary>
	public static bool refresh = true;
	
	/// <summary>
	/// Read after each EnumInterfaces call to decide whether the waiting timer can hand over to the
	/// enumeration timer.
	/// </summary>
	public static bool oneDeviceConnected = false;

	/// <summary>
	/// While true, a user close hides the window instead of closing it; only
	/// toolStripMenuQuit_Click sets it false.
	/// </summary>
	public static bool keepOpen = true;

	/// <summary>
	/// Copied from the "Start minimized to tray" checkbox after the saved settings are loaded.
	/// </summary>
	public static bool minimize = false;
	
	public Form1()
	{
	// Stays false if any step below throws; the finally block then disposes the half-built form
	// before the exception propagates.
	bool constructed = false;
	try {

		InitializeComponent();
		
	        // Runs after InitializeComponent because it writes straight into the checkboxes
	        // created there.
	        loadSettings();
		
		EnumInterfaces();
		
		// Disabling autoconfig is held back until an adapter is connected, so the waiting timer
		// polls first; in every other case regular enumeration starts at once.
		if(checkBoxAutoConfig.Checked && !oneDeviceConnected) {
			timerWaitForConn.Start();
		} else {
			timerEnumInterfaces.Start();
		}
	
		minimize = checkBoxMinimize.Checked;
		
		// Checked only after the timers are started, so their first ticks come no earlier than
		// 2000 ms later and see this value.
		adminRightsAvailable = IsUserAdmin();
		
		if(!adminRightsAvailable) {
			checkBoxAutoConfig.Enabled = false;		
			// Replaces the designer image with the embedded UAC icon; both picture boxes then
			// share one Image instance.
			pictureBoxUAC.Image = Image.FromStream(uacIconStream);
			pictureBoxUAC2.Image = pictureBoxUAC.Image;
		} else {
			checkBoxAutoConfig.Enabled = true;	
		}
		
		// Workaround for not-always working hiding of main window
		this.ShowInTaskbar = false;
		
		// Trims memory once all start-up work, including the first enumeration, is done.
		MinimizeMemoryUsage();
		constructed = true;
		}
        finally {
            if(!constructed) {
                base.Dispose(true);
            }
        }
	}
	
	[DllImport("kernel32.dll")]
	static extern unsafe int HeapCompact( void* hHeap , uint dwFlags );
	
	[DllImport("kernel32.dll")]
	static extern unsafe int HeapLock( void* hHeap );
	
	[DllImport("kernel32.dll")]
	static extern unsafe int HeapUnlock( void* hHeap );
	
	[DllImport("kernel32.dll")]
	static extern unsafe void* GetProcessHeap();
	
	[DllImport("kernel32.dll")]
	static extern unsafe void* GetCurrentProcess();
	
	[DllImport("kernel32.dll")]
	static extern unsafe void* SetProcessWorkingSetSize( void* hProcess, IntPtr dwMinimumWorkingSetSize, IntPtr dwMaximumWorkingSetSize );
        /// <summary>
        /// Forces a full garbage collection and runs pending finalizers, so freed managed memory is
        /// released before the working set is trimmed.
        /// </summary>
        public static unsafe void MinimizeMemoryUsage()
        {
		GC.Collect(GC.MaxGeneration);
		GC.WaitForPendingFinalizers();

		// Trim the working set
		void* hProcess = GetCurrentProcess();
		// Passing -1 as both the minimum and the maximum asks Windows to remove as many pages as
		// possible from the working set.
		IntPtr param = new IntPtr(-1);
		SetProcessWorkingSetSize(hProcess, param, param);

		// Compact heap
		void* heap = GetProcessHeap();
		// HeapLock returns nonzero on success; the heap is compacted only while it is locked, and
		// the finally block always unlocks it.
		if(HeapLock(heap) != 0)
			try { HeapCompact(heap, 0); }
			finally { HeapUnlock(heap); }
        }
	
	// store settings in persistent registry store
	private void saveSettings()
	{
		// CreateSubKey opens the key, or creates it if absent, under HKEY_CURRENT_USER, so no
		// admin rights are needed.
		RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\WLAN Optimizer .NET");
		
		// Without admin rights the stored AutoConfigDisabled value is left as it was rather than
		// overwritten.
		if(adminRightsAvailable) {
			key.SetValue("AutoConfigDisabled", checkBoxAutoConfig.Checked);
		} 
		// Booleans are written with SetValue, which stores them as the strings "True" or "False";
		// loadSettings compares against "True".
		key.SetValue("BackgroundScanEnabled", checkBoxBackgroundScan.Checked);
		key.SetValue("StreamingModeEnabled", checkBoxStreamingMode.Checked);
		key.SetValue("MinimizeToTray", checkBoxMinimize.Checked);
		key.SetValue("Autorun", checkBoxAutorun.Checked);
		key.Close();
		
		try {
			// Any failure here is swallowed: a missing Run key gives a null key. DeleteValue passes
			// over a value that is already absent, so the key is still closed.
			key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
			// Adding or removing the Run entry for the current user mirrors the "Start with
			// Windows" checkbox.
			if(checkBoxAutorun.Checked) {
				key.SetValue("WLAN Optimizer", Application.ExecutablePath);
			} else {
				key.DeleteValue("WLAN Optimizer", false);
			}
			key.Close();
		}
		catch(Exception e) { }
	}
	
	// load settings from persistent registry store
	private void loadSettings() {
		RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\WLAN Optimizer .NET");
		
		try {
			// A missing value makes GetValue return null, so Equals throws and the catch applies
			// the default; any stored text other than "True" reads as unchecked.
			checkBoxAutoConfig.Checked = key.GetValue("AutoConfigDisabled").Equals("True");
		} catch(Exception e) {
			checkBoxAutoConfig.Checked = false;
		}
		
		try {
			checkBoxBackgroundScan.Checked = key.GetValue("BackgroundScanEnabled").Equals("True");
		} catch(Exception e) {
			// Background scan is the one setting whose default, when nothing is stored, is
			// checked.
			checkBoxBackgroundScan.Checked = true;
		}
		
		try {
			checkBoxStreamingMode.Checked = key.GetValue("StreamingModeEnabled").Equals("True");
		} catch(Exception e) {
			checkBoxStreamingMode.Checked = false;
		}
		
		try {
			checkBoxMinimize.Checked = key.GetValue("MinimizeToTray").Equals("True");
		} catch(Exception e) {
			checkBoxMinimize.Checked = false;
		}
		
		try {
			checkBoxAutorun.Checked = key.GetValue("Autorun").Equals("True");
		} catch(Exception e) {
			checkBoxAutorun.Checked = false;
		}
		
		key.Close();
	}
	
	// wlanapi.h: typedef enum _WLAN_INTERFACE_STATE
	public static string InterfaceState (_WLAN_INTERFACE_STATE state) {
		
		string state_str;

		// Maps each listed WLAN interface state to a display label; any other value, such as a
		// future enum member, yields "Unknown".
		switch(state) {
			case _WLAN_INTERFACE_STATE.wlan_interface_state_not_ready:
				state_str = "Not ready";
				break;
			case _WLAN_INTERFACE_STATE.wlan_interface_state_connected:
				state_str = "Connected";
				break;
			case _WLAN_INTERFACE_STATE.wlan_interface_state_ad_hoc_network_formed:
				state_str = "Adhoc network formed";
				break;
			case _WLAN_INTERFACE_STATE.wlan_interface_state_disconnecting:
				state_str = "Disconnecting";
				break;
			case _WLAN_INTERFACE_STATE.wlan_interface_state_disconnected:
				state_str = "Disconnected";
				break;
			case _WLAN_INTERFACE_STATE.wlan_interface_state_associating:
				state_str = "Associating";
				break;
			case _WLAN_INTERFACE_STATE.wlan_interface_state_discovering:
				state_str = "Discovering";
				break;
			case _WLAN_INTERFACE_STATE.wlan_interface_state_authenticating:
				state_str = "Authenticating";
				break;
			default:
				state_str = "Unknown";
				break;
		}
		
		return state_str;
	}
	
	protected override void OnFormClosing(FormClosingEventArgs e) {
		// Only a user-initiated close is intercepted; closes for other reasons, such as Windows
		// shutting down, go ahead.
		if(e.CloseReason == CloseReason.UserClosing) {
			// minimize but keep open
			if(keepOpen) {
				// keepOpen is true inside this branch, so the close is cancelled and the window
				// just hides to the tray.
				e.Cancel = keepOpen;
				this.Hide();
				// Stopping and restarting the timer makes the next enumeration come a full 2000 ms
				// after the trim.
				timerEnumInterfaces.Stop();
				MinimizeMemoryUsage();
				timerEnumInterfaces.Start();
			}
		}
	}

	// Reads all available tweaks
	public unsafe void queryAll (void* hClient, _GUID guid, uint outsize, int* pb) {
		
		// All three queries get the same handle, GUID, size and output pointer, so the buffer
		// behind pb is reused in this fixed order.
		queryAutoConfig(hClient, guid, outsize, pb);
		queryBackgroundScan(hClient, guid, outsize, pb);
		queryStreamingMode(hClient, guid, outsize, pb);
		
	}
	
	public void Form1_Closing(object sender, FormClosingEventArgs e)
	{
	}

	private unsafe void DisposeManagedResources()
	{
		// Unchecks autoconfig before the last enumeration, so that call sees the option cleared.
		checkBoxAutoConfig.Checked = false;
		EnumInterfaces();
		
		// When the window was only hidden (keepOpen still true), the handle is left open.
		if(hClient != null && !keepOpen) {
			WlanCloseHandle(hClient, 0);
		}
		
		if (components != null) {
			components.Dispose();
		}	
	}
	
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
        this.resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
        this.menuItemQuit = new System.Windows.Forms.ToolStripMenuItem();
        this.menuItemShow = new System.Windows.Forms.ToolStripMenuItem();
        this.checkBoxAutoConfig = new System.Windows.Forms.CheckBox();
        this.checkBoxBackgroundScan = new System.Windows.Forms.CheckBox();
        this.checkBoxStreamingMode = new System.Windows.Forms.CheckBox();
        this.checkBoxAutorun = new System.Windows.Forms.CheckBox();
        this.checkBoxMinimize = new System.Windows.Forms.CheckBox();
        this.tabPageAbout = new System.Windows.Forms.TabPage();
        this.pictureBoxPayPal = new System.Windows.Forms.PictureBox();
        this.buttonDonate = new System.Windows.Forms.Button();
        this.groupBoxVersionInfo = new System.Windows.Forms.GroupBox();
        this.tabPageSettings = new System.Windows.Forms.TabPage();
        this.buttonApply = new System.Windows.Forms.Button();
        this.groupBoxTweaks = new System.Windows.Forms.GroupBox();
        this.groupBoxStartupSettings = new System.Windows.Forms.GroupBox();
        this.tabPageStatus = new System.Windows.Forms.TabPage();
        this.statusStrip = new System.Windows.Forms.StatusStrip();
        this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
        this.groupBoxActiveTweaks = new System.Windows.Forms.GroupBox();
        this.pictureBoxStreamingMode = new System.Windows.Forms.PictureBox();
        this.pictureBoxBackgroundScan = new System.Windows.Forms.PictureBox();
        this.pictureBoxAutoConfig = new System.Windows.Forms.PictureBox();
        this.pictureBoxUAC = new System.Windows.Forms.PictureBox();
        this.pictureBoxUAC2 = new System.Windows.Forms.PictureBox();
        this.labelStreamingMode = new System.Windows.Forms.Label();
        this.labelBackgroundScan = new System.Windows.Forms.Label();
        this.labelAutoConf = new System.Windows.Forms.Label();
        this.labelCopyright = new System.Windows.Forms.Label();
        this.labelFeedback = new System.Windows.Forms.LinkLabel();
        this.labelVersion = new System.Windows.Forms.LinkLabel();
        this.groupBoxDeviceList = new System.Windows.Forms.GroupBox();
        this.comboBoxDeviceList = new System.Windows.Forms.ComboBox();
        this.tabControl = new System.Windows.Forms.TabControl();
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.tabPageAbout.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPayPal)).BeginInit();
        this.groupBoxVersionInfo.SuspendLayout();
        this.tabPageSettings.SuspendLayout();
        this.groupBoxTweaks.SuspendLayout();
        this.groupBoxStartupSettings.SuspendLayout();
        this.tabPageStatus.SuspendLayout();
        this.statusStrip.SuspendLayout();
        this.groupBoxActiveTweaks.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStreamingMode)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBackgroundScan)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAutoConfig)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUAC)).BeginInit();
        this.groupBoxDeviceList.SuspendLayout();
        this.tabControl.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.SuspendLayout();
        // 
        // tabPageAbout
        // 
        this.tabPageAbout.Controls.Add(this.pictureBoxPayPal);
        this.tabPageAbout.Controls.Add(this.buttonDonate);
        this.tabPageAbout.Controls.Add(this.groupBoxVersionInfo);
        this.tabPageAbout.Location = new System.Drawing.Point(4, 22);
        this.tabPageAbout.Name = "tabPageAbout";
        this.tabPageAbout.Size = new System.Drawing.Size(166, 164);
        this.tabPageAbout.TabIndex = 2;
        this.tabPageAbout.Text = "About";
        this.tabPageAbout.UseVisualStyleBackColor = true;
        // 
        // pictureBoxPayPal
        // 
        this.pictureBoxPayPal.BackColor = System.Drawing.Color.Transparent;
        this.pictureBoxPayPal.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        this.pictureBoxPayPal.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxPayPal.Image")));
        this.pictureBoxPayPal.Location = new System.Drawing.Point(36, 136);
        this.pictureBoxPayPal.Name = "pictureBoxPayPal";
        this.pictureBoxPayPal.Size = new System.Drawing.Size(80, 24);
        this.pictureBoxPayPal.TabIndex = 10;
        this.pictureBoxPayPal.TabStop = false;
        this.pictureBoxPayPal.WaitOnLoad = true;
        // 
        // buttonDonate
        // 
        this.buttonDonate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.buttonDonate.Cursor = System.Windows.Forms.Cursors.Hand;
        this.buttonDonate.FlatAppearance.BorderSize = 0;
        this.buttonDonate.Location = new System.Drawing.Point(120, 134);
        this.buttonDonate.Name = "buttonDonate";
        this.buttonDonate.Size = new System.Drawing.Size(75, 23);
        this.buttonDonate.TabIndex = 9;
        this.buttonDonate.Text = "Donate";
        this.buttonDonate.UseVisualStyleBackColor = true;
        this.buttonDonate.Click += new System.EventHandler(this.buttonDonate_Click);
        // 
        // groupBoxVersionInfo
        // 
        this.groupBoxVersionInfo.Controls.Add(this.pictureBox1);
        this.groupBoxVersionInfo.Controls.Add(this.labelCopyright);
        this.groupBoxVersionInfo.Controls.Add(this.labelVersion);
        this.groupBoxVersionInfo.Controls.Add(this.labelFeedback);
        this.groupBoxVersionInfo.Location = new System.Drawing.Point(3, 2);
        this.groupBoxVersionInfo.Name = "groupBoxVersionInfo";
        this.groupBoxVersionInfo.Size = new System.Drawing.Size(194, 129);
        this.groupBoxVersionInfo.TabIndex = 5;
        this.groupBoxVersionInfo.TabStop = false;
        this.groupBoxVersionInfo.Text = "Version Info";
        // 
        // tabPageSettings
        // 
        this.tabPageSettings.Controls.Add(this.buttonApply);
        this.tabPageSettings.Controls.Add(this.groupBoxTweaks);
        this.tabPageSettings.Controls.Add(this.groupBoxStartupSettings);
        this.tabPageSettings.Location = new System.Drawing.Point(4, 22);
        this.tabPageSettings.Name = "tabPageSettings";
        this.tabPageSettings.Padding = new System.Windows.Forms.Padding(3);
        this.tabPageSettings.Size = new System.Drawing.Size(166, 164);
        this.tabPageSettings.TabIndex = 1;
        this.tabPageSettings.Text = "Settings";
        this.tabPageSettings.UseVisualStyleBackColor = true;
        // 
        // buttonApply
        // 
        this.buttonApply.Location = new System.Drawing.Point(120, 134);
        this.buttonApply.Name = "buttonApply";
        this.buttonApply.Size = new System.Drawing.Size(75, 23);
        this.buttonApply.TabIndex = 5;
        this.buttonApply.Text = "Save";
        this.buttonApply.UseVisualStyleBackColor = true;
        this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
        // 
        // groupBoxTweaks
        // 
        this.groupBoxTweaks.Controls.Add(this.checkBoxAutoConfig);
        this.groupBoxTweaks.Controls.Add(this.checkBoxBackgroundScan);
        this.groupBoxTweaks.Controls.Add(this.checkBoxStreamingMode);
        this.groupBoxTweaks.Controls.Add(this.pictureBoxUAC);
        this.groupBoxTweaks.Location = new System.Drawing.Point(3, 58);
        this.groupBoxTweaks.Name = "groupBoxTweaks";
        this.groupBoxTweaks.Size = new System.Drawing.Size(194, 73);
        this.groupBoxTweaks.TabIndex = 4;
        this.groupBoxTweaks.TabStop = false;
        this.groupBoxTweaks.Text = "Tweaks";
        // 
        // checkBoxAutoConfig
        // 
        this.checkBoxAutoConfig.AutoSize = true;
        this.checkBoxAutoConfig.Location = new System.Drawing.Point(4, 15);
        this.checkBoxAutoConfig.Name = "checkBoxAutoConfig";
        this.checkBoxAutoConfig.TabIndex = 1;
        this.checkBoxAutoConfig.Text = "Disable autoconfig";
        this.checkBoxAutoConfig.UseVisualStyleBackColor = true;
        this.checkBoxAutoConfig.CheckedChanged += new System.EventHandler(this.checkBox_Changed);
        // 
        // checkBoxBackgroundScan
        // 
        this.checkBoxBackgroundScan.AutoSize = true;
        this.checkBoxBackgroundScan.Location = new System.Drawing.Point(4, 35);
        this.checkBoxBackgroundScan.Name = "checkBoxBackgroundScan";
        this.checkBoxBackgroundScan.TabIndex = 1;
        this.checkBoxBackgroundScan.Text = "Disable background scan";
        this.checkBoxBackgroundScan.UseVisualStyleBackColor = true;
        this.checkBoxBackgroundScan.CheckedChanged += new System.EventHandler(this.checkBox_Changed);
        // 
        // checkBoxStreamingMode
        // 
        this.checkBoxStreamingMode.AutoSize = true;
        this.checkBoxStreamingMode.Location = new System.Drawing.Point(4, 55);
        this.checkBoxStreamingMode.Name = "checkBoxStreamingMode";
        this.checkBoxStreamingMode.TabIndex = 1;
        this.checkBoxStreamingMode.Text = "Enable streaming mode";
        this.checkBoxStreamingMode.UseVisualStyleBackColor = true;
        this.checkBoxStreamingMode.CheckedChanged += new System.EventHandler(this.checkBox_Changed);
        // 
        // checkBoxAutorun
        // 
        this.checkBoxAutorun.AutoSize = true;
        this.checkBoxAutorun.Location = new System.Drawing.Point(4, 15);
        this.checkBoxAutorun.Name = "checkBoxAutorun";
        this.checkBoxAutorun.TabIndex = 1;
        this.checkBoxAutorun.Text = "Start with Windows";
        this.checkBoxAutorun.UseVisualStyleBackColor = true;
        this.checkBoxAutorun.CheckedChanged += new System.EventHandler(this.checkBox_Changed);
        // 
        // checkBoxMinimize
        // 
        this.checkBoxMinimize.AutoSize = true;
        this.checkBoxMinimize.Location = new System.Drawing.Point(4, 35);
        this.checkBoxMinimize.Name = "checkBoxMinimize";
        this.checkBoxMinimize.TabIndex = 1;
        this.checkBoxMinimize.Text = "Start minimized to tray";
        this.checkBoxMinimize.UseVisualStyleBackColor = true;
        this.checkBoxMinimize.CheckedChanged += new System.EventHandler(this.checkBox_Changed);
        // 
        // groupBoxStartupSettings
        // 
        this.groupBoxStartupSettings.Controls.Add(this.checkBoxAutorun);
        this.groupBoxStartupSettings.Controls.Add(this.checkBoxMinimize);
        this.groupBoxStartupSettings.Location = new System.Drawing.Point(3, 2);
        this.groupBoxStartupSettings.Name = "groupBoxStartupSettings";
        this.groupBoxStartupSettings.Size = new System.Drawing.Size(194, 56);
        this.groupBoxStartupSettings.TabIndex = 3;
        this.groupBoxStartupSettings.TabStop = false;
        this.groupBoxStartupSettings.Text = "Startup Settings";
        // 
        // tabPageStatus
        // 
        this.tabPageStatus.BackColor = System.Drawing.SystemColors.Window;
        this.tabPageStatus.Controls.Add(this.statusStrip);
        this.tabPageStatus.Controls.Add(this.groupBoxActiveTweaks);
        this.tabPageStatus.Controls.Add(this.groupBoxDeviceList);
        this.tabPageStatus.Location = new System.Drawing.Point(4, 22);
        this.tabPageStatus.Margin = new System.Windows.Forms.Padding(0);
        this.tabPageStatus.Name = "tabPageStatus";
        this.tabPageStatus.Size = new System.Drawing.Size(166, 164);
        this.tabPageStatus.TabIndex = 0;
        this.tabPageStatus.Text = "Status";
        this.tabPageStatus.UseVisualStyleBackColor = true;
        // 
        // statusStrip
        // 
        this.statusStrip.Font = font8;
        this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
        this.statusStrip.Location = new System.Drawing.Point(0, 142);
        this.statusStrip.Name = "statusStrip";
        this.statusStrip.Size = new System.Drawing.Size(166, 16);
        this.statusStrip.SizingGrip = false;
        this.statusStrip.TabIndex = 6;
        // 
        // toolStripStatusLabel
        // 
        this.toolStripStatusLabel.BackColor = System.Drawing.Color.Transparent;
        this.toolStripStatusLabel.Name = "toolStripStatusLabel";
        this.toolStripStatusLabel.Size = new System.Drawing.Size(39, 17);
        this.toolStripStatusLabel.Text = "unknown";
        // 
        // groupBoxActiveTweaks
        // 
        this.groupBoxActiveTweaks.Controls.Add(this.pictureBoxStreamingMode);
        this.groupBoxActiveTweaks.Controls.Add(this.pictureBoxBackgroundScan);
        this.groupBoxActiveTweaks.Controls.Add(this.pictureBoxAutoConfig);
        this.groupBoxActiveTweaks.Controls.Add(this.labelStreamingMode);
        this.groupBoxActiveTweaks.Controls.Add(this.labelBackgroundScan);
        this.groupBoxActiveTweaks.Controls.Add(this.labelAutoConf);
        this.groupBoxActiveTweaks.Controls.Add(this.pictureBoxUAC2);
        this.groupBoxActiveTweaks.Location = new System.Drawing.Point(3, 58);
        this.groupBoxActiveTweaks.Name = "groupBoxActiveTweaks";
        this.groupBoxActiveTweaks.Size = new System.Drawing.Size(194, 81);
        this.groupBoxActiveTweaks.TabIndex = 5;
        this.groupBoxActiveTweaks.TabStop = false;
        this.groupBoxActiveTweaks.Text = "Active Tweaks";
        // 
        // pictureBoxStreamingMode
        // 
        this.pictureBoxStreamingMode.Image = ((System.Drawing.Image)(resources.GetObject("grey.Image")));
        this.pictureBoxStreamingMode.Location = new System.Drawing.Point(3, 59);
        this.pictureBoxStreamingMode.Name = "pictureBoxStreamingMode";
        this.pictureBoxStreamingMode.Size = new System.Drawing.Size(16, 16);
        this.pictureBoxStreamingMode.TabIndex = 5;
        this.pictureBoxStreamingMode.TabStop = false;
        // 
        // pictureBoxBackgroundScan
        // 
        this.pictureBoxBackgroundScan.Image = ((System.Drawing.Image)(resources.GetObject("grey.Image")));
        this.pictureBoxBackgroundScan.Location = new System.Drawing.Point(3, 37);
        this.pictureBoxBackgroundScan.Name = "pictureBoxBackgroundScan";
        this.pictureBoxBackgroundScan.Size = new System.Drawing.Size(16, 16);
        this.pictureBoxBackgroundScan.TabIndex = 4;
        this.pictureBoxBackgroundScan.TabStop = false;
        // 
        // pictureBoxAutoConfig
        // 
        this.pictureBoxAutoConfig.Image = ((System.Drawing.Image)(resources.GetObject("grey.Image")));
        this.pictureBoxAutoConfig.Location = new System.Drawing.Point(3, 15);
        this.pictureBoxAutoConfig.Name = "pictureBoxAutoConfig";
        this.pictureBoxAutoConfig.Size = new System.Drawing.Size(16, 16);
        this.pictureBoxAutoConfig.TabIndex = 3;
        this.pictureBoxAutoConfig.TabStop = false;
        // 
        // pictureBoxUAC
        // 
        this.pictureBoxUAC.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxUAC.Image")));
        this.pictureBoxUAC.Location = new System.Drawing.Point(130, 14);
        this.pictureBoxUAC.Name = "pictureBoxUAC";
        this.pictureBoxUAC.Size = new System.Drawing.Size(16, 16);
        this.pictureBoxUAC.TabIndex = 3;
        this.pictureBoxUAC.TabStop = false;
        // 
        // pictureBoxUAC2
        // 
        this.pictureBoxUAC2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxUAC.Image")));
        this.pictureBoxUAC2.Location = new System.Drawing.Point(120, 14);
        this.pictureBoxUAC2.Name = "pictureBoxUAC2";
        this.pictureBoxUAC2.Size = new System.Drawing.Size(16, 16);
        this.pictureBoxUAC2.TabIndex = 3;
        this.pictureBoxUAC2.TabStop = false;
        // 
        // labelStreamingMode
        // 
        this.labelStreamingMode.AutoSize = true;
        this.labelStreamingMode.Location = new System.Drawing.Point(20, 60);
        this.labelStreamingMode.Name = "labelStreamingMode";
        this.labelStreamingMode.TabIndex = 2;
        this.labelStreamingMode.Text = "Streaming mode";
        // 
        // labelBackgroundScan
        // 
        this.labelBackgroundScan.AutoSize = true;
        this.labelBackgroundScan.Location = new System.Drawing.Point(20, 38);
        this.labelBackgroundScan.Name = "labelBackgroundScan";
        this.labelBackgroundScan.TabIndex = 1;
        this.labelBackgroundScan.Text = "Background scan";
        // 
        // labelAutoConf
        // 
        this.labelAutoConf.AutoSize = true;
        this.labelAutoConf.Location = new System.Drawing.Point(20, 16);
        this.labelAutoConf.Name = "labelAutoConf";
        this.labelAutoConf.TabIndex = 0;
        this.labelAutoConf.Text = "Autoconfig";
        // 
        // labelCopyright
        // 
        this.labelCopyright.AutoSize = true;
        this.labelCopyright.Location = new System.Drawing.Point(5, 96);
        this.labelCopyright.Name = "labelCopyright";
        this.labelCopyright.TabIndex = 0;
        this.labelCopyright.Text = "© 2007-2009\nAlex Sample";
        // 
        // labelFeedback
        // 
        this.labelFeedback.AutoSize = true;
        this.labelFeedback.Location = new System.Drawing.Point(5, 56);
        this.labelFeedback.Name = "labelFeedback";
        this.labelFeedback.TabIndex = 0;
        this.labelFeedback.Text = "Feedback / \nBug Report";
        this.labelFeedback.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
        this.labelFeedback.LinkArea = new System.Windows.Forms.LinkArea(0, 25);
        this.labelFeedback.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelEmail_Click);
        this.labelFeedback.LinkColor = System.Drawing.Color.Navy;
        // 
        // labelVersion
        // 
        this.labelVersion.AutoSize = true;
        this.labelVersion.Location = new System.Drawing.Point(5, 16);
        this.labelVersion.Name = "labelVersion";
        this.labelVersion.TabIndex = 0;
        this.labelVersion.LinkArea = new System.Windows.Forms.LinkArea(0, 14);
        this.labelVersion.Text = "WLAN Optimizer\nv0.21 Alpha";
        this.labelVersion.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
        this.labelVersion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHomepage_Click);
        this.labelVersion.LinkColor = System.Drawing.Color.Navy;
        // 
        // groupBoxDeviceList
        // 
        this.groupBoxDeviceList.Controls.Add(this.comboBoxDeviceList);
        this.groupBoxDeviceList.Location = new System.Drawing.Point(3, 2);
        this.groupBoxDeviceList.Name = "groupBoxDeviceList";
        this.groupBoxDeviceList.Size = new System.Drawing.Size(194, 56);
        this.groupBoxDeviceList.TabIndex = 4;
        this.groupBoxDeviceList.TabStop = false;
        this.groupBoxDeviceList.Text = "Device List";
        // 
        // comboBoxDeviceList
        // 
        this.comboBoxDeviceList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxDeviceList.Font = font7;
        this.comboBoxDeviceList.FormattingEnabled = true;
        this.comboBoxDeviceList.Location = new System.Drawing.Point(3, 21);
        this.comboBoxDeviceList.Name = "comboBoxDeviceList";
        this.comboBoxDeviceList.Size = new System.Drawing.Size(188, 20);
        this.comboBoxDeviceList.TabIndex = 4;
        // 
        // tabControl
        // 
        this.tabControl.Controls.Add(this.tabPageStatus);
        this.tabControl.Controls.Add(this.tabPageSettings);
        this.tabControl.Controls.Add(this.tabPageAbout);
        this.tabControl.Location = new System.Drawing.Point(-5, -3);
        this.tabControl.Name = "tabControl";
        this.tabControl.Padding = new System.Drawing.Point(0, 0);
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Size = new System.Drawing.Size(214, 190);
        this.tabControl.TabIndex = 0;
        // 
        // pictureBox1
        // 
        this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
        this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
        this.pictureBox1.Location = new System.Drawing.Point(116, 29);
        this.pictureBox1.Name = "pictureBox1";
        this.pictureBox1.Size = new System.Drawing.Size(80, 80);
        this.pictureBox1.TabIndex = 13;
        this.pictureBox1.TabStop = false;
        this.pictureBox1.WaitOnLoad = true;
        // 
        // tray icon
        // 
        trayIcon = new NotifyIcon(components);
        trayIcon.Text = "WLAN Optimizer";
        trayIcon.Visible = true;
        trayIcon.MouseDoubleClick += new MouseEventHandler(this.trayIcon_MouseDoubleClick);
        trayIcon.Icon = greyIcon;
        trayIcon.ContextMenuStrip = new ContextMenuStrip();
        // 
        // tray menuitem quit
        //
        menuItemQuit.Text = "Quit";
        menuItemShow.Text = "Show / Hide";
        menuItemQuit.Click += new System.EventHandler(this.toolStripMenuQuit_Click);
        menuItemShow.Click += new System.EventHandler(this.toolStripMenuShow_Click);
        trayIcon.ContextMenuStrip.Items.Add(menuItemShow);
        trayIcon.ContextMenuStrip.Items.Add(menuItemQuit);
        // 
        // timerEnumInterfaces
        // 
        this.timerEnumInterfaces = new System.Windows.Forms.Timer(this.components);
        this.timerEnumInterfaces.Interval = 2000;
        this.timerEnumInterfaces.Tick += new System.EventHandler(this.timerEnumInterfaces_Tick);
        // 
        // timerWaitForConn
        // 
        this.timerWaitForConn = new System.Windows.Forms.Timer(this.components);
        this.timerWaitForConn.Interval = 2000;
        this.timerWaitForConn.Tick += new System.EventHandler(this.timerWaitForConnection_Tick);
        //
        // toolTip
        // 
        this.toolTip = new System.Windows.Forms.ToolTip();
	toolTip.ReshowDelay = 500;
	toolTip.SetToolTip(this.buttonApply, "Save settings"); 
	toolTip.SetToolTip(this.checkBoxAutorun, "Run application when Windows session starts");
	toolTip.SetToolTip(this.checkBoxMinimize, "Start application minimized to tray");
	toolTip.SetToolTip(this.buttonDonate, "Feel free to donate if WLAN Optimizer helped you");
	toolTip.SetToolTip(this.labelFeedback, "feedback@author-site.example");
	toolTip.SetToolTip(this.labelVersion, "www.author-site.example/wlanoptimizer");
	toolTip.SetToolTip(this.checkBoxAutoConfig, "Disable autoconfig (not recommended)");
	toolTip.SetToolTip(this.checkBoxStreamingMode, "Enable streaming mode");
	toolTip.SetToolTip(this.checkBoxBackgroundScan, "Disable background scan");
	toolTip.SetToolTip(this.pictureBoxUAC, "Admin rights necessary to modify the autoconfig flag");
	toolTip.SetToolTip(this.pictureBoxUAC2, "Admin rights necessary to modify the autoconfig flag");
	toolTip.SetToolTip(this.groupBoxActiveTweaks, "Selected device's active tweaks");
        //
        // Form1
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(198, 180);
        this.Controls.Add(this.tabControl);
        this.Font = font8;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.Name = "Form1";
        this.Text = "WLAN Optimizer";
        this.tabPageAbout.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPayPal)).EndInit();
        this.groupBoxVersionInfo.ResumeLayout(false);
        this.tabPageSettings.ResumeLayout(false);
        this.groupBoxTweaks.ResumeLayout(false);
        this.groupBoxStartupSettings.ResumeLayout(false);
        this.tabPageStatus.ResumeLayout(false);
        this.tabPageStatus.PerformLayout();
        this.statusStrip.ResumeLayout(false);
        this.statusStrip.PerformLayout();
        this.groupBoxActiveTweaks.ResumeLayout(false);
        this.groupBoxActiveTweaks.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStreamingMode)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBackgroundScan)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAutoConfig)).EndInit();
        this.groupBoxDeviceList.ResumeLayout(false);
        this.tabControl.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
	
	/// <summary>
	/// Writes the settings, re-enumerates so the status tab reflects them, and greys out Save until
	/// checkBox_Changed fires again.
	/// </summary>
	private void buttonApply_Click(object sender, EventArgs e) {
		saveSettings();
		EnumInterfaces();
		buttonApply.Enabled = false;
	}
	
	// open paypal donation page for the correct currency
	private void buttonDonate_Click(object sender, EventArgs e) {
		
		// The input language's culture name, for example "de-DE"; the comparisons below ignore case.
		string cultureName = InputLanguage.DefaultInputLanguage.Culture.Name;
		
		// Chooses the donation page by the default input language's culture, in this order: euro
		// cultures, then GBP, AUD, CAD and CHF, with USD as the fallback. Each matching branch
		// returns after its attempt. For example, "fr-CA" is not in the euro list, so it matches
		// the CAD branch.
		if(cultureName.Equals("de-de", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("de-lu", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("de-at", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("nl-be", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("nl-nl", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("fi-fi", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("fr-fr", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("fr-lu", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("nl-be", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("el-gr", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("en-ie", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("it-it", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("mt-mt", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("es-es", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("pt-pt", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("sk-sk", StringComparison.InvariantCultureIgnoreCase)||
			cultureName.Equals("sl-si", StringComparison.InvariantCultureIgnoreCase)) { // EUR
				try {
					// A failure to open the browser is reported in a message box instead of being
					// thrown.
					System.Diagnostics.Process.Start("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_EUR");
				} catch (Exception exc) {
					MessageBox.Show(this, "Unable to open https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_EUR", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				return;
			}
					
		if(cultureName.Equals("en-gb", StringComparison.InvariantCultureIgnoreCase)) { // GBP
			try {
				System.Diagnostics.Process.Start("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_GBP");
			} catch (Exception exc) {
				MessageBox.Show(this, "Unable to open https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_GBP", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			return;
		}
			
		if(cultureName.Equals("en-au", StringComparison.InvariantCultureIgnoreCase)) { // AUD
			try {
				System.Diagnostics.Process.Start("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_AUD");
			} catch (Exception exc) {
				MessageBox.Show(this, "Unable to open https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_AUD", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			return;
		}
					
		if(cultureName.Equals("en-ca", StringComparison.InvariantCultureIgnoreCase) ||
			cultureName.Equals("fr-ca", StringComparison.InvariantCultureIgnoreCase)) { // CAD
					
			try {
				System.Diagnostics.Process.Start("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_CAD");
			} catch (Exception exc) {
				MessageBox.Show(this, "Unable to open https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_CAD", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			return;
		}
					
		if(cultureName.Equals("de-ch", StringComparison.InvariantCultureIgnoreCase) ||
			cultureName.Equals("it-ch", StringComparison.InvariantCultureIgnoreCase) ||
			cultureName.Equals("fr-ch", StringComparison.InvariantCultureIgnoreCase)) { // CHF

			try {
				System.Diagnostics.Process.Start("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_CHF");
			} catch (Exception exc) {
				MessageBox.Show(this, "Unable to open https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_CHF", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			return;
		}
					
		// Reached only when no culture above matched, such as "en-US" or "ja-JP".
		try {
			System.Diagnostics.Process.Start("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_USD");
		} catch (Exception exc) {
			MessageBox.Show(this, "Unable to open https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=DONATE_BUTTON_ID_USD", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		} 
	}
	
	/// <summary>
	/// Toggles the window. Close on a visible window goes through OnFormClosing, which hides it
	/// while keepOpen is true.
	/// </summary>
	private void trayIcon_MouseDoubleClick(object sender, MouseEventArgs e) {
		if(!this.Visible) {
			this.Show();
			timerEnumInterfaces.Stop();
			MinimizeMemoryUsage();
			timerEnumInterfaces.Start();
		} else {
			Close();
		}
	}
	
	/// <summary>
	/// Same toggle as the tray double-click, offered from the tray menu.
	/// </summary>
	private void toolStripMenuShow_Click(object sender, EventArgs e) {
		if(!this.Visible) {
			this.Show();
			timerEnumInterfaces.Stop();
			MinimizeMemoryUsage();
			timerEnumInterfaces.Start();
		} else {
			Close();
		}
	}
	
	/// <summary>
	/// keepOpen must be cleared before Close, otherwise OnFormClosing would cancel the close and
	/// merely hide the window.
	/// </summary>
	private void toolStripMenuQuit_Click(object sender, EventArgs e) {
		keepOpen = false;
		Close();
		Application.Exit();
	}
	
	private void linkLabelHomepage_Click(Object sender, LinkLabelLinkClickedEventArgs args) {

		try {
			System.Diagnostics.Process.Start("http://www.author-site.example/wlanoptimizer");
		} catch (Exception exc) {
			MessageBox.Show(this, "Unable to open www.author-site.example/wlanoptimizer", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}
	
	private void linkLabelEmail_Click(Object sender, LinkLabelLinkClickedEventArgs args) {

		try {
			System.Diagnostics.Process.Start("mailto:feedback@author-site.example");
		} catch (Exception exc) {
			MessageBox.Show(this, "Unable to open email client.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}
	
	/// <summary>
	/// Shared by all five checkboxes; any change, including those made by loadSettings, makes Save
	/// clickable.
	/// </summary>
	private void checkBox_Changed(object sender, EventArgs e) {
		buttonApply.Enabled = true;
	}
	
	private void timerEnumInterfaces_Tick(object sender, EventArgs e1) {
		EnumInterfaces();
		MinimizeMemoryUsage();
	}
	
	/// <summary>
	/// Runs until an adapter connects. The autoconfig option stays cleared and locked during the
	/// wait, so EnumInterfaces sees it off.
	/// </summary>
	private void timerWaitForConnection_Tick(object sender, EventArgs e1) {

		// disable autoconfig toggle while device isn't connected
		checkBoxAutoConfig.Enabled = false;
		// Cleared on every tick; loadSettings below restores the saved value once a device is
		// connected.
		checkBoxAutoConfig.Checked = false;
		
		EnumInterfaces();
		
		if(oneDeviceConnected) {
			// The checkbox is re-enabled only for an admin user, matching the rule in the
			// constructor.
			if(adminRightsAvailable) {
				checkBoxAutoConfig.Enabled = true;
			}
			
			// Reloading here restores the saved autoconfig choice that the lines above cleared.
			loadSettings();
			
			// continue
			timerEnumInterfaces.Start();
			timerWaitForConn.Stop();
		}
		
		MinimizeMemoryUsage();
	}
	
	/// <summary>
	/// The managed cleanup runs first, and the finally block makes sure base.Dispose(true) still
	/// runs if that cleanup throws.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if (disposing) {
            try {
				DisposeManagedResources();
			}
			finally {
				base.Dispose(true);
			}
		} else {
			base.Dispose(false);
		}
	}

    }

}
