/*
 * Stand-in for the COM start-up calls of Windows ole32.dll on Linux (README.md): CoInitializeEx and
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
