/*
 * Stand-in for the Windows advapi32.dll on Linux: the service control manager calls
 * (OpenSCManager, CreateService, OpenService, ChangeServiceConfig2, DeleteService, QueryServiceStatus,
 * StartService, ControlService, QueryServiceConfig, GetServiceDisplayName/KeyName ...) and the token
 * privilege calls (OpenProcessToken, LookupPrivilegeValue, AdjustTokenPrivileges) that the
 * Service Installer (251), Ixdalin.Win32 (255) and the System.ServiceProcess stand-in P/Invoke.
 * Services are kept one file per service under $SCM_STANDIN_DIR (default $HOME/.scm-standin);
 * README.md beside this file describes the format. No service process is started.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#include "standin.h"

#define ERROR_SUCCESS 0
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_NAME 123
#define ERROR_INVALID_LEVEL 124
#define ERROR_INVALID_SERVICE_CONTROL 1052
#define ERROR_SERVICE_ALREADY_RUNNING 1056
#define ERROR_SERVICE_DISABLED 1058
#define ERROR_SERVICE_DOES_NOT_EXIST 1060
#define ERROR_SERVICE_CANNOT_ACCEPT_CTRL 1061
#define ERROR_SERVICE_NOT_ACTIVE 1062
#define ERROR_SERVICE_MARKED_FOR_DELETE 1072
#define ERROR_SERVICE_EXISTS 1073
#define ERROR_NOT_ALL_ASSIGNED 1300
#define ERROR_NO_SUCH_PRIVILEGE 1313

#define SERVICE_STOPPED 1
#define SERVICE_START_PENDING 2
#define SERVICE_STOP_PENDING 3
#define SERVICE_RUNNING 4
#define SERVICE_DISABLED 4
#define SERVICE_CONTROL_STOP 1
#define SERVICE_CONTROL_INTERROGATE 4
#define SERVICE_ACCEPT_STOP 1
#define SERVICE_CONFIG_DESCRIPTION 1
#define SERVICE_CONFIG_FAILURE_ACTIONS 2
#define SC_ACTION_REBOOT 2
#define SE_PRIVILEGE_ENABLED 2
#define SE_SHUTDOWN_LUID 19 /* the LUID Windows gives SeShutdownPrivilege */

#define MAX_ACTIONS 16
#define TEXT_MAX 4096

/* ---- last error: the thread's Win32 code, also put in errno for Mono's SetLastError ---- */

static __thread DWORD last_error;

static void set_error(DWORD code)
{
    last_error = code;
    errno = (int)code;
}

static BOOL fail(DWORD code)
{
    set_error(code);
    return 0;
}

static BOOL ok(void)
{
    set_error(ERROR_SUCCESS);
    return 1;
}

EXPORT DWORD scm_standin_get_last_error(void) { return last_error; }
EXPORT void scm_standin_set_last_error(DWORD code) { set_error(code); }

/* ---- handles ---- */

enum { H_SCM = 1, H_SERVICE, H_LOCK, H_TOKEN };
#define HANDLE_MAGIC 0x53434d48u

typedef struct sc_handle {
    DWORD magic;
    int kind;
    char name[257];
    struct sc_handle *next;
} sc_handle;

static sc_handle *open_handles;
static int shutdown_privilege_enabled;

static sc_handle *new_handle(int kind, const char *name)
{
    sc_handle *h = calloc(1, sizeof(sc_handle));
    h->magic = HANDLE_MAGIC;
    h->kind = kind;
    if (name)
        snprintf(h->name, sizeof(h->name), "%s", name);
    h->next = open_handles;
    open_handles = h;
    return h;
}

static sc_handle *get_handle(HANDLE p, int kind)
{
    for (sc_handle *h = open_handles; h; h = h->next)
        if (h == p && h->magic == HANDLE_MAGIC && h->kind == kind)
            return h;
    return NULL;
}

static void free_handle(sc_handle *h)
{
    for (sc_handle **pp = &open_handles; *pp; pp = &(*pp)->next)
        if (*pp == h) {
            *pp = h->next;
            break;
        }
    h->magic = 0;
    free(h);
}

/* ---- state files ---- */

typedef struct {
    DWORD type, delay;
} SC_ACTION;

