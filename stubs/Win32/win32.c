/*
 * Stand-in for the Win32 functions that the code P/Invokes (it is not the product's code):
 * kernel32 GetPrivateProfileStringA / WritePrivateProfileStringA (INI files, Win32 semantics:
 * sections and keys case-insensitive, the default for a missing key, writes create file/section,
 * a NULL key deletes the section, a NULL value deletes the key), kernel32 LoadLibrary and user32
 * LoadString for the dialog captions OK/Cancel/Abort/Retry/Ignore/Yes/No/Close/Help/Try Again/Continue
 * (user32 string ids 0x320..0x32A). Strings are UTF-8 (Mono's marshalling of Ansi/Auto on Linux).
 * Mapped by a Mono dllmap (dllmap.config, see Win32.targets).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

typedef struct { char *text; size_t len; } line_t;

/* reads the file into lines (CR/LF stripped); returns the count, -1 if the file is missing */
static int read_lines(const char *file, line_t **out)
{
    FILE *f = fopen(file, "rb");
    if (!f) { *out = NULL; return -1; }
    size_t cap = 16; int n = 0; line_t *l = malloc(cap * sizeof *l);
    char *buf = NULL; size_t bcap = 0; ssize_t r;
    while ((r = getline(&buf, &bcap, f)) >= 0) {
        while (r > 0 && (buf[r - 1] == '\n' || buf[r - 1] == '\r')) buf[--r] = 0;
        if ((size_t)n == cap) l = realloc(l, (cap *= 2) * sizeof *l);
        l[n].text = strdup(buf); l[n].len = r; n++;
    }
    free(buf); fclose(f); *out = l; return n;
}

static void free_lines(line_t *l, int n) { for (int i = 0; i < n; i++) free(l[i].text); free(l); }

/* trims blanks in place, returns the start */
static char *trim(char *s, size_t *len)
{
    size_t b = 0, e = strlen(s);
    while (b < e && isspace((unsigned char)s[b])) b++;
    while (e > b && isspace((unsigned char)s[e - 1])) e--;
    s[e] = 0; if (len) *len = e - b; return s + b;
}

/* section name of line i into name (NULL if it is not a section line) */
static int section_of(const char *text, char *name, size_t size)
{
    const char *p = text; while (isspace((unsigned char)*p)) p++;
    if (*p != '[') return 0;
    const char *q = strchr(p, ']'); if (!q) return 0;
    size_t n = q - p - 1; if (n >= size) n = size - 1;
    memcpy(name, p + 1, n); name[n] = 0;
    char *t = trim(name, NULL); memmove(name, t, strlen(t) + 1); return 1;
}

/* key of a "key=value" line into key; returns the value (inside text) or NULL */
static const char *key_of(const char *text, char *key, size_t size)
{
    const char *eq = strchr(text, '=');
    if (!eq) return NULL;
    const char *p = text; while (isspace((unsigned char)*p)) p++;
    if (*p == ';') return NULL;
    size_t n = eq - p; if (n >= size) n = size - 1;
    memcpy(key, p, n); key[n] = 0;
    char *t = trim(key, NULL); memmove(key, t, strlen(t) + 1); return eq + 1;
}

/* finds the section: index of its header line, -1 if missing; *end = index after its last line */
static int find_section(line_t *l, int n, const char *section, int *end)
{
    char name[1024]; int start = -1;
    for (int i = 0; i < n; i++) {
        if (!section_of(l[i].text, name, sizeof name)) continue;
        if (start >= 0) { *end = i; return start; }
        if (strcasecmp(name, section) == 0) start = i;
    }
    *end = n; return start;
}

static int find_key(line_t *l, int start, int end, const char *key)
{
    char name[1024];
    for (int i = start + 1; i < end; i++)
        if (key_of(l[i].text, name, sizeof name) && strcasecmp(name, key) == 0) return i;
    return -1;
}

static int copy_out(const char *value, char *ret, int size)
{
    if (!ret || size <= 0) return 0;
    int n = (int)strlen(value); if (n > size - 1) n = size - 1;
    memcpy(ret, value, n); ret[n] = 0; return n;
}

int GetPrivateProfileStringA(const char *section, const char *key, const char *def, char *ret, int size, const char *file)
{
    char dflt[4096] = ""; if (def) { strncpy(dflt, def, sizeof dflt - 1); }
    size_t dl = strlen(dflt); while (dl > 0 && dflt[dl - 1] == ' ') dflt[--dl] = 0;   /* Win32 drops trailing blanks */
    line_t *l; int n = read_lines(file, &l), end, k;
    if (n < 0 || !section || !key) { if (n >= 0) free_lines(l, n); return copy_out(dflt, ret, size); }
    int s = find_section(l, n, section, &end);
    if (s < 0 || (k = find_key(l, s, end, key)) < 0) { free_lines(l, n); return copy_out(dflt, ret, size); }
    char name[1024]; char *v = strdup(key_of(l[k].text, name, sizeof name)); size_t vl;
    char *t = trim(v, &vl);
    if (vl >= 2 && (t[0] == '"' || t[0] == '\'') && t[vl - 1] == t[0]) { t[vl - 1] = 0; t++; }   /* quotes stripped */
    int r = copy_out(t, ret, size); free(v); free_lines(l, n); return r;
}

int WritePrivateProfileStringA(const char *section, const char *key, const char *value, const char *file)
{
    if (!section || !file) return 0;
    line_t *l; int n = read_lines(file, &l), end;
    if (n < 0) { n = 0; l = malloc(sizeof *l); }
    int s = find_section(l, n, section, &end), k = s >= 0 && key ? find_key(l, s, end, key) : -1;
    FILE *f = fopen(file, "wb");
    if (!f) { free_lines(l, n); return 0; }
    /* the end of the section's content: after its last non-blank line */
    int last = end; while (s >= 0 && last > s + 1 && l[last - 1].len == 0) last--;
    for (int i = 0; i <= n; i++) {
        if (s >= 0 && !key && i >= s && i < end) continue;                               /* section deleted */
        if (s >= 0 && key && value && k < 0 && i == last) fprintf(f, "%s=%s\r\n", key, value);  /* new key */
        if (i == n) break;
        if (i == k) { if (value) fprintf(f, "%s=%s\r\n", key, value); continue; }         /* key replaced/deleted */
        fprintf(f, "%s\r\n", l[i].text);
    }
    if (s < 0 && key && value) fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);   /* new section */
    free_lines(l, n);
    return fclose(f) == 0;
}

/* user32: a single module handle; strings by resource id */
static int module_handle = 1;
void *LoadLibrary(const char *file) { (void)file; return &module_handle; }
void *LoadLibraryA(const char *file) { return LoadLibrary(file); }

int LoadString(void *inst, unsigned int id, char *buf, int max)
{
    static const char *captions[] = { "OK", "Cancel", "&Abort", "&Retry", "&Ignore", "&Yes", "&No", "&Close", "&Help", "&Try Again", "&Continue" };
    (void)inst;
    if (id < 0x320 || id > 0x32A) { if (buf && max > 0) buf[0] = 0; return 0; }
    return copy_out(captions[id - 0x320], buf, max);
}
int LoadStringA(void *inst, unsigned int id, char *buf, int max) { return LoadString(inst, id, buf, max); }
