/* Stand-in for the devices of setupapi.dll as the host's device search (024's
 * Search_Device_Class) and 014's PCI device search list them, and as 053's DeviceHelper switches
 * them: SetupDiGetClassDevs (every present device, or those of one setup class),
 * SetupDiEnumDeviceInfo, SetupDiGetDeviceRegistryProperty (SPDRP_HARDWAREID as a multi-string,
 * SPDRP_CLASS, SPDRP_DRIVER; "A" entries in UTF-8 for CharSet.Auto under Mono, "W" entries in
 * UTF-16), SetupDiGetDeviceInstanceIdW, SetupDiSetClassInstallParamsW and SetupDiCallClassInstaller
 * (DIF_PROPERTYCHANGE: enable, disable, start, stop) and SetupDiDestroyDeviceInfoList. The present
 * devices are the lines of the file named by SETUPAPI_DEVICES (none without it), read at each
 * SetupDiGetClassDevs: "HARDWAREID[;HARDWAREID...]<TAB>CLASS[<TAB>DRIVER[<TAB>{CLASS GUID}
 * [<TAB>INSTANCE ID[<TAB>STATE]]]]"; the instance id is the first hardware id when none is given,
 * the state (enabled, disabled or stopped) enabled. A property change writes the new state into
 * the device's line; a disabled or stopped device stays present, as on Windows. Errors are left in
 * errno, where Mono reads the last error. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_DATA 13
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259
#define SPDRP_HARDWAREID 1
#define SPDRP_CLASS 7
#define SPDRP_DRIVER 9
#define REG_SZ 1
#define REG_MULTI_SZ 7
#define DIGCF_ALLCLASSES 0x4
#define DIF_PROPERTYCHANGE 0x12
#define DICS_DISABLE 2
#define DICS_STOP 5

typedef struct { uint32_t cbSize; uint8_t ClassGuid[16]; uint32_t DevInst; uintptr_t Reserved; } SP_DEVINFO_DATA;
typedef struct { uint32_t cbSize, InstallFunction, StateChange, Scope, HwProfile; } SP_PROPCHANGE_PARAMS;
/* line: the device's line in the file; change: the state change of its pending DIF_PROPERTYCHANGE. */
typedef struct {
    char ids[1024]; size_t ids_len; char cls[256], driver[256], guid_text[64], instance[512], state[16];
    uint8_t guid[16]; int line, change;
} Device;
typedef struct { int count; Device dev[]; } DeviceSet;

static void field(char *dst, size_t size, const char *src)
{
    snprintf(dst, size, "%s", src != NULL ? src : "");
    dst[strcspn(dst, "\r\n")] = 0;
}

/* "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}" in the GUID's memory layout; zero when it is no GUID. */
static void parse_guid(uint8_t *guid, const char *text)
{
    unsigned a, b, c, d[8];
    int i;
    memset(guid, 0, 16);
    if (text == NULL || sscanf(text + (text[0] == '{'), "%8x-%4x-%4x-%2x%2x-%2x%2x%2x%2x%2x%2x", &a, &b, &c,
                               &d[0], &d[1], &d[2], &d[3], &d[4], &d[5], &d[6], &d[7]) != 11)
        return;
    for (i = 0; i < 4; i++)
        guid[i] = (uint8_t)(a >> 8 * i);
    guid[4] = (uint8_t)b, guid[5] = (uint8_t)(b >> 8), guid[6] = (uint8_t)c, guid[7] = (uint8_t)(c >> 8);
    for (i = 0; i < 8; i++)
        guid[8 + i] = (uint8_t)d[i];
}