typedef struct {
    char name[257];
    char display_name[257];
    char binary_path[TEXT_MAX];
    DWORD service_type, start_type, error_control, status;
    char account[257];
    char dependencies[TEXT_MAX];
    char description[TEXT_MAX];
    DWORD reset_period;
    char reboot_msg[TEXT_MAX];
    char command[TEXT_MAX];
    int n_actions;
    SC_ACTION actions[MAX_ACTIONS];
    int stop_hangs, delete_pending;
} service;

static void state_dir(char *out, size_t size)
{
    const char *dir = getenv("SCM_STANDIN_DIR");
    if (dir && *dir)
        snprintf(out, size, "%s", dir);
    else
        snprintf(out, size, "%s/.scm-standin", getenv("HOME") ? getenv("HOME") : "/tmp");
    for (char *p = out + 1; *p; p++)
        if (*p == '/') {
            *p = 0;
            mkdir(out, 0755);
            *p = '/';
        }
    mkdir(out, 0755);
}

static int valid_name(const char *name)
{
    return name && *name && strlen(name) <= 256 && !strchr(name, '/') && !strchr(name, '\\');
}

static void service_path(const char *name, char *out, size_t size)
{
    char dir[TEXT_MAX];
    state_dir(dir, sizeof(dir));
    size_t n = (size_t)snprintf(out, size, "%s/", dir);
    for (const char *p = name; *p && n + 10 < size; p++)
        out[n++] = (char)tolower((unsigned char)*p);
    snprintf(out + n, size - n, ".service");
}

static void copy_text(char *dst, size_t size, const char *src)
{
    snprintf(dst, size, "%s", src ? src : "");
}

static void put(FILE *f, const char *key, const char *value)
{
    fprintf(f, "%s=", key);
    for (const char *p = value; *p; p++) {
        if (*p == '\\')
            fputs("\\\\", f);
        else if (*p == '\n')
            fputs("\\n", f);
        else if (*p == '\r')
            fputs("\\r", f);
        else
            fputc(*p, f);
    }
    fputc('\n', f);
}

static int write_service(const service *s)
{
    char path[TEXT_MAX], tmp[TEXT_MAX + 8], actions[TEXT_MAX] = "";
    service_path(s->name, path, sizeof(path));
    snprintf(tmp, sizeof(tmp), "%s.tmp", path);
    FILE *f = fopen(tmp, "w");
    if (!f)
        return -1;
    for (int i = 0; i < s->n_actions; i++) {
        size_t n = strlen(actions);
        snprintf(actions + n, sizeof(actions) - n, "%s%u/%u", i ? "," : "", s->actions[i].type, s->actions[i].delay);
    }
    put(f, "name", s->name);
    put(f, "display_name", s->display_name);
    put(f, "binary_path", s->binary_path);
    fprintf(f, "service_type=%u\nstart_type=%u\nerror_control=%u\nstatus=%u\n",
            s->service_type, s->start_type, s->error_control, s->status);
    put(f, "account", s->account);
    put(f, "dependencies", s->dependencies);
    put(f, "description", s->description);
    fprintf(f, "failure_reset_period=%u\n", s->reset_period);
    put(f, "failure_reboot_msg", s->reboot_msg);
    put(f, "failure_command", s->command);
    put(f, "failure_actions", actions);
    fprintf(f, "stop_hangs=%d\ndelete_pending=%d\n", s->stop_hangs, s->delete_pending);
    fclose(f);
    return rename(tmp, path);
}

static void unescape(char *s)
{
    char *w = s;
    for (char *r = s; *r; r++) {
        if (*r == '\\' && r[1]) {
            r++;
            *w++ = *r == 'n' ? '\n' : *r == 'r' ? '\r' : *r;
        } else
            *w++ = *r;
    }
    *w = 0;
}

