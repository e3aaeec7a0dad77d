/* Stand-in for SMBusCtrl.dll, the SMBus/I2C driver library behind RgbCommon.InvkSMBCtrl (used by
 * 030_VelleVex for the IT8232 SSD LED controllers and the NCT5945 SMBus switch). It keeps the bus
 * in memory: bus -1 is the SMBus host (the "2" calls reach the same devices), buses 0..15 are the
 * I2C channels. Each device is a 256-byte register file at an 8-bit slave address; words are
 * little-endian at cmd and cmd+1, a block write keeps its length so a block read gives it back.
 * A transfer to an address with no device fails with 0x10DD, as a NACK would.
 * A device may sit behind a channel of an SMBus switch (the NCT5945 of 030): register 0 of the
 * switch holds one bit per channel (0x1, 0x2, 0x4, 0x8 ...), and SMBus I/O reaches a device behind
 * it only while its channel's bit is set there. A device straight on the bus is always reached.
 * SMBStub_AddDevice / SMBStub_AddBehindSwitch / SMBStub_Reset attach and clear devices (for the tests). */
#include <stdint.h>
#include <string.h>
#include <pthread.h>

#define OK 0u
#define FAIL 0x10DDu
#define NBUS 17            /* index 0 = SMBus host, 1..16 = I2C channels 0..15 */
#define BLOCK_MAX 32

typedef struct {
    int present;
    uint8_t reg[256];
    uint8_t blockLen[256];
} Device;

static Device bus[NBUS][256];
static Device behind[8][256];      /* [channel bit][address], devices behind a switch */
static uint8_t switchOf[8][256];   /* the switch's address for each of them */
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static Device *dev(int b, uint8_t addr)
{
    if (b < -1 || b >= NBUS - 1) return NULL;
    Device *d = &bus[b + 1][addr];
    if (d->present) return d;
    for (int i = 0; b == -1 && i < 8; i++) {
        Device *sw = &bus[0][switchOf[i][addr]];
        if (behind[i][addr].present && sw->present && (sw->reg[0] & (1u << i)))
            return &behind[i][addr];
    }
    return NULL;
}

int SMBStub_AddDevice(int b, uint8_t addr)
{
    if (b < -1 || b >= NBUS - 1) return 0;
    pthread_mutex_lock(&lock);
    bus[b + 1][addr].present = 1;
    pthread_mutex_unlock(&lock);
    return 1;
}

/* A device behind channel ch (one bit, as written to the switch's register 0) of the switch at sw. */
int SMBStub_AddBehindSwitch(uint8_t sw, uint8_t ch, uint8_t addr)
{
    int i = __builtin_ffs(ch) - 1;
    if (i < 0 || ch != (1u << i)) return 0;
    pthread_mutex_lock(&lock);
    behind[i][addr].present = 1;
    switchOf[i][addr] = sw;
    pthread_mutex_unlock(&lock);
    return 1;
}

void SMBStub_Reset(void)
{
    pthread_mutex_lock(&lock);
    memset(bus, 0, sizeof bus);
    memset(behind, 0, sizeof behind);
    pthread_mutex_unlock(&lock);
}

