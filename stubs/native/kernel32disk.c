/* Stand-in for the drive side of kernel32.dll as 028_NorranoICStorage's disk library and 013's
 * VolumeDeviceIoControl call it (Norrano.IC.Storage.dll.config and ucNotebook.dll.config map it here
 * under Mono): CreateFileW / CreateFileA on \\.\PhysicalDriveN and \\.\X:, DeviceIoControl, CloseHandle
 * and GetLogicalDriveStringsW. The drives are the state file named by DISKDRIVE_STATE (none without
 * it), one block per drive begun by "drive=N"; keys: bus (sata|nvme), driver (samsung: an NVMe drive
 * behind Samsung's driver, which answers its vendor SCSI pass-through and no storage protocol query),
 * vid, model, serial, firmware, capacity, letters, frozen, password, "attribute=ID FLAGS CURRENT
 * WORST RAW" (ATA SMART data; on an NVMe drive the vendor log 0xC0 in the same layout) and
 * "health=OFFSET SIZE VALUE" (NVMe health log 0x02).
 * The file is read at each open and written after each change: a secure erase drops the drive
 * letters and counts one erase (attribute 173); a firmware image carries its revision in its
 * first 8 bytes, which the drive reports after the download. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <errno.h>

#define MAX_DRIVE 8
#define MAX_ATTR 30
#define MAX_HEALTH 32
#define DRIVE_HANDLE 0x1000
#define VOLUME_HANDLE 0x2000

typedef struct { int id, flags, cur, worst; uint64_t raw; } Attr;
typedef struct { int offset, size; uint64_t value; } Health;
typedef struct {
    int used, nvme, samsung, frozen, vid;
    char model[41], serial[21], firmware[9], letters[27], password[33];
    uint64_t capacity;
    Attr attr[MAX_ATTR]; int nattr;
    Health health[MAX_HEALTH]; int nhealth;
} Drive;

static Drive drives[MAX_DRIVE];
static int prepared[MAX_DRIVE];          /* SECURITY ERASE PREPARE seen on this drive */
static uint8_t *pending[MAX_DRIVE];      /* NVMe firmware image being downloaded */
static size_t pending_len[MAX_DRIVE];

static void copy(char *dst, const char *src, size_t size)
{
    strncpy(dst, src, size - 1);
    dst[size - 1] = 0;
}

static void load(void)
{
    const char *path = getenv("DISKDRIVE_STATE");
    FILE *f = path ? fopen(path, "r") : NULL;
    char line[256];
    Drive *d = NULL;
    memset(drives, 0, sizeof drives);
    if (!f) return;
    while (fgets(line, sizeof line, f)) {
        char *v = strchr(line, '=');
        if (line[0] == '#' || !v) continue;
        *v++ = 0;
        v[strcspn(v, "\r\n")] = 0;
        if (!strcmp(line, "drive")) {
            int n = atoi(v);
            d = (n >= 0 && n < MAX_DRIVE) ? &drives[n] : NULL;
            if (d) d->used = 1;
        } else if (!d) continue;
        else if (!strcmp(line, "bus")) d->nvme = !strcmp(v, "nvme");
        else if (!strcmp(line, "driver")) d->samsung = !strcmp(v, "samsung");
        else if (!strcmp(line, "vid")) d->vid = (int)strtol(v, NULL, 16);
        else if (!strcmp(line, "model")) copy(d->model, v, sizeof d->model);
        else if (!strcmp(line, "serial")) copy(d->serial, v, sizeof d->serial);
        else if (!strcmp(line, "firmware")) copy(d->firmware, v, sizeof d->firmware);
        else if (!strcmp(line, "letters")) copy(d->letters, v, sizeof d->letters);
        else if (!strcmp(line, "password")) copy(d->password, v, sizeof d->password);
        else if (!strcmp(line, "frozen")) d->frozen = atoi(v);
        else if (!strcmp(line, "capacity")) d->capacity = strtoull(v, NULL, 10);
        else if (!strcmp(line, "attribute") && d->nattr < MAX_ATTR) {
            Attr *a = &d->attr[d->nattr];
            if (sscanf(v, "%d %d %d %d %llu", &a->id, &a->flags, &a->cur, &a->worst, (unsigned long long *)&a->raw) == 5) d->nattr++;
        } else if (!strcmp(line, "health") && d->nhealth < MAX_HEALTH) {
            Health *h = &d->health[d->nhealth];
            if (sscanf(v, "%d %d %llu", &h->offset, &h->size, (unsigned long long *)&h->value) == 3) d->nhealth++;
        }
    }
    fclose(f);
}

