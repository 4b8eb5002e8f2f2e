/*
 * Stand-in for the native ntcp.dll (NTCP/VRC camera protocol) on Linux: the 31 Cdecl calls that
 * 249 ntcpsdk.NET (WrapperNTCP.cs) P/Invokes. No network is used. Cameras are folders under
 * $NTCP_STANDIN_DIR (default $HOME/.ntcp-standin); README.md beside this file describes them:
 *   <ip>_<port>/                      a camera; vrcClient_Open to an address without one times out
 *   <ip>_<port>/ch<channel>_cmd<code>.bin   the payload last sent with that command (answered back
 *                                    when the command is sent without a payload)
 *   <ip>_<port>/stream_ch<channel>_cmd<code>/     the frames a stream with that stream code delivers, in name order
 *   receiver_<port>/                  the events waiting for a vrcReceiver on that port, one file an event
 * Handles (clients, receivers, accepted connections) are slots of a table that live until the
 * process ends, so a handle closed on one thread is still safe to pass on another.
 * The Interpreter_* calls build and read TLV buffers: per entry int32 code, int32 size, data.
 */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <dirent.h>
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

/* NtcpError (249 Base/NtcpError.cs) */
#define NTCP_OK 0
#define NTCP_ERR_NULL_POINTER 2
#define NTCP_ERR_MALLOC 3
#define NTCP_ERR_INVALID_PARAMETER 5
#define NTCP_ERR_NOT_INITIALIZED 6
#define NTCP_ERR_PARAMETER_CODE_NOT_FOUND 8
#define NTCP_ERR_BUFFER_CORRUPTED 9
#define NTCP_ERR_BUFFER_TOO_SMALL 10
#define NTCP_ERR_SOCKET_BIND 13
#define NTCP_ERR_SOCKET_TIMEOUT 15
#define NTCP_ERR_SOCKET_CLOSED 16
#define NTCP_ERR_INVALID_IP 18
#define NTCP_ERR_NO_CONNECTION_AVAILABLE 21
#define NTCP_ERR_STREAMING_MAX_REACHED 52
#define NTCP_ERR_TLS_CERT_VERIFY 60
/* CameraError / Codes.ML_ERROR (249 Base/CameraError.cs, Codes/Codes.cs) */
#define ML_ERR_INVALID_COMMAND_CODE 50001
#define ML_ERR_TIMEOUT 50020
#define ML_ERR_TRIGGER_INVALID 50205
#define ML_ERR_NO_NEW_IMAGES 51000
#define ML_ERR_NO_NEW_TRANSIT 51100

#define MAX_HANDLES 1024
#define MAX_STREAMS 64
#define MAX_EVENTS 256

enum kind { K_FREE, K_CLIENT, K_RECEIVER, K_CONNECTION };

struct slot {
    enum kind kind;
    int open;
    char dir[1024];          /* camera folder (client) or receiver folder */
    int channel;
    int tls_init, tls_verify, tls_verify_host, tls_min_version;
    int timeout_ms;          /* receiver: how long a wait for a connection lasts */
    char ca_file[1024];
    char *events[MAX_EVENTS]; /* connection: event files taken at accept time */
    int event_count, event_next;
};

struct stream {
    int used, running;
    int client;
    int channel, stop_code, stream_code, fifo_size;
    char delivered[256];     /* name of the last frame handed out */
};

