/* stubs/Sample.c: stands in for a third-party control panel applet library (built as Sample.cpl). It holds two
   applets: applet 0 is described by its module's resources, applet 1 by CPL_NEWINQUIRE (dynamic). */
#include <stdio.h>
#include <string.h>
#include <windows.h>
#include <cpl.h>

#define IDS_NAME 1
#define IDS_INFO 2
#define IDI_SAMPLE 3
#define APPLET_DATA(i) (0x100 + (i))

/* Resources (see windows.h) */
const char STRING_1[] = "Sample";
const char STRING_2[] = "An applet described by its resources";
const DWORD ICON_3[] = { 2, 2, 0xFF0000FF, 0xFF00FF00, 0xFFFF0000, 0xFFFFFFFF };

static HINSTANCE g_hInstance;

BOOL WINAPI DllMain(HINSTANCE hInstance, DWORD reason, LPVOID reserved)
{
    if (reason == DLL_PROCESS_ATTACH)
        g_hInstance = hInstance;
    return TRUE;
}

LONG APIENTRY CPlApplet(HWND hwndCPl, UINT uMsg, LPARAM lParam1, LPARAM lParam2)
{
    static const char *messages[] = { "CPL_SELECT", "CPL_DBLCLK", "CPL_STOP", "CPL_EXIT" };
    static const WCHAR name[] = u"Dynamic sample";
    static const WCHAR info[] = u"An applet described by CPL_NEWINQUIRE";
    CPLINFO *cplInfo = (CPLINFO *)lParam2;
    NEWCPLINFO *newCplInfo = (NEWCPLINFO *)lParam2;
    int applet = (int)lParam1;

    switch (uMsg)
    {
    case CPL_INIT:
        return 1;
    case CPL_GETCOUNT:
        return 2;
    case CPL_INQUIRE:
        cplInfo->idIcon = applet == 0 ? IDI_SAMPLE : 0;
        cplInfo->idName = applet == 0 ? IDS_NAME : 0;
        cplInfo->idInfo = applet == 0 ? IDS_INFO : 0;
        cplInfo->lData = applet == 0 ? APPLET_DATA(0) : 0;
        return 0;
    case CPL_NEWINQUIRE:
        newCplInfo->lData = APPLET_DATA(applet);
        newCplInfo->hIcon = LoadIcon(g_hInstance, MAKEINTRESOURCE(IDI_SAMPLE));
        memcpy(newCplInfo->szName, name, sizeof name);
        memcpy(newCplInfo->szInfo, info, sizeof info);
        return 0;
    case CPL_SELECT:
    case CPL_DBLCLK:
    case CPL_STOP:
    case CPL_EXIT:
        printf("Sample.cpl: %s, applet %d\n", messages[uMsg - CPL_SELECT], applet);
        fflush(stdout);
        return uMsg == CPL_DBLCLK && lParam2 != APPLET_DATA(applet);
    }
    return 0;
}
