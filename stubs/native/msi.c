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
 *   Package=/path/to/package.msi (the package it was installed from)
 *   Component=ComponentId;Feature;KeyPath   (one line per component: its key file once installed)
 *
 * Package files (.msi) are plain text, read here and by the managed stand-in (stubs/WindowsInstaller):
 * one table after another, each a line "[Table]", a line of tab-separated column names, then one
 * tab-separated line per row; blank lines and lines starting with '#' are skipped. Tables: Property
 * (Property, Value), Feature (Feature, Feature_Parent, Title, Description, Display, Level, Directory_,
 * Attributes), Upgrade (UpgradeCode, VersionMin, VersionMax, Language, Attributes), File (File,
 * Feature_, FileSize), Component (ComponentId, Feature_, KeyPath). The database functions below run
 * "SELECT cols FROM table [WHERE col='value']" on them.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdint.h>

#define ERROR_SUCCESS 0u
#define ERROR_INVALID_PARAMETER 87u
#define ERROR_NO_MORE_ITEMS 259u
#define ERROR_UNKNOWN_PRODUCT 1605u
#define ERROR_INVALID_HANDLE 6u
#define ERROR_MORE_DATA 234u
#define ERROR_BAD_QUERY_SYNTAX 1615u
#define ERROR_OPEN_FAILED 110u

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

/* ---- Package databases: handles for a database (its path), a view (its rows) and a record. ---- */

#define MAX_HANDLES 256
#define MAX_FIELDS 32

struct msi_handle {
    int kind;                /* 0 free, 1 database, 2 view, 3 record */
    char *path;              /* database: package path */
    char *query;             /* view: the query */
    intptr_t db;             /* view: its database */
    char **rows;             /* view: fetched rows, fields joined by '\t' */
    int nrows, next;
    char *fields[MAX_FIELDS + 1]; /* record: fields 1..n */
    int nfields;
};

static struct msi_handle handles[MAX_HANDLES];

static intptr_t new_handle(int kind)
{
    int i;
    for (i = 1; i < MAX_HANDLES; i++)
        if (!handles[i].kind) {
            memset(&handles[i], 0, sizeof handles[i]);
            handles[i].kind = kind;
            return i;
        }
    return 0;
}

static struct msi_handle *get_handle(intptr_t h, int kind)
{
    if (h <= 0 || h >= MAX_HANDLES || handles[h].kind != kind)
        return NULL;
    return &handles[h];
}

/* Splits s in place at 'sep' into at most max parts; returns the count. */
static int split(char *s, char sep, char **parts, int max)
{
    int n = 0;
    parts[n++] = s;
    while (*s && n < max) {
        if (*s == sep) {
            *s = 0;
            parts[n++] = s + 1;
        }
        s++;
    }
    return n;
}

/* Copies the next word of a query (a name, with backquotes or quotes dropped) into out. */
static const char *query_word(const char *q, char *out, size_t size)
{
    size_t n = 0;
    while (*q == ' ' || *q == ',' || *q == '=')
        q++;
    if (*q == '`' || *q == '\'') {
        char end = *q++;
        while (*q && *q != end && n + 1 < size)
            out[n++] = *q++;
        if (*q)
            q++;
    } else {
        while (*q && *q != ' ' && *q != ',' && *q != '=' && n + 1 < size)
            out[n++] = *q++;
    }
    out[n] = 0;
    return q;
}

/* Runs a SELECT on the package file into the view's rows. */
static unsigned int run_query(struct msi_handle *view, const char *path)
{
    char cols[MAX_FIELDS][256], table[256], wcol[256] = "", wval[1024] = "", word[1024];
    int ncols = 0, colidx[MAX_FIELDS], wcolidx = -1, in_table = 0, have_header = 0, i;
    const char *q = view->query;
    char line[8192];
    FILE *f;

    q = query_word(q, word, sizeof word);
    if (strcasecmp(word, "SELECT") != 0)
        return ERROR_BAD_QUERY_SYNTAX;
    for (;;) {
        q = query_word(q, word, sizeof word);
        if (!*word)
            return ERROR_BAD_QUERY_SYNTAX;
        if (strcasecmp(word, "FROM") == 0)
            break;
        if (ncols < MAX_FIELDS)
            snprintf(cols[ncols++], sizeof cols[0], "%s", word);
    }
    q = query_word(q, table, sizeof table);
    q = query_word(q, word, sizeof word);
    if (strcasecmp(word, "WHERE") == 0) {
        q = query_word(q, wcol, sizeof wcol);
        q = query_word(q, wval, sizeof wval);
    }

    f = fopen(path, "r");
    if (!f)
        return ERROR_OPEN_FAILED;
    view->nrows = view->next = 0;
    while (fgets(line, sizeof line, f)) {
        char *parts[MAX_FIELDS * 2];
        int n;
        size_t len = strlen(line);
        while (len && (line[len - 1] == '\n' || line[len - 1] == '\r'))
            line[--len] = 0;
        if (!len || line[0] == '#')
            continue;
        if (line[0] == '[' && line[len - 1] == ']') {
            line[len - 1] = 0;
            in_table = strcasecmp(line + 1, table) == 0;
            have_header = 0;
            continue;
        }
        if (!in_table)
            continue;
        n = split(line, '\t', parts, MAX_FIELDS * 2);
        if (!have_header) {
            have_header = 1;
            for (i = 0; i < ncols; i++) {
                int j;
                colidx[i] = -1;
                for (j = 0; j < n; j++)
                    if (strcasecmp(parts[j], cols[i]) == 0)
                        colidx[i] = j;
            }
            for (i = 0; *wcol && i < n; i++)
                if (strcasecmp(parts[i], wcol) == 0)
                    wcolidx = i;
            continue;
        }
        if (*wcol && (wcolidx < 0 || wcolidx >= n || strcmp(parts[wcolidx], wval) != 0))
            continue;
        {
            char row[8192] = "";
            for (i = 0; i < ncols; i++) {
                if (i)
                    strncat(row, "\t", sizeof row - strlen(row) - 1);
                if (colidx[i] >= 0 && colidx[i] < n)
                    strncat(row, parts[colidx[i]], sizeof row - strlen(row) - 1);
            }
            view->rows = realloc(view->rows, sizeof(char *) * (view->nrows + 1));
            view->rows[view->nrows++] = strdup(row);
        }
    }
    fclose(f);
    return ERROR_SUCCESS;
}