static uint32_t byte_rw(int b, uint8_t addr, uint8_t cmd, uint8_t wData, uint8_t *rData, int write)
{
    uint32_t r = FAIL;
    pthread_mutex_lock(&lock);
    Device *d = dev(b, addr);
    if (d) {
        if (write) d->reg[cmd] = wData;
        else if (rData) *rData = d->reg[cmd];
        r = OK;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

static uint32_t word_rw(int b, uint8_t addr, uint8_t cmd, uint16_t wData, uint16_t *rData, int write)
{
    uint32_t r = FAIL;
    pthread_mutex_lock(&lock);
    Device *d = dev(b, addr);
    if (d) {
        uint8_t hi = (uint8_t)(cmd + 1);
        if (write) { d->reg[cmd] = (uint8_t)(wData & 0xFF); d->reg[hi] = (uint8_t)(wData >> 8); }
        else if (rData) *rData = (uint16_t)(d->reg[cmd] | (d->reg[hi] << 8));
        r = OK;
    }
    pthread_mutex_unlock(&lock);
    return r;
}

static uint32_t block_rw(int b, uint8_t addr, uint8_t cmd, uint8_t *length, uint8_t *buffer, int write)
{
    uint32_t r = FAIL;
    if (!length || !buffer) return FAIL;
    pthread_mutex_lock(&lock);
    Device *d = dev(b, addr);
    if (d) {
        if (write) {
            if (*length <= BLOCK_MAX) {
                for (int i = 0; i < *length; i++) d->reg[(uint8_t)(cmd + i)] = buffer[i];
                d->blockLen[cmd] = *length;
                r = OK;
            }
        } else {
            *length = d->blockLen[cmd];
            for (int i = 0; i < *length; i++) buffer[i] = d->reg[(uint8_t)(cmd + i)];
            r = OK;
        }
    }
    pthread_mutex_unlock(&lock);
    return r;
}

int I2C_Ready(void)
{
    int ready = 0;
    pthread_mutex_lock(&lock);
    for (int b = 1; b < NBUS && !ready; b++)
        for (int a = 0; a < 256 && !ready; a++)
            ready = bus[b][a].present;
    pthread_mutex_unlock(&lock);
    return ready;
}

uint32_t I2C_Byte_RW(int ch, uint8_t addr, uint8_t cmd, uint8_t wData, uint8_t *rData, uint8_t bWrite)
{ return ch < 0 ? FAIL : byte_rw(ch, addr, cmd, wData, rData, bWrite != 0); }

uint32_t I2C_Word_RW(int ch, uint8_t addr, uint8_t cmd, uint16_t wData, uint16_t *rData, uint8_t bWrite)
{ return ch < 0 ? FAIL : word_rw(ch, addr, cmd, wData, rData, bWrite != 0); }

uint32_t I2C_Block_RW(int ch, uint8_t addr, uint8_t cmd, uint8_t *length, uint8_t *buffer, int bWrite)
{ return ch < 0 ? FAIL : block_rw(ch, addr, cmd, length, buffer, bWrite != 0); }

uint32_t MCU_Rw(uint8_t addr, uint8_t cmd, uint8_t wData, uint8_t *rData, int bRead, int reserved)
{ (void)reserved; return byte_rw(-1, addr, cmd, wData, rData, bRead == 0); }

uint32_t MCU_Rw2(uint8_t addr, uint8_t cmd, uint8_t wData, uint8_t *rData, int bRead, int reserved)
{ return MCU_Rw(addr, cmd, wData, rData, bRead, reserved); }

uint32_t SMB_Word_RW(uint8_t addr, uint8_t cmd, int bRead, uint16_t wData, uint16_t *rData)
{ return word_rw(-1, addr, cmd, wData, rData, bRead == 0); }

uint32_t SMB_Word_RW2(uint8_t addr, uint8_t cmd, int bRead, uint16_t wData, uint16_t *rData)
{ return SMB_Word_RW(addr, cmd, bRead, wData, rData); }

uint32_t IT8295_Block_RW(uint8_t addr, uint8_t cmd, uint8_t *length, uint8_t *buffer, int bRead, int reserved)
{ (void)reserved; return block_rw(-1, addr, cmd, length, buffer, bRead == 0); }

uint32_t IT8295_Block_RW2(uint8_t addr, uint8_t cmd, uint8_t *length, uint8_t *buffer, int bRead, int reserved)
{ return IT8295_Block_RW(addr, cmd, length, buffer, bRead, reserved); }

uint32_t SMB_ReceiveByte(uint8_t addr, uint8_t cmd, uint8_t *rData)
{ return byte_rw(-1, addr, cmd, 0, rData, 0); }
