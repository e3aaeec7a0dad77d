/* Stand-in for IGO.dll, the library of the other noise-cancelling microphone chip in some monitors
 * (036_OSDSidekick). The chip keeps its switch, voice strength, internal and external level and
 * uplink choice (1 internal, 2 external): a written value reads back. Booleans are 4-byte. */
static int anc, voice, level_int, level_ext, ul_tx = 1;

int IGO_Check(void) { return 1; }
int IGO_ANC_OnOff(int on_off) { anc = on_off; return 1; }
int IGO_ANC_OnOff_Get(void) { return anc; }
int IGO_VOICE_STR(int level) { voice = level; return 1; }
int IGO_VOICE_STR_Get(void) { return voice; }
int IGO_LEVEL_INT(int level) { level_int = level; return 1; }
int IGO_LEVEL_INT_Get(void) { return level_int; }
int IGO_LEVEL_EXT(int level) { level_ext = level; return 1; }
int IGO_LEVEL_EXT_Get(void) { return level_ext; }
int IGO_UL_TX_EN_Set(int in_ext) { ul_tx = in_ext; return 1; }
int IGO_UL_TX_EN_Get(void) { return ul_tx; }
