/* Stand-in for the Windows API functions the program calls through DllImport and Mono lacks
 * (inpout32.dll, user32.dll, shlwapi.dll), built as libwin32stub.so and mapped to those names with
 * <dllmap> in the program's .config. There is no parallel port and no Windows window manager here:
 * the port keeps the last byte written, the window calls change nothing. PathCompactPathEx
 * shortens a path with an ellipsis for real. */
#include <string.h>

/* inpout32.dll: the LPT port bytes, read back by Inp32 as the port would answer. */
static short port_values[65536];

void Out32(short port, short value) { port_values[(unsigned short)port] = value & 0xFF; }
short Inp32(short port) { return port_values[(unsigned short)port]; }

/* user32.dll */
void *GetForegroundWindow(void) { return 0; }          /* no window is known to be in front */
int LockWindowUpdate(void *hwnd) { (void)hwnd; return 1; }
int ShowWindow(void *hwnd, int cmd) { (void)hwnd; (void)cmd; return 0; }
int SetForegroundWindow(void *hwnd) { (void)hwnd; return 0; }
int IsIconic(void *hwnd) { (void)hwnd; return 0; }

/* shlwapi.dll: fits pszSrc into cchMax characters (terminator included). A path that is too long
 * keeps its start and its last component, with "..." between, e.g. C:\Mus...\song.mp3; if the last
 * component alone does not fit, its start is kept with "..." after it. UTF-8 sequences are never
 * split; lengths count bytes. */
static size_t utf8_cut(const char *s, size_t n)
{
    while (n > 0 && ((unsigned char)s[n] & 0xC0) == 0x80)
        n--;
    return n;
}

int PathCompactPathExA(char *pszOut, const char *pszSrc, unsigned int cchMax, unsigned int dwFlags)
{
    size_t len = strlen(pszSrc), max, keep;
    const char *name;
    (void)dwFlags;
    if (cchMax == 0)
        return 0;
    max = cchMax - 1;
    if (len <= max) {
        memmove(pszOut, pszSrc, len + 1);
        return 1;
    }
    name = pszSrc + len;
    while (name > pszSrc && name[-1] != '\\' && name[-1] != '/')
        name--;
    if (name > pszSrc && strlen(name) + 4 <= max) {
        size_t nlen = strlen(name) + 1;          /* with the separator before it */
        char tail[4096];
        if (nlen >= sizeof tail)
            return 0;
        memcpy(tail, name - 1, nlen + 1);
        keep = utf8_cut(pszSrc, max - 3 - nlen);
        memmove(pszOut, pszSrc, keep);
        memcpy(pszOut + keep, "...", 3);
        memcpy(pszOut + keep + 3, tail, nlen + 1);
    } else {
        if (max < 3) {
            memcpy(pszOut, "...", max);
            pszOut[max] = 0;
            return 1;
        }
        keep = utf8_cut(name, max - 3);
        memmove(pszOut, name, keep);
        memcpy(pszOut + keep, "...", 4);
    }
    return 1;
}

int PathCompactPathEx(char *pszOut, const char *pszSrc, unsigned int cchMax, unsigned int dwFlags)
{
    return PathCompactPathExA(pszOut, pszSrc, cchMax, dwFlags);
}
