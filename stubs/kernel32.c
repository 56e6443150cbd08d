/* Stand-in for the two Windows kernel32 profile calls ICINIHelper makes, which Mono does not have:
   WritePrivateProfileString and GetPrivateProfileString on INI files ("[section]" lines, then
   "key=value" lines). Built into libkernel32.so, which Mono loads for DllImport("kernel32"). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LINE 4096

/* Is this line the header of the named section? */
static int is_section(const char *line, const char *section)
{
    size_t n = strlen(section);
    return line[0] == '[' && strncasecmp(line + 1, section, n) == 0 && line[n + 1] == ']';
}

/* The value when this line sets the key, else NULL. */
static const char *key_value(const char *line, const char *key)
{
    size_t n = strlen(key);
    return strncasecmp(line, key, n) == 0 && line[n] == '=' ? line + n + 1 : NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    const char *found = def;
    char line[LINE];
    int in = 0;
    FILE *f = fopen(path, "r");
    if (f) {
        while (fgets(line, LINE, f)) {
            line[strcspn(line, "\r\n")] = 0;
            if (line[0] == '[') { in = is_section(line, section); continue; }
            const char *v = in ? key_value(line, key) : NULL;
            if (v) { found = v; break; }
        }
    }
    int n = 0;
    if (size > 0) {
        n = (int)strlen(found);
        if (n > size - 1) n = size - 1;
        memcpy(ret, found, n);
        ret[n] = 0;
    }
    if (f) fclose(f);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char *out = malloc(1), line[LINE];
    size_t len = 0;
    int in = 0, done = 0;
    out[0] = 0;
#define ADD(s) do { size_t l = strlen(s); out = realloc(out, len + l + 1); memcpy(out + len, s, l + 1); len += l; } while (0)
    FILE *f = fopen(path, "r");
    if (f) {
        while (fgets(line, LINE, f)) {
            char bare[LINE];
            strcpy(bare, line);
            bare[strcspn(bare, "\r\n")] = 0;
            if (bare[0] == '[') {
                if (in && !done) { ADD(key); ADD("="); ADD(val); ADD("\n"); done = 1; }
                in = is_section(bare, section);
            } else if (in && !done && key_value(bare, key)) {
                ADD(key); ADD("="); ADD(val); ADD("\n"); done = 1;
                continue;
            }
            ADD(bare); ADD("\n");
        }
        fclose(f);
    }
    if (!done) {
        if (!in) { ADD("["); ADD(section); ADD("]\n"); }
        ADD(key); ADD("="); ADD(val); ADD("\n");
    }
    f = fopen(path, "w");
    if (!f) { free(out); return 0; }
    fputs(out, f);
    fclose(f);
    free(out);
    return 1;
}
