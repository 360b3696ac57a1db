/*
 * Stand-in for the native RDP client library that RDPSession calls (libDaldevelFreeRDP.so):
 * a small layer over Debian's FreeRDP 2 (freerdp2-dev). It connects with the settings it is
 * given, draws the server's screen with FreeRDP's GDI and copies each painted region into the
 * 32-bit BGRA buffer that the caller hands it, and passes on keyboard and mouse input, the
 * clipboard (cliprdr), virtual channels, the monitor layout (disp), the server's pointers,
 * authentication and certificate questions, and the server's error info.
 * Every callback receives the rdpContext pointer returned by DaldevelFreeRDP_New.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <freerdp/freerdp.h>
#include <freerdp/client.h>
#include <freerdp/client/cmdline.h>
#include <freerdp/client/cliprdr.h>
#include <freerdp/client/disp.h>
#include <freerdp/channels/channels.h>
#include <freerdp/gdi/gdi.h>
#include <freerdp/locale/keyboard.h>
#include <winpr/input.h>
#include <winpr/user.h>

typedef void (*RegionCb)(rdpContext*, int, int, int, int);
typedef void (*SizeCb)(rdpContext*, int, int);
typedef BOOL (*AuthCb)(rdpContext*, char**, char**, char**);
typedef int (*CertCb)(rdpContext*, const char*, const char*, UINT16, UINT32);
typedef void (*NewCursorCb)(rdpContext*, INT64, void*, UINT32, UINT32, UINT32, UINT32, UINT32, UINT32);
typedef void* (*FreeCursorCb)(rdpContext*, INT64);
typedef void (*CursorCb)(rdpContext*, INT64);
typedef void (*DefaultCursorCb)(rdpContext*);
typedef void (*TextCb)(rdpContext*, const char*);
typedef void (*ChannelCb)(rdpContext*, const char*, const char*);
typedef void (*CodeCb)(rdpContext*, UINT32);

typedef struct
{
	rdpClientContext common;
	RegionCb regionUpdated;
	SizeCb desktopResized;
	AuthCb authenticate;
	CertCb verifyCertificate;
	NewCursorCb newCursor;
	FreeCursorCb freeCursor;
	CursorCb setCursor;
	DefaultCursorCb defaultCursor;
	TextCb serverClipboard;
	ChannelCb channelData;
	CodeCb errorInfo;
	BYTE* buffer;
	size_t bufferSize;
	INT64 lastCursorId;
	CliprdrClientContext* cliprdr;
	BOOL clipboardReady;
	DispClientContext* disp;
	char* clipboardText;
	pReceiveChannelData receiveChannelData;
} DaldevelContext;

typedef struct
{
	rdpPointer pointer;
	INT64 id;
	void* data;
} DaldevelPointer;

/* Copies a rectangle of FreeRDP's frame into the caller's buffer, which has the same stride. */
static void copy_rect(DaldevelContext* c, UINT32 x, UINT32 y, UINT32 w, UINT32 h)
{
	rdpGdi* gdi = c->common.context.gdi;
	if (!c->buffer || !gdi)
		return;
	if (x + w > gdi->width)
		w = gdi->width - x;
	for (UINT32 row = y; row < y + h && row < gdi->height; row++)
	{
		size_t offset = (size_t)row * gdi->stride + (size_t)x * 4;
		if (offset + (size_t)w * 4 > c->bufferSize)
			break;
		memcpy(c->buffer + offset, gdi->primary_buffer + offset, (size_t)w * 4);
	}
}

static BOOL end_paint(rdpContext* context)
{
	DaldevelContext* c = (DaldevelContext*)context;
	HGDI_RGN invalid = context->gdi->primary->hdc->hwnd->invalid;
	if (invalid->null)
		return TRUE;
	copy_rect(c, invalid->x, invalid->y, invalid->w, invalid->h);
	if (c->regionUpdated)
		c->regionUpdated(context, invalid->x, invalid->y, invalid->w, invalid->h);
	return TRUE;
}

