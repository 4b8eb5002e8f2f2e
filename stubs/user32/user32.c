/*
 * Stand-in for the Windows screen saver behind user32.dll on Linux (README.md): the calls of 244's ScreenSaver
 * (SystemParametersInfo, OpenDesktop, EnumDesktopWindows, IsWindowVisible, GetForegroundWindow, PostMessage,
 * CloseDesktop). The screen saver is a state file, $USER32_STANDIN_DIR/screensaver (default
 * $HOME/.user32-standin/screensaver), read afresh by each call:
 *   running=1   the screen saver runs (a run starts it by writing this); 0 once it has ended
 *   secure=1    it runs on its own desktop "Screen-saver"; 0 (or missing): it is the foreground window
 * The screen saver has one window; WM_CLOSE posted to it ends the screen saver (running=0 is written back).
 * No other window, desktop or message queue exists here.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define EXPORT __attribute__((visibility("default")))

typedef int BOOL;
typedef uint32_t DWORD;
typedef void *HANDLE;
typedef BOOL (*WNDENUMPROC)(HANDLE hWnd, intptr_t lParam);

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INVALID_WINDOW_HANDLE 1400
#define SPI_GETSCREENSAVERRUNNING 0x0072
#define WM_CLOSE 0x0010

/* The screen saver's window and desktop; one of each exists while the screen saver runs. */
#define SCREEN_SAVER_WINDOW ((HANDLE)(intptr_t)0x5C5A)
#define SCREEN_SAVER_DESKTOP ((HANDLE)(intptr_t)0xDE5C)

static __thread DWORD last_error;
static int open_desktops;

static BOOL fail(DWORD code)
{
    last_error = code;
    errno = (int)code; /* what Mono's Marshal.GetLastWin32Error() reads for SetLastError = true imports */
    return 0;
}

static void state_path(char *path, size_t size)
{
    const char *dir = getenv("USER32_STANDIN_DIR");
    if (dir && *dir)
        snprintf(path, size, "%s/screensaver", dir);
    else
        snprintf(path, size, "%s/.user32-standin/screensaver", getenv("HOME") ? getenv("HOME") : ".");
}

/* running and secure as the state file says; no file: no screen saver. */
static void read_state(int *running, int *secure)
{
    char path[4096], line[256];
    *running = *secure = 0;
    state_path(path, sizeof path);
    FILE *f = fopen(path, "r");
    if (!f)
        return;
    while (fgets(line, sizeof line, f)) {
        if (strncmp(line, "running=", 8) == 0)
            *running = atoi(line + 8) != 0;
        else if (strncmp(line, "secure=", 7) == 0)
            *secure = atoi(line + 7) != 0;
    }
    fclose(f);
}

static void end_screen_saver(int secure)
{
    char path[4096];
    state_path(path, sizeof path);
    FILE *f = fopen(path, "w");
    if (f) {
        fprintf(f, "running=0\nsecure=%d\n", secure);
        fclose(f);
    }
}

EXPORT BOOL SystemParametersInfoA(DWORD uiAction, DWORD uiParam, void *pvParam, DWORD fWinIni)
{
    int running, secure;
    if (uiAction != SPI_GETSCREENSAVERRUNNING || !pvParam)
        return fail(ERROR_INVALID_PARAMETER);
    read_state(&running, &secure);
    *(BOOL *)pvParam = running;
    return 1;
}

/* The desktop "Screen-saver" exists while a secure screen saver runs. */
EXPORT HANDLE OpenDesktopA(const char *name, DWORD flags, BOOL inherit, DWORD desiredAccess)
{
    int running, secure;
    read_state(&running, &secure);
    if (!name || strcasecmp(name, "Screen-saver") != 0 || !running || !secure) {
        fail(ERROR_FILE_NOT_FOUND);
        return NULL;
    }
    __sync_fetch_and_add(&open_desktops, 1);
    return SCREEN_SAVER_DESKTOP;
}

EXPORT BOOL CloseDesktop(HANDLE hDesktop)
{
    if (hDesktop != SCREEN_SAVER_DESKTOP || open_desktops <= 0)
        return fail(ERROR_INVALID_HANDLE);
    __sync_fetch_and_sub(&open_desktops, 1);
    return 1;
}

/* The screen saver's window, while it still runs on that desktop. */
EXPORT BOOL EnumDesktopWindows(HANDLE hDesktop, WNDENUMPROC callback, intptr_t lParam)
{
    int running, secure;
    if (hDesktop != SCREEN_SAVER_DESKTOP || open_desktops <= 0 || !callback)
        return fail(ERROR_INVALID_HANDLE);
    read_state(&running, &secure);
    if (running && secure)
        callback(SCREEN_SAVER_WINDOW, lParam);
    return 1;
}

EXPORT BOOL IsWindowVisible(HANDLE hWnd)
{
    int running, secure;
    read_state(&running, &secure);
    return hWnd == SCREEN_SAVER_WINDOW && running;
}

/* A screen saver that is not secure is the foreground window; else no window known here is. */
EXPORT HANDLE GetForegroundWindow(void)
{
    int running, secure;
    read_state(&running, &secure);
    return running && !secure ? SCREEN_SAVER_WINDOW : NULL;
}

/* WM_CLOSE ends the screen saver; its other messages have no effect. NULL (the thread's queue) takes the
 * message and drops it. */
EXPORT BOOL PostMessageA(HANDLE hWnd, DWORD msg, intptr_t wParam, intptr_t lParam)
{
    int running, secure;
    if (!hWnd)
        return 1;
    read_state(&running, &secure);
    if (hWnd != SCREEN_SAVER_WINDOW || !running)
        return fail(ERROR_INVALID_WINDOW_HANDLE);
    if (msg == WM_CLOSE)
        end_screen_saver(secure);
    return 1;
}
