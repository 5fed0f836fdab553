/*
 * Stand-in for the account, LSA policy and shutdown calls of Windows' advapi32.dll that the setup
 * pages make (Mono maps "advapi32.dll" to libadvapi32.so through the <dllmap> of the calling
 * assembly's .config). Accounts and the rights granted to them are kept in the local account store
 * (accounts.h). SIDs: the Administrators group is S-1-5-32-544; the n-th user of the store
 * (from 0) is S-1-5-21-0-0-0-(1000+n). Errors are given back through errno, where Mono's
 * Marshal.GetLastWin32Error reads them.
 *
 * A restart (InitiateSystemShutdownEx) is never carried out: the request is recorded in the store,
 * told on stderr, and refused with ERROR_ACCESS_DENIED.
 */
#include "accounts.h"

#define ERROR_ACCESS_DENIED 5
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NONE_MAPPED 1332
#define STATUS_OBJECT_NAME_NOT_FOUND 0xC0000034u

typedef struct { uint16_t Length, MaximumLength; WCHAR *Buffer; } LSA_UNICODE_STRING;

static const unsigned char admins_sid[] = { 1, 2, 0, 0, 0, 0, 0, 5, 32, 0, 0, 0, 0x20, 2, 0, 0 };

static int make_sid(const char *account, unsigned char *sid, uint32_t size, uint32_t *needed, int *use)
{
    const char *name = bare_name(account);
    if (strcasecmp(name, "Administrators") == 0)
    {
        *needed = sizeof admins_sid;
        *use = 4; /* SidTypeAlias */
        if (size >= sizeof admins_sid)
            memcpy(sid, admins_sid, sizeof admins_sid);
        return 1;
    }
    int n = store_find("user", name, NULL, NULL, 0);
    if (n < 0)
        return 0;
    static const unsigned char head[] = { 1, 5, 0, 0, 0, 0, 0, 5, 21, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
    uint32_t rid = 1000 + (uint32_t)n;
    *needed = sizeof head + 4;
    *use = 1; /* SidTypeUser */
    if (size >= *needed)
    {
        memcpy(sid, head, sizeof head);
        memcpy(sid + sizeof head, &rid, 4);
    }
    return 1;
}

/* The account a SID names, with its domain; 0 when none. */
static int sid_name(const unsigned char *sid, char *name, size_t size, const char **domain, int *use)
{
    if (memcmp(sid, admins_sid, sizeof admins_sid) == 0)
    {
        snprintf(name, size, "Administrators");
        *domain = "BUILTIN";
        *use = 4;
        return 1;
    }
    if (sid[0] != 1 || sid[1] != 5 || sid[7] != 5 || sid[8] != 21)
        return 0;
    uint32_t rid;
    memcpy(&rid, sid + 24, 4);
    if (rid < 1000 || !store_at("user", (int)(rid - 1000), name, size))
        return 0;
    *domain = host_name();
    *use = 1;
    return 1;
}

static int copy_out(const char *s, WCHAR *buf, uint32_t *count)
{
    uint32_t need = (uint32_t)strlen(s) + 1;
    if (!buf || *count < need)
    {
        *count = need;
        return 0;
    }
    *count = (uint32_t)a2w(s, buf, need);
    return 1;
}

int LookupAccountSid(const WCHAR *system, const unsigned char *sid, WCHAR *name, uint32_t *cchName,
                     WCHAR *domain, uint32_t *cchDomain, int *use)
{
    char account[512];
    const char *dom;
    if (!sid_name(sid, account, sizeof account, &dom, use))
    {
        errno = ERROR_NONE_MAPPED;
        return 0;
    }
    int ok = copy_out(account, name, cchName);
    ok &= copy_out(dom, domain, cchDomain);
    if (!ok)
        errno = ERROR_INSUFFICIENT_BUFFER;
    return ok;
}

int LookupAccountName(const WCHAR *system, const WCHAR *accountName, unsigned char *sid, uint32_t *cbSid,
                      WCHAR *domain, uint32_t *cchDomain, int *use)
{
    char account[512];
    uint32_t needed;
    if (!make_sid(w2a(accountName, account, sizeof account), sid, *cbSid, &needed, use))
    {
        errno = ERROR_NONE_MAPPED;
        return 0;
    }
    int ok = *cbSid >= needed;
    *cbSid = needed;
    ok &= copy_out(*use == 4 ? "BUILTIN" : host_name(), domain, cchDomain);
    if (!ok)
        errno = ERROR_INSUFFICIENT_BUFFER;
    return ok;
}

uint32_t LsaOpenPolicy(const LSA_UNICODE_STRING *system, const void *attributes, int access, void **policy)
{
    *policy = (void *)store_path();
    return 0;
}

uint32_t LsaAddAccountRights(void *policy, const unsigned char *sid, const LSA_UNICODE_STRING *rights, int count)
{
    char account[512], right[512];
    const char *dom;
    int use;
    if (!sid_name(sid, account, sizeof account, &dom, &use))
        return STATUS_OBJECT_NAME_NOT_FOUND;
    for (int i = 0; i < count; i++)
        if (store_find("right", account, w2a(rights[i].Buffer, right, sizeof right), NULL, 0) < 0)
            store_add("right", account, right);
    return 0;
}

uint32_t LsaClose(void *policy)
{
    return 0;
}

int LsaNtStatusToWinError(uint32_t status)
{
    if (status == 0)
        return 0;
    return status == STATUS_OBJECT_NAME_NOT_FOUND ? 2 : 317;
}

int InitiateSystemShutdownEx(const WCHAR *machine, const WCHAR *message, uint32_t timeout, int force,
                             int reboot, uint32_t reason)
{
    char text[1024];
    w2a(message, text, sizeof text);
    store_add("shutdown", reboot ? "reboot" : "poweroff", text);
    fprintf(stderr, "advapi32 stand-in: %s refused: %s\n", reboot ? "restart" : "shutdown", text);
    errno = ERROR_ACCESS_DENIED;
    return 0;
}
