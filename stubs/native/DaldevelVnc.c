/*
 * Stand-in for libDaldevelVnc.so, the native VNC/ARD library that VNCSession (through NativeVnc)
 * calls. It hands the work to Debian's libvncclient: one context per session wraps an rfbClient.
 *
 * - Pixels are drawn straight into the buffer handed over by SetDisplayBuffer, 4 bytes a pixel in
 *   B, G, R, X order. Until a buffer is handed over (after connecting, after a resize) the library
 *   draws into its own, and a newly handed buffer asks the server for the whole screen.
 * - Writes to the server are serialised by a per-context recursive mutex, held while a server
 *   message is handled as well.
 * - ARD-only calls that libvncclient cannot serve are plain stand-ins: the display info is the one
 *   framebuffer the server gives (raised on connect and on each resize), the chosen display id,
 *   the quality, the session select type and the visibility are only kept.
 * - libvncclient checks server certificates itself and does not show them, so the certificate
 *   callback is kept but never called; X509 credentials are not offered.
 * - Disconnect frees the rfbClient but keeps the small context, so that a late call on it
 *   (Cancel, a request, input) does nothing instead of touching freed memory.
 * - RFB cut text is Latin-1 and VNCSession's text UTF-8: each is turned into the other, and a
 *   character outside Latin-1 becomes '?'.
 */
#include <rfb/rfbclient.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>

typedef void (*DisplayChangeCallback)(void *ctx, void *updateRect);
typedef uint32_t (*DisplayInfo2Callback)(void *ctx, void *updateRect, void *displayInfo2);
typedef void (*RegionUpdatedCallback)(void *ctx, int x, int y, int w, int h);
typedef void (*ServerClipboardCallback)(void *ctx, const char *text, int length);
typedef int (*VerifyCertificateCallback)(void *ctx, void *data, int size);

typedef struct
{
    uint32_t displayId;
    int32_t width, height;
} Display2;

typedef struct __attribute__((packed))
{
    uint16_t version, globalDisplayWidth, globalDisplayHeight, globalBackingWidth, globalBackingHeight;
    int32_t displayId;
    uint32_t displayFlags;
    uint16_t numberOfDisplays;
    Display2 displays[25];
} DisplayInfo2;

enum { MODE_VNC = 1, MODE_ARD = 2 };

typedef struct
{
    rfbClient *client;
    pthread_mutex_t lock;
    char *host, *username, *password, *proxy;
    int port, mode, cancelled, connected, ready;
    uint32_t authType, quality, sessionSelect, selectedDisplay;
    int visible;
    char encodings[96];
    void *own;
    RegionUpdatedCallback onRegion;
    DisplayChangeCallback onDisplayChange;
    DisplayInfo2Callback onDisplayInfo;
    ServerClipboardCallback onCutText, onArdClipboard;
    VerifyCertificateCallback onVerify;
} Context;

static char tag;

static char *copy(const char *s)
{
    return s ? strdup(s) : NULL;
}

static Context *of(rfbClient *client)
{
    return rfbClientGetClientData(client, &tag);
}

static rfbBool MallocFrameBuffer(rfbClient *client)
{
    Context *ctx = of(client);
    free(ctx->own);
    ctx->own = calloc((size_t)client->width * client->height, 4);
    client->frameBuffer = ctx->own;
    if (ctx->mode == MODE_ARD && ctx->onDisplayInfo)
    {
        DisplayInfo2 info = { 1, client->width, client->height, client->width, client->height, 1, 0, 1 };
        info.displays[0] = (Display2){ 1, client->width, client->height };
        ctx->selectedDisplay = ctx->onDisplayInfo(ctx, &client->updateRect, &info);
    }
    else if (ctx->connected && ctx->onDisplayChange)
    {
        ctx->onDisplayChange(ctx, &client->updateRect);
    }
    return ctx->own != NULL;
}

static void GotFrameBufferUpdate(rfbClient *client, int x, int y, int w, int h)
{
    Context *ctx = of(client);
    if (ctx->onRegion)
        ctx->onRegion(ctx, x, y, w, h);
}

static void GotXCutText(rfbClient *client, const char *text, int length)
{
    Context *ctx = of(client);
    ServerClipboardCallback cb = ctx->mode == MODE_ARD ? ctx->onArdClipboard : ctx->onCutText;
    char *utf8 = malloc(2 * length + 1), *p = utf8;
    for (int i = 0; i < length; i++)
    {
        unsigned char c = text[i];
        if (c < 0x80)
            *p++ = c;
        else
        {
            *p++ = 0xC0 | c >> 6;
            *p++ = 0x80 | (c & 0x3F);
        }
    }
    *p = 0;
    if (cb)
        cb(ctx, utf8, length);
    free(utf8);
}