unsigned int MsiOpenDatabase(const char *path, intptr_t persist, intptr_t *database)
{
    FILE *f;
    intptr_t h;
    (void)persist;
    if (!path || !database)
        return ERROR_INVALID_PARAMETER;
    f = fopen(path, "r");
    if (!f)
        return ERROR_OPEN_FAILED;
    fclose(f);
    h = new_handle(1);
    if (!h)
        return ERROR_OPEN_FAILED;
    handles[h].path = strdup(path);
    *database = h;
    return ERROR_SUCCESS;
}

unsigned int MsiDatabaseOpenView(intptr_t database, const char *query, intptr_t *view)
{
    intptr_t h;
    if (!get_handle(database, 1))
        return ERROR_INVALID_HANDLE;
    if (!query || !view)
        return ERROR_INVALID_PARAMETER;
    h = new_handle(2);
    if (!h)
        return ERROR_INVALID_HANDLE;
    handles[h].db = database;
    handles[h].query = strdup(query);
    *view = h;
    return ERROR_SUCCESS;
}

unsigned int MsiViewExecute(intptr_t view, intptr_t record)
{
    struct msi_handle *v = get_handle(view, 2);
    struct msi_handle *d;
    (void)record;
    if (!v || !(d = get_handle(v->db, 1)))
        return ERROR_INVALID_HANDLE;
    return run_query(v, d->path);
}

unsigned int MsiViewFetch(intptr_t view, intptr_t *record)
{
    struct msi_handle *v = get_handle(view, 2);
    intptr_t h;
    if (!v || !record)
        return ERROR_INVALID_HANDLE;
    if (v->next >= v->nrows)
        return ERROR_NO_MORE_ITEMS;
    h = new_handle(3);
    if (!h)
        return ERROR_INVALID_HANDLE;
    handles[h].fields[0] = strdup(v->rows[v->next++]);
    handles[h].nfields = split(handles[h].fields[0], '\t', handles[h].fields + 1, MAX_FIELDS);
    *record = h;
    return ERROR_SUCCESS;
}

/* Copies field 'field' (1-based) into buf of *size characters; *size becomes its length. */
unsigned int MsiRecordGetString(intptr_t record, unsigned int field, char *buf, unsigned int *size)
{
    struct msi_handle *r = get_handle(record, 3);
    const char *value;
    unsigned int len;
    if (!r || !size)
        return ERROR_INVALID_HANDLE;
    value = field >= 1 && (int)field <= r->nfields ? r->fields[field] : "";
    len = (unsigned int)strlen(value);
    if (!buf || *size <= len) {
        *size = len;
        return ERROR_MORE_DATA;
    }
    memcpy(buf, value, len + 1);
    *size = len;
    return ERROR_SUCCESS;
}

/* No error record is kept. */
intptr_t MsiGetLastErrorRecord(void)
{
    return 0;
}

unsigned int MsiCloseHandle(intptr_t handle)
{
    struct msi_handle *h;
    int i;
    if (handle <= 0 || handle >= MAX_HANDLES || !handles[handle].kind)
        return ERROR_INVALID_HANDLE;
    h = &handles[handle];
    free(h->path);
    free(h->query);
    for (i = 0; i < h->nrows; i++)
        free(h->rows[i]);
    free(h->rows);
    if (h->kind == 3)
        free(h->fields[0]);
    memset(h, 0, sizeof *h);
    return ERROR_SUCCESS;
}
