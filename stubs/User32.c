/* stubs/User32.c: stands in for the Windows host's User32.dll (built as libUser32.so): LoadString, LoadIcon and
   LoadImage read a module's resources (see windows.h), and libgdiplus makes the icons; GetDesktopWindow answers
   a fixed handle, as there is no desktop here. */
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <windows.h>

/* The libgdiplus calls that make an icon */
typedef struct
{
    UINT GdiplusVersion;
    void *DebugEventCallback;
    BOOL SuppressBackgroundThread;
    BOOL SuppressExternalCodecs;
} GdiplusStartupInput;

#define PixelFormat32bppARGB 0x26200A

int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, BYTE *scan0, void **bitmap);
int GdipCreateHICONFromBitmap(void *bitmap, HICON *hIcon);
int GdipDisposeImage(void *image);

static const void *FindResourceSymbol(HINSTANCE hInstance, const char *type, LPCSTR name)
{
    char symbol[32];

    snprintf(symbol, sizeof symbol, "%s_%u", type, (unsigned)(uintptr_t)name);
    return dlsym(hInstance, symbol);
}

int WINAPI LoadString(HINSTANCE hInstance, UINT uID, LPSTR lpBuffer, int cchBufferMax)
{
    const char *text = FindResourceSymbol(hInstance, "STRING", MAKEINTRESOURCE(uID));
    int length;

    if (text == NULL || cchBufferMax <= 0)
        return 0;
    length = (int)strnlen(text, cchBufferMax - 1);
    memcpy(lpBuffer, text, length);
    lpBuffer[length] = '\0';
    return length;
}

HWND WINAPI GetDesktopWindow(void)
{
    return (HWND)1;
}

HANDLE WINAPI LoadImage(HINSTANCE hInst, LPCSTR name, UINT type, int cx, int cy, UINT fuLoad)
{
    static uintptr_t token;
    const DWORD *icon = FindResourceSymbol(hInst, "ICON", name);
    DWORD *pixels;
    void *bitmap;
    HICON hIcon = NULL;
    int x, y;

    if (type != IMAGE_ICON || icon == NULL)
        return NULL;
    if (token == 0)
    {
        GdiplusStartupInput input = { 1, NULL, FALSE, FALSE };
        GdiplusStartup(&token, &input, NULL);
    }

    /* Scale the resource's pixels to the asked size */
    pixels = malloc(sizeof(DWORD) * cx * cy);
    for (y = 0; y < cy; y++)
        for (x = 0; x < cx; x++)
            pixels[y * cx + x] = icon[2 + (y * icon[1] / cy) * icon[0] + x * icon[0] / cx];

    if (GdipCreateBitmapFromScan0(cx, cy, cx * sizeof(DWORD), PixelFormat32bppARGB, (BYTE *)pixels, &bitmap) == 0)
    {
        GdipCreateHICONFromBitmap(bitmap, &hIcon);
        GdipDisposeImage(bitmap);
    }
    free(pixels);
    return hIcon;
}

HICON WINAPI LoadIcon(HINSTANCE hInstance, LPCSTR lpIconName)
{
    return LoadImage(hInstance, lpIconName, IMAGE_ICON, 32, 32, 0);
}