static int read_service_file(const char *path, service *s)
{
    FILE *f = fopen(path, "r");
    if (!f)
        return -1;
    memset(s, 0, sizeof(*s));
    s->status = SERVICE_STOPPED;
    char line[TEXT_MAX * 2];
    while (fgets(line, sizeof(line), f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *eq = strchr(line, '=');
        if (!eq)
            continue;
        *eq = 0;
        char *key = line, *val = eq + 1;
        unescape(val);
        if (!strcmp(key, "name")) copy_text(s->name, sizeof(s->name), val);
        else if (!strcmp(key, "display_name")) copy_text(s->display_name, sizeof(s->display_name), val);
        else if (!strcmp(key, "binary_path")) copy_text(s->binary_path, sizeof(s->binary_path), val);
        else if (!strcmp(key, "service_type")) s->service_type = (DWORD)strtoul(val, NULL, 10);
        else if (!strcmp(key, "start_type")) s->start_type = (DWORD)strtoul(val, NULL, 10);
        else if (!strcmp(key, "error_control")) s->error_control = (DWORD)strtoul(val, NULL, 10);
        else if (!strcmp(key, "status")) s->status = (DWORD)strtoul(val, NULL, 10);
        else if (!strcmp(key, "account")) copy_text(s->account, sizeof(s->account), val);
        else if (!strcmp(key, "dependencies")) copy_text(s->dependencies, sizeof(s->dependencies), val);
        else if (!strcmp(key, "description")) copy_text(s->description, sizeof(s->description), val);
        else if (!strcmp(key, "failure_reset_period")) s->reset_period = (DWORD)strtoul(val, NULL, 10);
        else if (!strcmp(key, "failure_reboot_msg")) copy_text(s->reboot_msg, sizeof(s->reboot_msg), val);
        else if (!strcmp(key, "failure_command")) copy_text(s->command, sizeof(s->command), val);
        else if (!strcmp(key, "stop_hangs")) s->stop_hangs = atoi(val);
        else if (!strcmp(key, "delete_pending")) s->delete_pending = atoi(val);
        else if (!strcmp(key, "failure_actions")) {
            char *p = val;
            while (*p && s->n_actions < MAX_ACTIONS) {
                char *end;
                s->actions[s->n_actions].type = (DWORD)strtoul(p, &end, 10);
                if (*end != '/')
                    break;
                s->actions[s->n_actions].delay = (DWORD)strtoul(end + 1, &end, 10);
                s->n_actions++;
                p = *end == ',' ? end + 1 : end;
            }
        }
    }
    fclose(f);
    return 0;
}

static int read_service(const char *name, service *s)
{
    char path[TEXT_MAX];
    service_path(name, path, sizeof(path));
    return read_service_file(path, s);
}

/* Reads the service behind an open service handle; sets 1060 when its file is gone. */
static int load(HANDLE h, service *s)
{
    sc_handle *sh = get_handle(h, H_SERVICE);
    if (!sh) {
        set_error(ERROR_INVALID_HANDLE);
        return -1;
    }
    if (read_service(sh->name, s) != 0) {
        set_error(ERROR_SERVICE_DOES_NOT_EXIST);
        return -1;
    }
    return 0;
}

/* ---- UTF-16 <-> UTF-8 for the W entry points ---- */

EXPORT char *scm_standin_to_utf8(const WCHAR *w)
{
    if (!w)
        return NULL;
    size_t n = 0;
    while (w[n])
        n++;
    char *out = malloc(n * 3 + 1), *o = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *o++ = (char)c;
        else if (c < 0x800) { *o++ = (char)(0xC0 | c >> 6); *o++ = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { *o++ = (char)(0xE0 | c >> 12); *o++ = (char)(0x80 | (c >> 6 & 0x3F)); *o++ = (char)(0x80 | (c & 0x3F)); }
        else { *o++ = (char)(0xF0 | c >> 18); *o++ = (char)(0x80 | (c >> 12 & 0x3F)); *o++ = (char)(0x80 | (c >> 6 & 0x3F)); *o++ = (char)(0x80 | (c & 0x3F)); }
    }
    *o = 0;
    return out;
}

/* Writes s as UTF-16 (with terminator) to out when out is not NULL; returns the WCHAR count without terminator. */
static size_t to_utf16(const char *s, WCHAR *out)
{
    size_t n = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p) {
        uint32_t c = *p++;
        if (c >= 0xF0 && p[0] && p[1] && p[2]) { c = (c & 0x07) << 18 | (p[0] & 0x3F) << 12 | (p[1] & 0x3F) << 6 | (p[2] & 0x3F); p += 3; }
        else if (c >= 0xE0 && p[0] && p[1]) { c = (c & 0x0F) << 12 | (p[0] & 0x3F) << 6 | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0 && p[0]) { c = (c & 0x1F) << 6 | (p[0] & 0x3F); p += 1; }
        if (c >= 0x10000) {
            if (out) { out[n] = (WCHAR)(0xD800 + ((c - 0x10000) >> 10)); out[n + 1] = (WCHAR)(0xDC00 + ((c - 0x10000) & 0x3FF)); }
            n += 2;
        } else {
            if (out) out[n] = (WCHAR)c;
            n++;
        }
    }
    if (out)
        out[n] = 0;
    return n;
}

