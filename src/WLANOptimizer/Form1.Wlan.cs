/*
 * Pushes three per-adapter WLAN settings (autoconfig, background scan, media streaming mode) from
 * the form's checkboxes into wlanapi.dll, reads them back and shows them. EnumInterfaces is the
 * entry point. It opens the client handle kept in hClient if none is held yet and enumerates the
 * adapters. For each adapter it calls setInterface per setting, then queryAll, and builds a
 * WLANInterface from the fields autoConfigEnabled, backgroundScanEnabled and streamingModeEnabled.
 * The open, enumerate, set and query calls all write their return code into the shared error
 * field, so it holds only the latest result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace WLANOptimizer {
    public partial class Form1 {
	/// <summary>
	/// Converted once, so every refresh reuses the same two bitmaps for the three Active Tweaks
	/// pictures.
	/// </summary>
	private Image blueImage = blueIcon.ToBitmap();
	private Image greyImage = greyIcon.ToBitmap();

	[DllImport("wlanapi.dll")]
	static extern unsafe uint WlanOpenHandle( uint dwClientVersion, void* pReserved, uint* pdwNegotiatedVersion, void** phClientHandle );

	[DllImport("wlanapi.dll")]
	static extern unsafe uint WlanCloseHandle( void* hClientHandle, int pReserved );

	[DllImport("wlanapi.dll")]
	static extern unsafe uint WlanEnumInterfaces( void* hClientHandle, void* pReserved, _WLAN_INTERFACE_INFO_LIST** ppInterfaceList );

	[DllImport("wlanapi.dll")]
	static extern unsafe uint WlanSetInterface( void* hClientHandle, _GUID* pInterfaceGuid, _WLAN_INTF_OPCODE OpCode, uint dwDataSize, void* pData, void* pReserved );

	[DllImport("wlanapi.dll")]
	static extern unsafe uint WlanQueryInterface( void* hClientHandle, _GUID* pInterfaceGuid, _WLAN_INTF_OPCODE OpCode, void* pReserved, uint* pdwDataSize, void** ppData, int* pWlanOpcodeValueType );

	[DllImport("wlanapi.dll")]
	static extern unsafe void WlanFreeMemory( void* pMemory );

	/// <summary>
	/// Whether the user holds the administrator role, which changing the autoconfig flag needs.
	/// </summary>
	private static bool IsUserAdmin() {
		return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
	}

	/// <summary>
	/// Sets the checked tweaks on every adapter (autoconfig only with admin rights), reads them
	/// back and shows them: the device list, the selected adapter's active tweaks and state, and
	/// the tray icon, blue while an adapter is connected. The client handle is opened once.
	/// </summary>
	public unsafe void EnumInterfaces() {
		List<WLANInterface> interfaces = new List<WLANInterface>();
		_WLAN_INTERFACE_INFO_LIST* list = null;
		oneDeviceConnected = false;

		// hClient persists across calls. If opening leaves it null, enumeration is skipped, only
		// the placeholder entry is shown, and the next call tries to open again.
		if(hClient == null) {
			uint negotiatedVersion;
			void* handle = null;
			error = WlanOpenHandle(2, null, &negotiatedVersion, &handle);
			hClient = handle;
		}
		if(hClient != null) {
			error = WlanEnumInterfaces(hClient, null, &list);
		}
		if(list != null) {
			_WLAN_INTERFACE_INFO* info = &list->InterfaceInfo;
			// info++ advances by one whole _WLAN_INTERFACE_INFO.
			for(int i = 0; i < list->dwNumberOfItems; i++, info++) {
				if(adminRightsAvailable) {
					// Checking the autoconfig or background scan box turns that setting off, while
					// checking streaming mode turns it on. With all three checked, autoconfig gets
					// 0, background scan 0 and streaming 1.
					setInterface(info->InterfaceGuid, _WLAN_INTF_OPCODE.wlan_intf_opcode_autoconf_enabled, !checkBoxAutoConfig.Checked);
				}
				setInterface(info->InterfaceGuid, _WLAN_INTF_OPCODE.wlan_intf_opcode_background_scan_enabled, !checkBoxBackgroundScan.Checked);
				setInterface(info->InterfaceGuid, _WLAN_INTF_OPCODE.wlan_intf_opcode_media_streaming_mode, checkBoxStreamingMode.Checked);
				// The entry takes the three state fields as they stand right after queryAll for
				// this adapter, so this order matters.
				queryAll(hClient, info->InterfaceGuid, 0, null);
				interfaces.Add(new WLANInterface(i, new string(info->strInterfaceDescription), InterfaceState(info->isState), autoConfigEnabled, backgroundScanEnabled, streamingModeEnabled));
				if(info->isState == _WLAN_INTERFACE_STATE.wlan_interface_state_connected) {
					oneDeviceConnected = true;
				}
			}
			// Freed only after the loop, since info points into this buffer; the description was
			// already copied out with new string.
			WlanFreeMemory(list);
		}
		// The placeholder keeps index 0 valid for the lookup below when no adapter is found.
		if(interfaces.Count == 0) {
			interfaces.Add(new WLANInterface());
		}

		// The list is rebuilt only when an entry changed, so the selection and an open list stay.
		refresh = comboBoxDeviceList.Items.Count != interfaces.Count;
		for(int i = 0; i < interfaces.Count && !refresh; i++) {
			refresh = !comboBoxDeviceList.Items[i].Equals(interfaces[i].getNumberNameAndState());
		}
		if(refresh) {
			int selected = comboBoxDeviceList.SelectedIndex;
			comboBoxDeviceList.Items.Clear();
			foreach(WLANInterface wlanInterface in interfaces) {
				comboBoxDeviceList.Items.Add(wlanInterface.getNumberNameAndState());
			}
			// A selection of 2 with the list shrinking to two entries falls back to 0.
			comboBoxDeviceList.SelectedIndex = (selected >= 0 && selected < interfaces.Count) ? selected : 0;
		}

		WLANInterface shown = interfaces[comboBoxDeviceList.SelectedIndex];
		pictureBoxAutoConfig.Image = (shown.autoConfigState == ON) ? blueImage : greyImage;
		pictureBoxBackgroundScan.Image = (shown.backgroundScanState == ON) ? blueImage : greyImage;
		pictureBoxStreamingMode.Image = (shown.streamingModeState == ON) ? blueImage : greyImage;
		toolStripStatusLabel.Text = shown.getNumberAndState();
		// Blue when any adapter is connected, not just the shown one.
		trayIcon.Icon = oneDeviceConnected ? blueIcon : greyIcon;
	}

	/// <summary>
	/// The GUID parameter is a local copy, so its address can be passed; the setting goes across as
	/// a 4-byte int, 1 or 0.
	/// </summary>
	private unsafe void setInterface(_GUID guid, _WLAN_INTF_OPCODE opcode, bool enabled) {
		int value = enabled ? 1 : 0;
		error = WlanSetInterface(hClient, &guid, opcode, sizeof(int), &value, null);
	}

	public unsafe void queryAutoConfig(void* hClient, _GUID guid, uint outsize, int* pb) {
		autoConfigEnabled = queryInterface(hClient, guid, _WLAN_INTF_OPCODE.wlan_intf_opcode_autoconf_enabled, outsize, pb);
	}

	public unsafe void queryBackgroundScan(void* hClient, _GUID guid, uint outsize, int* pb) {
		backgroundScanEnabled = queryInterface(hClient, guid, _WLAN_INTF_OPCODE.wlan_intf_opcode_background_scan_enabled, outsize, pb);
	}

	public unsafe void queryStreamingMode(void* hClient, _GUID guid, uint outsize, int* pb) {
		streamingModeEnabled = queryInterface(hClient, guid, _WLAN_INTF_OPCODE.wlan_intf_opcode_media_streaming_mode, outsize, pb);
	}

	/// <summary>
	/// ON or OFF as the adapter reports the setting, UNKNOWN when the query fails.
	/// </summary>
	private unsafe int queryInterface(void* hClient, _GUID guid, _WLAN_INTF_OPCODE opcode, uint outsize, int* pb) {
		// pb only serves as the slot for the returned buffer address, and its incoming value is
		// overwritten. The first int of that buffer is the setting, and any nonzero value reads as
		// ON.
		error = WlanQueryInterface(hClient, &guid, opcode, null, &outsize, (void**)&pb, null);
		if(error != 0) {
			return UNKNOWN;
		}
		int state = (*pb != 0) ? ON : OFF;
		WlanFreeMemory(pb);
		return state;
	}
    }
}