static struct slot slots[MAX_HANDLES];
static struct stream streams[MAX_STREAMS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static const char *root_dir(char *buf, size_t n)
{
    const char *dir = getenv("NTCP_STANDIN_DIR");
    if (dir && *dir)
        snprintf(buf, n, "%s", dir);
    else
        snprintf(buf, n, "%s/.ntcp-standin", getenv("HOME") ? getenv("HOME") : "/tmp");
    mkdir(buf, 0755);
    return buf;
}

static int is_dir(const char *path)
{
    struct stat st;
    return stat(path, &st) == 0 && S_ISDIR(st.st_mode);
}

static void *new_handle(enum kind kind)
{
    for (int i = 0; i < MAX_HANDLES; i++)
        if (slots[i].kind == K_FREE) {
            memset(&slots[i], 0, sizeof slots[i]);
            slots[i].kind = kind;
            slots[i].open = 1;
            return (void *)(intptr_t)(i + 1);
        }
    return NULL;
}

static struct slot *get_slot(void *h, enum kind kind)
{
    intptr_t i = (intptr_t)h - 1;
    if (i < 0 || i >= MAX_HANDLES || slots[i].kind != kind)
        return NULL;
    return &slots[i];
}

/* ---- files ---- */

static int read_file(const char *path, unsigned char **data, int *size)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return -1;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    *data = malloc(n > 0 ? n : 1);
    *size = (int)fread(*data, 1, n, f);
    fclose(f);
    return 0;
}

static int write_file(const char *path, const void *data, int size)
{
    FILE *f = fopen(path, "wb");
    if (!f)
        return -1;
    if (size > 0)
        fwrite(data, 1, size, f);
    fclose(f);
    return 0;
}

static int name_cmp(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }

/* The regular files of a folder, sorted by name; returns the count. */
static int list_files(const char *dir, char ***names)
{
    DIR *d = opendir(dir);
    int n = 0, cap = 16;
    *names = malloc(cap * sizeof(char *));
    if (!d)
        return 0;
    struct dirent *e;
    while ((e = readdir(d))) {
        char path[2048];
        struct stat st;
        snprintf(path, sizeof path, "%s/%s", dir, e->d_name);
        if (e->d_name[0] == '.' || stat(path, &st) != 0 || !S_ISREG(st.st_mode))
            continue;
        if (n == cap)
            *names = realloc(*names, (cap *= 2) * sizeof(char *));
        (*names)[n++] = strdup(e->d_name);
    }
    closedir(d);
    qsort(*names, n, sizeof(char *), name_cmp);
    return n;
}

static void free_names(char **names, int n)
{
    for (int i = 0; i < n; i++)
        free(names[i]);
    free(names);
}

/* ---- a command to a camera: a payload is stored, no payload answers the stored one ---- */

static int camera_command(const char *camera, int channel, int command, const void *tx, int tx_size,
                          void **rx, int *rx_size, int *internal_error)
{
    char path[2048];
    snprintf(path, sizeof path, "%s/ch%d_cmd%d.bin", camera, channel, command);
    if (internal_error)
        *internal_error = 0;
    if (tx && tx_size > 0) {
        if (write_file(path, tx, tx_size) != 0)
            return NTCP_ERR_SOCKET_CLOSED;
        if (rx) {
            *rx = NULL;
            *rx_size = 0;
        }
        return NTCP_OK;
    }
    if (!rx)
        return NTCP_OK; /* a plain execution command */
    unsigned char *data;
    int size;
    if (read_file(path, &data, &size) != 0) {
        if (internal_error)
            *internal_error = ML_ERR_INVALID_COMMAND_CODE;
        *rx = NULL;
        *rx_size = 0;
        return NTCP_OK;
    }
    *rx = data;
    *rx_size = size;
    return NTCP_OK;
}

EXPORT void vrc_free(void **ptr)
{
    if (ptr && *ptr) {
        free(*ptr);
        *ptr = NULL;
    }
}

/* ---- VRC client ---- */

EXPORT void *vrcClient_Open(const char *localIP, const char *remoteIP, unsigned short remotePort, int timeoutMs,
                            int channel, int runKeepAlive, int *socketError)
{
    struct in_addr addr;
    char root[1024], camera[1280];
    (void)localIP;
    (void)timeoutMs;
    (void)runKeepAlive;
    if (!remoteIP || inet_pton(AF_INET, remoteIP, &addr) != 1) {
        *socketError = NTCP_ERR_INVALID_IP;
        return NULL;
    }
    snprintf(camera, sizeof camera, "%s/%s_%u", root_dir(root, sizeof root), remoteIP, remotePort);
    if (!is_dir(camera)) {
        *socketError = NTCP_ERR_SOCKET_TIMEOUT;
        return NULL;
    }
    pthread_mutex_lock(&lock);
    void *h = new_handle(K_CLIENT);
    if (h) {
        struct slot *s = get_slot(h, K_CLIENT);
        snprintf(s->dir, sizeof s->dir, "%s", camera);
        s->channel = channel;
    }
    pthread_mutex_unlock(&lock);
    *socketError = h ? NTCP_OK : NTCP_ERR_MALLOC;
    return h;
}

