/* stubs/windows.h: stands in for the Windows SDK's windows.h on Linux, with just the Win32 subset that
   AppletProxy, the host stand-ins (coredll.c, User32.c) and the sample applet use.
   A module's resources are its exported symbols: string N is "STRING_N", a char string;
   icon N is "ICON_N", DWORDs { width, height, then width * height ARGB pixels, row by row }. */
#ifndef _WINDOWS_H
#define _WINDOWS_H

#include <stddef.h>
#include <stdint.h>

#define WINAPI
#define APIENTRY
#define TRUE 1
#define FALSE 0
#define DLL_PROCESS_ATTACH 1
#define IMAGE_ICON 1
#define MAKEINTRESOURCE(i) ((LPCSTR)(uintptr_t)(WORD)(i))

typedef int BOOL;
typedef int32_t LONG;
typedef uint8_t BYTE;
typedef uint16_t WORD;
typedef uint32_t DWORD;
typedef unsigned int UINT;
typedef uint16_t WCHAR;
typedef intptr_t LONG_PTR;
typedef intptr_t LPARAM;
typedef char *LPSTR;
typedef const char *LPCSTR;
typedef void *LPVOID;
typedef void *HANDLE;
typedef void *HWND;
typedef void *HICON;
typedef void *HINSTANCE;
typedef HINSTANCE HMODULE;
typedef LONG_PTR (WINAPI *FARPROC)(void);

/* coredll */
HMODULE WINAPI LoadLibrary(LPCSTR lpLibFileName);
BOOL WINAPI FreeLibrary(HMODULE hLibModule);
FARPROC WINAPI GetProcAddress(HMODULE hModule, LPCSTR lpProcName);

/* User32 */
int WINAPI LoadString(HINSTANCE hInstance, UINT uID, LPSTR lpBuffer, int cchBufferMax);
HWND WINAPI GetDesktopWindow(void);
HICON WINAPI LoadIcon(HINSTANCE hInstance, LPCSTR lpIconName);
HANDLE WINAPI LoadImage(HINSTANCE hInst, LPCSTR name, UINT type, int cx, int cy, UINT fuLoad);

#endif
