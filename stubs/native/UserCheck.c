/*
 * Stand-in for the product's account-check DLL (UserCheck.dll, export CheckUser) that the account
 * page calls (Mono maps "UserCheck.dll" to libUserCheck.so through the <dllmap> of the calling
 * assembly's .config). It checks the name and password against the local account store
 * (accounts.h): 0 valid, 1 the name or password is wrong. This machine is in no domain, so an
 * account of another domain is never valid.
 */
#include "accounts.h"

int CheckUser(const WCHAR *user, const WCHAR *password, const WCHAR *domain)
{
    char name[512], given[512], stored[512], dom[512];
    if (domain && strcasecmp(w2a(domain, dom, sizeof dom), host_name()) != 0)
        return 1;
    if (store_find("user", bare_name(w2a(user, name, sizeof name)), NULL, stored, sizeof stored) < 0)
        return 1;
    return strcmp(stored, w2a(password, given, sizeof given)) == 0 ? 0 : 1;
}
