/* AppletProxy: AppletEngine's native helper. It calls an applet's CPlApplet through its address and loads
   an applet library's icons for the managed side. */
#include <windows.h>
#include <cpl.h>

LONG WINAPI ForwardCallToApplet(APPLET_PROC appletProc, HWND hWndCpl, UINT message, LPARAM lParam1, LPARAM lParam2)
{
    return appletProc(hWndCpl, message, lParam1, lParam2);
}

HICON WINAPI LoadAppletIcon(HINSTANCE hLib, int resId)
{
    return LoadIcon(hLib, MAKEINTRESOURCE(resId));
}

HANDLE WINAPI LoadAppletImage(HINSTANCE hLib, int resId, int width, int height)
{
    return LoadImage(hLib, MAKEINTRESOURCE(resId), IMAGE_ICON, width, height, 0);
}
