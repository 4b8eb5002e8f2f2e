/*
 * Stand-in for the few Windows kernel32.dll calls that Ixdalin.Win32 (Kernel) and the Service
 * Installer (251) make, on Linux: GetLastError (the last error that the advapi32 stand-in set),
 * GetCurrentProcess, CloseHandle (token handles of the advapi32 stand-in and file mappings),
 * GetCurrentThreadId, SetEnvironmentVariableW and SetDllDirectoryW; and the file mapping calls of
 * ObjectRepository's file storage (247): CreateFileMappingA (the name Mono finds for its CharSet.Auto
 * import), MapViewOfFile and UnmapViewOfFile, which mmap the file whose descriptor Mono hands out as a
 * FileStream's handle.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <unistd.h>

#include "standin.h"

EXPORT DWORD GetLastError(void) { return scm_standin_get_last_error(); }

EXPORT HANDLE GetCurrentProcess(void) { return (HANDLE)(intptr_t)-1; }

EXPORT DWORD GetCurrentThreadId(void) { return (DWORD)syscall(SYS_gettid); }

static BOOL close_mapping(HANDLE h);

EXPORT BOOL CloseHandle(HANDLE h)
{
    if (h == (HANDLE)(intptr_t)-1 || scm_standin_close_token(h) || close_mapping(h))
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

/* ---- file mappings: a mapping handle keeps a duplicate of the file descriptor (so it outlives the
   file handle, as on Windows), its protection and size; each view is an mmap of that descriptor. ---- */

#define ERROR_ACCESS_DENIED 5
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INVALID_ADDRESS 487
#define ERROR_FILE_INVALID 1006
#define ERROR_MAPPED_ALIGNMENT 1132

#define PAGE_READONLY 0x02
#define PAGE_READWRITE 0x04
#define PAGE_WRITECOPY 0x08
#define PAGE_EXECUTE_READ 0x20
#define PAGE_EXECUTE_READWRITE 0x40
#define PAGE_EXECUTE_WRITECOPY 0x80
#define FILE_MAP_COPY 0x01
#define FILE_MAP_WRITE 0x02
#define FILE_MAP_EXECUTE 0x20
#define ALLOCATION_GRANULARITY 65536 /* view offsets are multiples of this, as on Windows */
#define MAPPING_MAGIC 0x4d415048u

typedef struct mapping {
    DWORD magic;
    int fd;
    DWORD protect;
    uint64_t size;
    struct mapping *next;
} mapping;

typedef struct view {
    void *base;
    size_t length;
    struct view *next;
} view;

static pthread_mutex_t mapping_lock = PTHREAD_MUTEX_INITIALIZER;
static mapping *mappings;
static view *views;

static void *fail_null(DWORD code)
{
    scm_standin_set_last_error(code);
    return NULL;
}

static mapping *find_mapping(HANDLE h)
{
    for (mapping *m = mappings; m; m = m->next)
        if (m == h && m->magic == MAPPING_MAGIC)
            return m;
    return NULL;
}

/* lpAttributes and the name are ignored: every mapping is private to its handle. */
static HANDLE create_file_mapping(HANDLE file, DWORD protect, DWORD max_high, DWORD max_low)
{
    int fd = (int)(intptr_t)file;
    struct stat st;
    DWORD page = protect & 0xff;
    int writable = page == PAGE_READWRITE || page == PAGE_EXECUTE_READWRITE;
    if (fd < 0 || fstat(fd, &st) != 0)
        return fail_null(ERROR_INVALID_HANDLE);
    if (page != PAGE_READONLY && page != PAGE_WRITECOPY && page != PAGE_EXECUTE_READ && page != PAGE_EXECUTE_WRITECOPY && !writable)
        return fail_null(ERROR_INVALID_PARAMETER);
    uint64_t size = ((uint64_t)max_high << 32) | max_low;
    if (size == 0) {
        /* A size of 0 maps the whole file; Windows refuses an empty file. */
        if (st.st_size == 0)
            return fail_null(ERROR_FILE_INVALID);
        size = (uint64_t)st.st_size;
    } else if (size > (uint64_t)st.st_size) {
        /* A larger mapping grows the file when it may be written, else there is nothing to map. */
        if (!writable)
            return fail_null(ERROR_NOT_ENOUGH_MEMORY);
        if (ftruncate(fd, (off_t)size) != 0)
            return fail_null(errno == EBADF || errno == EINVAL ? ERROR_ACCESS_DENIED : ERROR_NOT_ENOUGH_MEMORY);
    }
    int copy = fcntl(fd, F_DUPFD_CLOEXEC, 0);
    if (copy < 0)
        return fail_null(ERROR_NOT_ENOUGH_MEMORY);
    mapping *m = calloc(1, sizeof(mapping));
    m->magic = MAPPING_MAGIC;
    m->fd = copy;
    m->protect = page;
    m->size = size;
    pthread_mutex_lock(&mapping_lock);
    m->next = mappings;
    mappings = m;
    pthread_mutex_unlock(&mapping_lock);
    scm_standin_set_last_error(0);
    return m;
}

