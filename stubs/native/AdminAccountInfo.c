/*
 * Stand-in for the runtime platform's AdminAccountInfo.dll: GetAdminAccountInfoEx hands out the
 * platform's administrative account (domain, user name, password), which the SQL data runtime
 * object's platform login mode asks for (Mono maps "AdminAccountInfo.dll" to libAdminAccountInfo.so
 * through the <dllmap> of SQLDataRuntimeServer.dll.config).
 *
 * The account is a local setting: the file named by ADMIN_ACCOUNT_INFO, else $HOME/.admin-account-info,
 * lines "Domain=...", "User=...", "Password=..." (UTF-8). A value the file does not give is returned
 * as a null string; with no file, or no User line, the call fails (returns 0, errno ENOENT). No value
 * is ever made up.
 *
 * Strings are returned as BSTRs the way Mono reads and frees them: a 4-byte length in bytes, then
 * the UTF-16 characters and a terminating 0, allocated with malloc; the pointer is to the characters.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static uint16_t *to_bstr(const char *s)
{
    size_t n = strlen(s), len = 0, i = 0;
    char *block = malloc(4 + (n + 1) * 2);
    uint16_t *out = (uint16_t *)(block + 4);
    while (i < n) {
        unsigned char c = s[i];
        uint32_t cp;
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        cp = extra == 3 ? c & 0x07 : extra == 2 ? c & 0x0F : extra == 1 ? c & 0x1F : c;
        for (i++; extra > 0 && i < n; extra--, i++)
            cp = (cp << 6) | (s[i] & 0x3F);
        if (cp >= 0x10000) {
            cp -= 0x10000;
            out[len++] = 0xD800 | (cp >> 10);
            out[len++] = 0xDC00 | (cp & 0x3FF);
        } else
            out[len++] = cp;
    }
    out[len] = 0;
    *(uint32_t *)block = (uint32_t)(len * 2);
    return out;
}

int GetAdminAccountInfoEx(uint16_t **domain, uint16_t **user, uint16_t **password)
{
    char path[4096], line[1024];
    const char *setting = getenv("ADMIN_ACCOUNT_INFO");
    FILE *f;
    *domain = *user = *password = NULL;
    if (setting && *setting)
        snprintf(path, sizeof path, "%s", setting);
    else
        snprintf(path, sizeof path, "%s/.admin-account-info", getenv("HOME") ? getenv("HOME") : ".");
    f = fopen(path, "r");
    if (!f) {
        errno = ENOENT;
        return 0;
    }
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (!strncmp(line, "Domain=", 7) && !*domain)
            *domain = to_bstr(line + 7);
        else if (!strncmp(line, "User=", 5) && !*user)
            *user = to_bstr(line + 5);
        else if (!strncmp(line, "Password=", 9) && !*password)
            *password = to_bstr(line + 9);
    }
    fclose(f);
    if (!*user) {
        errno = ENOENT;
        return 0;
    }
    return 1;
}