/* ---- service control manager ---- */

static HANDLE open_scm(void)
{
    char dir[TEXT_MAX];
    state_dir(dir, sizeof(dir));
    ok();
    return new_handle(H_SCM, NULL);
}

EXPORT HANDLE OpenSCManagerA(const char *machine, const char *database, DWORD access) { return open_scm(); }
EXPORT HANDLE OpenSCManagerW(const WCHAR *machine, const WCHAR *database, DWORD access) { return open_scm(); }

static HANDLE open_service(HANDLE scm, const char *name)
{
    service s;
    if (!get_handle(scm, H_SCM)) { fail(ERROR_INVALID_HANDLE); return NULL; }
    if (!valid_name(name)) { fail(ERROR_INVALID_NAME); return NULL; }
    if (read_service(name, &s) != 0) { fail(ERROR_SERVICE_DOES_NOT_EXIST); return NULL; }
    ok();
    return new_handle(H_SERVICE, s.name);
}

EXPORT HANDLE OpenServiceA(HANDLE scm, const char *name, DWORD access) { return open_service(scm, name); }

EXPORT HANDLE OpenServiceW(HANDLE scm, const WCHAR *name, DWORD access)
{
    char *n = scm_standin_to_utf8(name);
    HANDLE h = open_service(scm, n);
    free(n);
    return h;
}

static HANDLE create_service(HANDLE scm, const char *name, const char *display, DWORD type, DWORD start,
                             DWORD error_control, const char *binary, const char *dependencies, const char *account)
{
    service s;
    if (!get_handle(scm, H_SCM)) { fail(ERROR_INVALID_HANDLE); return NULL; }
    if (!valid_name(name)) { fail(ERROR_INVALID_NAME); return NULL; }
    if (!binary || !*binary || start > SERVICE_DISABLED) { fail(ERROR_INVALID_PARAMETER); return NULL; }
    if (read_service(name, &s) == 0) {
        fail(s.delete_pending ? ERROR_SERVICE_MARKED_FOR_DELETE : ERROR_SERVICE_EXISTS);
        return NULL;
    }
    memset(&s, 0, sizeof(s));
    copy_text(s.name, sizeof(s.name), name);
    copy_text(s.display_name, sizeof(s.display_name), display && *display ? display : name);
    copy_text(s.binary_path, sizeof(s.binary_path), binary);
    copy_text(s.dependencies, sizeof(s.dependencies), dependencies);
    copy_text(s.account, sizeof(s.account), account && *account ? account : "LocalSystem");
    s.service_type = type;
    s.start_type = start;
    s.error_control = error_control;
    s.status = SERVICE_STOPPED;
    if (write_service(&s) != 0) { fail(ERROR_ACCESS_DENIED); return NULL; }
    ok();
    return new_handle(H_SERVICE, s.name);
}

EXPORT HANDLE CreateServiceA(HANDLE scm, const char *name, const char *display, DWORD access, DWORD type, DWORD start,
                             DWORD error_control, const char *binary, const char *load_order_group, DWORD *tag_id,
                             const char *dependencies, const char *account, const char *password)
{
    return create_service(scm, name, display, type, start, error_control, binary, dependencies, account);
}

EXPORT HANDLE CreateServiceW(HANDLE scm, const WCHAR *name, const WCHAR *display, DWORD access, DWORD type, DWORD start,
                             DWORD error_control, const WCHAR *binary, const WCHAR *load_order_group, DWORD *tag_id,
                             const WCHAR *dependencies, const WCHAR *account, const WCHAR *password)
{
    char *n = scm_standin_to_utf8(name), *d = scm_standin_to_utf8(display), *b = scm_standin_to_utf8(binary), *dep = scm_standin_to_utf8(dependencies), *a = scm_standin_to_utf8(account);
    HANDLE h = create_service(scm, n, d, type, start, error_control, b, dep, a);
    free(n); free(d); free(b); free(dep); free(a);
    return h;
}

