/*
 * Stand-in for the window-menu functions of Windows' user32.dll (Mono maps "User32"/"user32.dll" to
 * libuser32.so through the <dllmap> of the calling assembly's .config).
 *
 * Each window's system menu is kept here, in the process: the standard items Restore, Move, Size,
 * Minimize, Maximize, a separator and Close, each with its enabled/grayed flags. A menu handle is the
 * address of that record. Mono's windows draw no system menu, so the state changes nothing on the screen.
 */
#include <stdint.h>
#include <stdlib.h>

#define MF_BYCOMMAND 0x0
#define MF_BYPOSITION 0x400
#define MF_STATE (0x1 | 0x2)
#define ITEMS 7
#define WINDOWS 64

typedef struct {
    void *hwnd;
    unsigned int id[ITEMS];
    unsigned int state[ITEMS];
} SYSMENU;

static const unsigned int default_ids[ITEMS] = { 0xF120, 0xF010, 0xF000, 0xF020, 0xF030, 0, 0xF060 };
static SYSMENU menus[WINDOWS];

static SYSMENU *menu_of(void *hWnd)
{
    int i;
    for (i = 0; i < WINDOWS; i++)
        if (menus[i].hwnd == hWnd)
            return &menus[i];
    return NULL;
}

static void reset(SYSMENU *m, void *hWnd)
{
    int i;
    m->hwnd = hWnd;
    for (i = 0; i < ITEMS; i++) {
        m->id[i] = default_ids[i];
        m->state[i] = 0;
    }
}

/* The window's menu for changing (created on first use); bRevert resets it to the default and gives NULL. */
void *GetSystemMenu(void *hWnd, int bRevert)
{
    SYSMENU *m = menu_of(hWnd);
    if (!hWnd)
        return NULL;
    if (!m) {
        if (bRevert || !(m = menu_of(NULL)))
            return NULL;
        reset(m, hWnd);
    }
    if (bRevert) {
        reset(m, hWnd);
        return NULL;
    }
    return m;
}

int GetMenuItemCount(void *hMenu)
{
    return hMenu ? ITEMS : -1;
}

/* Sets an item's enabled/disabled/grayed state; gives the previous state, or -1 when there is no such item. */
int EnableMenuItem(void *hMenu, int uIDEnableItem, int uEnable)
{
    SYSMENU *m = hMenu;
    int i, previous;
    if (!m)
        return -1;
    if (uEnable & MF_BYPOSITION)
        i = uIDEnableItem;
    else
        for (i = 0; i < ITEMS && m->id[i] != (unsigned int)uIDEnableItem; i++)
            ;
    if (i < 0 || i >= ITEMS)
        return -1;
    previous = (int)m->state[i];
    m->state[i] = (unsigned int)uEnable & MF_STATE;
    return previous;
}

int DrawMenuBar(void *hWnd)
{
    return menu_of(hWnd) != NULL;
}
