/* Stand-in for CMCtl.dll, the library of the noise-cancelling microphone chip (Cmedia) in some
 * monitors (036_OSDSidekick). The chip keeps its 256 registers (0x0A mic position, 0x0B level,
 * 0x0C on/off): a written value reads back. */
static unsigned short regs[256];

unsigned int dllexp_LibInitial(void) { return 0; }
unsigned int dllexp_GetRegValue(unsigned char reg) { return regs[reg]; }
unsigned int dllexp_SetRegValue(unsigned char reg, unsigned short data) { regs[reg] = data; return 0; }
