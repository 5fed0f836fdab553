/*
 * Stand-in for Windows' netapi32.dll, the network management calls of the setup pages' account
 * code (Mono maps "netapi32.dll" to libnetapi32.so through the <dllmap> of the calling assembly's
 * .config). Users and local groups are kept in the local account store (accounts.h). This machine
 * is in a workgroup, is the only server it sees, and has no domain controller.
 *
 * Buffers the calls return are allocated below 4 GB (MAP_32BIT), as on the 32-bit system the
 * callers were written for (they step through a buffer with IntPtr.ToInt32); NetApiBufferFree
 * releases them.
 */
#include "accounts.h"
#include <sys/mman.h>

#define NERR_Success 0
#define ERROR_INVALID_PARAMETER 87
#define ERROR_NO_SUCH_MEMBER 1387
#define ERROR_MEMBER_IN_ALIAS 1378
#define ERROR_ALIAS_EXISTS 1379
#define NERR_GroupNotFound 2220
#define NERR_UserNotFound 2221
#define NERR_UserExists 2224
#define NERR_DCNotFound 2453

typedef struct { WCHAR *name, *password; int priv; WCHAR *home, *comment; int flags; WCHAR *script; } USER_INFO_1;
typedef struct { WCHAR *name, *comment; } LOCALGROUP_INFO_1;
typedef struct { WCHAR *domainandname; } LOCALGROUP_MEMBERS_INFO_3;
typedef struct { uint32_t platform_id; WCHAR *name; uint32_t version_major, version_minor, type; WCHAR *comment; } SERVER_INFO_101;

static void *net_alloc(size_t size)
{
    char *p = mmap(NULL, size + 16, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
    if (p == MAP_FAILED)
        return NULL;
    *(size_t *)p = size + 16;
    return p + 16;
}

int NetApiBufferFree(void *buffer)
{
    if (buffer)
        munmap((char *)buffer - 16, *(size_t *)((char *)buffer - 16));
    return NERR_Success;
}

static WCHAR *net_string(const char *s)
{
    size_t n = strlen(s) + 1;
    WCHAR *w = net_alloc(n * sizeof(WCHAR));
    a2w(s, w, n);
    return w;
}

/* NetSetupWorkgroupName (2), with the workgroup's name. */
int NetGetJoinInformation(const WCHAR *server, WCHAR **name, int *status)
{
    *name = net_string("WORKGROUP");
    *status = 2;
    return NERR_Success;
}

int NetServerEnum(const WCHAR *server, int level, void **buf, int prefmaxlen, int *entriesread, int *totalentries,
                  uint32_t servertype, const WCHAR *domain, int resume)
{
    SERVER_INFO_101 *info = net_alloc(sizeof(SERVER_INFO_101));
    info->platform_id = 500;
    info->name = net_string(host_name());
    info->version_major = 6;
    info->version_minor = 1;
    info->type = servertype;
    info->comment = NULL;
    *buf = info;
    *entriesread = *totalentries = 1;
    return NERR_Success;
}

int NetUserGetInfo(const WCHAR *server, const WCHAR *username, int level, void **buf)
{
    char name[512];
    *buf = NULL;
    if (store_find("user", w2a(username, name, sizeof name), NULL, NULL, 0) < 0)
        return NERR_UserNotFound;
    USER_INFO_1 *info = net_alloc(sizeof(USER_INFO_1));
    memset(info, 0, sizeof *info);
    info->name = net_string(name);
    *buf = info;
    return NERR_Success;
}

int NetUserAdd(const WCHAR *server, int level, const USER_INFO_1 *info, int parm_err)
{
    char name[512], password[512];
    w2a(info->name, name, sizeof name);
    if (!*name || strpbrk(name, "\t\\/"))
        return ERROR_INVALID_PARAMETER;
    if (store_find("user", name, NULL, NULL, 0) >= 0)
        return NERR_UserExists;
    store_add("user", name, w2a(info->password, password, sizeof password));
    return NERR_Success;
}

int NetLocalGroupAdd(const WCHAR *server, int level, const LOCALGROUP_INFO_1 *info, int *parm_err)
{
    char name[512], comment[512];
    w2a(info->name, name, sizeof name);
    *parm_err = 0;
    if (group_exists(name))
        return ERROR_ALIAS_EXISTS;
    store_add("group", name, w2a(info->comment, comment, sizeof comment));
    return NERR_Success;
}

int NetLocalGroupAddMembers(const WCHAR *server, const WCHAR *groupname, uint32_t level,
                            const LOCALGROUP_MEMBERS_INFO_3 *members, uint32_t count)
{
    char group[512], account[512];
    w2a(groupname, group, sizeof group);
    if (!group_exists(group))
        return NERR_GroupNotFound;
    for (uint32_t i = 0; i < count; i++)
    {
        const char *user = bare_name(w2a(members[i].domainandname, account, sizeof account));
        if (store_find("user", user, NULL, NULL, 0) < 0)
            return ERROR_NO_SUCH_MEMBER;
        if (store_find("member", group, user, NULL, 0) >= 0)
            return ERROR_MEMBER_IN_ALIAS;
        store_add("member", group, user);
    }
    return NERR_Success;
}

int NetGetDCName(const WCHAR *server, const WCHAR *domain, void **buf)
{
    *buf = NULL;
    return NERR_DCNotFound;
}
