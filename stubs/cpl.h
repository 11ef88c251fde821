/* stubs/cpl.h: stands in for the Windows SDK's cpl.h on Linux: the control panel applet messages and structures. */
#ifndef _CPL_H
#define _CPL_H

#include <windows.h>

#define CPL_INIT 1
#define CPL_GETCOUNT 2
#define CPL_INQUIRE 3
#define CPL_SELECT 4
#define CPL_DBLCLK 5
#define CPL_STOP 6
#define CPL_EXIT 7
#define CPL_NEWINQUIRE 8

typedef LONG (APIENTRY *APPLET_PROC)(HWND hwndCpl, UINT msg, LPARAM lParam1, LPARAM lParam2);

typedef struct tagCPLINFO
{
    int idIcon;
    int idName;
    int idInfo;
    LONG_PTR lData;
} CPLINFO;

typedef struct tagNEWCPLINFO
{
    DWORD dwSize;
    DWORD dwFlags;
    DWORD dwHelpContext;
    LONG_PTR lData;
    HICON hIcon;
    WCHAR szName[32];
    WCHAR szInfo[64];
    WCHAR szHelpFile[128];
} NEWCPLINFO;

#endif
