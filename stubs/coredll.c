/* stubs/coredll.c: stands in for Windows CE's coredll.dll (built as libcoredll.so): LoadLibrary, GetProcAddress
   and FreeLibrary through dlopen, dlsym and dlclose. LoadLibrary calls the module's DllMain, as Windows does. */
#include <dlfcn.h>
#include <windows.h>

HMODULE WINAPI LoadLibrary(LPCSTR lpLibFileName)
{
    HMODULE hModule = dlopen(lpLibFileName, RTLD_NOW);
    BOOL (WINAPI *dllMain)(HINSTANCE, DWORD, LPVOID) = hModule ? dlsym(hModule, "DllMain") : NULL;

    if (dllMain != NULL)
        dllMain(hModule, DLL_PROCESS_ATTACH, NULL);
    return hModule;
}

FARPROC WINAPI GetProcAddress(HMODULE hModule, LPCSTR lpProcName)
{
    return (FARPROC)dlsym(hModule, lpProcName);
}

BOOL WINAPI FreeLibrary(HMODULE hLibModule)
{
    return dlclose(hLibModule) == 0;
}