/* The client of an open connection, or NULL with the code to return. */
static struct slot *client(void *h, int *err)
{
    struct slot *s = get_slot(h, K_CLIENT);
    if (!s) {
        *err = h ? NTCP_ERR_INVALID_PARAMETER : NTCP_ERR_NOT_INITIALIZED;
        return NULL;
    }
    if (!s->open || !is_dir(s->dir)) {
        *err = NTCP_ERR_SOCKET_CLOSED;
        return NULL;
    }
    return s;
}

EXPORT int vrcClient_Close(void **socket)
{
    struct slot *s = get_slot(socket ? *socket : NULL, K_CLIENT);
    if (!s)
        return NTCP_ERR_NOT_INITIALIZED;
    pthread_mutex_lock(&lock);
    s->open = 0;
    for (int i = 0; i < MAX_STREAMS; i++)
        if (streams[i].used && streams[i].client == (int)((intptr_t)*socket - 1))
            streams[i].running = 0;
    pthread_mutex_unlock(&lock);
    *socket = NULL;
    return NTCP_OK;
}

EXPORT int vrcClient_IsConnected(void *socket, int *isConnected)
{
    struct slot *s = get_slot(socket, K_CLIENT);
    if (!s)
        return NTCP_ERR_NOT_INITIALIZED;
    *isConnected = s->open && is_dir(s->dir);
    return NTCP_OK;
}

EXPORT int vrcClient_SetChannel(void *socket, int channel)
{
    int err;
    struct slot *s = client(socket, &err);
    if (!s)
        return err;
    s->channel = channel;
    return NTCP_OK;
}

EXPORT int vrcClient_NOP(void *socket)
{
    int err;
    return client(socket, &err) ? NTCP_OK : err;
}

EXPORT int vrcClient_SendCommand(void *socket, int command, void *buffer_tx, int buffer_tx_size, void **buffer_rx,
                                 int *buffer_rx_size, int *internal_error)
{
    int err;
    struct slot *s = client(socket, &err);
    if (!s)
        return err;
    /* vrcClient_SendCommandForNullRx binds the same entry with a NULL receive pointer */
    return camera_command(s->dir, s->channel, command, buffer_tx, buffer_tx_size, buffer_rx, buffer_rx_size,
                          internal_error);
}

/* Every camera on remotePort answers on channel 0; at most buffer_rx_max replies. */
EXPORT int vrcClient_SendCommandBroadcast(const char *localIP, short remotePort, int timeoutMs, int command,
                                          void *buffer_tx, int buffer_tx_size, void **buffer_rx, int *buffer_rx_size,
                                          int *buffer_rx_count, int buffer_rx_max, int *internal_error)
{
    char root[1024], suffix[16];
    (void)localIP;
    (void)timeoutMs;
    *buffer_rx_count = 0;
    *internal_error = 0;
    if (!buffer_rx || !buffer_rx_size)
        return NTCP_ERR_NULL_POINTER;
    snprintf(suffix, sizeof suffix, "_%u", (unsigned short)remotePort);
    DIR *d = opendir(root_dir(root, sizeof root));
    if (!d)
        return NTCP_OK;
    struct dirent *e;
    while ((e = readdir(d)) && *buffer_rx_count < buffer_rx_max) {
        size_t n = strlen(e->d_name), m = strlen(suffix);
        char camera[2048];
        if (n <= m || strcmp(e->d_name + n - m, suffix) != 0)
            continue;
        snprintf(camera, sizeof camera, "%s/%s", root, e->d_name);
        if (!is_dir(camera))
            continue;
        void *rx = NULL;
        int rx_size = 0, camera_error = 0;
        camera_command(camera, 0, command, buffer_tx, buffer_tx_size, &rx, &rx_size, &camera_error);
        if (camera_error != 0)
            continue; /* a camera without an answer stays silent */
        if (!rx)
            rx = malloc(1);
        buffer_rx[*buffer_rx_count] = rx;
        buffer_rx_size[*buffer_rx_count] = rx_size;
        (*buffer_rx_count)++;
    }
    closedir(d);
    return NTCP_OK;
}