static char *GetPassword(rfbClient *client)
{
    Context *ctx = of(client);
    return strdup(ctx->password ? ctx->password : "");
}

static rfbCredential *GetCredential(rfbClient *client, int type)
{
    Context *ctx = of(client);
    if (type != rfbCredentialTypeUser)
        return NULL;
    rfbCredential *c = calloc(1, sizeof(rfbCredential));
    c->userCredential.username = strdup(ctx->username ? ctx->username : "");
    c->userCredential.password = strdup(ctx->password ? ctx->password : "");
    return c;
}

void *CreateContext(const char *host, int port, const char *username, const char *password)
{
    Context *ctx = calloc(1, sizeof(Context));
    pthread_mutexattr_t attr;
    pthread_mutexattr_init(&attr);
    pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
    pthread_mutex_init(&ctx->lock, &attr);
    ctx->host = copy(host);
    ctx->port = port;
    ctx->username = copy(username);
    ctx->password = copy(password);
    ctx->mode = MODE_VNC;
    ctx->visible = 1;
    return ctx;
}

void SetOnRegionUpdated(Context *ctx, RegionUpdatedCallback cb) { ctx->onRegion = cb; }
void SetOnVncDisplayChange(Context *ctx, DisplayChangeCallback cb) { ctx->onDisplayChange = cb; }
void SetOnDisplayInfo(Context *ctx, DisplayInfo2Callback cb) { ctx->onDisplayInfo = cb; }
void SetOnServerCutText(Context *ctx, ServerClipboardCallback cb) { ctx->onCutText = cb; }
void SetOnServerClipboard(Context *ctx, ServerClipboardCallback cb) { ctx->onArdClipboard = cb; }
void SetOnVerifyCertificate(Context *ctx, VerifyCertificateCallback cb) { ctx->onVerify = cb; }
void SetAuthenticationType(Context *ctx, uint32_t type) { ctx->authType = type; }
void SetConnectionMode(Context *ctx, int mode) { ctx->mode = mode; }
void SetQualityMode(Context *ctx, uint32_t quality) { ctx->quality = quality; }
void SetSessionSelectRequestType(Context *ctx, uint32_t type) { ctx->sessionSelect = type; }
void SetSessionVisibility(Context *ctx, int visible, const char *message) { ctx->visible = visible; }

void SetProxyHostname(Context *ctx, const char *hostname)
{
    free(ctx->proxy);
    ctx->proxy = copy(hostname);
}

/* The given encoding (RFB numbers) is put first in libvncclient's usual list. */
void SetPreferredEncoding(Context *ctx, int encoding)
{
    const char *name = encoding == 5 ? "hextile" : encoding == 6 ? "zlib" : encoding == 7 ? "tight"
        : encoding == 16 ? "zrle" : "raw";
    snprintf(ctx->encodings, sizeof ctx->encodings, "%s tight zrle ultra copyrect hextile zlib corre rre raw", name);
}

/* Returns 0 once connected, -1 on failure or when cancelled. */
int Connect(Context *ctx)
{
    rfbClient *client = rfbGetClient(8, 3, 4);
    client->format.redShift = 16;
    client->format.blueShift = 0;
    rfbClientSetClientData(client, &tag, ctx);
    client->MallocFrameBuffer = MallocFrameBuffer;
    client->GotFrameBufferUpdate = GotFrameBufferUpdate;
    client->GotXCutText = GotXCutText;
    client->GetPassword = GetPassword;
    client->GetCredential = GetCredential;
    client->serverHost = copy(ctx->host);
    client->serverPort = ctx->port;
    if (ctx->encodings[0])
        client->appData.encodingsString = ctx->encodings;
    if (ctx->authType)
        SetClientAuthSchemes(client, &ctx->authType, 1);
    pthread_mutex_lock(&ctx->lock);
    ctx->client = client;
    pthread_mutex_unlock(&ctx->lock);

    rfbBool ok;
    if (ctx->proxy)
    {
        char *proxy = strdup(ctx->proxy), *colon = strrchr(proxy, ':');
        int proxyPort = 5900;
        if (colon)
        {
            *colon = 0;
            proxyPort = atoi(colon + 1);
        }
        ok = ConnectToRFBRepeater(client, proxy, proxyPort, ctx->host, ctx->port);
        free(proxy);
    }
    else
    {
        ok = ConnectToRFBServer(client, ctx->host, ctx->port);
    }
    if (!ok || ctx->cancelled || !InitialiseRFBConnection(client) || ctx->cancelled)
        return -1;
    client->width = client->si.framebufferWidth;
    client->height = client->si.framebufferHeight;
    client->updateRect.x = client->updateRect.y = 0;
    client->updateRect.w = client->width;
    client->updateRect.h = client->height;
    if (!client->MallocFrameBuffer(client) || !SetFormatAndEncodings(client)
        || !SendFramebufferUpdateRequest(client, 0, 0, client->width, client->height, FALSE))
        return -1;
    ctx->connected = 1;
    return 0;
}

