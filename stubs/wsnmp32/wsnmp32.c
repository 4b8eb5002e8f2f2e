/* Stand-in for the WinSNMP library wsnmp32.dll on Linux (built into libwsnmp32.so), written from its
 * callers in 150 (Ixdalin.Vms.Snmp: SnmpEngine, SnmpVblBuilder) as 215's trap sender uses them: sessions,
 * entities (IPv4 address and port), contexts (community), variable binding lists, PDUs and SnmpSendMsg,
 * which encodes an SNMPv2c message (BER) and sends it over UDP to the destination entity: port 162 for
 * traps, 161 otherwise, unless SnmpSetPort set another. Nothing is received: SnmpListen and SnmpRecvMsg
 * are not stood in. SnmpClose only marks a session closed; its memory stays. */
#include <arpa/inet.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define API __attribute__((visibility("default")))
#define FAILURE 0
#define SUCCESS 1
#define ALLOC_ERROR 2
#define ENTITY_INVALID 5
#define INDEX_INVALID 7
#define OID_INVALID 9
#define PDU_INVALID 12
#define SESSION_INVALID 13
#define SYNTAX_INVALID 14
#define VBL_INVALID 15
#define TL_UNDELIVERABLE 104
#define PDU_TRAP 0xA7

typedef struct { uint32_t len; uint32_t *ptr; } smiOID;
typedef struct { uint32_t len; uint8_t *ptr; } smiOCTETS;
typedef struct { int open; int last_error; } session_t;
typedef struct { char addr[64]; uint16_t port; } entity_t;
typedef struct { uint32_t len; uint8_t *bytes; } context_t;
typedef struct { smiOID name; uint32_t syntax; uint32_t number; smiOCTETS octets; smiOID oid; } vb_t;
typedef struct { int count; vb_t *vbs; } vbl_t;
typedef struct { int type, id, status, index; vbl_t *vbl; } pdu_t;

static int last_error;

static int fail(session_t *s, int error) { last_error = error; if (s) s->last_error = error; return FAILURE; }

/* The value union of smiVALUE as WinSNMP lays it out: the syntax, then the union at the pointer's
 * alignment (offset 8 in a 64-bit process); the union's octets and OID hold their length first and
 * their pointer at the pointer's alignment after it. */
static uint32_t value_u32(const uint8_t *v) { uint32_t x; memcpy(&x, v + sizeof(void *), 4); return x; }
static void *value_ptr(const uint8_t *v) { void *p; memcpy(&p, v + 2 * sizeof(void *), sizeof(void *)); return p; }

static int copy_oid(smiOID *to, const smiOID *from)
{
    to->len = from->len;
    to->ptr = from->len ? malloc(from->len * sizeof(uint32_t)) : NULL;
    if (from->len && !to->ptr) return 0;
    if (from->len) memcpy(to->ptr, from->ptr, from->len * sizeof(uint32_t));
    return 1;
}

static int set_vb(vb_t *vb, const smiOID *name, const uint8_t *value)
{
    memset(vb, 0, sizeof *vb);
    vb->syntax = *(const uint32_t *)value;
    if (!copy_oid(&vb->name, name)) return ALLOC_ERROR;
    switch (vb->syntax) {
    case 2: case 65: case 66: case 67: case 71: vb->number = value_u32(value); return SUCCESS;
    case 4: case 64: case 68:
        vb->octets.len = value_u32(value);
        vb->octets.ptr = malloc(vb->octets.len + 1);
        if (!vb->octets.ptr) return ALLOC_ERROR;
        memcpy(vb->octets.ptr, value_ptr(value), vb->octets.len);
        return SUCCESS;
    case 6: {
        smiOID oid = { value_u32(value), value_ptr(value) };
        return copy_oid(&vb->oid, &oid) ? SUCCESS : ALLOC_ERROR;
    }
    case 5: return SUCCESS;
    default: return SYNTAX_INVALID;
    }
}

static void free_vb(vb_t *vb) { free(vb->name.ptr); free(vb->octets.ptr); free(vb->oid.ptr); }

