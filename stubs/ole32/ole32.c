/* Stand-in for Windows' ole32 (CoInitializeEx / CoUninitialize) on Linux, where there is no COM.
 * It keeps each thread's initialisation count and apartment mode, so COMAutoInitialize runs here:
 * S_OK the first time, S_FALSE when already initialised in the same mode, RPC_E_CHANGED_MODE
 * when the mode differs. Built into libole32.so beside the assemblies. */
#define S_OK 0x0u
#define S_FALSE 0x1u
#define RPC_E_CHANGED_MODE 0x80010106u
#define COINIT_APARTMENTTHREADED 0x2u

static __thread unsigned int uiCount = 0;
static __thread unsigned int uiMode = 0;

unsigned int CoInitializeEx(void *pvReserved, unsigned int dwCoInit)
{
    unsigned int uiNewMode = dwCoInit & COINIT_APARTMENTTHREADED;
    (void)pvReserved;
    if (uiCount == 0) {
        uiMode = uiNewMode;
        uiCount = 1;
        return S_OK;
    }
    if (uiMode != uiNewMode) {
        return RPC_E_CHANGED_MODE;
    }
    uiCount++;
    return S_FALSE;
}

void CoUninitialize(void)
{
    if (uiCount > 0) {
        uiCount--;
    }
}
