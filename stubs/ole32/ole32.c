/*
 * Stand-in for the COM start-up and call-cancellation calls of Windows ole32.dll on Linux (README.md): CoInitializeEx and
 * CoInitializeSecurity, which the ShimWrapper launchers (213, 219) make before anything else.
 * There is no COM here; the stand-in keeps the rules callers can see: the apartment model of each
 * thread (S_FALSE on a repeated call with the same model, RPC_E_CHANGED_MODE on another one) and the
 * one-per-process security call (CO_E_NOTINITIALIZED before CoInitializeEx, RPC_E_TOO_LATE the second time).
 */
#include <stdint.h>
#include <pthread.h>

#define EXPORT __attribute__((visibility("default")))

typedef int32_t HRESULT;
typedef uint32_t DWORD;

#define S_OK ((HRESULT)0)
#define S_FALSE ((HRESULT)1)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define RPC_E_CHANGED_MODE ((HRESULT)0x80010106)
#define RPC_E_TOO_LATE ((HRESULT)0x80010119)
#define CO_E_NOTINITIALIZED ((HRESULT)0x800401F0)

#define COINIT_APARTMENTTHREADED 0x2

/* 0: not initialised on this thread; 1: multithreaded; 2: apartment-threaded. */
static __thread int apartment;
static int security_set;
static pthread_mutex_t security_lock = PTHREAD_MUTEX_INITIALIZER;

EXPORT HRESULT CoInitializeEx(void *reserved, DWORD coInit)
{
    if (reserved)
        return E_INVALIDARG;
    int model = (coInit & COINIT_APARTMENTTHREADED) ? 2 : 1;
    if (apartment == 0) {
        apartment = model;
        return S_OK;
    }
    return apartment == model ? S_FALSE : RPC_E_CHANGED_MODE;
}

/* Arguments are accepted as given; with no COM calls to secure, the settings have no effect. */
EXPORT HRESULT CoInitializeSecurity(void *secDesc, int32_t cAuthSvc, void *asAuthSvc, void *reserved1,
                                    DWORD authnLevel, DWORD impLevel, void *authList, DWORD capabilities,
                                    void *reserved3)
{
    if (apartment == 0)
        return CO_E_NOTINITIALIZED;
    pthread_mutex_lock(&security_lock);
    HRESULT hr = security_set ? RPC_E_TOO_LATE : S_OK;
    security_set = 1;
    pthread_mutex_unlock(&security_lock);
    return hr;
}

/*
 * Call cancellation (the DiBos server manager, 144, wraps each connect in it). Enabling is counted per thread,
 * as in COM. The stand-in's COM objects answer in-process, so no call is ever pending on another thread:
 * CoCancelCall gives CO_E_CANCEL_DISABLED for a thread that has not enabled cancellation, else RPC_E_CALL_COMPLETE.
 */
#include <unistd.h>
#include <sys/syscall.h>

#define CO_E_CANCEL_DISABLED ((HRESULT)0x80010140)
#define RPC_E_CALL_COMPLETE ((HRESULT)0x80010117)
#define MAX_CANCEL_THREADS 256

static struct { DWORD thread; int count; } cancel_enabled[MAX_CANCEL_THREADS];
static pthread_mutex_t cancel_lock = PTHREAD_MUTEX_INITIALIZER;

static HRESULT change_cancellation(int delta)
{
    DWORD self = (DWORD)syscall(SYS_gettid);
    HRESULT hr = delta > 0 ? E_INVALIDARG : CO_E_CANCEL_DISABLED;
    pthread_mutex_lock(&cancel_lock);
    for (int i = 0; i < MAX_CANCEL_THREADS; i++) {
        if (cancel_enabled[i].count > 0 && cancel_enabled[i].thread == self) {
            cancel_enabled[i].count += delta;
            hr = S_OK;
            break;
        }
    }
    for (int i = 0; hr != S_OK && delta > 0 && i < MAX_CANCEL_THREADS; i++) {
        if (cancel_enabled[i].count == 0) {
            cancel_enabled[i].thread = self;
            cancel_enabled[i].count = 1;
            hr = S_OK;
        }
    }
    pthread_mutex_unlock(&cancel_lock);
    return hr;
}

EXPORT HRESULT CoEnableCallCancellation(void *reserved) { return change_cancellation(1); }

EXPORT HRESULT CoDisableCallCancellation(void *reserved) { return change_cancellation(-1); }

EXPORT HRESULT CoCancelCall(DWORD threadId, DWORD timeout)
{
    HRESULT hr = CO_E_CANCEL_DISABLED;
    pthread_mutex_lock(&cancel_lock);
    for (int i = 0; i < MAX_CANCEL_THREADS; i++)
        if (cancel_enabled[i].count > 0 && cancel_enabled[i].thread == threadId)
            hr = RPC_E_CALL_COMPLETE;
    pthread_mutex_unlock(&cancel_lock);
    return hr;
}