static BOOL desktop_resize(rdpContext* context)
{
	DaldevelContext* c = (DaldevelContext*)context;
	rdpSettings* settings = context->settings;
	c->buffer = NULL;
	if (!gdi_resize(context->gdi, settings->DesktopWidth, settings->DesktopHeight))
		return FALSE;
	if (c->desktopResized)
		c->desktopResized(context, settings->DesktopWidth, settings->DesktopHeight);
	return TRUE;
}

static BOOL pointer_new(rdpContext* context, rdpPointer* pointer)
{
	DaldevelContext* c = (DaldevelContext*)context;
	DaldevelPointer* p = (DaldevelPointer*)pointer;
	size_t size = (size_t)pointer->width * pointer->height * 4;
	p->data = calloc(1, size ? size : 4);
	if (!p->data)
		return FALSE;
	if (!freerdp_image_copy_from_pointer_data(p->data, PIXEL_FORMAT_BGRA32, 0, 0, 0, pointer->width,
	                                          pointer->height, pointer->xorMaskData,
	                                          pointer->lengthXorMask, pointer->andMaskData,
	                                          pointer->lengthAndMask, pointer->xorBpp,
	                                          &context->gdi->palette))
	{
		free(p->data);
		p->data = NULL;
		return FALSE;
	}
	/* The id names the cursor's shared memory, so the process id keeps it unique across helpers. */
	p->id = ((INT64)getpid() << 32) | ++c->lastCursorId;
	if (c->newCursor)
		c->newCursor(context, p->id, p->data, 0, 0, pointer->width, pointer->height, pointer->xPos,
		             pointer->yPos);
	return TRUE;
}

/* The caller hands back the pixels given to newCursor; they are freed here. */
static void pointer_free(rdpContext* context, rdpPointer* pointer)
{
	DaldevelContext* c = (DaldevelContext*)context;
	DaldevelPointer* p = (DaldevelPointer*)pointer;
	void* data = c->freeCursor ? c->freeCursor(context, p->id) : NULL;
	free(data ? data : p->data);
	p->data = NULL;
}

static BOOL pointer_set(rdpContext* context, const rdpPointer* pointer)
{
	DaldevelContext* c = (DaldevelContext*)context;
	if (c->setCursor)
		c->setCursor(context, ((const DaldevelPointer*)pointer)->id);
	return TRUE;
}

static BOOL pointer_set_default(rdpContext* context)
{
	DaldevelContext* c = (DaldevelContext*)context;
	if (c->defaultCursor)
		c->defaultCursor(context);
	return TRUE;
}

static BOOL pointer_nothing(rdpContext* context)
{
	return TRUE;
}

static BOOL pointer_position(rdpContext* context, UINT32 x, UINT32 y)
{
	return TRUE;
}

static UINT cliprdr_send_format_list(DaldevelContext* c)
{
	CLIPRDR_FORMAT format = { CF_UNICODETEXT, NULL };
	CLIPRDR_FORMAT_LIST list = { 0 };
	list.msgType = CB_FORMAT_LIST;
	list.numFormats = c->clipboardText ? 1 : 0;
	list.formats = &format;
	return c->cliprdr->ClientFormatList(c->cliprdr, &list);
}

static UINT cliprdr_monitor_ready(CliprdrClientContext* cliprdr, const CLIPRDR_MONITOR_READY* ready)
{
	CLIPRDR_GENERAL_CAPABILITY_SET general = { CB_CAPSTYPE_GENERAL, CB_CAPSTYPE_GENERAL_LEN,
		                                       CB_CAPS_VERSION_2, CB_USE_LONG_FORMAT_NAMES };
	CLIPRDR_CAPABILITIES caps = { 0 };
	caps.cCapabilitiesSets = 1;
	caps.capabilitySets = (CLIPRDR_CAPABILITY_SET*)&general;
	cliprdr->ClientCapabilities(cliprdr, &caps);
	((DaldevelContext*)cliprdr->custom)->clipboardReady = TRUE;
	return cliprdr_send_format_list((DaldevelContext*)cliprdr->custom);
}

