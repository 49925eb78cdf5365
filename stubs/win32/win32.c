/* Stand-in for the parts of the Windows API that VAS3000 P/Invokes, so that the code runs
 * under Mono on Linux. Built as libuser32.so and libkernel32.so.
 * user32: there are no native windows here, so FindWindow finds none and SendMessage does
 * nothing. kernel32: Get/WritePrivateProfileString really read and write the INI file. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

void *FindWindow(const char *cls, const char *name) { return 0; }

void *SendMessage(void *hwnd, int msg, void *wparam, void *lparam) { return 0; }

static char *slurp(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n;
    char *s;
    if (!f)
        return calloc(1, 1);
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    s = calloc(1, n + 2);
    if (fread(s, 1, n, f) != (size_t)n)
        n = 0;
    s[n] = 0;
    fclose(f);
    return s;
}

/* Finds the line "key=value" under "[section]"; sets *line to its start, *end past its
 * newline, and *val to the value, or returns 0; *sec_end is where the section ends. */
static int find(char *s, const char *section, const char *key, char **line, char **end,
                char **val, char **sec_end)
{
    char *p = s, *in = 0;
    *sec_end = 0;
    while (*p)
    {
        char *nl = strchr(p, '\n');
        char *next = nl ? nl + 1 : p + strlen(p);
        size_t len = (nl ? nl : next) - p;
        if (len && p[len - 1] == '\r')
            len--;
        if (*p == '[')
        {
            if (in)
                return 0;
            if (len >= strlen(section) + 2 && !strncasecmp(p + 1, section, strlen(section))
                && p[strlen(section) + 1] == ']')
            {
                in = p;
                *sec_end = next;
            }
        }
        else if (in)
        {
            char *eq = memchr(p, '=', len);
            *sec_end = next;
            if (eq && (size_t)(eq - p) == strlen(key) && !strncasecmp(p, key, eq - p))
            {
                *line = p;
                *end = next;
                *val = eq + 1;
                return 1;
            }
        }
        p = next;
    }
    return 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buf, int size, const char *path)
{
    char *s = slurp(path), *line, *end, *val, *sec_end;
    const char *from = def ? def : "";
    size_t n;
    if (find(s, section, key, &line, &end, &val, &sec_end))
    {
        from = val;
        n = strcspn(val, "\r\n");
    }
    else
        n = strlen(from);
    if (size <= 0)
    {
        free(s);
        return 0;
    }
    if (n > (size_t)size - 1)
        n = size - 1;
    memcpy(buf, from, n);
    buf[n] = 0;
    free(s);
    return (int)n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val,
                               const char *path)
{
    char *s = slurp(path), *line, *end, *v, *sec_end;
    FILE *f;
    char *before = s, *after;
    size_t cut;
    if (find(s, section, key, &line, &end, &v, &sec_end))
    {
        cut = line - s;
        after = end;
    }
    else if (sec_end)
    {
        cut = sec_end - s;
        after = sec_end;
    }
    else
    {
        cut = strlen(s);
        after = s + cut;
    }
    f = fopen(path, "wb");
    if (!f)
    {
        free(s);
        return 0;
    }
    fwrite(before, 1, cut, f);
    if (cut && before[cut - 1] != '\n')
        fputc('\n', f);
    if (!sec_end)
        fprintf(f, "[%s]\n", section);
    if (val)
        fprintf(f, "%s=%s\n", key, val);
    fputs(after, f);
    fclose(f);
    free(s);
    return 1;
}