EXPORT BOOL DeleteService(HANDLE h)
{
    service s;
    if (load(h, &s) != 0)
        return 0;
    if (s.delete_pending)
        return fail(ERROR_SERVICE_MARKED_FOR_DELETE);
    s.delete_pending = 1;
    write_service(&s);
    return ok();
}

EXPORT BOOL CloseServiceHandle(HANDLE p)
{
    sc_handle *h = NULL;
    int kinds[] = { H_SCM, H_SERVICE, H_LOCK };
    for (int i = 0; i < 3 && !h; i++)
        h = get_handle(p, kinds[i]);
    if (!h)
        return fail(ERROR_INVALID_HANDLE);
    if (h->kind == H_SERVICE) {
        int others = 0;
        for (sc_handle *o = open_handles; o; o = o->next)
            others += o != h && o->kind == H_SERVICE && !strcasecmp(o->name, h->name);
        service s;
        char path[TEXT_MAX];
        service_path(h->name, path, sizeof(path));
        /* A service marked for deletion goes once no handle to it is open any more. */
        if (!others && read_service_file(path, &s) == 0 && s.delete_pending)
            unlink(path);
    }
    free_handle(h);
    return ok();
}

EXPORT HANDLE LockServiceDatabase(HANDLE scm)
{
    if (!get_handle(scm, H_SCM)) { fail(ERROR_INVALID_HANDLE); return NULL; }
    ok();
    return new_handle(H_LOCK, NULL);
}

EXPORT BOOL UnlockServiceDatabase(HANDLE lock)
{
    sc_handle *h = get_handle(lock, H_LOCK);
    if (!h)
        return fail(ERROR_INVALID_HANDLE);
    free_handle(h);
    return ok();
}

/* SERVICE_DESCRIPTION and SERVICE_FAILURE_ACTIONS with char* (A) or WCHAR* (W) strings. */
typedef struct { void *lpDescription; } SERVICE_DESCRIPTION;
typedef struct {
    DWORD dwResetPeriod;
    void *lpRebootMsg;
    void *lpCommand;
    DWORD cActions;
    SC_ACTION *lpsaActions;
} SERVICE_FAILURE_ACTIONS;

static BOOL change_config2(HANDLE h, DWORD level, void *info, int wide)
{
    service s;
    if (load(h, &s) != 0)
        return 0;
    if (!info)
        return fail(ERROR_INVALID_PARAMETER);
    char *text;
    if (level == SERVICE_CONFIG_DESCRIPTION) {
        SERVICE_DESCRIPTION *d = info;
        if (d->lpDescription) { /* NULL leaves the description unchanged */
            text = wide ? scm_standin_to_utf8(d->lpDescription) : strdup(d->lpDescription);
            copy_text(s.description, sizeof(s.description), text);
            free(text);
        }
    } else if (level == SERVICE_CONFIG_FAILURE_ACTIONS) {
        SERVICE_FAILURE_ACTIONS *fa = info;
        if (fa->lpsaActions) { /* NULL leaves actions and reset period unchanged */
            if (fa->cActions > MAX_ACTIONS)
                return fail(ERROR_INVALID_PARAMETER);
            for (DWORD i = 0; i < fa->cActions; i++)
                if (fa->lpsaActions[i].type == SC_ACTION_REBOOT && !shutdown_privilege_enabled)
                    return fail(ERROR_ACCESS_DENIED);
            s.n_actions = (int)fa->cActions;
            memcpy(s.actions, fa->lpsaActions, fa->cActions * sizeof(SC_ACTION));
            s.reset_period = fa->cActions ? fa->dwResetPeriod : 0;
        }
        if (fa->lpRebootMsg) {
            text = wide ? scm_standin_to_utf8(fa->lpRebootMsg) : strdup(fa->lpRebootMsg);
            copy_text(s.reboot_msg, sizeof(s.reboot_msg), text);
            free(text);
        }
        if (fa->lpCommand) {
            text = wide ? scm_standin_to_utf8(fa->lpCommand) : strdup(fa->lpCommand);
            copy_text(s.command, sizeof(s.command), text);
            free(text);
        }
    } else
        return fail(ERROR_INVALID_LEVEL);
    write_service(&s);
    return ok();
}

