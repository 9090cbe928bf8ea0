/* Stand-in for the device's Coredll.dll, built as libCoredll.so beside the exe, where Mono finds it
   for DllImport("Coredll.dll"). GetDesktopWindow answers a handle for the desktop; PostMessage
   writes each message posted to the desktop on standard error. */
#include <stdio.h>
#include <stdint.h>

#define DESKTOP ((void *)1)

void *GetDesktopWindow(void)
{
    return DESKTOP;
}

int PostMessage(void *hWnd, uint32_t msg, uint32_t wParam, uint32_t lParam)
{
    if (hWnd != DESKTOP)
        return 0;
    fprintf(stderr, "PostMessage(desktop, %u, %u, %u)\n", msg, wParam, lParam);
    fflush(stderr);
    return 1;
}
