namespace WLANOptimizer {
	// wlanapi.h: the structs and enums that Form1 passes to and reads from wlanapi.dll

	public unsafe struct _GUID {
		public uint Data1;
		public ushort Data2;
		public ushort Data3;
		public fixed byte Data4[8];
	}

	public enum _WLAN_INTERFACE_STATE {
		wlan_interface_state_not_ready = 0,
		wlan_interface_state_connected = 1,
		wlan_interface_state_ad_hoc_network_formed = 2,
		wlan_interface_state_disconnecting = 3,
		wlan_interface_state_disconnected = 4,
		wlan_interface_state_associating = 5,
		wlan_interface_state_discovering = 6,
		wlan_interface_state_authenticating = 7
	}

	public unsafe struct _WLAN_INTERFACE_INFO {
		public _GUID InterfaceGuid;
		public fixed char strInterfaceDescription[256];
		public _WLAN_INTERFACE_STATE isState;
	}

	/// <summary>
	/// InterfaceInfo is the first of dwNumberOfItems entries that follow each other in memory.
	/// </summary>
	public struct _WLAN_INTERFACE_INFO_LIST {
		public uint dwNumberOfItems;
		public uint dwIndex;
		public _WLAN_INTERFACE_INFO InterfaceInfo;
	}

	public enum _WLAN_INTF_OPCODE {
		wlan_intf_opcode_autoconf_enabled = 1,
		wlan_intf_opcode_background_scan_enabled = 2,
		wlan_intf_opcode_media_streaming_mode = 3
	}
}