void *SetupDiGetClassDevsA(const void *guid, const char *enumerator, void *parent, uint32_t flags)
{
    char line[2048];
    const char *path = getenv("SETUPAPI_DEVICES");
    FILE *f = path != NULL ? fopen(path, "r") : NULL;
    int cap = 16, line_no = -1;
    DeviceSet *set = calloc(1, sizeof(DeviceSet) + cap * sizeof(Device));
    while (f != NULL && fgets(line, sizeof line, f) != NULL) {
        char *rest = line, *ids, *cls, *drv, *guid_text, *instance, *state, *id, *s2;
        Device *d;
        line_no++;
        line[strcspn(line, "\r\n")] = 0;
        ids = strsep(&rest, "\t"), cls = strsep(&rest, "\t"), drv = strsep(&rest, "\t");
        guid_text = strsep(&rest, "\t"), instance = strsep(&rest, "\t"), state = strsep(&rest, "\t");
        if (ids[0] == 0)
            continue;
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
        field(d->guid_text, sizeof d->guid_text, guid_text);
        field(d->instance, sizeof d->instance, instance != NULL && instance[0] != 0 ? instance : d->ids);
        field(d->state, sizeof d->state, state != NULL && state[0] != 0 ? state : "enabled");
        parse_guid(d->guid, guid_text);
        d->line = line_no;
        if (guid != NULL && !(flags & DIGCF_ALLCLASSES) && memcmp(guid, d->guid, 16) != 0)
            set->count--;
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
    memcpy(data->ClassGuid, set->dev[index].guid, sizeof data->ClassGuid);
    data->DevInst = index + 1;
    data->Reserved = index;
    return 1;
}

static Device *device(DeviceSet *set, SP_DEVINFO_DATA *data)
{
    return set != NULL && data != NULL && data->Reserved < (uintptr_t)set->count ? &set->dev[data->Reserved] : NULL;
}

/* The property as UTF-8 (a multi-string keeps its inner and final nulls); 0 when it is empty. */
static size_t property(DeviceSet *set, SP_DEVINFO_DATA *data, uint32_t prop, const char **text, uint32_t *type)
{
    Device *d = device(set, data);
    if (d == NULL)
        return 0;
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

int SetupDiGetDeviceInstanceIdW(DeviceSet *set, SP_DEVINFO_DATA *data, uint16_t *buf, uint32_t size, uint32_t *required)
{
    Device *d = device(set, data);
    size_t i, n;
    if (d == NULL) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    n = strlen(d->instance) + 1;
    if (required != NULL)
        *required = (uint32_t)n;
    if (buf == NULL || size < n) {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    for (i = 0; i < n; i++)
        buf[i] = (uint8_t)d->instance[i];
    return 1;
}

int SetupDiSetClassInstallParamsW(DeviceSet *set, SP_DEVINFO_DATA *data, const SP_PROPCHANGE_PARAMS *params, uint32_t size)
{
    Device *d = device(set, data);
    if (d == NULL || (params != NULL && (params->cbSize != 8 || size < sizeof *params))) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    d->change = params != NULL && params->InstallFunction == DIF_PROPERTYCHANGE ? (int)params->StateChange : 0;
    return 1;
}

/* Writes the device's line again, with its state, into the file it was read from. */
static int save(const Device *d)
{
    const char *path = getenv("SETUPAPI_DEVICES");
    char line[2048], ids[1024], *text = NULL;
    size_t i, size = 0;
    int n = 0, ok;
    FILE *f = path != NULL ? fopen(path, "r") : NULL, *out;
    if (f == NULL)
        return 0;
    for (i = 0; i + 2 < d->ids_len; i++)
        ids[i] = d->ids[i] != 0 ? d->ids[i] : ';';
    ids[i] = 0;
    out = open_memstream(&text, &size);
    while (fgets(line, sizeof line, f) != NULL) {
        if (n++ == d->line)
            fprintf(out, "%s\t%s\t%s\t%s\t%s\t%s\n", ids, d->cls, d->driver, d->guid_text, d->instance, d->state);
        else
            fputs(line, out);
    }
    fclose(f);
    fclose(out);
    f = fopen(path, "w");
    ok = f != NULL && fwrite(text, 1, size, f) == size;
    if (f != NULL)
        ok = fclose(f) == 0 && ok;
    free(text);
    return ok;
}

/* DIF_PROPERTYCHANGE: the state change set by SetupDiSetClassInstallParamsW, kept in the file. */
int SetupDiCallClassInstaller(uint32_t function, DeviceSet *set, SP_DEVINFO_DATA *data)
{
    Device *d = device(set, data);
    if (d == NULL || function != DIF_PROPERTYCHANGE || d->change == 0) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    snprintf(d->state, sizeof d->state, "%s", d->change == DICS_DISABLE ? "disabled" : d->change == DICS_STOP ? "stopped" : "enabled");
    if (!save(d)) {
        errno = ERROR_ACCESS_DENIED;
        return 0;
    }
    return 1;
}

int SetupDiDestroyDeviceInfoList(DeviceSet *set)
{
    free(set);
    return 1;
}