static UINT cliprdr_server_format_list(CliprdrClientContext* cliprdr, const CLIPRDR_FORMAT_LIST* list)
{
	CLIPRDR_FORMAT_LIST_RESPONSE response = { 0 };
	response.msgType = CB_FORMAT_LIST_RESPONSE;
	response.msgFlags = CB_RESPONSE_OK;
	cliprdr->ClientFormatListResponse(cliprdr, &response);
	for (UINT32 i = 0; i < list->numFormats; i++)
	{
		if (list->formats[i].formatId == CF_UNICODETEXT)
		{
			CLIPRDR_FORMAT_DATA_REQUEST request = { 0 };
			request.msgType = CB_FORMAT_DATA_REQUEST;
			request.requestedFormatId = CF_UNICODETEXT;
			return cliprdr->ClientFormatDataRequest(cliprdr, &request);
		}
	}
	return CHANNEL_RC_OK;
}

static UINT cliprdr_server_data_response(CliprdrClientContext* cliprdr,
                                         const CLIPRDR_FORMAT_DATA_RESPONSE* response)
{
	DaldevelContext* c = (DaldevelContext*)cliprdr->custom;
	char* text = NULL;
	if (response->msgFlags != CB_RESPONSE_OK || !c->serverClipboard)
		return CHANNEL_RC_OK;
	if (ConvertFromUnicode(CP_UTF8, 0, (const WCHAR*)response->requestedFormatData,
	                       (int)(response->dataLen / 2), &text, 0, NULL, NULL) < 0)
		return CHANNEL_RC_OK;
	c->serverClipboard(&c->common.context, text ? text : "");
	free(text);
	return CHANNEL_RC_OK;
}

static UINT cliprdr_server_data_request(CliprdrClientContext* cliprdr,
                                        const CLIPRDR_FORMAT_DATA_REQUEST* request)
{
	DaldevelContext* c = (DaldevelContext*)cliprdr->custom;
	CLIPRDR_FORMAT_DATA_RESPONSE response = { 0 };
	WCHAR* data = NULL;
	int length = 0;
	response.msgType = CB_FORMAT_DATA_RESPONSE;
	response.msgFlags = CB_RESPONSE_FAIL;
	if (request->requestedFormatId == CF_UNICODETEXT && c->clipboardText)
		length = ConvertToUnicode(CP_UTF8, 0, c->clipboardText, -1, &data, 0);
	if (length > 0)
	{
		response.msgFlags = CB_RESPONSE_OK;
		response.dataLen = (UINT32)length * 2;
		response.requestedFormatData = (const BYTE*)data;
	}
	UINT rc = cliprdr->ClientFormatDataResponse(cliprdr, &response);
	free(data);
	return rc;
}

static void on_channel_connected(void* context, ChannelConnectedEventArgs* e)
{
	DaldevelContext* c = (DaldevelContext*)context;
	if (strcmp(e->name, CLIPRDR_SVC_CHANNEL_NAME) == 0)
	{
		c->cliprdr = (CliprdrClientContext*)e->pInterface;
		c->cliprdr->custom = c;
		c->cliprdr->MonitorReady = cliprdr_monitor_ready;
		c->cliprdr->ServerFormatList = cliprdr_server_format_list;
		c->cliprdr->ServerFormatDataResponse = cliprdr_server_data_response;
		c->cliprdr->ServerFormatDataRequest = cliprdr_server_data_request;
	}
	else if (strcmp(e->name, DISP_DVC_CHANNEL_NAME) == 0)
		c->disp = (DispClientContext*)e->pInterface;
}

static void on_channel_disconnected(void* context, ChannelDisconnectedEventArgs* e)
{
	DaldevelContext* c = (DaldevelContext*)context;
	if (strcmp(e->name, CLIPRDR_SVC_CHANNEL_NAME) == 0)
	{
		c->cliprdr = NULL;
		c->clipboardReady = FALSE;
	}
	else if (strcmp(e->name, DISP_DVC_CHANNEL_NAME) == 0)
		c->disp = NULL;
}