/* ---- TLS: the settings are kept; the handshake checks them ---- */

EXPORT int vrcClient_TLS_Init(void *socket)
{
    int err;
    struct slot *s = client(socket, &err);
    if (!s)
        return err;
    s->tls_init = 1;
    return NTCP_OK;
}

#define TLS_SETTING(name, field)                              \
    EXPORT int name(void *socket, int value)                  \
    {                                                         \
        int err;                                              \
        struct slot *s = client(socket, &err);                \
        if (!s)                                               \
            return err;                                       \
        if (!s->tls_init)                                     \
            return NTCP_ERR_NOT_INITIALIZED;                  \
        s->field = value;                                     \
        return NTCP_OK;                                       \
    }
TLS_SETTING(vrcClient_TLS_SetMinVersion, tls_min_version)
TLS_SETTING(vrcClient_TLS_SetVerify, tls_verify)
TLS_SETTING(vrcClient_TLS_SetVerifyHost, tls_verify_host)

EXPORT int vrcClient_TLS_CAfile(void *socket, const char *path)
{
    int err;
    struct slot *s = client(socket, &err);
    if (!s)
        return err;
    if (!s->tls_init)
        return NTCP_ERR_NOT_INITIALIZED;
    if (!path || access(path, R_OK) != 0)
        return NTCP_ERR_INVALID_PARAMETER;
    snprintf(s->ca_file, sizeof s->ca_file, "%s", path);
    return NTCP_OK;
}

/* Verification on without a CA file cannot succeed. */
EXPORT int vrcClient_TLS_Handshake(void *socket, int timeoutMs)
{
    int err;
    (void)timeoutMs;
    struct slot *s = client(socket, &err);
    if (!s)
        return err;
    if (!s->tls_init)
        return NTCP_ERR_NOT_INITIALIZED;
    if ((s->tls_verify || s->tls_verify_host) && !s->ca_file[0])
        return NTCP_ERR_TLS_CERT_VERIFY;
    return NTCP_OK;
}

/* ---- streams: frames are the files of the camera's stream folder ---- */

EXPORT int NTCP_client_stream_start(void *clientHandle, int startCommandCode, void *startPayload, int startPayloadSize,
                                    int stopCommandCode, int streamCommandCode, int channel, int fifoSize,
                                    int *streamID, int *internalError)
{
    int err;
    struct slot *s = client(clientHandle, &err);
    *internalError = 0;
    if (!s)
        return err;
    err = camera_command(s->dir, channel, startCommandCode, startPayload, startPayloadSize, NULL, NULL, internalError);
    if (err != NTCP_OK)
        return err;
    pthread_mutex_lock(&lock);
    int id = -1;
    for (int i = 0; i < MAX_STREAMS && id < 0; i++)
        if (!streams[i].used)
            id = i;
    if (id >= 0) {
        struct stream *st = &streams[id];
        memset(st, 0, sizeof *st);
        st->used = st->running = 1;
        st->client = (int)((intptr_t)clientHandle - 1);
        st->channel = channel;
        st->stop_code = stopCommandCode;
        st->stream_code = streamCommandCode;
        st->fifo_size = fifoSize > 0 ? fifoSize : 1;
    }
    pthread_mutex_unlock(&lock);
    if (id < 0)
        return NTCP_ERR_STREAMING_MAX_REACHED;
    *streamID = id;
    return NTCP_OK;
}

static struct stream *get_stream(void *clientHandle, int streamID)
{
    if (streamID < 0 || streamID >= MAX_STREAMS || !streams[streamID].used || !streams[streamID].running ||
        streams[streamID].client != (int)((intptr_t)clientHandle - 1))
        return NULL;
    return &streams[streamID];
}

