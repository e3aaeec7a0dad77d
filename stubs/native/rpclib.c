/* Stand-in for rpclib.dll, the client of the Dolby audio processing object (021_DolbyAPO).
 * Keeps the selected profile (main, sub), the three graphic-EQ presets of 20 bands and the
 * preset in use. */
#include <string.h>

#define BANDS 20
#define PRESETS 3
static int cur_main, cur_sub;
static int geq_active;
static int geq_levels[PRESETS][BANDS];
static int geq_ready;

static void init_presets(void)
{
    if (geq_ready) return;
    for (int b = 0; b < BANDS; b++) {
        geq_levels[0][b] = 0;                      /* flat */
        geq_levels[1][b] = b < 5 ? 6 - b : 0;      /* low bands raised */
        geq_levels[2][b] = b >= 15 ? b - 14 : 0;   /* high bands raised */
    }
    geq_ready = 1;
}

int SetDolbyProfile(int mainPfile, int subPfile)
{
    if (mainPfile < 0 || mainPfile > 6) return 0;
    cur_main = mainPfile;
    cur_sub = subPfile;
    return 1;
}

int GetDolbyProfile(int *mainPfile, int *subPfile)
{
    *mainPfile = cur_main;
    *subPfile = cur_sub;
    return 1;
}

int GetDolbyGEQ(int eq, int *levels)
{
    if (eq < 0 || eq >= PRESETS || levels == NULL) return 0;
    init_presets();
    memcpy(levels, geq_levels[eq], sizeof(geq_levels[eq]));
    return 1;
}

int SetDolbyGEQ(int type)
{
    if (type < 0 || type >= PRESETS) return 0;
    geq_active = type;
    return 1;
}