EXPORT BOOL ChangeServiceConfig2A(HANDLE h, DWORD level, void *info) { return change_config2(h, level, info, 0); }
EXPORT BOOL ChangeServiceConfig2W(HANDLE h, DWORD level, void *info) { return change_config2(h, level, info, 1); }

typedef struct {
    DWORD dwServiceType, dwCurrentState, dwControlsAccepted, dwWin32ExitCode,
          dwServiceSpecificExitCode, dwCheckPoint, dwWaitHint;
} SERVICE_STATUS;

static void fill_status(const service *s, SERVICE_STATUS *st)
{
    if (!st)
        return;
    memset(st, 0, sizeof(*st));
    st->dwServiceType = s->service_type;
    st->dwCurrentState = s->status;
    st->dwControlsAccepted = s->status == SERVICE_RUNNING ? SERVICE_ACCEPT_STOP : 0;
    st->dwWaitHint = (s->status == SERVICE_START_PENDING || s->status == SERVICE_STOP_PENDING) ? 2000 : 0;
}

EXPORT BOOL QueryServiceStatus(HANDLE h, SERVICE_STATUS *status)
{
    service s;
    if (load(h, &s) != 0)
        return 0;
    if (!status)
        return fail(ERROR_INVALID_PARAMETER);
    fill_status(&s, status);
    return ok();
}

static BOOL start_service(HANDLE h)
{
    service s;
    if (load(h, &s) != 0)
        return 0;
    if (s.start_type == SERVICE_DISABLED)
        return fail(ERROR_SERVICE_DISABLED);
    if (s.delete_pending)
        return fail(ERROR_SERVICE_MARKED_FOR_DELETE);
    if (s.status != SERVICE_STOPPED)
        return fail(ERROR_SERVICE_ALREADY_RUNNING);
    s.status = SERVICE_RUNNING;
    write_service(&s);
    return ok();
}

EXPORT BOOL StartServiceA(HANDLE h, DWORD argc, const char **argv) { return start_service(h); }
EXPORT BOOL StartServiceW(HANDLE h, DWORD argc, const WCHAR **argv) { return start_service(h); }

EXPORT BOOL ControlService(HANDLE h, DWORD control, SERVICE_STATUS *status)
{
    service s;
    if (load(h, &s) != 0)
        return 0;
    if (control == SERVICE_CONTROL_INTERROGATE) {
        fill_status(&s, status);
        return s.status == SERVICE_STOPPED ? fail(ERROR_SERVICE_NOT_ACTIVE) : ok();
    }
    if (control != SERVICE_CONTROL_STOP)
        return fail(ERROR_INVALID_SERVICE_CONTROL);
    if (s.status == SERVICE_STOPPED) {
        fill_status(&s, status);
        return fail(ERROR_SERVICE_NOT_ACTIVE);
    }
    if (s.status == SERVICE_STOP_PENDING) {
        fill_status(&s, status);
        return fail(ERROR_SERVICE_CANNOT_ACCEPT_CTRL);
    }
    /* stop_hangs=1 stands in for a service that never reports it has stopped. */
    s.status = s.stop_hangs ? SERVICE_STOP_PENDING : SERVICE_STOPPED;
    write_service(&s);
    fill_status(&s, status);
    return ok();
}

/* QUERY_SERVICE_CONFIG: fixed part, then the strings packed behind it in the caller's buffer. */
typedef struct {
    DWORD dwServiceType, dwStartType, dwErrorControl;
    void *lpBinaryPathName, *lpLoadOrderGroup;
    DWORD dwTagId;
    void *lpDependencies, *lpServiceStartName, *lpDisplayName;
} QUERY_SERVICE_CONFIG;

static size_t text_size(const char *s, int wide)
{
    return wide ? (to_utf16(s, NULL) + 1) * sizeof(WCHAR) : strlen(s) + 1;
}

static void *pack_text(char **at, const char *s, int wide, int double_nul)
{
    void *start = *at;
    if (wide) {
        size_t n = to_utf16(s, (WCHAR *)*at);
        *at += (n + 1) * sizeof(WCHAR);
        if (double_nul) { *(WCHAR *)*at = 0; *at += sizeof(WCHAR); }
    } else {
        strcpy(*at, s);
        *at += strlen(s) + 1;
        if (double_nul) *(*at)++ = 0;
    }
    return start;
}

