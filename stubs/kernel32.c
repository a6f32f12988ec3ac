/* Stands in for kernel32's GetPrivateProfileString and WritePrivateProfileString,
   so that IniAccess runs where there is no Windows. */
#define _GNU_SOURCE
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *e = s + strlen(s);

    while (isspace((unsigned char)*s))
        s++;
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = 0;
    return s;
}

/* 1 for "[name]", 2 for "name=value", 0 for any other line. */
static int parse(char *s, char **name, char **value)
{
    s = trim(s);
    if (*s == '[' && (*value = strchr(s, ']')))
    {
        **value = 0;
        *name = trim(s + 1);
        return 1;
    }
    if (*s != ';' && (*value = strchr(s, '=')))
    {
        *(*value)++ = 0;
        *name = trim(s);
        *value = trim(*value);
        return 2;
    }
    return 0;
}

int GetPrivateProfileString(const char *sec, const char *key, const char *def, char *out, int size, const char *file)
{
    FILE *f = fopen(file, "r");
    char *line = NULL, *name, *value;
    size_t cap = 0;
    int n = 0, in = 0, kind, len;

    while (f && getline(&line, &cap, f) >= 0)
    {
        kind = parse(line, &name, &value);
        if (kind == 1)
            in = sec && !strcasecmp(name, sec);
        if ((kind == 1 && !sec) || (kind == 2 && in && !key))
        {
            len = strlen(name) + 1;
            if (n + len >= size)
            {
                n = size - 2;
                break;
            }
            memcpy(out + n, name, len);
            n += len;
        }
        else if (kind == 2 && in && !strcasecmp(name, key))
        {
            def = value;
            break;
        }
    }
    if (sec && key)
    {
        n = strlen(def);
        if (n >= size)
            n = size - 1;
        memcpy(out, def, n);
    }
    out[n] = 0;
    free(line);
    if (f)
        fclose(f);
    return n;
}

int WritePrivateProfileString(const char *sec, const char *key, const char *val, const char *file)
{
    FILE *f = fopen(file, "r"), *out;
    char *line = NULL, *text = NULL, *name, *value;
    size_t cap = 0, len = 0;
    int i = 0, hit = -1, end = -1, in = 0, kind;

    /* Find the entry, and the line after the section's last entry. */
    while (f && getline(&line, &cap, f) >= 0)
    {
        kind = parse(line, &name, &value);
        if (kind == 1)
            in = !strcasecmp(name, sec);
        if (in && kind == 2 && hit < 0 && !strcasecmp(name, key))
            hit = i;
        if (in && kind)
            end = i + 1;
        i++;
    }
    if (f)
        rewind(f);
    out = open_memstream(&text, &len);
    for (i = 0;; i++)
    {
        if (i == end && hit < 0 && val)
            fprintf(out, "%s=%s\n", key, val);
        if (!f || getline(&line, &cap, f) < 0)
            break;
        if (i != hit)
            fprintf(out, "%s%s", line, strchr(line, '\n') ? "" : "\n");
        else if (val)
            fprintf(out, "%s=%s\n", key, val);
    }
    if (end < 0 && val)
        fprintf(out, "[%s]\n%s=%s\n", sec, key, val);
    fclose(out);
    if (f)
        fclose(f);
    f = fopen(file, "w");
    i = f && fwrite(text, 1, len, f) == len;
    if (f)
        fclose(f);
    free(line);
    free(text);
    return i;
}
