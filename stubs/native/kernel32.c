/*
 * Stand-in for the console functions of Windows' kernel32.dll (Mono maps "kernel32"/"kernel32.dll" to
 * libkernel32.so through the <dllmap> of the calling assembly's .config).
 *
 * A console handle is a file descriptor of this process (STD_INPUT/OUTPUT/ERROR_HANDLE -> 0/1/2, kept as
 * fd + 1 so that no handle is NULL). The screen buffer is the terminal the descriptor writes to: its size
 * comes from the terminal, the cursor position is asked of it (ESC[6n), and writing moves the cursor with
 * ESC[row;colH. A descriptor that is no terminal (output sent to a file or a pipe) is no console, and the
 * calls fail as they do on Windows for a redirected handle.
 *
 * GetProfileString reads the user's profile (Windows' win.ini): a plain file of "[section]" lines and
 * "key=value" lines, named by the environment variable WIN_INI, else $HOME/.win.ini.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/ioctl.h>
#include <sys/select.h>
#include <termios.h>
#include <unistd.h>

typedef struct { short X, Y; } COORD;
typedef struct { short Left, Top, Right, Bottom; } SMALL_RECT;
typedef struct {
    COORD dwSize;
    COORD dwCursorPosition;
    short wAttributes;
    SMALL_RECT srWindow;
    COORD dwMaximumWindowSize;
} CONSOLE_SCREEN_BUFFER_INFO;

#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)

static int console_fd(void *handle)
{
    int fd = (int)(intptr_t)handle - 1;
    return fd >= 0 && isatty(fd) ? fd : -1;
}

void *GetStdHandle(int nStdHandle)
{
    if (nStdHandle < -12 || nStdHandle > -10)
        return INVALID_HANDLE_VALUE;
    return (void *)(intptr_t)(-10 - nStdHandle + 1);
}

/* The process already writes to its parent's terminal, if it has one. */
int AttachConsole(int dwProcessId)
{
    return isatty(1) || isatty(2);
}

/* Asks the terminal where its cursor is (1-based row and column); 0 when it does not answer. */
static int cursor_position(int fd, int *row, int *col)
{
    struct termios saved, raw;
    char answer[32];
    size_t n = 0;
    fd_set set;
    struct timeval wait = { 0, 300000 };
    int in = isatty(0) ? 0 : fd, ok = 0;

    if (tcgetattr(in, &saved) != 0)
        return 0;
    raw = saved;
    raw.c_lflag &= ~(ICANON | ECHO);
    tcsetattr(in, TCSANOW, &raw);
    if (write(fd, "\033[6n", 4) == 4) {
        while (n < sizeof answer - 1) {
            FD_ZERO(&set);
            FD_SET(in, &set);
            if (select(in + 1, &set, NULL, NULL, &wait) <= 0 || read(in, answer + n, 1) != 1)
                break;
            if (answer[n++] == 'R')
                break;
        }
        answer[n] = 0;
        ok = sscanf(answer, "\033[%d;%dR", row, col) == 2;
    }
    tcsetattr(in, TCSANOW, &saved);
    return ok;
}

int GetConsoleScreenBufferInfo(void *hConsoleOutput, CONSOLE_SCREEN_BUFFER_INFO *info)
{
    int fd = console_fd(hConsoleOutput), row = 1, col = 1;
    struct winsize ws;
    if (fd < 0 || ioctl(fd, TIOCGWINSZ, &ws) != 0)
        return 0;
    if (ws.ws_col == 0 || ws.ws_row == 0) {
        ws.ws_col = 80; /* a terminal that tells no size is taken as a console's default 80 x 25 */
        ws.ws_row = 25;
    }
    memset(info, 0, sizeof *info);
    cursor_position(fd, &row, &col);
    info->dwSize.X = info->dwMaximumWindowSize.X = (short)ws.ws_col;
    info->dwSize.Y = info->dwMaximumWindowSize.Y = (short)ws.ws_row;
    info->dwCursorPosition.X = (short)(col - 1);
    info->dwCursorPosition.Y = (short)(row - 1);
    info->srWindow.Right = (short)(ws.ws_col - 1);
    info->srWindow.Bottom = (short)(ws.ws_row - 1);
    info->wAttributes = 7;
    return 1;
}

static int move_cursor(int fd, COORD pos)
{
    char seq[32];
    int len;
    if (pos.X < 0 || pos.Y < 0)
        return 0;
    len = snprintf(seq, sizeof seq, "\033[%d;%dH", pos.Y + 1, pos.X + 1);
    return write(fd, seq, (size_t)len) == len;
}

/* Writes the character nLength times from the given position on, leaving the cursor where it was. */
int FillConsoleOutputCharacter(void *hConsoleOutput, unsigned char cCharacter, int nLength, COORD dwWriteCoord,
                               int *lpNumberOfCharsWritten)
{
    int fd = console_fd(hConsoleOutput), i;
    *lpNumberOfCharsWritten = 0;
    if (fd < 0 || nLength < 0 || write(fd, "\0337", 2) != 2)
        return 0;
    if (move_cursor(fd, dwWriteCoord))
        for (i = 0; i < nLength && write(fd, &cCharacter, 1) == 1; i++)
            ++*lpNumberOfCharsWritten;
    return write(fd, "\0338", 2) == 2 && *lpNumberOfCharsWritten == nLength;
}

intptr_t SetConsoleCursorPosition(void *hConsoleOutput, COORD dwCursorPosition)
{
    int fd = console_fd(hConsoleOutput);
    return fd >= 0 && move_cursor(fd, dwCursorPosition);
}

/* Copies the value of key in section (names in any case) of the profile file, else the default; returns
   the characters copied, the value cut to fit size - 1. */
unsigned int GetProfileString(const char *lpAppName, const char *lpKeyName, const char *lpDefault,
                              char *lpReturnedString, unsigned int nSize)
{
    char path[4096], line[1024], *value = NULL;
    const char *env = getenv("WIN_INI");
    int in_section = 0;
    FILE *file;
    size_t len;

    if (env && *env)
        snprintf(path, sizeof path, "%s", env);
    else
        snprintf(path, sizeof path, "%s/.win.ini", getenv("HOME") ? getenv("HOME") : ".");
    file = fopen(path, "r");
    while (file && !value && fgets(line, sizeof line, file)) {
        char *end = line + strcspn(line, "\r\n"), *eq;
        *end = 0;
        if (line[0] == '[') {
            char *close = strchr(line, ']');
            in_section = close && (size_t)(close - line - 1) == strlen(lpAppName)
                         && strncasecmp(line + 1, lpAppName, strlen(lpAppName)) == 0;
        } else if (in_section && (eq = strchr(line, '=')) != NULL) {
            *eq = 0;
            if (strcasecmp(line, lpKeyName) == 0)
                value = eq + 1;
        }
    }
    if (!value)
        value = (char *)(lpDefault ? lpDefault : "");
    if (nSize == 0)
        len = 0;
    else {
        len = strlen(value);
        if (len > nSize - 1)
            len = nSize - 1;
        memmove(lpReturnedString, value, len);
        lpReturnedString[len] = 0;
    }
    if (file)
        fclose(file);
    return (unsigned int)len;
}