static BOOL query_config(HANDLE h, QUERY_SERVICE_CONFIG *cfg, DWORD size, DWORD *needed, int wide)
{
    service s;
    if (load(h, &s) != 0)
        return 0;
    size_t nul = wide ? sizeof(WCHAR) : 1;
    size_t need = sizeof(QUERY_SERVICE_CONFIG) + text_size(s.binary_path, wide) + text_size("", wide)
                  + text_size(s.dependencies, wide) + nul + text_size(s.account, wide) + text_size(s.display_name, wide);
    if (needed)
        *needed = (DWORD)need;
    if (!cfg || size < need)
        return fail(ERROR_INSUFFICIENT_BUFFER);
    memset(cfg, 0, need);
    cfg->dwServiceType = s.service_type;
    cfg->dwStartType = s.start_type;
    cfg->dwErrorControl = s.error_control;
    char *at = (char *)(cfg + 1);
    cfg->lpBinaryPathName = pack_text(&at, s.binary_path, wide, 0);
    cfg->lpLoadOrderGroup = pack_text(&at, "", wide, 0);
    cfg->lpDependencies = pack_text(&at, s.dependencies, wide, 1);
    cfg->lpServiceStartName = pack_text(&at, s.account, wide, 0);
    cfg->lpDisplayName = pack_text(&at, s.display_name, wide, 0);
    return ok();
}

EXPORT BOOL QueryServiceConfigA(HANDLE h, QUERY_SERVICE_CONFIG *cfg, DWORD size, DWORD *needed) { return query_config(h, cfg, size, needed, 0); }
EXPORT BOOL QueryServiceConfigW(HANDLE h, QUERY_SERVICE_CONFIG *cfg, DWORD size, DWORD *needed) { return query_config(h, cfg, size, needed, 1); }

/* Copies text into buffer of *cch characters; *cch gets the length without terminator. */
static BOOL return_name(const char *text, void *buffer, DWORD *cch, int wide)
{
    if (!cch)
        return fail(ERROR_INVALID_PARAMETER);
    size_t len = wide ? to_utf16(text, NULL) : strlen(text);
    if (!buffer || *cch <= len) {
        *cch = (DWORD)len;
        return fail(ERROR_INSUFFICIENT_BUFFER);
    }
    if (wide)
        to_utf16(text, buffer);
    else
        strcpy(buffer, text);
    *cch = (DWORD)len;
    return ok();
}

static BOOL display_name(HANDLE scm, const char *name, void *buffer, DWORD *cch, int wide)
{
    service s;
    if (!get_handle(scm, H_SCM))
        return fail(ERROR_INVALID_HANDLE);
    if (!valid_name(name) || read_service(name, &s) != 0)
        return fail(ERROR_SERVICE_DOES_NOT_EXIST);
    return return_name(s.display_name, buffer, cch, wide);
}

EXPORT BOOL GetServiceDisplayNameA(HANDLE scm, const char *name, char *buffer, DWORD *cch) { return display_name(scm, name, buffer, cch, 0); }

EXPORT BOOL GetServiceDisplayNameW(HANDLE scm, const WCHAR *name, WCHAR *buffer, DWORD *cch)
{
    char *n = scm_standin_to_utf8(name);
    BOOL r = display_name(scm, n, buffer, cch, 1);
    free(n);
    return r;
}

static BOOL key_name(HANDLE scm, const char *display, void *buffer, DWORD *cch, int wide)
{
    char dir[TEXT_MAX], path[TEXT_MAX * 2];
    service s;
    if (!get_handle(scm, H_SCM))
        return fail(ERROR_INVALID_HANDLE);
    state_dir(dir, sizeof(dir));
    DIR *d = opendir(dir);
    struct dirent *e;
    while (d && display && (e = readdir(d))) {
        size_t n = strlen(e->d_name);
        if (n < 8 || strcmp(e->d_name + n - 8, ".service"))
            continue;
        snprintf(path, sizeof(path), "%s/%s", dir, e->d_name);
        if (read_service_file(path, &s) == 0 && !strcasecmp(s.display_name, display)) {
            closedir(d);
            return return_name(s.name, buffer, cch, wide);
        }
    }
    if (d)
        closedir(d);
    return fail(ERROR_SERVICE_DOES_NOT_EXIST);
}

