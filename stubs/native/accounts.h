/*
 * The local account store shared by the stand-ins for netapi32.dll, advapi32.dll and the product's
 * account check (UserCheck.dll): netapi32.c, advapi32.c, UserCheck.c include it.
 *
 * A plain text file, named by the environment variable ACCOUNT_STORE, else $HOME/.account-store;
 * one tab-separated entry a line:
 *
 *   user<TAB>name<TAB>password       a local user account
 *   group<TAB>name<TAB>comment       a local group ("Administrators" always exists)
 *   member<TAB>group<TAB>user        a member of a local group
 *   right<TAB>account<TAB>right      an account right granted through the LSA policy
 *   shutdown<TAB>reboot<TAB>message  a restart a program asked for (refused, never carried out)
 *
 * Names compare without regard to case. Strings from the callers are UTF-16 (the code's
 * CharSet.Unicode); the store keeps them as UTF-8 (characters up to U+FFFF).
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

typedef uint16_t WCHAR;

static const char *store_path(void)
{
    static char path[4096];
    const char *s = getenv("ACCOUNT_STORE");
    if (s && *s)
        return s;
    snprintf(path, sizeof path, "%s/.account-store", getenv("HOME") ? getenv("HOME") : ".");
    return path;
}

/* UTF-16 -> UTF-8 into buf (NULL -> ""). */
static char *w2a(const WCHAR *w, char *buf, size_t size)
{
    size_t n = 0;
    for (; w && *w && n + 4 < size; w++)
    {
        unsigned c = *w;
        if (c < 0x80)
            buf[n++] = (char)c;
        else if (c < 0x800)
        {
            buf[n++] = (char)(0xC0 | (c >> 6));
            buf[n++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            buf[n++] = (char)(0xE0 | (c >> 12));
            buf[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            buf[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    buf[n] = 0;
    return buf;
}

/* UTF-8 -> UTF-16 into w (count characters, with the terminator); the characters written. */
static size_t a2w(const char *s, WCHAR *w, size_t count)
{
    size_t n = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && n + 1 < count)
    {
        unsigned c = *p++;
        if (c >= 0xE0 && p[0] && p[1])
        {
            c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F);
            p += 2;
        }
        else if (c >= 0xC0 && p[0])
            c = ((c & 0x1F) << 6) | (*p++ & 0x3F);
        w[n++] = (WCHAR)c;
    }
    if (count)
        w[n] = 0;
    return n;
}

/* The user name of "DOMAIN\user" (or "DOMAIN/user"). */
static const char *bare_name(const char *account)
{
    const char *b = strrchr(account, '\\'), *s = strrchr(account, '/');
    if (s > b)
        b = s;
    return b ? b + 1 : account;
}

/*
 * The index (0, 1, ...) among the entries of this kind of the first entry whose first field is a
 * (and second field b, unless b is NULL), or -1. Its second field is copied to out when given.
 */
static int store_find(const char *kind, const char *a, const char *b, char *out, size_t outsize)
{
    char line[2048];
    int index = 0, found = -1;
    FILE *f = fopen(store_path(), "r");
    if (!f)
        return -1;
    while (found < 0 && fgets(line, sizeof line, f))
    {
        char *k = strtok(line, "\t\r\n"), *x = strtok(NULL, "\t\r\n"), *y = strtok(NULL, "\r\n");
        if (!k || strcmp(k, kind) != 0)
            continue;
        if (x && strcasecmp(x, a) == 0 && (!b || (y && strcasecmp(y, b) == 0)))
        {
            found = index;
            if (out)
                snprintf(out, outsize, "%s", y ? y : "");
        }
        index++;
    }
    fclose(f);
    return found;
}

/* The first field of the entry of this kind at index, or 0 when there is none. */
static int store_at(const char *kind, int index, char *out, size_t outsize)
{
    char line[2048];
    int i = 0, found = 0;
    FILE *f = fopen(store_path(), "r");
    if (!f)
        return 0;
    while (!found && fgets(line, sizeof line, f))
    {
        char *k = strtok(line, "\t\r\n"), *x = strtok(NULL, "\t\r\n");
        if (k && x && strcmp(k, kind) == 0 && i++ == index)
        {
            snprintf(out, outsize, "%s", x);
            found = 1;
        }
    }
    fclose(f);
    return found;
}

static int store_add(const char *kind, const char *a, const char *b)
{
    FILE *f = fopen(store_path(), "a");
    if (!f)
        return 0;
    fprintf(f, "%s\t%s\t%s\n", kind, a, b ? b : "");
    fclose(f);
    return 1;
}

static int group_exists(const char *name)
{
    return strcasecmp(name, "Administrators") == 0 || store_find("group", name, NULL, NULL, 0) >= 0;
}

/* This machine's name (the host name up to its first dot). */
static const char *host_name(void)
{
    static char name[256];
    if (gethostname(name, sizeof name) != 0)
        strcpy(name, "localhost");
    name[strcspn(name, ".")] = 0;
    return name;
}
