/* Stand-in for _controlfp of the Windows C runtime msvcr100.dll, built as libmsvcr100.so so that
   Mono finds it for DllImport("msvcr100.dll"). It sets the rounding mode and the exception masks
   of the floating point unit from the bits given in mask and returns the control word as it then
   stands. Precision control has no counterpart on this machine's SSE arithmetic and reads as
   53 bits. */
#define _GNU_SOURCE
#include <fenv.h>

#define MCW_EM 0x0008001f
#define MCW_RC 0x00000300
#define PC_53 0x00010000
#define EM_INVALID 0x10
#define EM_DENORMAL 0x00080000
#define EM_ZERODIVIDE 0x08
#define EM_OVERFLOW 0x04
#define EM_UNDERFLOW 0x02
#define EM_INEXACT 0x01

static const struct { unsigned int em; int fe; } exceptions[] = {
    { EM_INVALID, FE_INVALID }, { EM_ZERODIVIDE, FE_DIVBYZERO }, { EM_OVERFLOW, FE_OVERFLOW },
    { EM_UNDERFLOW, FE_UNDERFLOW }, { EM_INEXACT, FE_INEXACT } };
static const int roundings[] = { FE_TONEAREST, FE_DOWNWARD, FE_UPWARD, FE_TOWARDZERO };
static unsigned int denormal_mask = EM_DENORMAL;

unsigned int _controlfp(unsigned int new_control, unsigned int mask)
{
    unsigned int word = PC_53, i;
    if (mask & MCW_RC)
        fesetround(roundings[(new_control & MCW_RC) >> 8]);
    for (i = 0; i < sizeof exceptions / sizeof exceptions[0]; i++)
        if (mask & exceptions[i].em)
        {
            if (new_control & exceptions[i].em)
                fedisableexcept(exceptions[i].fe);
            else
                feenableexcept(exceptions[i].fe);
        }
    if (mask & EM_DENORMAL)
        denormal_mask = new_control & EM_DENORMAL;
    for (i = 0; i < 4; i++)
        if (fegetround() == roundings[i])
            word |= i << 8;
    for (i = 0; i < sizeof exceptions / sizeof exceptions[0]; i++)
        if (!(fegetexcept() & exceptions[i].fe))
            word |= exceptions[i].em;
    return word | denormal_mask;
}
