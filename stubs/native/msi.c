/*
 * Stand-in for Windows Installer's msi.dll (Mono maps "msi.dll"/"Msi.dll" to libmsi.so through the
 * <dllmap> of the calling assembly's .config).
 *
 * Installed products live in one plain text store, shared with the managed Windows Installer stand-in:
 * the file named by the environment variable MSI_STORE, else $HOME/.msi-store. One section per product:
 *
 *   [{PRODUCT-CODE}]
 *   Name=Product name
 *   Version=1.0.0
 *   State=5                      (INSTALLSTATE: 5 installed)
 *   Location=/opt/product
 *   Language=1033
 *   UpgradeCode={UPGRADE-CODE}
 *   Feature=Name;Parent;State    (one line per feature; Parent may be empty; State 3 local, 2 absent)
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define ERROR_SUCCESS 0u
#define ERROR_INVALID_PARAMETER 87u
#define ERROR_NO_MORE_ITEMS 259u
#define ERROR_UNKNOWN_PRODUCT 1605u

/* The path of the store file. */
const char *msi_store_path(void)
{
    static char path[4096];
    const char *env = getenv("MSI_STORE");
    if (env && *env)
        return env;
    snprintf(path, sizeof path, "%s/.msi-store", getenv("HOME") ? getenv("HOME") : ".");
    return path;
}

static void trim(char *s)
{
    size_t n = strlen(s);
    while (n && (s[n - 1] == '\n' || s[n - 1] == '\r' || s[n - 1] == ' '))
        s[--n] = 0;
}

/*
 * Finds the value of key number 'index' (0-based, among the lines with that key) in the product's
 * section. Returns 1 and copies the value into 'out' when found, 0 when the key is absent and -1
 * when the product is not in the store.
 */
int msi_store_get(const char *product, const char *key, int index, char *out, size_t size)
{
    FILE *f = fopen(msi_store_path(), "r");
    char line[4096];
    int in_product = 0, found_product = 0, seen = 0;
    size_t klen = strlen(key);
    if (!f)
        return -1;
    while (fgets(line, sizeof line, f)) {
        trim(line);
        if (line[0] == '[') {
            char *end = strchr(line, ']');
            if (end)
                *end = 0;
            in_product = strcasecmp(line + 1, product) == 0;
            found_product |= in_product;
            continue;
        }
        if (in_product && strncasecmp(line, key, klen) == 0 && line[klen] == '=') {
            if (seen++ == index) {
                snprintf(out, size, "%s", line + klen + 1);
                fclose(f);
                return 1;
            }
        }
    }
    fclose(f);
    return found_product ? 0 : -1;
}

/* Enumerates the features of an installed product: the name, and the parent when asked for. */
unsigned int MsiEnumFeatures(const char *product, unsigned int index, char *feature, char *parent)
{
    char value[4096];
    char *sep;
    int r;
    if (!product || !feature)
        return ERROR_INVALID_PARAMETER;
    r = msi_store_get(product, "Feature", (int)index, value, sizeof value);
    if (r < 0)
        return ERROR_UNKNOWN_PRODUCT;
    if (r == 0)
        return ERROR_NO_MORE_ITEMS;
    sep = strchr(value, ';');
    if (sep)
        *sep++ = 0;
    strcpy(feature, value);
    if (parent) {
        char *state = sep ? strchr(sep, ';') : NULL;
        if (state)
            *state = 0;
        strcpy(parent, sep ? sep : "");
    }
    return ERROR_SUCCESS;
}