EXPORT HANDLE CreateFileMappingA(HANDLE file, void *attributes, DWORD protect, DWORD max_high, DWORD max_low, const char *name)
{
    return create_file_mapping(file, protect, max_high, max_low);
}

/* Closes a mapping handle for CloseHandle; 0 when h is not one. Views stay mapped. */
static BOOL close_mapping(HANDLE h)
{
    pthread_mutex_lock(&mapping_lock);
    for (mapping **pp = &mappings; *pp; pp = &(*pp)->next)
        if (*pp == h && (*pp)->magic == MAPPING_MAGIC) {
            mapping *m = *pp;
            *pp = m->next;
            pthread_mutex_unlock(&mapping_lock);
            close(m->fd);
            m->magic = 0;
            free(m);
            return 1;
        }
    pthread_mutex_unlock(&mapping_lock);
    return 0;
}

/* FILE_MAP_WRITE (also in FILE_MAP_ALL_ACCESS) gives a shared read-write view, FILE_MAP_COPY a
   private copy-on-write one, otherwise the view is read-only. 0 bytes maps to the end of the mapping. */
EXPORT void *MapViewOfFile(HANDLE h, DWORD access, DWORD offset_high, DWORD offset_low, size_t bytes)
{
    pthread_mutex_lock(&mapping_lock);
    mapping *m = find_mapping(h);
    if (!m) {
        pthread_mutex_unlock(&mapping_lock);
        return fail_null(ERROR_INVALID_HANDLE);
    }
    int fd = m->fd;
    DWORD protect = m->protect;
    uint64_t size = m->size;
    pthread_mutex_unlock(&mapping_lock);

    uint64_t offset = ((uint64_t)offset_high << 32) | offset_low;
    int write = (access & FILE_MAP_WRITE) != 0, copy = !write && (access & FILE_MAP_COPY);
    int exec = (access & FILE_MAP_EXECUTE) != 0;
    if ((write && protect != PAGE_READWRITE && protect != PAGE_EXECUTE_READWRITE)
        || (exec && protect != PAGE_EXECUTE_READ && protect != PAGE_EXECUTE_READWRITE && protect != PAGE_EXECUTE_WRITECOPY))
        return fail_null(ERROR_ACCESS_DENIED);
    if (offset % ALLOCATION_GRANULARITY)
        return fail_null(ERROR_MAPPED_ALIGNMENT);
    if (bytes == 0)
        bytes = offset < size ? (size_t)(size - offset) : 0;
    if (bytes == 0 || offset + bytes > size)
        return fail_null(ERROR_ACCESS_DENIED);

    int prot = PROT_READ | (write || copy ? PROT_WRITE : 0) | (exec ? PROT_EXEC : 0);
    void *base = mmap(NULL, bytes, prot, copy ? MAP_PRIVATE : MAP_SHARED, fd, (off_t)offset);
    if (base == MAP_FAILED)
        return fail_null(errno == EACCES ? ERROR_ACCESS_DENIED : errno == ENOMEM ? ERROR_NOT_ENOUGH_MEMORY : ERROR_INVALID_PARAMETER);
    view *v = malloc(sizeof(view));
    v->base = base;
    v->length = bytes;
    pthread_mutex_lock(&mapping_lock);
    v->next = views;
    views = v;
    pthread_mutex_unlock(&mapping_lock);
    scm_standin_set_last_error(0);
    return base;
}

EXPORT BOOL UnmapViewOfFile(const void *base)
{
    pthread_mutex_lock(&mapping_lock);
    for (view **pp = &views; *pp; pp = &(*pp)->next)
        if ((*pp)->base == base) {
            view *v = *pp;
            *pp = v->next;
            pthread_mutex_unlock(&mapping_lock);
            munmap(v->base, v->length);
            free(v);
            return 1;
        }
    pthread_mutex_unlock(&mapping_lock);
    scm_standin_set_last_error(ERROR_INVALID_ADDRESS);
    return 0;
}
