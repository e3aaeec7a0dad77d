/* Stand-in for the display side of user32.dll as 038_RgbMonitor calls it (RgbMonitor.dll.config
 * maps user32.dll here under Mono): EnumDisplayDevices lists the monitors attached to this
 * machine. DISPLAY_MONITORS names them by PnP id, comma-separated (e.g. "GBT2702,GBT3207"; none
 * without it); monitor n hangs active on adapter \\.\DISPLAY<n+1> with the device id
 * MONITOR\<PnP id>\{4d36e96e-e325-11ce-bfc1-08002be10318}\000n. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define DISPLAY_DEVICE_ACTIVE 0x1
#define DISPLAY_DEVICE_ATTACHED 0x2

typedef struct {
    int32_t cb;
    char DeviceName[32];
    char DeviceString[128];
    int32_t StateFlags;
    char DeviceID[128];
    char DeviceKey[128];
} DISPLAY_DEVICEA;

/* Copies the n-th PnP id of DISPLAY_MONITORS into id; 0 when there is none. */
static int monitor_id(unsigned n, char *id, size_t size)
{
    const char *list = getenv("DISPLAY_MONITORS");
    if (list == NULL) return 0;
    for (unsigned i = 0; ; i++) {
        const char *end = strchr(list, ',');
        size_t len = end ? (size_t)(end - list) : strlen(list);
        if (i == n) {
            if (len == 0 || len >= size) return 0;
            memcpy(id, list, len);
            id[len] = 0;
            return 1;
        }
        if (end == NULL) return 0;
        list = end + 1;
    }
}

int EnumDisplayDevicesA(const char *lpDevice, uint32_t iDevNum, DISPLAY_DEVICEA *dd, uint32_t flags)
{
    char id[64];
    unsigned adapter;
    (void)flags;
    if (dd == NULL) return 0;
    memset(dd->DeviceName, 0, sizeof(DISPLAY_DEVICEA) - sizeof(int32_t));
    if (lpDevice == NULL) {
        /* adapter iDevNum carries monitor iDevNum */
        if (!monitor_id(iDevNum, id, sizeof id)) return 0;
        snprintf(dd->DeviceName, sizeof dd->DeviceName, "\\\\.\\DISPLAY%u", iDevNum + 1);
        snprintf(dd->DeviceString, sizeof dd->DeviceString, "Display adapter");
        dd->StateFlags = DISPLAY_DEVICE_ACTIVE | DISPLAY_DEVICE_ATTACHED;
        return 1;
    }
    if (sscanf(lpDevice, "\\\\.\\DISPLAY%u", &adapter) != 1 || adapter == 0 || iDevNum != 0)
        return 0;
    if (!monitor_id(adapter - 1, id, sizeof id)) return 0;
    snprintf(dd->DeviceName, sizeof dd->DeviceName, "%s\\Monitor0", lpDevice);
    snprintf(dd->DeviceString, sizeof dd->DeviceString, "Generic PnP Monitor");
    dd->StateFlags = DISPLAY_DEVICE_ACTIVE | DISPLAY_DEVICE_ATTACHED;
    snprintf(dd->DeviceID, sizeof dd->DeviceID, "MONITOR\\%s\\{4d36e96e-e325-11ce-bfc1-08002be10318}\\%04u", id, adapter - 1);
    snprintf(dd->DeviceKey, sizeof dd->DeviceKey, "\\Registry\\Machine\\System\\CurrentControlSet\\Control\\Class\\{4d36e96e-e325-11ce-bfc1-08002be10318}\\%04u", adapter - 1);
    return 1;
}

int EnumDisplayDevices(const char *lpDevice, uint32_t iDevNum, DISPLAY_DEVICEA *dd, uint32_t flags)
{
    return EnumDisplayDevicesA(lpDevice, iDevNum, dd, flags);
}