EXPORT int NTCP_client_stream_stop(void *clientHandle, int streamID)
{
    int err;
    struct slot *s = client(clientHandle, &err);
    if (!s)
        return err;
    pthread_mutex_lock(&lock);
    struct stream *st = get_stream(clientHandle, streamID);
    if (st) {
        camera_command(s->dir, st->channel, st->stop_code, NULL, 0, NULL, NULL, NULL);
        st->used = st->running = 0;
    }
    pthread_mutex_unlock(&lock);
    return st ? NTCP_OK : ML_ERR_TRIGGER_INVALID;
}

/* The oldest frame after the last one handed out, or with newest the last frame; the fifo keeps only
   the newest fifo_size frames, so older ones are skipped. */
static int stream_get(void *clientHandle, int streamID, void **payload, int *size, int newest)
{
    int err;
    struct slot *s = client(clientHandle, &err);
    if (!s)
        return err;
    pthread_mutex_lock(&lock);
    struct stream *st = get_stream(clientHandle, streamID);
    if (!st) {
        pthread_mutex_unlock(&lock);
        return ML_ERR_TRIGGER_INVALID;
    }
    char dir[2048], path[2400];
    char **names;
    snprintf(dir, sizeof dir, "%s/stream_ch%d_cmd%d", s->dir, st->channel, st->stream_code);
    int n = list_files(dir, &names), first = n, pick = -1;
    for (int i = 0; i < n; i++)
        if (strcmp(names[i], st->delivered) > 0) {
            first = i;
            break;
        }
    if (first < n - st->fifo_size)
        first = n - st->fifo_size;
    if (first < n)
        pick = newest ? n - 1 : first;
    int ret = ML_ERR_NO_NEW_IMAGES;
    if (pick >= 0) {
        unsigned char *data;
        snprintf(path, sizeof path, "%s/%s", dir, names[pick]);
        if (read_file(path, &data, size) == 0) {
            *payload = data;
            snprintf(st->delivered, sizeof st->delivered, "%s", names[pick]);
            ret = NTCP_OK;
        }
    }
    free_names(names, n);
    pthread_mutex_unlock(&lock);
    return ret;
}

EXPORT int NTCP_client_stream_get(void *clientHandle, int streamID, void **payload, int *size)
{
    return stream_get(clientHandle, streamID, payload, size, 0);
}

EXPORT int NTCP_client_stream_get_newest(void *clientHandle, int streamID, void **payload, int *size)
{
    return stream_get(clientHandle, streamID, payload, size, 1);
}

/* ---- VRC receiver: events are the files of receiver_<port> ---- */

EXPORT void *vrcReceiver_Open(const char *localIP, unsigned short localPort, int timeoutMs, int *socketError)
{
    struct in_addr addr;
    char root[1024];
    if (localIP && *localIP && inet_pton(AF_INET, localIP, &addr) != 1) {
        *socketError = NTCP_ERR_INVALID_IP;
        return NULL;
    }
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_HANDLES; i++)
        if (slots[i].kind == K_RECEIVER && slots[i].open && slots[i].channel == localPort) {
            pthread_mutex_unlock(&lock);
            *socketError = NTCP_ERR_SOCKET_BIND; /* the port is taken */
            return NULL;
        }
    void *h = new_handle(K_RECEIVER);
    if (h) {
        struct slot *s = get_slot(h, K_RECEIVER);
        snprintf(s->dir, sizeof s->dir, "%s/receiver_%u", root_dir(root, sizeof root), localPort);
        s->channel = localPort;
        s->timeout_ms = timeoutMs > 0 ? timeoutMs : 0;
        mkdir(s->dir, 0755);
    }
    pthread_mutex_unlock(&lock);
    *socketError = h ? NTCP_OK : NTCP_ERR_MALLOC;
    return h;
}

EXPORT int vrcReceiver_Close(void **socket)
{
    struct slot *s = get_slot(socket ? *socket : NULL, K_RECEIVER);
    if (!s)
        return NTCP_ERR_NOT_INITIALIZED;
    s->open = 0;
    *socket = NULL;
    return NTCP_OK;
}