static void on_error_info(void* context, ErrorInfoEventArgs* e)
{
	DaldevelContext* c = (DaldevelContext*)context;
	if (c->errorInfo)
		c->errorInfo((rdpContext*)context, e->code);
}

/* Data on a channel that no loaded add-in opened is handed to the caller as text. */
static BOOL receive_channel_data(freerdp* instance, UINT16 channelId, const BYTE* data, size_t size,
                                 UINT32 flags, size_t totalSize)
{
	DaldevelContext* c = (DaldevelContext*)instance->context;
	int rc = c->receiveChannelData(instance, channelId, data, size, flags, totalSize);
	const char* name = freerdp_channels_get_name_by_id(instance, channelId);
	if (rc == -1 && name && c->channelData)
	{
		char* text = strndup((const char*)data, size);
		c->channelData(instance->context, name, text);
		free(text);
		return TRUE;
	}
	return rc;
}

static BOOL authenticate(freerdp* instance, char** username, char** password, char** domain)
{
	DaldevelContext* c = (DaldevelContext*)instance->context;
	return c->authenticate ? c->authenticate(instance->context, username, password, domain) : FALSE;
}

static int verify_x509_certificate(freerdp* instance, const BYTE* data, size_t length,
                                   const char* hostname, UINT16 port, DWORD flags)
{
	DaldevelContext* c = (DaldevelContext*)instance->context;
	char* pem = strndup((const char*)data, length);
	int rc = c->verifyCertificate ? c->verifyCertificate(instance->context, pem, hostname, port, flags) : 0;
	free(pem);
	/* 2 accepts for this connection only, so the session is asked again next time. */
	return rc ? 2 : 0;
}

static BOOL pre_connect(freerdp* instance)
{
	rdpContext* context = instance->context;
	rdpSettings* settings = instance->settings;
	settings->OsMajorType = OSMAJORTYPE_UNIX;
	settings->OsMinorType = OSMINORTYPE_NATIVE_XSERVER;
	settings->SupportDisplayControl = TRUE;
	settings->KeyboardLayout = freerdp_keyboard_init(settings->KeyboardLayout);
	PubSub_SubscribeChannelConnected(context->pubSub, on_channel_connected);
	PubSub_SubscribeChannelDisconnected(context->pubSub, on_channel_disconnected);
	PubSub_SubscribeErrorInfo(context->pubSub, on_error_info);
	return freerdp_client_load_addins(context->channels, settings);
}

static BOOL post_connect(freerdp* instance)
{
	rdpContext* context = instance->context;
	rdpPointer pointer = { 0 };
	if (!gdi_init(instance, PIXEL_FORMAT_BGRA32))
		return FALSE;
	pointer.size = sizeof(DaldevelPointer);
	pointer.New = pointer_new;
	pointer.Free = pointer_free;
	pointer.Set = pointer_set;
	pointer.SetNull = pointer_nothing;
	pointer.SetDefault = pointer_set_default;
	pointer.SetPosition = pointer_position;
	graphics_register_pointer(context->graphics, &pointer);
	context->update->EndPaint = end_paint;
	context->update->DesktopResize = desktop_resize;
	return TRUE;
}

static void post_disconnect(freerdp* instance)
{
	gdi_free(instance);
}

static BOOL client_new(freerdp* instance, rdpContext* context)
{
	DaldevelContext* c = (DaldevelContext*)context;
	instance->PreConnect = pre_connect;
	instance->PostConnect = post_connect;
	instance->PostDisconnect = post_disconnect;
	instance->Authenticate = authenticate;
	instance->VerifyX509Certificate = verify_x509_certificate;
	c->receiveChannelData = instance->ReceiveChannelData ? instance->ReceiveChannelData
	                                                     : freerdp_channels_data;
	instance->ReceiveChannelData = receive_channel_data;
	return TRUE;
}

