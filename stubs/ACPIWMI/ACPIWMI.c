/*
 * Stand-in for ACPIWMI.dll, the vendor's firmware interface that the Lighting gadget calls.
 * It drives no device: each id's status is kept in ACPIWMI.ini in the working directory,
 * section [Status], the id in hex as the key (C00F0000=1 there gives the colour layout).
 * AsWMI_DeviceControl stores the action as the id's status and AsWMI_GetDeviceStatus gives
 * it back, 0 for an id never set.
 * Built for 32-bit Windows with stdcall exports without decoration:
 *   i686-w64-mingw32-gcc -shared -o ACPIWMI.dll ACPIWMI.c -Wl,--kill-at
 */
#include <windows.h>
#include <stdio.h>
#include <stdlib.h>

#define STATUS_FILE    ".\\ACPIWMI.ini"
#define STATUS_SECTION "Status"

static void IdToKey(DWORD dwID, char *key)
{
    sprintf(key, "%08lX", (unsigned long)dwID);
}

__declspec(dllexport) BOOL WINAPI AsWMI_Open(void)
{
    return TRUE;
}

__declspec(dllexport) BOOL WINAPI AsWMI_Close(void)
{
    return TRUE;
}

__declspec(dllexport) BOOL WINAPI AsWMI_DeviceControl(DWORD dwID, DWORD dwAction)
{
    char key[16];
    char value[16];

    IdToKey(dwID, key);
    sprintf(value, "%lu", (unsigned long)dwAction);
    return WritePrivateProfileStringA(STATUS_SECTION, key, value, STATUS_FILE);
}

__declspec(dllexport) BOOL WINAPI AsWMI_GetDeviceStatus(DWORD dwID, DWORD *dwResult)
{
    char key[16];
    char value[32];

    IdToKey(dwID, key);
    GetPrivateProfileStringA(STATUS_SECTION, key, "0", value, sizeof(value), STATUS_FILE);
    /* decimal, or hex with 0x, such as 0xFFFFFFFF */
    *dwResult = (DWORD)strtoul(value, NULL, 0);
    return TRUE;
}
