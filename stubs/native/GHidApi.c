/* Stand-in for GHidApi.dll, the HID access library of the IT8297-family LED/MCU controllers
 * (034_McuFwUpdate's InvkGHidApi, also used by 032, 033 and 038). Each plugged device keeps its
 * 64-byte report blocks by command byte (byte 1 of a report): a write stores the block, a read
 * returns the block last stored for that command. Block 0x60 is the controller's info block
 * (product, LED count, firmware id at offset 4); it is set when the device is plugged in and is
 * read-only. StandIn_PlugDevice / StandIn_UnplugDevice attach and remove a device (for the tests). */
#include <stdint.h>
#include <string.h>
#include <pthread.h>

#define MAX_DEV 16
#define REPORT 64
#define CMD_INFO 0x60
#define GH_DEVICE_REQUEST_NOT_FOUND (-1)

typedef struct { uint16_t feature, input, output; } LengthInfo;
typedef struct { int32_t devNum; uint8_t device; } ConnectedDevice;
typedef struct {
    int used;
    uint16_t vid, pid, usagePage, usage;
    uint8_t block[256][REPORT];
} Device;

static Device devs[MAX_DEV];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* The devNum-th plugged device with this VID and PID, or NULL. */
static Device *find(uint16_t vid, uint16_t pid, int devNum)
{
    for (int i = 0, n = 0; i < MAX_DEV; i++)
        if (devs[i].used && devs[i].vid == vid && devs[i].pid == pid && n++ == devNum)
            return &devs[i];
    return NULL;
}

int StandIn_PlugDevice(uint16_t vid, uint16_t pid, uint16_t usagePage, uint16_t usage, const uint8_t *info)
{
    pthread_mutex_lock(&lock);
    int slot = -1;
    for (int i = 0; i < MAX_DEV && slot < 0; i++)
        if (!devs[i].used) slot = i;
    if (slot >= 0) {
        memset(&devs[slot], 0, sizeof(Device));
        devs[slot].used = 1;
        devs[slot].vid = vid; devs[slot].pid = pid;
        devs[slot].usagePage = usagePage; devs[slot].usage = usage;
        memcpy(devs[slot].block[CMD_INFO], info, REPORT);
    }
    pthread_mutex_unlock(&lock);
    return slot;
}

void StandIn_UnplugDevice(uint16_t vid, uint16_t pid)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_DEV; i++)
        if (devs[i].vid == vid && devs[i].pid == pid) devs[i].used = 0;
    pthread_mutex_unlock(&lock);
}

int dllexp_ConnectDevice(uint16_t vid, uint16_t pid, uint16_t usagePage, uint16_t usage, LengthInfo *lengths)
{
    int n = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_DEV; i++)
        if (devs[i].used && devs[i].vid == vid && devs[i].pid == pid &&
            devs[i].usagePage == usagePage && devs[i].usage == usage) {
            if (lengths) lengths[n].feature = lengths[n].input = lengths[n].output = REPORT;
            n++;
        }
    pthread_mutex_unlock(&lock);
    return n > 0 ? n : GH_DEVICE_REQUEST_NOT_FOUND;
}

int dllexp_DisconnectDevice(uint16_t vid, uint16_t pid, uint8_t devNum)
{
    pthread_mutex_lock(&lock);
    int n = 0;
    if (find(vid, pid, devNum))
        while (find(vid, pid, n)) n++;
    pthread_mutex_unlock(&lock);
    return n > 0 ? n : GH_DEVICE_REQUEST_NOT_FOUND;
}

int dllexp_GetConnectedList(uint16_t vid, uint16_t pid, ConnectedDevice *list)
{
    pthread_mutex_lock(&lock);
    int n = 0;
    for (Device *d; (d = find(vid, pid, n)) != NULL; n++) {
        list[n].devNum = n;
        list[n].device = d->block[CMD_INFO][1]; /* the product byte of the info block */
    }
    pthread_mutex_unlock(&lock);
    return n > 0 ? n : GH_DEVICE_REQUEST_NOT_FOUND;
}

int dllexp_WriteDataToDevice(uint16_t vid, uint16_t pid, uint8_t devNum, const uint8_t *data, uint8_t size)
{
    if (data == NULL || size < 2 || size > REPORT) return GH_DEVICE_REQUEST_NOT_FOUND;
    pthread_mutex_lock(&lock);
    Device *d = find(vid, pid, devNum);
    if (d && data[1] != CMD_INFO) {
        memset(d->block[data[1]], 0, REPORT);
        memcpy(d->block[data[1]], data, size);
    }
    pthread_mutex_unlock(&lock);
    return d ? 1 : GH_DEVICE_REQUEST_NOT_FOUND;
}

int dllexp_ReadDataFromDevice(uint16_t vid, uint16_t pid, uint8_t devNum, uint8_t *data, uint8_t size)
{
    if (data == NULL || size < 2) return GH_DEVICE_REQUEST_NOT_FOUND;
    if (size > REPORT) size = REPORT;
    pthread_mutex_lock(&lock);
    Device *d = find(vid, pid, devNum);
    if (d) memcpy(data, d->block[data[1]], size);
    pthread_mutex_unlock(&lock);
    return d ? 1 : GH_DEVICE_REQUEST_NOT_FOUND;
}
