/*
 * Stand-in for the Windows WLAN API (wlanapi.dll), built into libwlanapi.so for Mono on Linux.
 * It is not the WLAN service: the adapters come from the text file named by the environment
 * variable WLANAPI_ADAPTERS, read anew on every WlanEnumInterfaces, one adapter a line: the state
 * word (not_ready, connected, ad_hoc_network_formed, disconnecting, disconnected, associating,
 * discovering, authenticating), then the description. No variable or no file: no adapters.
 * Each adapter keeps autoconf_enabled (starts TRUE), background_scan_enabled (TRUE) and
 * media_streaming_mode (FALSE) for the life of the process. Every change of a setting and the
 * closing of the handle are printed to stderr.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint32_t DWORD;
typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
typedef struct { GUID InterfaceGuid; uint16_t strInterfaceDescription[256]; int32_t isState; } WLAN_INTERFACE_INFO;
typedef struct { DWORD dwNumberOfItems; DWORD dwIndex; WLAN_INTERFACE_INFO InterfaceInfo[1]; } WLAN_INTERFACE_INFO_LIST;

#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_NOT_FOUND 1168
#define ERROR_REMOTE_SESSION_LIMIT_EXCEEDED 1220
#define MAX_ADAPTERS 64

static const char *states[] = { "not_ready", "connected", "ad_hoc_network_formed", "disconnecting",
	"disconnected", "associating", "discovering", "authenticating" };
static const char *opcodes[] = { "", "autoconf_enabled", "background_scan_enabled", "media_streaming_mode" };

/* every adapter seen since the start, with its settings indexed by opcode */
static struct { GUID guid; char description[256]; int32_t settings[4]; } adapters[MAX_ADAPTERS];
static int adapterCount;
static uint32_t openHandles; /* bit n-1 is set while client handle n is open */

static int findAdapter(const GUID *guid) {
	for(int i = 0; i < adapterCount; i++) {
		if(memcmp(&adapters[i].guid, guid, sizeof(GUID)) == 0) return i;
	}
	return -1;
}

/* an adapter's GUID is the FNV-1a hash of its description, so it stays the same across reads */
static GUID guidOf(const char *description) {
	GUID guid = { 2166136261u, 0x574c, 0x414e, { 0 } };
	for(const char *c = description; *c; c++) guid.Data1 = (guid.Data1 ^ (uint8_t)*c) * 16777619u;
	return guid;
}

static int isOpen(void *hClientHandle) {
	uintptr_t n = (uintptr_t)hClientHandle;
	return n >= 1 && n <= 32 && (openHandles >> (n - 1) & 1);
}

/* checks a set or query call and finds its adapter's index */
static int checkCall(void *hClientHandle, const GUID *guid, int opCode, int *index) {
	if(!isOpen(hClientHandle)) return ERROR_INVALID_HANDLE;
	if(guid == NULL || opCode < 1 || opCode > 3) return ERROR_INVALID_PARAMETER;
	*index = findAdapter(guid);
	return *index < 0 ? ERROR_NOT_FOUND : 0;
}

DWORD WlanOpenHandle(DWORD dwClientVersion, void *pReserved, DWORD *pdwNegotiatedVersion, void **phClientHandle) {
	if(pReserved != NULL || pdwNegotiatedVersion == NULL || phClientHandle == NULL) return ERROR_INVALID_PARAMETER;
	*pdwNegotiatedVersion = dwClientVersion < 2 ? dwClientVersion : 2;
	uintptr_t n = 1;
	while(n <= 32 && isOpen((void *)n)) n++;
	if(n > 32) return ERROR_REMOTE_SESSION_LIMIT_EXCEEDED;
	openHandles |= 1u << (n - 1);
	*phClientHandle = (void *)n;
	return 0;
}

DWORD WlanCloseHandle(void *hClientHandle, void *pReserved) {
	if(!isOpen(hClientHandle)) return ERROR_INVALID_HANDLE;
	openHandles &= ~(1u << ((uintptr_t)hClientHandle - 1));
	fprintf(stderr, "wlanapi stub: handle closed\n");
	return 0;
}

DWORD WlanEnumInterfaces(void *hClientHandle, void *pReserved, WLAN_INTERFACE_INFO_LIST **ppInterfaceList) {
	if(!isOpen(hClientHandle)) return ERROR_INVALID_HANDLE;
	if(ppInterfaceList == NULL) return ERROR_INVALID_PARAMETER;
	WLAN_INTERFACE_INFO_LIST *list = calloc(1, sizeof(WLAN_INTERFACE_INFO_LIST) + (MAX_ADAPTERS - 1) * sizeof(WLAN_INTERFACE_INFO));
	const char *path = getenv("WLANAPI_ADAPTERS");
	FILE *file = path ? fopen(path, "r") : NULL;
	char line[512], word[32];
	int start;
	while(file && list->dwNumberOfItems < MAX_ADAPTERS && fgets(line, sizeof line, file)) {
		line[strcspn(line, "\r\n")] = 0;
		if(sscanf(line, "%31s %n", word, &start) != 1) continue;
		int state = 0;
		while(state < 8 && strcmp(word, states[state]) != 0) state++;
		if(state == 8) continue;
		char *description = line + start;
		if(strlen(description) > 255) description[255] = 0;
		WLAN_INTERFACE_INFO *info = &list->InterfaceInfo[list->dwNumberOfItems++];
		info->InterfaceGuid = guidOf(description);
		info->isState = state;
		for(int i = 0; description[i]; i++) info->strInterfaceDescription[i] = (uint8_t)description[i];
		if(findAdapter(&info->InterfaceGuid) < 0 && adapterCount < MAX_ADAPTERS) {
			adapters[adapterCount].guid = info->InterfaceGuid;
			strcpy(adapters[adapterCount].description, description);
			adapters[adapterCount].settings[1] = 1;
			adapters[adapterCount].settings[2] = 1;
			adapterCount++;
		}
	}
	if(file) fclose(file);
	*ppInterfaceList = list;
	return 0;
}

DWORD WlanSetInterface(void *hClientHandle, const GUID *pInterfaceGuid, int OpCode, DWORD dwDataSize, const void *pData, void *pReserved) {
	int i;
	DWORD error = checkCall(hClientHandle, pInterfaceGuid, OpCode, &i);
	if(error) return error;
	if(pData == NULL || dwDataSize != sizeof(int32_t)) return ERROR_INVALID_PARAMETER;
	int32_t value = *(const int32_t *)pData != 0;
	if(adapters[i].settings[OpCode] != value) {
		fprintf(stderr, "wlanapi stub: %s: %s = %s\n", adapters[i].description, opcodes[OpCode], value ? "TRUE" : "FALSE");
	}
	adapters[i].settings[OpCode] = value;
	return 0;
}

DWORD WlanQueryInterface(void *hClientHandle, const GUID *pInterfaceGuid, int OpCode, void *pReserved,
	DWORD *pdwDataSize, void **ppData, int32_t *pWlanOpcodeValueType) {
	int i;
	DWORD error = checkCall(hClientHandle, pInterfaceGuid, OpCode, &i);
	if(error) return error;
	if(pdwDataSize == NULL || ppData == NULL) return ERROR_INVALID_PARAMETER;
	int32_t *data = malloc(sizeof(int32_t));
	*data = adapters[i].settings[OpCode];
	*pdwDataSize = sizeof(int32_t);
	*ppData = data;
	if(pWlanOpcodeValueType) *pWlanOpcodeValueType = 2; /* wlan_opcode_value_type_set_by_user */
	return 0;
}

void WlanFreeMemory(void *pMemory) {
	free(pMemory);
}