/* BER: a growing buffer; each constructed element is written as tag, length, contents. */
typedef struct { uint8_t *data; size_t len, cap; } buf_t;

static void put(buf_t *b, const void *bytes, size_t n)
{
    if (b->len + n > b->cap) { b->cap = (b->len + n) * 2 + 64; b->data = realloc(b->data, b->cap); }
    memcpy(b->data + b->len, bytes, n); b->len += n;
}

static void put_tlv(buf_t *b, uint8_t tag, const uint8_t *contents, size_t n)
{
    uint8_t head[6]; size_t h = 0;
    head[h++] = tag;
    if (n < 128) head[h++] = (uint8_t)n;
    else if (n < 256) { head[h++] = 0x81; head[h++] = (uint8_t)n; }
    else { head[h++] = 0x82; head[h++] = (uint8_t)(n >> 8); head[h++] = (uint8_t)n; }
    put(b, head, h); put(b, contents, n);
}

static void put_int(buf_t *b, uint8_t tag, int64_t value)
{
    uint8_t bytes[9]; int n = 0, i;
    for (i = 7; i > 0; i--) {  /* drop leading bytes that only repeat the sign */
        int64_t top = value >> (8 * i), next = (value >> (8 * (i - 1))) & 0x80;
        if (!((top == 0 && !next) || (top == -1 && next))) break;
    }
    for (; i >= 0; i--) bytes[n++] = (uint8_t)(value >> (8 * i));
    put_tlv(b, tag, bytes, n);
}

static void put_oid(buf_t *b, const smiOID *oid)
{
    buf_t c = {0}; uint32_t i;
    if (oid->len >= 2) { uint8_t first = (uint8_t)(oid->ptr[0] * 40 + oid->ptr[1]); put(&c, &first, 1); }
    for (i = 2; i < oid->len; i++) {
        uint8_t bytes[5]; int n = 0, k; uint32_t x = oid->ptr[i];
        do { bytes[n++] = x & 0x7F; x >>= 7; } while (x);
        for (k = n - 1; k >= 0; k--) { uint8_t o = bytes[k] | (k ? 0x80 : 0); put(&c, &o, 1); }
    }
    put_tlv(b, 0x06, c.data, c.len); free(c.data);
}

static void put_vb(buf_t *b, const vb_t *vb)
{
    buf_t c = {0};
    put_oid(&c, &vb->name);
    switch (vb->syntax) {
    case 2: put_int(&c, 0x02, (int32_t)vb->number); break;
    case 4: case 64: case 68: put_tlv(&c, (uint8_t)vb->syntax, vb->octets.ptr, vb->octets.len); break;
    case 6: put_oid(&c, &vb->oid); break;
    case 5: put_tlv(&c, 0x05, NULL, 0); break;
    default: put_int(&c, (uint8_t)vb->syntax, (int64_t)vb->number); break;
    }
    put_tlv(b, 0x30, c.data, c.len); free(c.data);
}

API int SnmpStartup(int *major, int *minor, int *level, int *translate, int *retransmit)
{
    *major = 2; *minor = 0; *level = 2; *translate = 2; *retransmit = 1;
    return SUCCESS;
}

API int SnmpCleanup(void) { return SUCCESS; }

API void *SnmpCreateSession(void *hwnd, uint32_t msg, void *callback, void *data)
{
    session_t *s = malloc(sizeof *s);
    if (!s) { last_error = ALLOC_ERROR; return NULL; }
    s->open = 1; s->last_error = SUCCESS;
    return s;
}

API int SnmpClose(session_t *s) { if (!s || !s->open) return fail(NULL, SESSION_INVALID); s->open = 0; return SUCCESS; }
API int SnmpSetRetransmitMode(int mode) { return SUCCESS; }
API int SnmpSetTranslateMode(int mode) { return SUCCESS; }
API int SnmpGetLastError(session_t *s) { return s ? s->last_error : last_error; }

