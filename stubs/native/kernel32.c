/* Stand-in for the INI side of kernel32.dll: GetPrivateProfileString and GetPrivateProfileInt as
 * 024's Web_Sync_Class and 042's Tool_Fun call them (CharSet.Auto, which Mono binds to the "A"
 * entries in UTF-8). Each call reads the INI file for real: section and key names match whatever
 * their case, blanks around names and values are dropped, surrounding quotes too. A Windows path
 * (backslashes, folders in another case) is found as Windows finds it. */
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static FILE *open_ini(const char *path)
{
    char p[4096], out[4096] = "";
    char *c, *part, *save;
    FILE *f;
    if (path == NULL)
        return NULL;
    snprintf(p, sizeof p, "%s", path);
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    f = fopen(p, "r");
    if (f != NULL || p[0] != '/')
        return f;
    for (part = strtok_r(p, "/", &save); part != NULL; part = strtok_r(NULL, "/", &save)) {
        DIR *d = opendir(out[0] ? out : "/");
        struct dirent *e;
        const char *name = part;
        size_t n = strlen(out);
        while (d != NULL && (e = readdir(d)) != NULL)
            if (strcasecmp(e->d_name, part) == 0) {
                name = e->d_name;
                break;
            }
        snprintf(out + n, sizeof out - n, "/%s", name);
        if (d != NULL)
            closedir(d);
    }
    return fopen(out, "r");
}

static char *trim(char *s)
{
    char *e;
    if (strncmp(s, "\xEF\xBB\xBF", 3) == 0)
        s += 3;
    while (isspace((unsigned char)*s))
        s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = 0;
    return s;
}

/* Copies the value of section/key into val and gives 1, or gives 0 when there is none. */
static int lookup(const char *section, const char *key, const char *file, char *val, size_t size)
{
    char line[4096];
    int in = 0, found = 0;
    FILE *f = open_ini(file);
    if (f == NULL || section == NULL || key == NULL) {
        if (f != NULL)
            fclose(f);
        return 0;
    }
    while (!found && fgets(line, sizeof line, f) != NULL) {
        char *s = trim(line), *e;
        if (*s == '[') {
            if ((e = strchr(s, ']')) != NULL) {
                *e = 0;
                in = strcasecmp(trim(s + 1), section) == 0;
            }
        } else if (in && (e = strchr(s, '=')) != NULL) {
            *e = 0;
            if (strcasecmp(trim(s), key) == 0) {
                char *v = trim(e + 1);
                size_t n = strlen(v);
                if (n >= 2 && v[0] == '"' && v[n - 1] == '"') {
                    v[n - 1] = 0;
                    v++;
                }
                snprintf(val, size, "%s", v);
                found = 1;
            }
        }
    }
    fclose(f);
    return found;
}

unsigned int GetPrivateProfileStringA(const char *section, const char *key, const char *def, char *buf,
                                      unsigned int size, const char *file)
{
    char val[4096];
    size_t n;
    if (buf == NULL || size == 0)
        return 0;
    if (!lookup(section, key, file, val, sizeof val)) {
        snprintf(val, sizeof val, "%s", def != NULL ? def : "");
        n = strlen(val);
        while (n > 0 && val[n - 1] == ' ')
            val[--n] = 0;
    }
    n = strlen(val);
    if (n > size - 1)
        n = size - 1;
    memcpy(buf, val, n);
    buf[n] = 0;
    return (unsigned int)n;
}

unsigned int GetPrivateProfileIntA(const char *section, const char *key, int def, const char *file)
{
    char val[4096];
    if (!lookup(section, key, file, val, sizeof val))
        return (unsigned int)def;
    return (unsigned int)strtol(val, NULL, 10);
}
