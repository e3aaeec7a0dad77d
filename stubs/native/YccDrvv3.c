/* Stand-in for YccDrvv3.dll, the kernel-driver client that reads and writes CPU model-specific
 * registers and maps physical memory (001_CPUOC). The CPU is kept in memory: MSRs by index
 * (0x606, the RAPL unit register, starts with the usual units: power 1/8 W, time 1/1024 s) and
 * physical memory as regions that keep their bytes between MapMemEx and UnMapMemEx. */
#include <stdint.h>
#include <stdlib.h>

#define MAX_MSR 64
#define MAX_REGION 16

static struct { uint32_t idx; uint64_t value; } msrs[MAX_MSR] = { { 0x606, 0x000A0E03 } };
static int msr_count = 1;
static struct { uint64_t addr, len; uint8_t *mem; } regions[MAX_REGION];
static int region_count;

uint32_t ReadMSR(uint32_t idx, uint64_t *data)
{
    for (int i = 0; i < msr_count; i++)
        if (msrs[i].idx == idx) { *data = msrs[i].value; return 1; }
    *data = 0;
    return 1;
}

uint32_t WriteMSR(uint32_t idx, const uint64_t *data)
{
    int i = 0;
    while (i < msr_count && msrs[i].idx != idx) i++;
    if (i == msr_count) {
        if (msr_count == MAX_MSR) return 0;
        msrs[msr_count++].idx = idx;
    }
    msrs[i].value = *data;
    return 1;
}

void *MapMemEx(uint64_t address, uint64_t length)
{
    for (int i = 0; i < region_count; i++)
        if (address >= regions[i].addr && address + length <= regions[i].addr + regions[i].len)
            return regions[i].mem + (address - regions[i].addr);
    if (region_count == MAX_REGION || length == 0) return NULL;
    regions[region_count].addr = address;
    regions[region_count].len = length;
    regions[region_count].mem = calloc(1, length);
    return regions[region_count++].mem;
}

int UnMapMemEx(void *ptr)
{
    for (int i = 0; i < region_count; i++)
        if ((uint8_t *)ptr >= regions[i].mem && (uint8_t *)ptr < regions[i].mem + regions[i].len)
            return 1;
    return 0;
}
