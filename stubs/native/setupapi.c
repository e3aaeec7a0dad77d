/* Stand-in for the device list of setupapi.dll as the host's device search (024's
 * Search_Device_Class) and 014's PCI device search call it: SetupDiGetClassDevs (every present
 * device), SetupDiEnumDeviceInfo, SetupDiGetDeviceRegistryProperty (SPDRP_HARDWAREID as a
 * multi-string, SPDRP_CLASS, SPDRP_DRIVER; "A" entries in UTF-8 for CharSet.Auto under Mono, "W"
 * entries in UTF-16) and SetupDiDestroyDeviceInfoList. The present devices are the lines of the
 * file named by SETUPAPI_DEVICES (none without it), read at each SetupDiGetClassDevs:
 * "HARDWAREID[;HARDWAREID...]<TAB>CLASS[<TAB>DRIVER]". Errors are left in errno, where Mono reads
 * the last error. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_INVALID_DATA 13
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259
#define SPDRP_HARDWAREID 1
#define SPDRP_CLASS 7
#define SPDRP_DRIVER 9
#define REG_SZ 1
#define REG_MULTI_SZ 7

typedef struct { uint32_t cbSize; uint8_t ClassGuid[16]; uint32_t DevInst; uintptr_t Reserved; } SP_DEVINFO_DATA;
typedef struct { char ids[1024]; size_t ids_len; char cls[256], driver[256]; } Device;
typedef struct { int count; Device dev[]; } DeviceSet;

static void field(char *dst, size_t size, const char *src)
{
    snprintf(dst, size, "%s", src != NULL ? src : "");
    dst[strcspn(dst, "\r\n")] = 0;
}

void *SetupDiGetClassDevsA(const void *guid, const char *enumerator, void *parent, uint32_t flags)
{
    char line[2048];
    const char *path = getenv("SETUPAPI_DEVICES");
    FILE *f = path != NULL ? fopen(path, "r") : NULL;
    int cap = 16;
    DeviceSet *set = calloc(1, sizeof(DeviceSet) + cap * sizeof(Device));
    while (f != NULL && fgets(line, sizeof line, f) != NULL) {
        char *save, *ids = strtok_r(line, "\t\r\n", &save), *cls, *drv, *id, *s2;
        Device *d;
        if (ids == NULL)
            continue;
        cls = strtok_r(NULL, "\t\r\n", &save);
        drv = strtok_r(NULL, "\t\r\n", &save);
        if (set->count == cap) {
            cap *= 2;
            set = realloc(set, sizeof(DeviceSet) + cap * sizeof(Device));
        }
        d = &set->dev[set->count++];
        memset(d, 0, sizeof *d);
        for (id = strtok_r(ids, ";", &s2); id != NULL; id = strtok_r(NULL, ";", &s2)) {
            size_t n = strlen(id);
            if (d->ids_len + n + 2 > sizeof d->ids)
                break;
            memcpy(d->ids + d->ids_len, id, n + 1);
            d->ids_len += n + 1;
        }
        d->ids[d->ids_len++] = 0;
        field(d->cls, sizeof d->cls, cls);
        field(d->driver, sizeof d->driver, drv);
    }
    if (f != NULL)
        fclose(f);
    return set;
}

void *SetupDiGetClassDevsW(const void *guid, const uint16_t *enumerator, void *parent, uint32_t flags)
{
    return SetupDiGetClassDevsA(guid, NULL, parent, flags);
}

int SetupDiEnumDeviceInfo(DeviceSet *set, uint32_t index, SP_DEVINFO_DATA *data)
{
    if (set == NULL || data == NULL || data->cbSize != sizeof(SP_DEVINFO_DATA)) {
        errno = ERROR_INVALID_DATA;
        return 0;
    }
    if (index >= (uint32_t)set->count) {
        errno = ERROR_NO_MORE_ITEMS;
        return 0;
    }
    memset(data->ClassGuid, 0, sizeof data->ClassGuid);
    data->DevInst = index + 1;
    data->Reserved = index;
    return 1;
}

/* The property as UTF-8 (a multi-string keeps its inner and final nulls); 0 when it is empty. */
static size_t property(DeviceSet *set, SP_DEVINFO_DATA *data, uint32_t prop, const char **text, uint32_t *type)
{
    Device *d;
    if (set == NULL || data == NULL || data->Reserved >= (uintptr_t)set->count)
        return 0;
    d = &set->dev[data->Reserved];
    *type = prop == SPDRP_HARDWAREID ? REG_MULTI_SZ : REG_SZ;
    *text = prop == SPDRP_HARDWAREID ? d->ids : prop == SPDRP_CLASS ? d->cls : prop == SPDRP_DRIVER ? d->driver : "";
    if ((*text)[0] == 0)
        return 0;
    return prop == SPDRP_HARDWAREID ? d->ids_len : strlen(*text) + 1;
}

int SetupDiGetDeviceRegistryPropertyA(DeviceSet *set, SP_DEVINFO_DATA *data, uint32_t prop, uint32_t *regType,
                                      uint8_t *buf, uint32_t size, uint32_t *required)
{
    const char *text;
    uint32_t type;
    size_t n = property(set, data, prop, &text, &type);
    if (n == 0) {
        errno = ERROR_INVALID_DATA;
        return 0;
    }
    if (required != NULL)
        *required = (uint32_t)n;
    if (regType != NULL)
        *regType = type;
    if (buf == NULL || size < n) {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    memcpy(buf, text, n);
    return 1;
}

int SetupDiGetDeviceRegistryPropertyW(DeviceSet *set, SP_DEVINFO_DATA *data, uint32_t prop, uint32_t *regType,
                                      uint8_t *buf, uint32_t size, uint32_t *required)
{
    const char *text;
    uint32_t type;
    size_t i, n = property(set, data, prop, &text, &type);
    if (n == 0) {
        errno = ERROR_INVALID_DATA;
        return 0;
    }
    if (required != NULL)
        *required = (uint32_t)(2 * n);
    if (regType != NULL)
        *regType = type;
    if (buf == NULL || size < 2 * n) {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    for (i = 0; i < n; i++) {
        buf[2 * i] = (uint8_t)text[i];
        buf[2 * i + 1] = 0;
    }
    return 1;
}

int SetupDiDestroyDeviceInfoList(DeviceSet *set)
{
    free(set);
    return 1;
}