rdpContext* DaldevelFreeRDP_New(void)
{
	RDP_CLIENT_ENTRY_POINTS entry = { 0 };
	entry.Version = RDP_CLIENT_INTERFACE_VERSION;
	entry.Size = sizeof(entry);
	entry.ContextSize = sizeof(DaldevelContext);
	entry.ClientNew = client_new;
	return freerdp_client_context_new(&entry);
}

void DaldevelFreeRDP_Free(rdpContext* context)
{
	free(((DaldevelContext*)context)->clipboardText);
	freerdp_client_context_free(context);
}

void DaldevelFreeRDP_SetCallbacks(rdpContext* context, RegionCb regionUpdated, SizeCb desktopResized,
                                  AuthCb authenticate, CertCb verifyCertificate,
                                  NewCursorCb newCursor, FreeCursorCb freeCursor,
                                  CursorCb setCursor, DefaultCursorCb defaultCursor,
                                  TextCb serverClipboard, ChannelCb channelData, CodeCb errorInfo)
{
	DaldevelContext* c = (DaldevelContext*)context;
	c->regionUpdated = regionUpdated;
	c->desktopResized = desktopResized;
	c->authenticate = authenticate;
	c->verifyCertificate = verifyCertificate;
	c->newCursor = newCursor;
	c->freeCursor = freeCursor;
	c->setCursor = setCursor;
	c->defaultCursor = defaultCursor;
	c->serverClipboard = serverClipboard;
	c->channelData = channelData;
	c->errorInfo = errorInfo;
}

/* Sets a FreeRDP setting by its name without the FreeRDP_ prefix, from its text form. */
BOOL DaldevelFreeRDP_SetSetting(rdpContext* context, const char* name, const char* value)
{
	char key[128];
	rdpSettings* settings = context->settings;
	if (strcmp(name, "LoadBalanceInfo") == 0)
	{
		free(settings->LoadBalanceInfo);
		settings->LoadBalanceInfo = (BYTE*)_strdup(value);
		settings->LoadBalanceInfoLength = (UINT32)strlen(value);
		return TRUE;
	}
	snprintf(key, sizeof(key), "FreeRDP_%s", name);
	return freerdp_settings_set_value_for_name(settings, key, value);
}

BOOL DaldevelFreeRDP_AddDrive(rdpContext* context, const char* name, const char* path)
{
	char* params[] = { "drive", (char*)name, (char*)path };
	context->settings->DeviceRedirection = TRUE;
	return freerdp_client_add_device_channel(context->settings, 3, params);
}

/* Returns 0 once connected, else FreeRDP's last error code. */
UINT32 DaldevelFreeRDP_Connect(rdpContext* context)
{
	if (freerdp_connect(context->instance))
		return 0;
	UINT32 error = freerdp_get_last_error(context);
	return error ? error : FREERDP_ERROR_CONNECT_FAILED;
}

void DaldevelFreeRDP_Disconnect(rdpContext* context)
{
	freerdp_disconnect(context->instance);
}

/* Wakes the update loop's wait and makes the connection end. */
void DaldevelFreeRDP_Abort(rdpContext* context)
{
	freerdp_abort_connect(context->instance);
}

UINT32 DaldevelFreeRDP_GetWidth(rdpContext* context)
{
	return context->settings->DesktopWidth;
}

UINT32 DaldevelFreeRDP_GetHeight(rdpContext* context)
{
	return context->settings->DesktopHeight;
}

/* A new buffer receives the whole current frame. */
void DaldevelFreeRDP_SetDisplayBuffer(rdpContext* context, BYTE* buffer, int size)
{
	DaldevelContext* c = (DaldevelContext*)context;
	if (c->buffer == buffer)
		return;
	c->buffer = buffer;
	c->bufferSize = size > 0 ? (size_t)size : 0;
	if (context->gdi)
		copy_rect(c, 0, 0, context->gdi->width, context->gdi->height);
}

