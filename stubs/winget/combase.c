/*
 * Stand-in for the Windows system calls that AppCenter's WinRt layer imports from combase.dll
 * and winrtact.dll, so that it runs on Linux. Built twice: as libcombase.so, and with WINRTACT
 * defined as libwinrtact.so, which hands its one export on to libcombase.so. There is no real
 * COM here: activation reaches the one server that the winget engine stand-in registers for the
 * whole process through WinGetStub_RegisterServer.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef uint16_t WCHAR;
typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } GUID;

#define S_OK 0
#define S_FALSE 1
#define E_POINTER ((HRESULT) 0x80004003)
#define E_OUTOFMEMORY ((HRESULT) 0x8007000E)
#define REGDB_E_CLASSNOTREG ((HRESULT) 0x80040154)
#define CLSCTX_LOCAL_SERVER 0x4

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out);

#ifdef WINRTACT

/* An elevated process activates winget's server here; it is the same server. */
HRESULT WinGetServerManualActivation_CreateInstance(const GUID *clsid, const GUID *iid, uint32_t flags,
    void **out)
{
    (void) flags;
    return CoCreateInstance(clsid, NULL, CLSCTX_LOCAL_SERVER, iid, out);
}

#else

typedef HRESULT (*Activation)(const GUID *clsid, const GUID *iid, void **out);

static Activation server;

/* The stand-in's server registers here; every activation in the process reaches it. */
void WinGetStub_RegisterServer(Activation activation)
{
    server = activation;
}

/* The first call on a thread joins it to the apartment; later calls say it already has. */
HRESULT CoInitializeEx(void *reserved, uint32_t coinit)
{
    static __thread int joined;
    (void) reserved;
    (void) coinit;
    return joined++ ? S_FALSE : S_OK;
}

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
    (void) outer;
    (void) context;
    if (out == NULL) return E_POINTER;
    *out = NULL;
    return server ? server(clsid, iid, out) : REGDB_E_CLASSNOTREG;
}

/* An HSTRING is its length followed by its UTF-16 text; the null HSTRING is the empty string. */
typedef struct { uint32_t length; WCHAR text[]; } String;

HRESULT WindowsCreateString(const WCHAR *text, uint32_t length, String **out)
{
    if (out == NULL || (text == NULL && length > 0)) return E_POINTER;
    *out = NULL;
    if (length == 0) return S_OK;
    String *string = malloc(sizeof(String) + (length + 1) * sizeof(WCHAR));
    if (string == NULL) return E_OUTOFMEMORY;
    string->length = length;
    memcpy(string->text, text, length * sizeof(WCHAR));
    string->text[length] = 0;
    *out = string;
    return S_OK;
}

HRESULT WindowsDeleteString(String *string)
{
    free(string);
    return S_OK;
}

const WCHAR *WindowsGetStringRawBuffer(const String *string, uint32_t *length)
{
    static const WCHAR empty[1];
    if (length != NULL) *length = string ? string->length : 0;
    return string ? string->text : empty;
}

#endif