EXPORT BOOL GetServiceKeyNameA(HANDLE scm, const char *display, char *buffer, DWORD *cch) { return key_name(scm, display, buffer, cch, 0); }

EXPORT BOOL GetServiceKeyNameW(HANDLE scm, const WCHAR *display, WCHAR *buffer, DWORD *cch)
{
    char *n = scm_standin_to_utf8(display);
    BOOL r = key_name(scm, n, buffer, cch, 1);
    free(n);
    return r;
}

/* ---- token privileges: only SeShutdownPrivilege, which a reboot failure action needs ---- */

typedef struct { DWORD LowPart; int32_t HighPart; } LUID;
typedef struct { LUID Luid; DWORD Attributes; } LUID_AND_ATTRIBUTES;
typedef struct { DWORD PrivilegeCount; LUID_AND_ATTRIBUTES Privileges[1]; } TOKEN_PRIVILEGES;

EXPORT BOOL OpenProcessToken(HANDLE process, DWORD access, HANDLE *token)
{
    if (!token)
        return fail(ERROR_INVALID_PARAMETER);
    *token = new_handle(H_TOKEN, NULL);
    return ok();
}

/* Closes a token handle for the kernel32 stand-in's CloseHandle; 0 when h is not one. */
EXPORT BOOL scm_standin_close_token(HANDLE h)
{
    sc_handle *t = get_handle(h, H_TOKEN);
    if (!t)
        return 0;
    free_handle(t);
    return 1;
}

static BOOL lookup_privilege(const char *name, LUID *luid)
{
    if (!name || !luid)
        return fail(ERROR_INVALID_PARAMETER);
    if (strcasecmp(name, "SeShutdownPrivilege"))
        return fail(ERROR_NO_SUCH_PRIVILEGE);
    luid->LowPart = SE_SHUTDOWN_LUID;
    luid->HighPart = 0;
    return ok();
}

EXPORT BOOL LookupPrivilegeValueA(const char *system, const char *name, LUID *luid) { return lookup_privilege(name, luid); }

EXPORT BOOL LookupPrivilegeValueW(const WCHAR *system, const WCHAR *name, LUID *luid)
{
    char *n = scm_standin_to_utf8(name);
    BOOL r = lookup_privilege(n, luid);
    free(n);
    return r;
}

EXPORT BOOL AdjustTokenPrivileges(HANDLE token, BOOL disable_all, TOKEN_PRIVILEGES *state, DWORD length,
                                  TOKEN_PRIVILEGES *previous, DWORD *return_length)
{
    if (!get_handle(token, H_TOKEN))
        return fail(ERROR_INVALID_HANDLE);
    int before = shutdown_privilege_enabled, unknown = 0;
    if (disable_all)
        shutdown_privilege_enabled = 0;
    else if (!state)
        return fail(ERROR_INVALID_PARAMETER);
    else
        for (DWORD i = 0; i < state->PrivilegeCount; i++) {
            LUID_AND_ATTRIBUTES *p = &state->Privileges[i];
            if (p->Luid.LowPart == SE_SHUTDOWN_LUID && p->Luid.HighPart == 0)
                shutdown_privilege_enabled = (p->Attributes & SE_PRIVILEGE_ENABLED) != 0;
            else
                unknown = 1;
        }
    DWORD prev_size = before != shutdown_privilege_enabled ? sizeof(TOKEN_PRIVILEGES) : sizeof(DWORD);
    if (return_length)
        *return_length = previous ? prev_size : 0;
    if (previous) {
        if (length < prev_size) {
            shutdown_privilege_enabled = before;
            return fail(ERROR_INSUFFICIENT_BUFFER);
        }
        previous->PrivilegeCount = before != shutdown_privilege_enabled;
        if (previous->PrivilegeCount) {
            previous->Privileges[0].Luid.LowPart = SE_SHUTDOWN_LUID;
            previous->Privileges[0].Luid.HighPart = 0;
            previous->Privileges[0].Attributes = before ? SE_PRIVILEGE_ENABLED : 0;
        }
    }
    /* Like Windows: succeeds, but reports privileges the token does not hold. */
    set_error(unknown ? ERROR_NOT_ALL_ASSIGNED : ERROR_SUCCESS);
    return 1;
}