static void save(void)
{
    const char *path = getenv("DISKDRIVE_STATE");
    FILE *f = path ? fopen(path, "w") : NULL;
    if (!f) return;
    fprintf(f, "# Drives of the disk stand-in (stubs/native/kernel32disk.c)\n");
    for (int n = 0; n < MAX_DRIVE; n++) {
        Drive *d = &drives[n];
        if (!d->used) continue;
        fprintf(f, "drive=%d\nbus=%s\n", n, d->nvme ? "nvme" : "sata");
        if (d->samsung) fprintf(f, "driver=samsung\n");
        if (d->vid) fprintf(f, "vid=%04x\n", d->vid);
        fprintf(f, "model=%s\nserial=%s\nfirmware=%s\ncapacity=%llu\nletters=%s\nfrozen=%d\n",
                d->model, d->serial, d->firmware, (unsigned long long)d->capacity, d->letters, d->frozen);
        if (d->password[0]) fprintf(f, "password=%s\n", d->password);
        for (int i = 0; i < d->nattr; i++)
            fprintf(f, "attribute=%d %d %d %d %llu\n", d->attr[i].id, d->attr[i].flags, d->attr[i].cur,
                    d->attr[i].worst, (unsigned long long)d->attr[i].raw);
        for (int i = 0; i < d->nhealth; i++)
            fprintf(f, "health=%d %d %llu\n", d->health[i].offset, d->health[i].size, (unsigned long long)d->health[i].value);
    }
    fclose(f);
}

static void put16(uint8_t *p, uint32_t v) { p[0] = v; p[1] = v >> 8; }
static void put32(uint8_t *p, uint32_t v) { put16(p, v); put16(p + 2, v >> 16); }
static void put64(uint8_t *p, uint64_t v) { put32(p, (uint32_t)v); put32(p + 4, (uint32_t)(v >> 32)); }
static uint32_t get32(const uint8_t *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }

/* Space-padded text; ATA strings swap the bytes of each word. */
static void text(uint8_t *p, const char *s, int len, int swap)
{
    for (int i = 0; i < len; i++) p[i ^ swap] = i < (int)strlen(s) ? s[i] : ' ';
}

/* The SMART data page (revision, then 12-byte entries), for ATA and the NVMe vendor log. */
static void smart_page(Drive *d, uint8_t *p)
{
    memset(p, 0, 512);
    put16(p, 0x10);
    for (int i = 0; i < d->nattr; i++) {
        uint8_t *e = p + 2 + 12 * i;
        e[0] = d->attr[i].id; put16(e + 1, d->attr[i].flags); e[3] = d->attr[i].cur; e[4] = d->attr[i].worst;
        for (int b = 0; b < 6; b++) e[5 + b] = (uint8_t)(d->attr[i].raw >> (8 * b));
    }
}

/* A secure erase leaves the drive without partitions and erases every block once. */
static void erased(Drive *d)
{
    d->letters[0] = 0;
    for (int i = 0; i < d->nattr; i++) if (d->attr[i].id == 173) d->attr[i].raw++;
}

/* A firmware image names its revision in its first 8 bytes; anything else is refused. */
static int new_firmware(Drive *d, const uint8_t *image, size_t len)
{
    char rev[9] = { 0 };
    if (len < 8) return 0;
    for (int i = 0; i < 8; i++) {
        if (image[i] < 0x20 || image[i] > 0x7e) return 0;
        rev[i] = image[i];
    }
    for (int i = 7; i >= 0 && rev[i] == ' '; i--) rev[i] = 0;
    strcpy(d->firmware, rev);
    return 1;
}

