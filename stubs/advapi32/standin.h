/*
 * Stand-in for Windows advapi32.dll/kernel32.dll on Linux (README.md): the Win32 types both
 * stand-in libraries use, and what libadvapi32.so lends libkernel32.so.
 */
#ifndef STANDIN_H
#define STANDIN_H

#include <stdint.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;
typedef void *HANDLE;

#define EXPORT __attribute__((visibility("default")))
#define ERROR_INVALID_HANDLE 6

EXPORT DWORD scm_standin_get_last_error(void);
EXPORT void scm_standin_set_last_error(DWORD code);
EXPORT BOOL scm_standin_close_token(HANDLE h);
/* UTF-16 to a malloc'ed UTF-8 copy; NULL stays NULL. */
EXPORT char *scm_standin_to_utf8(const WCHAR *w);

#endif