API entity_t *SnmpStrToEntity(session_t *s, const char *text)
{
    entity_t *e; struct in_addr a;
    if (!s || !s->open) { fail(s, SESSION_INVALID); return NULL; }
    if (!text || strlen(text) >= sizeof e->addr || inet_pton(AF_INET, text, &a) != 1) { fail(s, ENTITY_INVALID); return NULL; }
    e = calloc(1, sizeof *e);
    if (!e) { fail(s, ALLOC_ERROR); return NULL; }
    strcpy(e->addr, text);
    return e;
}

API int SnmpFreeEntity(entity_t *e) { free(e); return SUCCESS; }
API int SnmpSetPort(entity_t *e, uint32_t port) { if (!e) return fail(NULL, ENTITY_INVALID); e->port = (uint16_t)port; return SUCCESS; }

API int SnmpEntityToStr(entity_t *e, int size, char *buffer)
{
    if (!e) return fail(NULL, ENTITY_INVALID);
    snprintf(buffer, size, "%s", e->addr);
    return SUCCESS;
}

API context_t *SnmpStrToContext(session_t *s, smiOCTETS *community)
{
    context_t *c = calloc(1, sizeof *c);
    if (!c || !(c->bytes = malloc(community->len + 1))) { free(c); fail(s, ALLOC_ERROR); return NULL; }
    c->len = community->len;
    memcpy(c->bytes, community->ptr, community->len);
    return c;
}

API int SnmpFreeContext(context_t *c) { if (c) free(c->bytes); free(c); return SUCCESS; }

API vbl_t *SnmpCreateVbl(session_t *s, smiOID *name, uint8_t *value)
{
    vbl_t *l = calloc(1, sizeof *l);
    if (!l) { fail(s, ALLOC_ERROR); return NULL; }
    if (name && name->len) {
        int r = ALLOC_ERROR;
        l->vbs = malloc(sizeof(vb_t));
        if (!l->vbs || (r = set_vb(&l->vbs[0], name, value)) != SUCCESS) { free(l->vbs); free(l); fail(s, r); return NULL; }
        l->count = 1;
    }
    return l;
}

/* Index 0 appends a binding; 1..count replaces that binding. */
API int SnmpSetVb(vbl_t *l, int index, smiOID *name, uint8_t *value)
{
    vb_t vb; int r;
    if (!l) return fail(NULL, VBL_INVALID);
    if (index < 0 || index > l->count) return fail(NULL, INDEX_INVALID);
    if ((r = set_vb(&vb, name, value)) != SUCCESS) return fail(NULL, r);
    if (index == 0) {
        vb_t *grown = realloc(l->vbs, (l->count + 1) * sizeof(vb_t));
        if (!grown) { free_vb(&vb); return fail(NULL, ALLOC_ERROR); }
        l->vbs = grown; l->vbs[l->count++] = vb;
        return l->count;
    }
    free_vb(&l->vbs[index - 1]); l->vbs[index - 1] = vb;
    return index;
}

API int SnmpCountVbl(vbl_t *l) { return l ? l->count : fail(NULL, VBL_INVALID); }

API int SnmpFreeVbl(vbl_t *l)
{
    int i;
    if (!l) return SUCCESS;
    for (i = 0; i < l->count; i++) free_vb(&l->vbs[i]);
    free(l->vbs); free(l);
    return SUCCESS;
}

/* The PDU keeps its own copy of the bindings, so the caller may free its list. */
API pdu_t *SnmpCreatePdu(session_t *s, int type, int id, int status, int index, vbl_t *vbl)
{
    pdu_t *p = calloc(1, sizeof *p); int i;
    if (!p || !(p->vbl = calloc(1, sizeof(vbl_t)))) { free(p); fail(s, ALLOC_ERROR); return NULL; }
    p->type = type; p->id = id; p->status = status; p->index = index;
    if (vbl && vbl->count) {
        p->vbl->vbs = calloc(vbl->count, sizeof(vb_t));
        for (i = 0; p->vbl->vbs && i < vbl->count; i++, p->vbl->count++) {
            vb_t *to = &p->vbl->vbs[i], *from = &vbl->vbs[i];
            *to = *from;
            to->octets.ptr = NULL; to->oid.ptr = NULL;
            copy_oid(&to->name, &from->name); copy_oid(&to->oid, &from->oid);
            if (from->octets.ptr) { to->octets.ptr = malloc(from->octets.len + 1); memcpy(to->octets.ptr, from->octets.ptr, from->octets.len); }
        }
    }
    return p;
}