static Drive *drive_of(intptr_t h)
{
    int n = (int)(h - DRIVE_HANDLE);
    return (n >= 0 && n < MAX_DRIVE && drives[n].used) ? &drives[n] : NULL;
}

static Drive *drive_with_letter(char letter, int *number)
{
    for (int n = 0; n < MAX_DRIVE; n++)
        if (drives[n].used && letter && strchr(drives[n].letters, letter)) { *number = n; return &drives[n]; }
    return NULL;
}

intptr_t CreateFileW(const uint16_t *name, uint32_t access, uint32_t share, void *security, uint32_t creation,
                     uint32_t flags, void *tmpl)
{
    char path[64] = { 0 };
    int n;
    for (int i = 0; name[i] && i < 63; i++) path[i] = (char)name[i];
    load();
    if (!strncasecmp(path, "\\\\.\\PhysicalDrive", 17)) {
        n = atoi(path + 17);
        if (drive_of(DRIVE_HANDLE + n)) return DRIVE_HANDLE + n;
    } else if (!strncmp(path, "\\\\.\\", 4) && path[5] == ':' && !path[6] && drive_with_letter(path[4], &n)) {
        return VOLUME_HANDLE + path[4];
    }
    errno = 2; /* ERROR_FILE_NOT_FOUND */
    return -1;
}

/* The same for a UTF-8 name: Mono passes one for CharSet.Auto (013's Win32Call.CreateFile). */
intptr_t CreateFileA(const char *name, uint32_t access, uint32_t share, void *security, uint32_t creation,
                     uint32_t flags, void *tmpl)
{
    uint16_t wide[64] = { 0 };
    for (int i = 0; name[i] && i < 63; i++) wide[i] = (uint8_t)name[i];
    return CreateFileW(wide, access, share, security, creation, flags, tmpl);
}

int CloseHandle(intptr_t h) { return 1; }

uint32_t GetLogicalDriveStringsW(uint32_t length, uint16_t *buffer)
{
    uint32_t count = 0;
    load();
    for (char c = 'A'; c <= 'Z'; c++) {
        int n;
        if (!drive_with_letter(c, &n)) continue;
        if (count + 4 < length) { buffer[count] = c; buffer[count + 1] = ':'; buffer[count + 2] = '\\'; buffer[count + 3] = 0; }
        count += 4;
    }
    if (count < length) buffer[count] = 0;
    return count < length ? count : count + 1;
}

/* ATA_PASS_THROUGH_EX, then its data. */
typedef struct {
    uint16_t Length, AtaFlags;
    uint8_t PathId, TargetId, Lun, Reserved;
    uint32_t DataTransferLength, TimeOutValue, ReservedUlong;
    uintptr_t DataBufferOffset;
    uint8_t Previous[8], Current[8];
} AtaPassThrough;

static int ata(int n, Drive *d, uint8_t *buf)
{
    AtaPassThrough *pt = (AtaPassThrough *)buf;
    uint8_t *data = buf + pt->DataBufferOffset, *tf = pt->Current;
    int ok = 1;
    switch (tf[6]) {
    case 0xEC: /* IDENTIFY DEVICE */
        memset(data, 0, 512);
        put16(data, 0x0040);
        text(data + 20, d->serial, 20, 1); text(data + 46, d->firmware, 8, 1); text(data + 54, d->model, 40, 1);
        put16(data + 2 * 76, 0x010E);               /* NCQ; SATA 1.5, 3.0, 6.0 Gb/s */
        put16(data + 2 * 82, 0x0003);               /* SMART, security */
        put16(data + 2 * 83, 0x4401);               /* DOWNLOAD MICROCODE, 48-bit */
        put64(data + 2 * 100, d->capacity / 512);
        put16(data + 2 * 128, 0x0001 | (d->password[0] ? 0x0002 : 0) | (d->frozen ? 0x0008 : 0));
        put16(data + 2 * 169, 0x0001);              /* TRIM */
        put16(data + 2 * 217, 0x0001);              /* not rotating */
        break;
    case 0xB0: /* SMART READ DATA */
        if (tf[0] == 0xD0 && tf[3] == 0x4F && tf[4] == 0xC2) smart_page(d, data); else ok = 0;
        break;
    case 0xF1: /* SECURITY SET PASSWORD */
        if (d->frozen) ok = 0;
        else { memcpy(d->password, data + 2, 32); d->password[32] = 0; save(); }
        break;
    case 0xF3: /* SECURITY ERASE PREPARE */
        ok = !d->frozen && d->password[0];
        prepared[n] = ok;
        break;
    case 0xF4: /* SECURITY ERASE UNIT */
        ok = prepared[n] && !strncmp(d->password, (char *)data + 2, 32);
        prepared[n] = 0;
        if (ok) { d->password[0] = 0; erased(d); save(); }
        break;
    case 0x92: /* DOWNLOAD MICROCODE, download and save */
        ok = tf[0] == 0x07 && new_firmware(d, data, (tf[1] | tf[2] << 8) * 512u);
        if (ok) save();
        break;
    default:
        ok = 0;
    }
    tf[6] = ok ? 0x50 : 0x51;                       /* status: DRDY, DSC | ERR */
    tf[0] = ok ? 0 : 0x04;                          /* error: ABRT */
    return 1;
}