/* Waits up to the receiver's timeout for events; a connection takes the events there at that time. */
EXPORT void *vrcReceiver_WaitConnection(void *socket, int *socketError)
{
    struct slot *s = get_slot(socket, K_RECEIVER);
    if (!s || !s->open) {
        *socketError = NTCP_ERR_SOCKET_CLOSED;
        return NULL;
    }
    int waited = 0, step = 10;
    for (;;) {
        char **names;
        int n = list_files(s->dir, &names);
        if (n > 0) {
            pthread_mutex_lock(&lock);
            void *h = new_handle(K_CONNECTION);
            if (h) {
                struct slot *c = get_slot(h, K_CONNECTION);
                for (int i = 0; i < n && c->event_count < MAX_EVENTS; i++) {
                    char from[2048], to[2600];
                    snprintf(from, sizeof from, "%s/%s", s->dir, names[i]);
                    snprintf(to, sizeof to, "%s/.taken.%p.%s", s->dir, h, names[i]);
                    if (rename(from, to) == 0)
                        c->events[c->event_count++] = strdup(to);
                }
            }
            pthread_mutex_unlock(&lock);
            free_names(names, n);
            *socketError = h ? NTCP_OK : NTCP_ERR_MALLOC;
            return h;
        }
        free_names(names, n);
        if (waited >= s->timeout_ms || !s->open)
            break;
        usleep(step * 1000);
        waited += step;
    }
    *socketError = s->open ? ML_ERR_TIMEOUT : NTCP_ERR_SOCKET_CLOSED;
    return NULL;
}

/* The next event of the connection; the sender closes the connection after its last event. */
EXPORT int vrcReceiver_RetrieveEventFromConnection(void *connection, void **buffer_rx, int *buffer_rx_size)
{
    struct slot *c = get_slot(connection, K_CONNECTION);
    if (!c || !c->open)
        return NTCP_ERR_NOT_INITIALIZED;
    if (c->event_next >= c->event_count)
        return NTCP_ERR_SOCKET_CLOSED;
    unsigned char *data;
    char *path = c->events[c->event_next++];
    int r = read_file(path, &data, buffer_rx_size);
    unlink(path);
    if (r != 0)
        return ML_ERR_NO_NEW_TRANSIT;
    *buffer_rx = data;
    return NTCP_OK;
}

EXPORT int vrcReceiver_CloseAcceptedConnection(void **connection)
{
    struct slot *c = get_slot(connection ? *connection : NULL, K_CONNECTION);
    if (!c)
        return NTCP_ERR_NOT_INITIALIZED;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < c->event_count; i++) {
        if (i >= c->event_next)
            unlink(c->events[i]);
        free(c->events[i]);
    }
    c->event_count = c->event_next = 0;
    c->open = 0;
    pthread_mutex_unlock(&lock);
    *connection = NULL;
    return NTCP_OK;
}

/* ---- Interpreter: TLV buffers (int32 code, int32 size, data) ---- */

static int tlv_set(void **pBuffer, int *size, int *used, const void *data, int datasize, int code, int allowRealloc)
{
    if (!pBuffer || !size || !used || (datasize > 0 && !data))
        return NTCP_ERR_NULL_POINTER;
    if (!*pBuffer)
        *used = 0, *size = 0;
    if (datasize < 0 || *used < 0 || *used > *size)
        return NTCP_ERR_INVALID_PARAMETER;
    int need = *used + 8 + datasize;
    if (!*pBuffer || need > *size) {
        if (!allowRealloc)
            return NTCP_ERR_BUFFER_TOO_SMALL;
        void *p = realloc(*pBuffer, need);
        if (!p)
            return NTCP_ERR_MALLOC;
        *pBuffer = p;
        *size = need;
    }
    unsigned char *at = (unsigned char *)*pBuffer + *used;
    int32_t head[2] = {code, datasize};
    memcpy(at, head, 8);
    if (datasize > 0)
        memcpy(at + 8, data, datasize);
    *used += 8 + datasize;
    return NTCP_OK;
}

