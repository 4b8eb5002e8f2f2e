/*
 * Stand-in for the native MPEG exporter (MpegExporter.dll) behind 204 (MpegExporterManaged) on Linux. There is no
 * encoder or multiplexer here: the exporter copies the recorded stream it is given (a file) to the target file as it
 * is, the raw stream, for both formats (elementary stream and program stream), on its own thread. While copying it
 * reports progress as the recording time reached, the start time plus the share of the bytes copied of the span
 * start..end (FILETIME, 100 ns ticks since 1601 UTC); the last report is the end time, which is completion.
 * mpegExporter_Close stops an export still running and waits for its thread. README.md describes the calls.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

#define FORMAT_ES 0
#define FORMAT_PS 1

#define MPEG_OK 0
#define MPEG_ERR_FORMAT 1
#define MPEG_ERR_SOURCE 2
#define MPEG_ERR_TARGET 3
#define MPEG_ERR_WRITE 4
#define MPEG_ERR_CANCELLED 5

typedef void (*progress_callback)(uint64_t lastExportedTimeUtc);

typedef struct IMpegExporter {
    pthread_t thread;
    FILE *source, *target;
    uint64_t start, end;
    progress_callback progress;
    volatile int cancel;
    volatile int result;
    volatile int running;
} IMpegExporter;

static void *export_thread(void *arg)
{
    IMpegExporter *e = arg;
    char buffer[65536];
    long total, done = 0;
    fseek(e->source, 0, SEEK_END);
    total = ftell(e->source);
    fseek(e->source, 0, SEEK_SET);
    e->result = MPEG_OK;
    for (;;) {
        if (e->cancel) {
            e->result = MPEG_ERR_CANCELLED;
            break;
        }
        size_t n = fread(buffer, 1, sizeof buffer, e->source);
        if (n == 0)
            break;
        if (fwrite(buffer, 1, n, e->target) != n) {
            e->result = MPEG_ERR_WRITE;
            break;
        }
        done += (long)n;
        if (e->progress && done < total)
            e->progress(e->start + (uint64_t)((double)(e->end - e->start) * done / total));
    }
    fclose(e->source);
    if (fclose(e->target) != 0 && e->result == MPEG_OK)
        e->result = MPEG_ERR_WRITE;
    if (e->result == MPEG_OK && e->progress)
        e->progress(e->end);
    e->running = 0;
    return NULL;
}

/* Starts the export of sourcePath to targetPath; NULL with *error set when it cannot start. */
EXPORT IMpegExporter *mpegExporter_Create(int format, const char *sourcePath, const char *targetPath, uint64_t startUtc,
                                          uint64_t endUtc, progress_callback progress, int *error)
{
    if (format != FORMAT_ES && format != FORMAT_PS) {
        *error = MPEG_ERR_FORMAT;
        return NULL;
    }
    FILE *source = sourcePath ? fopen(sourcePath, "rb") : NULL;
    if (!source) {
        *error = MPEG_ERR_SOURCE;
        return NULL;
    }
    FILE *target = targetPath ? fopen(targetPath, "wb") : NULL;
    if (!target) {
        fclose(source);
        *error = MPEG_ERR_TARGET;
        return NULL;
    }
    IMpegExporter *e = calloc(1, sizeof *e);
    e->source = source;
    e->target = target;
    e->start = startUtc;
    e->end = endUtc > startUtc ? endUtc : startUtc;
    e->progress = progress;
    e->running = 1;
    if (pthread_create(&e->thread, NULL, export_thread, e) != 0) {
        fclose(source);
        fclose(target);
        free(e);
        *error = MPEG_ERR_WRITE;
        return NULL;
    }
    *error = MPEG_OK;
    return e;
}


EXPORT void mpegExporter_Close(IMpegExporter *e)
{
    if (!e)
        return;
    e->cancel = 1;
    pthread_join(e->thread, NULL);
    free(e);
}