/* The NVMe data of a command: identify controller (type 1, CNS 1) or a log page (type 2, its number). */
static int nvme_data(Drive *d, uint32_t type, uint32_t value, uint8_t *data, uint32_t length)
{
    memset(data, 0, length);
    if (type == 1 && value == 1 && length >= 4096) {            /* identify controller */
        put16(data, d->vid); text(data + 4, d->serial, 20, 0); text(data + 24, d->model, 40, 0);
        text(data + 64, d->firmware, 8, 0);
        put16(data + 78, 1); put32(data + 80, 0x010400);        /* controller 1, NVMe 1.4 */
        put16(data + 256, 0x0007);                              /* security, format, firmware download */
        put16(data + 520, 0x0004);                              /* dataset management */
    } else if (type == 2 && value == 2 && length >= 512) {      /* SMART / health information */
        for (int i = 0; i < d->nhealth; i++)
            for (int b = 0; b < d->health[i].size && b < 8; b++)
                data[d->health[i].offset + b] = (uint8_t)(d->health[i].value >> (8 * b));
    } else if (type == 2 && value == 0xC0 && length >= 512 && d->vid) {
        smart_page(d, data);
    } else return 0;
    return 1;
}

/* STORAGE_PROPERTY_QUERY: the device descriptor, or an NVMe identify / log page (not through the
 * vendor's driver, which answers only its own pass-through). */
static int query(Drive *d, uint8_t *in, uint8_t *out, uint32_t outLen, uint32_t *returned)
{
    uint32_t property = get32(in);
    if (property == 0) {                            /* StorageDeviceProperty */
        char *strings = (char *)out + 40;
        if (outLen < 40 + 100) return 0;
        memset(out, 0, 40 + 100);
        put32(out, 40); put32(out + 4, 40 + 100);
        put32(out + 16, 40); strcpy(strings, d->model);
        put32(out + 20, 84); strcpy((char *)out + 84, d->firmware);
        put32(out + 24, 96); strcpy((char *)out + 96, d->serial);
        put32(out + 28, d->nvme ? 0x11 : 0x0B);     /* BusTypeNvme, BusTypeSata */
        *returned = 40 + 100;
        return 1;
    }
    if (!d->nvme || d->samsung || (property != 49 && property != 50) || get32(in + 8) != 3) return 0;
    uint32_t type = get32(in + 12), value = get32(in + 16), offset = get32(in + 24), length = get32(in + 28);
    if (8 + offset + length > outLen || !nvme_data(d, type, value, out + 8 + offset, length)) return 0;
    put32(out, 48); put32(out + 4, 48);
    *returned = 8 + offset + length;
    return 1;
}

/* SCSI_PASS_THROUGH, sense, then its data: the vendor protocol FEh of the Samsung NVMe driver. SECURITY
 * PROTOCOL OUT (B5h) hands the drive an NVMe command (data byte 0: the CNS or the log page), SECURITY
 * PROTOCOL IN (A2h) of the same kind (CDB byte 3: 5 identify, 6 log page) reads that command's data. */