API int SnmpFreePdu(pdu_t *p) { if (p) SnmpFreeVbl(p->vbl); free(p); return SUCCESS; }

API int SnmpStrToOid(const char *text, smiOID *oid)
{
    uint32_t n = 0, cap = 16; const char *c = text;
    oid->len = 0; oid->ptr = NULL;
    if (!text || !*text) return fail(NULL, OID_INVALID);
    if (*c == '.') c++;
    oid->ptr = malloc(cap * sizeof(uint32_t));
    while (*c) {
        char *end; unsigned long x = strtoul(c, &end, 10);
        if (end == c || (*end && *end != '.')) { free(oid->ptr); oid->ptr = NULL; return fail(NULL, OID_INVALID); }
        if (n == cap) oid->ptr = realloc(oid->ptr, (cap *= 2) * sizeof(uint32_t));
        oid->ptr[n++] = (uint32_t)x;
        c = *end ? end + 1 : end;
    }
    oid->len = n;
    return (int)n;
}

API int SnmpOidToStr(smiOID *oid, int size, char *buffer)
{
    int used = 0; uint32_t i;
    if (!oid || !oid->len) return fail(NULL, OID_INVALID);
    buffer[0] = 0;
    for (i = 0; i < oid->len && used < size; i++) used += snprintf(buffer + used, size - used, i ? ".%u" : "%u", oid->ptr[i]);
    return used < size ? used + 1 : fail(NULL, 11);
}

API int SnmpFreeDescriptor(int syntax, smiOID *descriptor) { free(descriptor->ptr); descriptor->ptr = NULL; descriptor->len = 0; return SUCCESS; }

/* Encodes the PDU as an SNMPv2c message with the context's community and sends it in one UDP
 * datagram from any local port to the destination entity. */
API int SnmpSendMsg(session_t *s, entity_t *src, entity_t *dst, context_t *ctx, pdu_t *pdu)
{
    buf_t vbl = {0}, pdub = {0}, msg = {0}, out = {0};
    struct sockaddr_in to; int sock, i; ssize_t sent;
    if (!s || !s->open) return fail(s, SESSION_INVALID);
    if (!dst) return fail(s, ENTITY_INVALID);
    if (!pdu) return fail(s, PDU_INVALID);
    for (i = 0; i < pdu->vbl->count; i++) put_vb(&vbl, &pdu->vbl->vbs[i]);
    put_int(&pdub, 0x02, pdu->id); put_int(&pdub, 0x02, pdu->status); put_int(&pdub, 0x02, pdu->index);
    put_tlv(&pdub, 0x30, vbl.data, vbl.len);
    put_int(&msg, 0x02, 1);
    put_tlv(&msg, 0x04, ctx ? ctx->bytes : NULL, ctx ? ctx->len : 0);
    put_tlv(&msg, (uint8_t)pdu->type, pdub.data, pdub.len);
    put_tlv(&out, 0x30, msg.data, msg.len);
    memset(&to, 0, sizeof to);
    to.sin_family = AF_INET;
    to.sin_port = htons(dst->port ? dst->port : (pdu->type == PDU_TRAP ? 162 : 161));
    inet_pton(AF_INET, dst->addr, &to.sin_addr);
    sock = socket(AF_INET, SOCK_DGRAM, 0);
    sent = sock < 0 ? -1 : sendto(sock, out.data, out.len, 0, (struct sockaddr *)&to, sizeof to);
    if (sock >= 0) close(sock);
    free(vbl.data); free(pdub.data); free(msg.data); free(out.data);
    return sent < 0 ? fail(s, TL_UNDELIVERABLE) : SUCCESS;
}
