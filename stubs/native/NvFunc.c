/* Stand-in for NvFunc.dll, the GPU driver helper of the notebooks (040_TSP, 013_ucNotebook).
 * EnableTSP keeps the battery state-of-charge table it is given, as the driver would;
 * StandIn_GetTSP reads that table back (for the tests). Whisper mode (013): the switch, the
 * mode and the minimum frame rate are kept as set. */
#include <stdint.h>
#include <string.h>

#define TSP_MAX 256
static uint32_t tsp_table[TSP_MAX];
static int tsp_len;

int EnableTSP(const uint32_t *data, int length)
{
    if (data == NULL || length < 0 || length > TSP_MAX)
        return 0;
    memcpy(tsp_table, data, (size_t)length * sizeof(uint32_t));
    tsp_len = length;
    return 1;
}

int StandIn_GetTSP(uint32_t *out, int max)
{
    int n = tsp_len < max ? tsp_len : max;
    memcpy(out, tsp_table, (size_t)n * sizeof(uint32_t));
    return tsp_len;
}

static int whisper_enabled;
static uint64_t whisper_mode;
static uint64_t whisper_min_fps;

/* The managed side passes a 4-byte BOOL. */
void EnableWhisper(int enable)
{
    whisper_enabled = enable != 0;
}

void SetWhisperMode(uint64_t mode)
{
    whisper_mode = mode;
}

void SetMinFPS(uint64_t fps)
{
    whisper_min_fps = fps;
}