typedef struct {
    uint16_t Length;
    uint8_t ScsiStatus, PathId, TargetId, Lun, CdbLength, SenseInfoLength, DataIn;
    uint32_t DataTransferLength, TimeOutValue;
    uintptr_t DataBufferOffset;
    uint32_t SenseInfoOffset;
    uint8_t Cdb[16];
} ScsiPassThrough;

static int vendor_command[MAX_DRIVE];           /* kind << 8 | CNS or log page, as written last */

static int samsung(int n, Drive *d, uint8_t *buf, uint32_t len)
{
    ScsiPassThrough *pt = (ScsiPassThrough *)buf;
    uint8_t *data = buf + pt->DataBufferOffset, *cdb = pt->Cdb;
    uint32_t length = pt->DataTransferLength;
    if (len < sizeof *pt || pt->DataBufferOffset + length > len) return 0;
    pt->ScsiStatus = 2;                             /* CHECK CONDITION */
    if (cdb[1] == 0xFE && cdb[0] == 0xB5 && length >= 8) {
        vendor_command[n] = cdb[3] << 8 | data[0];
        pt->ScsiStatus = 0;
    } else if (cdb[1] == 0xFE && cdb[0] == 0xA2 && vendor_command[n] >> 8 == cdb[3]
               && nvme_data(d, cdb[3] == 5 ? 1 : 2, vendor_command[n] & 0xFF, data, length)) {
        pt->ScsiStatus = 0;
    }
    return 1;
}

int DeviceIoControl(intptr_t h, uint32_t code, void *in, uint32_t inLen, void *out, uint32_t outLen,
                    uint32_t *returned, void *overlapped)
{
    int n = (int)(h - DRIVE_HANDLE), ok = 0;
    Drive *d = drive_of(h);
    uint8_t *i = in, *o = out;
    *returned = 0;
    if (h >= VOLUME_HANDLE && code == 0x560000 && outLen >= 32) {      /* IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS */
        Drive *v = drive_with_letter((char)(h - VOLUME_HANDLE), &n);
        if (v) {
            memset(o, 0, 32);
            put32(o, 1); put32(o + 8, n); put64(o + 16, 1 << 20); put64(o + 24, v->capacity - (1 << 20));
            *returned = 32;
            return 1;
        }
    } else if (d) switch (code) {
    case 0x2D1400: ok = query(d, i, o, outLen, returned); break;              /* IOCTL_STORAGE_QUERY_PROPERTY */
    case 0x7405C: if (outLen >= 8) { put64(o, d->capacity); *returned = 8; ok = 1; } break; /* GET_LENGTH_INFO */
    case 0x4D02C: if (!d->nvme) { memmove(o, i, inLen); ok = ata(n, d, o); *returned = inLen; } break;
    case 0x4D004: if (d->nvme && d->samsung && outLen >= inLen) { memmove(o, i, inLen); ok = samsung(n, d, o, inLen); *returned = inLen; } break;
    case 0x2D9640: if (d->nvme) { erased(d); save(); ok = 1; } break;         /* IOCTL_STORAGE_REINITIALIZE_MEDIA */
    case 0x2DDC04:                                                            /* IOCTL_STORAGE_FIRMWARE_DOWNLOAD */
        if (d->nvme && inLen >= 32) {
            uint64_t offset = get32(i + 16) | (uint64_t)get32(i + 20) << 32, size = get32(i + 24);
            if (32 + size > inLen) break;
            if (offset + size > pending_len[n]) {
                pending[n] = realloc(pending[n], offset + size);
                memset(pending[n] + pending_len[n], 0, offset + size - pending_len[n]);
                pending_len[n] = offset + size;
            }
            memcpy(pending[n] + offset, i + 32, size);
            ok = 1;
        }
        break;
    case 0x2DDC08:                                                            /* IOCTL_STORAGE_FIRMWARE_ACTIVATE */
        if (d->nvme && pending[n]) {
            ok = new_firmware(d, pending[n], pending_len[n]);
            free(pending[n]); pending[n] = NULL; pending_len[n] = 0;
            if (ok) save();
        }
        break;
    }
    if (!ok) errno = 1; /* ERROR_INVALID_FUNCTION */
    return ok;
}