/* Finds the entry of code; its data and size. */
static int tlv_find(int code, const void *pBuffer, int bufferSize, const unsigned char **data, int *datasize)
{
    if (!pBuffer)
        return NTCP_ERR_NULL_POINTER;
    const unsigned char *p = pBuffer;
    int pos = 0;
    while (pos + 8 <= bufferSize) {
        int32_t head[2];
        memcpy(head, p + pos, 8);
        if (head[1] < 0 || pos + 8 + head[1] > bufferSize)
            return NTCP_ERR_BUFFER_CORRUPTED;
        if (head[0] == code) {
            *data = p + pos + 8;
            *datasize = head[1];
            return NTCP_OK;
        }
        pos += 8 + head[1];
    }
    return pos == bufferSize ? NTCP_ERR_PARAMETER_CODE_NOT_FOUND : NTCP_ERR_BUFFER_CORRUPTED;
}

EXPORT int Interpreter_SetBuffer(void **pBuffer, int *BufferSize, int *BufferSizeUsed, void *pdata, int datasize, int code,
                                 int AllowRealloc)
{
    return tlv_set(pBuffer, BufferSize, BufferSizeUsed, pdata, datasize, code, AllowRealloc);
}

EXPORT int Interpreter_SetLong(void **pBuffer, int *BufferSize, int *BufferSizeUsed, int value, int code, int AllowRealloc)
{
    int32_t v = value;
    return tlv_set(pBuffer, BufferSize, BufferSizeUsed, &v, 4, code, AllowRealloc);
}

/* Type_sc_date_time: packed, 14 bytes */
EXPORT int Interpreter_SetDateTime(void **pBuffer, int *BufferSize, int *BufferSizeUsed, void *dt, int code, int AllowRealloc)
{
    return tlv_set(pBuffer, BufferSize, BufferSizeUsed, dt, 14, code, AllowRealloc);
}

EXPORT int Interpreter_GetBufferPtr(void **pData, int *DataWritten, int code, void *pBuffer, int BufferSize)
{
    const unsigned char *data;
    int size, r = tlv_find(code, pBuffer, BufferSize, &data, &size);
    if (r != NTCP_OK)
        return r;
    *pData = (void *)data;
    *DataWritten = size;
    return NTCP_OK;
}

/* An image entry starts with a Type_Tbanco header (ten int32: dim_x_banco at 16, dim_y_banco at 20); the
   pixels follow it. */
EXPORT int Interpreter_GetImagePtr(void **pData, int *DataWritten, int *sizeX, int *sizeY, int code, void *pBuffer,
                                   int BufferSize)
{
    const unsigned char *data;
    int size, r = tlv_find(code, pBuffer, BufferSize, &data, &size);
    if (r != NTCP_OK)
        return r;
    if (size < 40)
        return NTCP_ERR_BUFFER_CORRUPTED;
    int32_t x, y;
    memcpy(&x, data + 16, 4);
    memcpy(&y, data + 20, 4);
    *pData = (void *)(data + 40);
    *DataWritten = size - 40;
    *sizeX = x;
    *sizeY = y;
    return NTCP_OK;
}

EXPORT int Interpreter_GetLong(int *value, int code, void *pBuffer, int BufferSize)
{
    const unsigned char *data;
    int size, r = tlv_find(code, pBuffer, BufferSize, &data, &size);
    if (r != NTCP_OK)
        return r;
    if (size != 4)
        return NTCP_ERR_INVALID_PARAMETER;
    memcpy(value, data, 4);
    return NTCP_OK;
}

EXPORT int Interpreter_GetDateTime(void *dt, int code, void *pBuffer, int BufferSize)
{
    const unsigned char *data;
    int size, r = tlv_find(code, pBuffer, BufferSize, &data, &size);
    if (r != NTCP_OK)
        return r;
    if (size != 14)
        return NTCP_ERR_INVALID_PARAMETER;
    memcpy(dt, data, 14);
    return NTCP_OK;
}
