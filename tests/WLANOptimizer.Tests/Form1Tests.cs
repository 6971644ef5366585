/*
 * Drives Form1 end to end in xUnit. Each test describes its adapters as lines of a state word and
 * a name in the temp file named by WLANAPI_ADAPTERS, starts the form, then checks the device list,
 * status text, checkboxes, registry values and Active Tweaks pictures. Private controls, fields
 * and event handlers are reached by name through reflection. Tests run one at a time because they
 * share Form1's static flags, the current user's registry keys and the process environment.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using WLANOptimizer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test writes its own adapters file for the wlanapi stand-in, with adapter names of its
/// own so that the stand-in's remembered settings of another test don't count, and clears the
/// program's registry key first.
/// </summary>
public class Form1Tests : IDisposable {
	const string settingsKey = "Software\\WLAN Optimizer .NET";
	const string runKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
	/// <summary>
	/// xUnit makes a new class instance per test, so each test gets its own file, which Dispose
	/// deletes.
	/// </summary>
	readonly string adaptersFile = Path.GetTempFileName();
	Form1 form;

	[DllImport("wlanapi.dll")]
	static extern unsafe uint WlanCloseHandle(void* hClientHandle, int pReserved);

	public Form1Tests() {
		// The false argument lets the delete pass when the key is absent, so each test starts from
		// default settings.
		Registry.CurrentUser.DeleteSubKeyTree(settingsKey, false);
		// Windows always has the Run key; a fresh Mono registry doesn't.
		Registry.CurrentUser.CreateSubKey(runKey).Close();
		Environment.SetEnvironmentVariable("WLANAPI_ADAPTERS", adaptersFile);
		Form1.keepOpen = true;
		// Both flags are static and outlast any form, so each test sets them again; admin rights
		// let EnumInterfaces set autoconfig.
		Form1.adminRightsAvailable = true;
	}

	public void Dispose() {
		// Cleared before disposing, as the save test also does before its second start.
		Form1.keepOpen = false;
		if(form != null) {
			form.Dispose();
		}
		File.Delete(adaptersFile);
	}

	void writeAdapters(params string[] lines) {
		File.WriteAllLines(adaptersFile, lines);
	}

	/// <summary>
	/// Creates the form as Main does.
	/// </summary>
	Form1 start() {
		form = new Form1();
		if(!Form1.minimize) {
			form.Show();
		}
		return form;
	}

	T control<T>(string name) where T : Control {
		return (T)form.Controls.Find(name, true)[0];
	}

	object field(string name) {
		return typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
	}

	void call(string handler) {
		// Runs a handler as if its event had fired, with a null sender.
		typeof(Form1).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
	}

	string[] deviceList() {
		return control<ComboBox>("comboBoxDeviceList").Items.Cast<string>().ToArray();
	}

	string statusText() {
		return control<StatusStrip>("statusStrip").Items[0].Text;
	}

	/// <summary>
	/// The Active Tweaks picture of one setting: "blue" (on) or "grey".
	/// </summary>
	string shown(string pictureBox) {
		// Pixel (8, 8) of the shown image is compared with the same pixel of each icon. Any other
		// color comes back as text, so a failing assert shows it.
		Color color = ((Bitmap)control<PictureBox>(pictureBox).Image).GetPixel(8, 8);
		return color == Form1.blueIcon.ToBitmap().GetPixel(8, 8) ? "blue" : color == Form1.greyIcon.ToBitmap().GetPixel(8, 8) ? "grey" : color.ToString();
	}

	string[] activeTweaks() {
		return new[] { shown("pictureBoxAutoConfig"), shown("pictureBoxBackgroundScan"), shown("pictureBoxStreamingMode") };
	}

	[Fact]
	public void StartListsTheAdaptersWithDefaultSettingsAndRefreshes() {
		writeAdapters("connected Start A", "disconnected Start B");
		start();

		// Adapters are numbered from 1 in both the list and the status bar, and state words appear
		// capitalized.
		Assert.Equal(new[] { "[1] Start A Connected", "[2] Start B Disconnected" }, deviceList());
		Assert.Equal("Device 1 Connected", statusText());
		// With these defaults autoconfig is set on and background scan and streaming off, hence
		// blue, grey, grey below.
		Assert.Equal(new[] { false, true, false, false, false }, new[] { "checkBoxAutoConfig", "checkBoxBackgroundScan", "checkBoxStreamingMode", "checkBoxMinimize", "checkBoxAutorun" }.Select(name => control<CheckBox>(name).Checked));
		Assert.Equal(new[] { "blue", "grey", "grey" }, activeTweaks());
		Assert.True(Form1.oneDeviceConnected);
		Assert.Same(Form1.blueIcon, ((NotifyIcon)field("trayIcon")).Icon);
		Assert.True(((System.Windows.Forms.Timer)field("timerEnumInterfaces")).Enabled);

		// A changed state and an added adapter force a rebuild; not_ready shows as Not ready, and
		// with no adapter connected the tray turns grey.
		writeAdapters("associating Start A", "disconnected Start B", "not_ready Start C");
		call("timerEnumInterfaces_Tick");
		Assert.Equal(new[] { "[1] Start A Associating", "[2] Start B Disconnected", "[3] Start C Not ready" }, deviceList());
		Assert.Equal("Device 1 Associating", statusText());
		Assert.False(Form1.oneDeviceConnected);
		Assert.Same(Form1.greyIcon, ((NotifyIcon)field("trayIcon")).Icon);
	}

	[Fact]
	public void TweaksAreSetOnEveryAdapterAndReadBack() {
		writeAdapters("connected Tweaks A", "connected Tweaks B");
		start();
		// Disabled first, so the assertion below proves that changing the checkboxes turned Apply
		// on.
		control<Button>("buttonApply").Enabled = false;
		control<CheckBox>("checkBoxAutoConfig").Checked = true;
		control<CheckBox>("checkBoxBackgroundScan").Checked = false;
		control<CheckBox>("checkBoxStreamingMode").Checked = true;
		Assert.True(control<Button>("buttonApply").Enabled);

		// Autoconfig checked sets it off, background scan unchecked sets it on, and streaming
		// checked sets it on: grey, blue, blue.
		call("timerEnumInterfaces_Tick");
		Assert.Equal(new[] { "grey", "blue", "blue" }, activeTweaks());
		control<ComboBox>("comboBoxDeviceList").SelectedIndex = 1;
		// The second adapter got the same settings, so it shows the same tweaks with its own
		// number in the status bar.
		form.EnumInterfaces();
		Assert.Equal(new[] { "grey", "blue", "blue" }, activeTweaks());
		Assert.Equal("Device 2 Connected", statusText());
	}

	[Fact]
	public void NoAdapterShowsThePlaceholderDevice() {
		writeAdapters();
		start();

		// The placeholder is numbered 0 with ? for name and state, and every tweak shows as off.
		Assert.Equal(new[] { "[0] ? ?" }, deviceList());
		Assert.Equal("Device 0 ?", statusText());
		Assert.Equal(new[] { "grey", "grey", "grey" }, activeTweaks());
		Assert.False(Form1.oneDeviceConnected);
	}

	[Fact]
	public void SaveWritesTheSettingsAndAutostartAppliesThemAndTheNextStartLoadsThem() {
		writeAdapters("connected Save A");
		start();
		control<CheckBox>("checkBoxAutoConfig").Checked = true;
		control<CheckBox>("checkBoxStreamingMode").Checked = true;
		control<CheckBox>("checkBoxAutorun").Checked = true;
		call("buttonApply_Click");

		RegistryKey key = Registry.CurrentUser.OpenSubKey(settingsKey);
		// Values are read back as strings. BackgroundScanEnabled is True because its checkbox
		// keeps its checked default.
		Assert.Equal(new object[] { "True", "True", "True", "False", "True" }, new[] { "AutoConfigDisabled", "BackgroundScanEnabled", "StreamingModeEnabled", "MinimizeToTray", "Autorun" }.Select(name => key.GetValue(name)));
		key.Close();
		Assert.Equal(Application.ExecutablePath, Registry.CurrentUser.OpenSubKey(runKey).GetValue("WLAN Optimizer"));
		Assert.False(control<Button>("buttonApply").Enabled);
		// After Apply, autoconfig and background scan are off and streaming is on.
		Assert.Equal(new[] { "grey", "grey", "blue" }, activeTweaks());

		Form1.keepOpen = false;
		form.Dispose();
		// This start must read the saved checkbox states back from the registry.
		start();
		Assert.True(control<CheckBox>("checkBoxStreamingMode").Checked && control<CheckBox>("checkBoxAutorun").Checked && control<CheckBox>("checkBoxAutoConfig").Checked);
	}

	[Fact]
	public void SaveWithAutostartUncheckedRemovesTheRunValue() {
		writeAdapters("connected Autostart A");
		RegistryKey run = Registry.CurrentUser.OpenSubKey(runKey, true);
		// Seeded before start, so the test shows that Apply with Autorun unchecked deletes the
		// value.
		run.SetValue("WLAN Optimizer", "old path");
		start();
		call("buttonApply_Click");

		Assert.Null(run.GetValue("WLAN Optimizer"));
		run.Close();
	}

	[Fact]
	public void WithoutAdminRightsAutoconfigIsNeitherSavedNorSet() {
		writeAdapters("connected User A");
		start();
		// Cleared after start, so Apply runs without admin rights while autoconfig stays as start
		// set it.
		Form1.adminRightsAvailable = false;
		control<CheckBox>("checkBoxAutoConfig").Checked = true;
		call("buttonApply_Click");

		Assert.Null(Registry.CurrentUser.OpenSubKey(settingsKey).GetValue("AutoConfigDisabled"));
		Assert.Equal("blue", shown("pictureBoxAutoConfig"));
	}

	[Fact]
	public void MinimizedStartShowsNoWindow() {
		writeAdapters("connected Minimized A");
		Registry.CurrentUser.CreateSubKey(settingsKey).SetValue("MinimizeToTray", true);
		int openForms = -1;
		// Main blocks in Application.Run, so this timer counts visible forms from inside the
		// message loop and then ends it.
		System.Windows.Forms.Timer check = new System.Windows.Forms.Timer { Interval = 500 };
		check.Tick += (sender, e) => {
			check.Stop();
			openForms = Application.OpenForms.Cast<Form>().Count(f => f.Visible);
			Application.Exit();
		};
		check.Start();
		// Runs the program's own Main, with MinimizeToTray already saved.
		typeof(Form1).Assembly.EntryPoint.Invoke(null, new object[0]);

		Assert.True(Form1.minimize);
		Assert.Equal(0, openForms);
	}

	[Fact]
	public void WaitForConnectionKeepsAutoconfigEnabledUntilAnAdapterConnects() {
		writeAdapters("disconnected Wait A", "disconnected Wait B");
		Registry.CurrentUser.CreateSubKey(settingsKey).SetValue("AutoConfigDisabled", true);
		start();
		System.Windows.Forms.Timer waitTimer = (System.Windows.Forms.Timer)field("timerWaitForConn");
		System.Windows.Forms.Timer enumTimer = (System.Windows.Forms.Timer)field("timerEnumInterfaces");
		// With autoconfig saved as disabled and no adapter connected, the wait timer runs instead
		// of the enumeration timer.
		Assert.True(waitTimer.Enabled);
		Assert.False(enumTimer.Enabled);

		call("timerWaitForConnection_Tick");
		CheckBox autoConfig = control<CheckBox>("checkBoxAutoConfig");
		// While waiting, the checkbox is held unchecked and disabled, and autoconfig stays on.
		Assert.False(autoConfig.Checked || autoConfig.Enabled);
		Assert.Equal("blue", shown("pictureBoxAutoConfig"));
		Assert.True(waitTimer.Enabled);

		writeAdapters("disconnected Wait A", "connected Wait B");
		call("timerWaitForConnection_Tick");
		// Once an adapter connects, the checkbox gets its saved state back and the timers swap.
		// The next enumeration then turns autoconfig off.
		Assert.True(autoConfig.Checked && autoConfig.Enabled);
		Assert.False(waitTimer.Enabled);
		Assert.True(enumTimer.Enabled);
		call("timerEnumInterfaces_Tick");
		Assert.Equal("grey", shown("pictureBoxAutoConfig"));
	}

	[Fact]
	public void TrayShowHideAndTheCloseBoxOnlyHideTheWindow() {
		writeAdapters("connected Tray A");
		start();
		// Item 0 is Show/Hide; item 1, clicked in the quit test, is Quit.
		ToolStripItem showHide = ((NotifyIcon)field("trayIcon")).ContextMenuStrip.Items[0];

		showHide.PerformClick();
		Assert.False(form.Visible);
		typeof(Form1).GetMethod("trayIcon_MouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, null });
		Assert.True(form.Visible);
		// Close only hides the form, so Show/Hide brings the same form back.
		form.Close();
		Assert.False(form.Visible || form.IsDisposed);
		showHide.PerformClick();
		Assert.True(form.Visible);
	}

	[Fact]
	public unsafe void QuitEnablesAutoconfigAgainClosesTheHandleAndEndsTheProgram() {
		writeAdapters("connected Quit A");
		Registry.CurrentUser.CreateSubKey(settingsKey).SetValue("AutoConfigDisabled", true);
		string autoConfigBeforeQuit = null;
		// Fires inside Main's message loop. It finds the running form, runs one enumeration that
		// turns autoconfig off, records that, then clicks Quit.
		System.Windows.Forms.Timer quit = new System.Windows.Forms.Timer { Interval = 500 };
		quit.Tick += (sender, e) => {
			quit.Stop();
			form = Application.OpenForms.OfType<Form1>().Single();
			call("timerEnumInterfaces_Tick");
			autoConfigBeforeQuit = shown("pictureBoxAutoConfig");
			((NotifyIcon)field("trayIcon")).ContextMenuStrip.Items[1].PerformClick();
		};
		quit.Start();
		typeof(Form1).Assembly.EntryPoint.Invoke(null, new object[0]);

		Assert.Equal("grey", autoConfigBeforeQuit);
		Assert.True(form.IsDisposed);
		Assert.Equal(6u, WlanCloseHandle(form.hClient, 0)); // ERROR_INVALID_HANDLE: already closed
		// a new start without admin rights leaves autoconfig as the adapter has it
		Form1.adminRightsAvailable = false;
		start();
		// Blue here shows that Quit turned autoconfig back on.
		Assert.Equal("blue", shown("pictureBoxAutoConfig"));
	}
}
