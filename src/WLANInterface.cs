/// <summary>
/// Holds one wireless interface's zero-based number, name, state text and three setting flags; the
/// two methods turn these into display labels.
/// </summary>
internal class WLANInterface {
    public int interfaceNumber;
    public string interfaceName;
    public string interfaceState;
    public int autoConfigState;
    public int backgroundScanState;
    public int streamingModeState;
    /// <summary>
    /// Values of the three state fields: UNKNOWN until a query reads the setting, then OFF or ON.
    /// </summary>
    public static int UNKNOWN = -1;
    public static int OFF = 0;
    public static int ON = 1;

    public WLANInterface(int interfaceNumber, string interfaceName, string interfaceState, int autoConfigState, int backgroundScanState, int streamingModeState) {
        this.interfaceNumber = interfaceNumber;
        this.interfaceName = interfaceName;
        this.interfaceState = interfaceState;
        this.autoConfigState = autoConfigState;
        this.backgroundScanState = backgroundScanState;
        this.streamingModeState = streamingModeState;
    }

    public WLANInterface(int interfaceNumber, string interfaceName, string interfaceState) {
        this.interfaceNumber = interfaceNumber;
        this.interfaceName = interfaceName;
        this.interfaceState = interfaceState;
        // Every setting starts as UNKNOWN because this constructor is given only the number, name
        // and state.
        autoConfigState = UNKNOWN;
        backgroundScanState = UNKNOWN;
        streamingModeState = UNKNOWN;
    }

    /// <summary>
    /// The default instance has number -1 and "?" for name and state, so getNumberAndState gives
    /// "Device 0 ?".
    /// </summary>
    public WLANInterface() : this(-1, "?", "?") {}

    public string getNumberAndState() {
        // The shown number is one-based: interfaceNumber 0 with state "connected" gives "Device 1
        // connected".
        return "Device " + (interfaceNumber + 1) + " " + interfaceState;
    }

    public string getNumberNameAndState() {
        // Same one-based numbering in brackets: number 2, name "wlan", state "connected" gives
        // "[3] wlan connected".
        return "[" + (interfaceNumber + 1) + "] " + interfaceName + " " + interfaceState;
    }
}