/* Stops a connect under way: its socket is shut, so the handshake fails. */
void Cancel(Context *ctx)
{
    pthread_mutex_lock(&ctx->lock);
    ctx->cancelled = 1;
    if (ctx->client && ctx->client->sock != RFB_INVALID_SOCKET)
        shutdown(ctx->client->sock, SHUT_RDWR);
    pthread_mutex_unlock(&ctx->lock);
}

void Disconnect(Context *ctx)
{
    pthread_mutex_lock(&ctx->lock);
    if (ctx->client)
    {
        if (ctx->client->frameBuffer == ctx->own)
            ctx->client->frameBuffer = NULL;
        rfbClientCleanup(ctx->client);
        ctx->client = NULL;
    }
    free(ctx->own);
    ctx->own = NULL;
    ctx->connected = 0;
    pthread_mutex_unlock(&ctx->lock);
}

uint32_t GetServerWidth(Context *ctx) { return ctx->client ? ctx->client->width : 0; }
uint32_t GetServerHeight(Context *ctx) { return ctx->client ? ctx->client->height : 0; }

void SetDisplayBuffer(Context *ctx, void *buffer)
{
    pthread_mutex_lock(&ctx->lock);
    rfbClient *client = ctx->client;
    if (client && buffer && client->frameBuffer != buffer)
    {
        client->frameBuffer = buffer;
        free(ctx->own);
        ctx->own = NULL;
        SendFramebufferUpdateRequest(client, 0, 0, client->width, client->height, FALSE);
    }
    pthread_mutex_unlock(&ctx->lock);
}

/* Waits up to 100 ms for a server message; CheckEventHandles then handles it. */
void WaitForSingleObject(Context *ctx)
{
    rfbClient *client = ctx->client;
    ctx->ready = !client ? -1 : client->buffered ? 1 : WaitForMessage(client, 100000);
}

/* 0 when all went well (or nothing came), -1 when the connection has ended. */
int CheckEventHandles(Context *ctx)
{
    int res = 0;
    pthread_mutex_lock(&ctx->lock);
    if (!ctx->client || ctx->ready < 0)
        res = -1;
    else if (ctx->ready > 0)
        res = HandleRFBServerMessage(ctx->client) ? 0 : -1;
    ctx->ready = 0;
    pthread_mutex_unlock(&ctx->lock);
    return res;
}

void RequestFramebufferUpdate(Context *ctx, int incremental)
{
    pthread_mutex_lock(&ctx->lock);
    if (ctx->connected)
        SendFramebufferUpdateRequest(ctx->client, 0, 0, ctx->client->width, ctx->client->height, incremental);
    pthread_mutex_unlock(&ctx->lock);
}

void SendKeyboardInput(Context *ctx, uint32_t keycode, uint32_t keysym, int down)
{
    pthread_mutex_lock(&ctx->lock);
    if (ctx->connected)
        SendKeyEvent(ctx->client, keysym, down ? TRUE : FALSE);
    pthread_mutex_unlock(&ctx->lock);
}

void SendMouseInput(Context *ctx, uint8_t mask, uint16_t x, uint16_t y)
{
    pthread_mutex_lock(&ctx->lock);
    if (ctx->connected)
        SendPointerEvent(ctx->client, x, y, mask);
    pthread_mutex_unlock(&ctx->lock);
}

void SendClipboard(Context *ctx, const char *text, int length)
{
    char *latin1 = malloc(strlen(text) + 1), *p = latin1;
    for (const unsigned char *s = (const unsigned char *)text; *s;)
    {
        unsigned int c = *s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= 0x7F >> (more ? more + 1 : 0);
        for (; more && (*s & 0xC0) == 0x80; more--)
            c = c << 6 | (*s++ & 0x3F);
        *p++ = c <= 0xFF ? c : '?';
    }
    pthread_mutex_lock(&ctx->lock);
    if (ctx->connected)
        SendClientCutText(ctx->client, latin1, (int)(p - latin1));
    pthread_mutex_unlock(&ctx->lock);
    free(latin1);
}
