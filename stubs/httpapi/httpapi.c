/* Stand-in for the Windows HTTP Server API configuration calls (httpapi.dll) that 033's CertificateUtility makes:
 * HttpInitialize, HttpQueryServiceConfiguration, HttpSetServiceConfiguration and HttpDeleteServiceConfiguration for
 * SSL certificate bindings (HttpServiceConfigSslCertInfo) keyed by IPv4 address and port. A binding is a file
 * <ip>_<port> under $HTTPAPI_STANDIN_DIR (default $HOME/.httpapi-standin) holding the application id and the
 * certificate hash. It only records bindings: serving HTTPS is up to the listener (Mono's HttpListener reads the
 * port's certificate from ~/.config/.mono/httplistener/<port>.cer/.pvk). */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define EXPORT __attribute__((visibility("default")))
#define NO_ERROR 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_ALREADY_EXISTS 183
#define SSL_CERT_INFO 1

typedef struct { uint8_t b[16]; } guid_t;
typedef struct { void *pIpPort; } ssl_key;
typedef struct {
    int32_t SslHashLength; void *pSslHash; guid_t AppId; void *pSslCertStoreName;
    uint32_t DefaultCertCheckMode; int32_t DefaultRevocationFreshnessTime; int32_t DefaultRevocationUrlRetrievalTimeout;
    void *pDefaultSslCtlIdentifier; void *pDefaultSslCtlStoreName; uint32_t DefaultFlags;
} ssl_param;
typedef struct { ssl_key KeyDesc; ssl_param ParamDesc; } ssl_set;
typedef struct { int32_t QueryDesc; ssl_key KeyDesc; uint32_t dwToken; } ssl_query;

static void binding_path(const void *sockaddr, char *path, size_t size)
{
    const uint8_t *sa = sockaddr; /* family (2), port (2, network order), IPv4 address (4) */
    const char *dir = getenv("HTTPAPI_STANDIN_DIR");
    char home[512];
    if (!dir || !*dir) {
        snprintf(home, sizeof home, "%s/.httpapi-standin", getenv("HOME") ? getenv("HOME") : "/tmp");
        dir = home;
    }
    mkdir(dir, 0755);
    snprintf(path, size, "%s/%u.%u.%u.%u_%u", dir, sa[4], sa[5], sa[6], sa[7], (sa[2] << 8) | sa[3]);
}

EXPORT uint32_t HttpInitialize(uint32_t version, uint32_t flags, void *reserved)
{
    return NO_ERROR;
}

EXPORT uint32_t HttpQueryServiceConfiguration(void *service, int configId, void *pInput, int inputLength, void *pOutput,
                                              int outputLength, int *pReturnLength, void *overlapped)
{
    if (configId != SSL_CERT_INFO || !pInput)
        return ERROR_INVALID_PARAMETER;
    const ssl_query *query = pInput;
    char path[768];
    binding_path(query->KeyDesc.pIpPort, path, sizeof path);
    FILE *f = fopen(path, "rb");
    if (!f)
        return ERROR_FILE_NOT_FOUND;
    guid_t app; int32_t hashLength = 0; uint8_t hash[64];
    size_t ok = fread(&app, sizeof app, 1, f) + fread(&hashLength, 4, 1, f);
    if (ok != 2 || hashLength < 0 || hashLength > 64 || fread(hash, 1, hashLength, f) != (size_t)hashLength) {
        fclose(f);
        return ERROR_FILE_NOT_FOUND;
    }
    fclose(f);
    /* The answer: the set structure, then the hash it points to. */
    int need = (int)sizeof(ssl_set) + hashLength;
    if (pReturnLength)
        *pReturnLength = need;
    if (!pOutput || outputLength < need)
        return ERROR_INSUFFICIENT_BUFFER;
    ssl_set *set = pOutput;
    memset(set, 0, sizeof *set);
    set->KeyDesc.pIpPort = query->KeyDesc.pIpPort;
    set->ParamDesc.SslHashLength = hashLength;
    set->ParamDesc.pSslHash = (uint8_t *)pOutput + sizeof(ssl_set);
    set->ParamDesc.AppId = app;
    memcpy(set->ParamDesc.pSslHash, hash, hashLength);
    return NO_ERROR;
}

EXPORT uint32_t HttpSetServiceConfiguration(void *service, int configId, void *pConfig, int configLength, void *overlapped)
{
    if (configId != SSL_CERT_INFO || !pConfig)
        return ERROR_INVALID_PARAMETER;
    const ssl_set *set = pConfig;
    int32_t hashLength = set->ParamDesc.SslHashLength;
    if (hashLength < 0 || hashLength > 64)
        return ERROR_INVALID_PARAMETER;
    char path[768];
    binding_path(set->KeyDesc.pIpPort, path, sizeof path);
    struct stat st;
    if (stat(path, &st) == 0)
        return ERROR_ALREADY_EXISTS;
    FILE *f = fopen(path, "wb");
    if (!f)
        return ERROR_INVALID_PARAMETER;
    fwrite(&set->ParamDesc.AppId, sizeof(guid_t), 1, f);
    fwrite(&hashLength, 4, 1, f);
    fwrite(set->ParamDesc.pSslHash, 1, hashLength, f);
    fclose(f);
    return NO_ERROR;
}

EXPORT uint32_t HttpDeleteServiceConfiguration(void *service, int configId, void *pConfig, int configLength, void *overlapped)
{
    if (configId != SSL_CERT_INFO || !pConfig)
        return ERROR_INVALID_PARAMETER;
    char path[768];
    binding_path(((const ssl_set *)pConfig)->KeyDesc.pIpPort, path, sizeof path);
    return remove(path) == 0 ? NO_ERROR : ERROR_FILE_NOT_FOUND;
}