/* Waits for network events; returns -1 on failure. */
int DaldevelFreeRDP_Wait(rdpContext* context, int timeout)
{
	HANDLE handles[MAXIMUM_WAIT_OBJECTS];
	DWORD count = freerdp_get_event_handles(context, handles, ARRAYSIZE(handles));
	if (count == 0 || WaitForMultipleObjects(count, handles, FALSE, (DWORD)timeout) == WAIT_FAILED)
		return -1;
	return 0;
}

/* Handles pending events; returns -1 when the connection has ended. */
int DaldevelFreeRDP_CheckEventHandles(rdpContext* context)
{
	if (freerdp_shall_disconnect(context->instance) || !freerdp_check_event_handles(context))
		return -1;
	return 0;
}

BOOL DaldevelFreeRDP_SendKeyboard(rdpContext* context, UINT16 flags, UINT16 scanCode)
{
	return freerdp_input_send_keyboard_event(context->input, flags, scanCode);
}

BOOL DaldevelFreeRDP_SendX11Keycode(rdpContext* context, UINT32 keycode, BOOL down)
{
	DWORD scanCode = freerdp_keyboard_get_rdp_scancode_from_x11_keycode(keycode);
	return scanCode && freerdp_input_send_keyboard_event_ex(context->input, down, scanCode);
}

BOOL DaldevelFreeRDP_SendVirtualKey(rdpContext* context, UINT32 vkCode, BOOL down)
{
	DWORD scanCode = GetVirtualScanCodeFromVirtualKeyCode(vkCode, 4);
	return scanCode && freerdp_input_send_keyboard_event_ex(context->input, down, scanCode);
}

BOOL DaldevelFreeRDP_SendUnicode(rdpContext* context, UINT16 code, BOOL down)
{
	return freerdp_input_send_unicode_keyboard_event(context->input, down ? 0 : KBD_FLAGS_RELEASE, code);
}

BOOL DaldevelFreeRDP_SendMouse(rdpContext* context, UINT16 flags, UINT16 x, UINT16 y)
{
	return freerdp_input_send_mouse_event(context->input, flags, x, y);
}

BOOL DaldevelFreeRDP_SendFocusIn(rdpContext* context, UINT16 toggleStates)
{
	return freerdp_input_send_focus_in_event(context->input, toggleStates);
}

/* Needs the server to open the display control channel. */
BOOL DaldevelFreeRDP_SendMonitorLayout(rdpContext* context, UINT32 width, UINT32 height)
{
	DaldevelContext* c = (DaldevelContext*)context;
	DISPLAY_CONTROL_MONITOR_LAYOUT layout = { 0 };
	if (!c->disp)
		return FALSE;
	layout.Flags = DISPLAY_CONTROL_MONITOR_PRIMARY;
	layout.Width = width;
	layout.Height = height;
	layout.DesktopScaleFactor = 100;
	layout.DeviceScaleFactor = 100;
	return c->disp->SendMonitorLayout(c->disp, 1, &layout) == CHANNEL_RC_OK;
}

/* Offers the text to the server once its clipboard is ready (it sent Monitor Ready). */
BOOL DaldevelFreeRDP_SendClipboard(rdpContext* context, const char* text)
{
	DaldevelContext* c = (DaldevelContext*)context;
	free(c->clipboardText);
	c->clipboardText = _strdup(text);
	return c->cliprdr && c->clipboardReady && cliprdr_send_format_list(c) == CHANNEL_RC_OK;
}

/* Needs the server to have joined a channel of that name; FreeRDP gives 0xFFFF for none. */
BOOL DaldevelFreeRDP_SendOnChannel(rdpContext* context, const char* name, const char* data)
{
	freerdp* instance = context->instance;
	UINT16 id = freerdp_channels_get_id_by_name(instance, name);
	return id != UINT16_MAX && instance->SendChannelData(instance, id, (const BYTE*)data, strlen(data));
}
