/*
 * Stand-in for the few Windows kernel32.dll calls that Ixdalin.Win32 (Kernel) and the Service
 * Installer (251) make, on Linux: GetLastError (the last error that the advapi32 stand-in set),
 * GetCurrentProcess, CloseHandle (token handles of the advapi32 stand-in), GetCurrentThreadId,
 * SetEnvironmentVariableW and SetDllDirectoryW.
 */
#define _GNU_SOURCE
#include <stdlib.h>
#include <sys/syscall.h>
#include <unistd.h>

#include "standin.h"

EXPORT DWORD GetLastError(void) { return scm_standin_get_last_error(); }

EXPORT HANDLE GetCurrentProcess(void) { return (HANDLE)(intptr_t)-1; }

EXPORT DWORD GetCurrentThreadId(void) { return (DWORD)syscall(SYS_gettid); }

EXPORT BOOL CloseHandle(HANDLE h)
{
    if (h == (HANDLE)(intptr_t)-1 || scm_standin_close_token(h))
        return 1;
    scm_standin_set_last_error(ERROR_INVALID_HANDLE);
    return 0;
}

/* A NULL value deletes the variable, as on Windows. */
EXPORT BOOL SetEnvironmentVariableW(const WCHAR *name, const WCHAR *value)
{
    if (!name)
        return 0;
    char *n = scm_standin_to_utf8(name), *v = value ? scm_standin_to_utf8(value) : NULL;
    int r = v ? setenv(n, v, 1) : unsetenv(n);
    free(n);
    free(v);
    scm_standin_set_last_error(0);
    return r == 0;
}

/* Linux has no DLL search path to change; the call is accepted. */
EXPORT BOOL SetDllDirectoryW(const WCHAR *path) { return 1; }
