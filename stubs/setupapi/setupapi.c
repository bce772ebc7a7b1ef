/*
 * Stand-in for Windows' setupapi.dll, cfgmgr32.dll and newdev.dll: the functions that
 * SpinSwitchLibrary's SetupAPIWrapper and NewdevAPIWrapper declare, with their Windows
 * signatures as Mono marshals them on 64-bit Linux (wide strings are UTF-16, BOOL is 4 bytes).
 * They answer from a simulated PC: the device file pc.txt beside this file (or the file that
 * SETUPAPI_PC names) and the INF folder inf/ beside that file. A failing call sets errno, which
 * Mono keeps as the last Win32 error.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <libgen.h>
#include <limits.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#ifndef PC_FILE
#define PC_FILE "pc.txt"
#endif

typedef uint16_t WCHAR;
typedef int BOOL;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { uint32_t lo, hi; } FILETIME;

typedef struct { uint32_t cbSize; GUID ClassGuid; uint32_t DevInst; void *Reserved; } SP_DEVINFO_DATA;
typedef struct { uint32_t cbSize; GUID InterfaceClassGuid; uint32_t Flags; uintptr_t Reserved; } SP_DEVICE_INTERFACE_DATA;
typedef struct { uint32_t cbSize; WCHAR DevicePath[256]; } SP_DEVICE_INTERFACE_DETAIL_DATA;
typedef struct { uint32_t cbSize, Flags, FlagsEx; void *hwndParent, *InstallMsgHandler, *InstallMsgHandlerContext, *FileQueue;
                 uintptr_t ClassInstallReserved; uint32_t Reserved; WCHAR DriverPath[260]; } SP_DEVINSTALL_PARAMS;
typedef struct { uint32_t cbSize, DriverType; uintptr_t Reserved; WCHAR Description[256], MfgName[256], ProviderName[256];
                 FILETIME DriverDate; uint64_t DriverVersion; } SP_DRVINFO_DATA;
typedef struct { uint32_t cbSize; FILETIME InfDate; uint32_t CompatIDsOffset, CompatIDsLength; uintptr_t Reserved;
                 WCHAR SectionName[256], InfFileName[260], DrvDescription[256], HardwareID[256]; } SP_DRVINFO_DETAIL_DATA;
typedef struct { uint32_t cbSize; WCHAR CatalogFile[260], DigitalSigner[260], DigitalSignerVersion[260]; } SP_INF_SIGNER_INFO;
typedef struct { uint32_t InfStyle, InfCount; uint8_t VersionData[1040]; } SP_INF_INFORMATION;
typedef struct { uint32_t cbSize; WCHAR OriginalInfName[260], OriginalCatalogName[260]; } SP_ORIGINAL_FILE_INFO;

#define DIGCF_ALLCLASSES 0x4
#define DI_NEEDREBOOT 0x100
#define DI_ENUMSINGLEINF 0x10000
#define DI_FLAGSEX_INSTALLEDDRIVER 0x4000000
#define DIF_SELECTBESTCOMPATDRV 0x17
#define SPDIT_COMPATDRIVER 2
#define SPDRP_DEVICEDESC 0
#define INF_STYLE_WIN4 2
#define INVALID_HANDLE ((void *)-1)

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_DATA 13
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_LINE_NOT_FOUND 0xE0000102
#define ERROR_NO_DRIVER_SELECTED 0xE0000203
#define ERROR_NO_SUCH_DEVINST 0xE000020B
#define ERROR_DI_DO_DEFAULT 0xE000020E
#define ERROR_NO_DEVICE_SELECTED 0xE0000211
#define ERROR_NO_COMPAT_DRIVERS 0xE0000228
#define ERROR_NO_CATALOG_FOR_OEM_INF 0xE000022F
#define CR_SUCCESS 0
#define CR_INVALID_DEVNODE 0x05
#define CR_NO_SUCH_DEVNODE 0x0D
#define CR_BUFFER_SMALL 0x1A

#define FAIL(e) do { errno = (int)(e); return 0; } while (0)

/* ---- UTF-16 as Mono hands it over, UTF-8 inside ---- */

static void from_w(const WCHAR *w, char *out, size_t n)
{
    size_t o = 0;
    for (; w && *w && o + 4 < n; w++)
    {
        if (*w < 0x80)
            out[o++] = (char)*w;
        else if (*w < 0x800)
            o += sprintf(out + o, "%c%c", 0xC0 | *w >> 6, 0x80 | (*w & 0x3F));
        else
            o += sprintf(out + o, "%c%c%c", 0xE0 | *w >> 12, 0x80 | (*w >> 6 & 0x3F), 0x80 | (*w & 0x3F));
    }
    out[o] = 0;
}

/* Writes at most n units with the null; returns the whole length in units. */
static size_t to_w(const char *s, WCHAR *out, size_t n)
{
    const unsigned char *p = (const unsigned char *)s;
    size_t len = 0;
    while (*p)
    {
        WCHAR c = *p < 0x80 ? p[0] : *p < 0xE0 ? (p[0] & 0x1F) << 6 | (p[1] & 0x3F)
                                             : (p[0] & 0x0F) << 12 | (p[1] & 0x3F) << 6 | (p[2] & 0x3F);
        p += *p < 0x80 ? 1 : *p < 0xE0 ? 2 : 3;
        if (out && len + 1 < n)
            out[len] = c;
        len++;
    }
    if (out && n)
        out[len < n ? len : n - 1] = 0;
    return len;
}

/* ---- INF text: the device file and the INF files share its syntax ---- */

typedef struct { char *text, *section, *key, *value; int head; } Line;
typedef struct { char path[PATH_MAX]; int n; Line *l; } Inf;

static char *trim(char *s)
{
    while (isspace((unsigned char)*s))
        s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = 0;
    return s;
}

static Inf *inf_load(const char *path)
{
    FILE *f = fopen(path, "r");
    if (!f)
        return NULL;
    Inf *inf = calloc(1, sizeof *inf);
    if (!realpath(path, inf->path))
        snprintf(inf->path, sizeof inf->path, "%s", path);
    char buf[2048], *section = "";
    while (fgets(buf, sizeof buf, f))
    {
        inf->l = realloc(inf->l, (inf->n + 1) * sizeof(Line));
        Line *l = memset(&inf->l[inf->n++], 0, sizeof(Line));
        buf[strcspn(buf, "\r\n")] = 0;
        l->text = strdup(buf);
        int quoted = 0;
        for (char *c = buf; *c; c++)
        {
            if (*c == '"')
                quoted = !quoted;
            else if (*c == ';' && !quoted)
                *c = 0;
        }
        char *p = trim(buf), *eq = strchr(p, '=');
        if (*p == '[')
        {
            p[strcspn(p, "]")] = 0;
            section = strdup(p + 1);
            l->head = 1;
        }
        else if (eq)
        {
            *eq = 0;
            l->key = strdup(trim(p));
            l->value = strdup(trim(eq + 1));
        }
        else if (*p)
            l->value = strdup(p);
        l->section = section;
    }
    fclose(f);
    return inf;
}

static void inf_free(Inf *inf)
{
    for (int i = 0; inf && i < inf->n; i++)
    {
        free(inf->l[i].text);
        free(inf->l[i].key);
        free(inf->l[i].value);
        if (inf->l[i].head)
            free(inf->l[i].section);
    }
    if (inf)
        free(inf->l);
    free(inf);
}

static Line *inf_line(Inf *inf, const char *section, const char *key)
{
    for (int i = 0; i < inf->n; i++)
        if (inf->l[i].key && !strcasecmp(inf->l[i].section, section) && !strcasecmp(inf->l[i].key, key))
            return &inf->l[i];
    return NULL;
}

/* A value as SetupGetLineText gives it: %name% taken from [Strings], quotes dropped. */
static char *expand(Inf *inf, const char *v, char *out, size_t n)
{
    size_t o = 0;
    while (*v && o + 1 < n)
    {
        const char *e = *v == '%' ? strchr(v + 1, '%') : NULL;
        if (e)
        {
            char name[256], sub[1024] = "";
            snprintf(name, sizeof name, "%.*s", (int)(e - v - 1), v + 1);
            Line *s = inf_line(inf, "Strings", name);
            if (s)
                expand(inf, s->value, sub, sizeof sub);
            o += snprintf(out + o, n - o, "%s", sub);
            o = o < n ? o : n - 1;
            v = e + 1;
        }
        else if (*v == '"')
            v++;
        else
            out[o++] = *v++;
    }
    out[o] = 0;
    return out;
}

static char *inf_get(Inf *inf, const char *section, const char *key, char *out, size_t n)
{
    Line *l = inf_line(inf, section, key);
    return expand(inf, l ? l->value : "", out, n);
}

/* Sets a key of a section, adding the line at the section's end when it is missing. */
static void inf_set(Inf *inf, const char *section, const char *key, const char *value)
{
    Line *l = inf_line(inf, section, key);
    if (!l)
    {
        int at = 0;
        for (int i = 0; i < inf->n; i++)
            if (!strcasecmp(inf->l[i].section, section) && (inf->l[i].key || inf->l[i].head))
                at = i + 1;
        inf->l = realloc(inf->l, (inf->n + 1) * sizeof(Line));
        memmove(&inf->l[at + 1], &inf->l[at], (inf->n++ - at) * sizeof(Line));
        l = memset(&inf->l[at], 0, sizeof(Line));
        l->section = inf->l[at - 1].section;
        l->key = strdup(key);
    }
    free(l->text);
    free(l->value);
    l->value = strdup(value);
    if (asprintf(&l->text, "%s=%s", key, value) < 0)
        l->text = NULL;
}

/* ---- The simulated PC ---- */

static Inf *pc;
static char *dev[512];   /* instance IDs; a device's DevInst is its index + 1 */
static int ndev;

static void inf_folder(char *out)
{
    const char *path = getenv("SETUPAPI_PC");
    char copy[PATH_MAX];
    snprintf(copy, sizeof copy, "%s", path ? path : PC_FILE);
    snprintf(out, PATH_MAX, "%s/inf", dirname(copy));
}

/* A bare file name stands for a file of the INF folder, as in SetupOpenInfFile. */
static void inf_path(const char *name, char *out)
{
    char dir[PATH_MAX];
    inf_folder(dir);
    if (strchr(name, '/'))
        snprintf(out, PATH_MAX, "%s", name);
    else
        snprintf(out, PATH_MAX, "%s/%s", dir, name);
}

/* Every device set reads the file anew, so it sees the drivers installed since. */
static int load_pc(void)
{
    const char *path = getenv("SETUPAPI_PC");
    inf_free(pc);
    pc = inf_load(path ? path : PC_FILE);
    ndev = 0;
    for (int i = 0; pc && i < pc->n; i++)
        if (pc->l[i].head && ndev < 512)
            dev[ndev++] = pc->l[i].section;
    return pc != NULL;
}

static const char *prop(int d, const char *key)
{
    Line *l = inf_line(pc, dev[d], key);
    return l ? l->value : "";
}

static int parse_guid(const char *s, GUID *g)
{
    memset(g, 0, sizeof *g);
    return sscanf(s, "{%8x-%4hx-%4hx-%2hhx%2hhx-%2hhx%2hhx%2hhx%2hhx%2hhx%2hhx}", &g->d1, &g->d2, &g->d3,
                  &g->d4[0], &g->d4[1], &g->d4[2], &g->d4[3], &g->d4[4], &g->d4[5], &g->d4[6], &g->d4[7]) == 11;
}

/* The name of the INF as it came: oemN.pnf beside a staged copy holds the original path. */
static void original(const char *path, char *out)
{
    char pnf[PATH_MAX], line[PATH_MAX] = "", dir[PATH_MAX];
    snprintf(pnf, sizeof pnf, "%.*s.pnf", (int)strlen(path) - 4, path);
    snprintf(dir, sizeof dir, "%s", path);
    FILE *f = fopen(pnf, "r");
    char *name = f && fgets(line, sizeof line, f) ? trim(line) : "";
    if (*name == '/')
        snprintf(out, PATH_MAX, "%s", name);
    else if (*name)
        snprintf(out, PATH_MAX, "%s/%s", dirname(dir), name);
    else
        snprintf(out, PATH_MAX, "%s", path);
    if (f)
        fclose(f);
}

static char *read_file(const char *path, size_t *n)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    *n = ftell(f);
    rewind(f);
    char *text = malloc(*n + 1);
    *n = fread(text, 1, *n, f);
    fclose(f);
    return text;
}

static int write_file(const char *path, const char *text, size_t n)
{
    FILE *f = fopen(path, "wb");
    int ok = f && fwrite(text, 1, n, f) == n;
    return f && !fclose(f) && ok;
}

/* Brings an INF into the INF folder as Windows does: one from elsewhere becomes the next free
 * oemN.inf, with its original path in oemN.pnf, unless an oemN.inf of the same text is there.
 * Gives the INF's file name in the folder. */
static int stage(const char *src, char *name)
{
    char dir[PATH_MAX], real[PATH_MAX], copy[PATH_MAX], folder[PATH_MAX];
    size_t n, m;
    inf_folder(folder);
    if (!realpath(src, real) || !realpath(folder, dir))
        return 0;
    snprintf(copy, sizeof copy, "%s", real);
    if (!strcmp(dirname(copy), dir))
        return snprintf(name, PATH_MAX, "%s", basename(real)) > 0;
    char *text = read_file(real, &n), *other;
    for (int i = 1; text; i++)
    {
        snprintf(name, PATH_MAX, "oem%d.inf", i);
        snprintf(copy, sizeof copy, "%s/%s", dir, name);
        if (!(other = read_file(copy, &m)))
            break;
        int same = m == n && !memcmp(text, other, n);
        free(other);
        if (same)
        {
            free(text);
            return 1;
        }
    }
    int ok = text && write_file(copy, text, n);
    strcpy(copy + strlen(copy) - 3, "pnf");
    ok = ok && write_file(copy, real, strlen(real));
    free(text);
    return ok;
}

/* ---- Device sets and their driver lists ---- */

typedef struct { char desc[256], mfg[256], provider[256], ver[64], section[256], inf[PATH_MAX], hwid[256]; } Driver;
typedef struct { int dev, ndrv, sel; uint32_t flags, flagsEx; char path[PATH_MAX]; Driver *drv; } Elem;
typedef struct { int n, sel; Elem *e; } Set;

static Elem *elem(Set *s, const SP_DEVINFO_DATA *d)
{
    for (int i = 0; s && d && i < s->n; i++)
        if (s->e[i].dev == (int)d->DevInst - 1)
            return &s->e[i];
    return NULL;
}

static Elem *add_elem(Set *s, int d)
{
    Elem *el = memset(&s->e[s->n++], 0, sizeof(Elem));
    el->dev = d;
    el->sel = -1;
    return el;
}

static void fill_devinfo(int d, SP_DEVINFO_DATA *o)
{
    parse_guid(prop(d, "Class"), &o->ClassGuid);
    o->DevInst = d + 1;
    o->Reserved = NULL;
}

/* DriverVer "MM/DD/YYYY,a.b.c.d" as a FILETIME and a packed version. */
static void driver_ver(const char *ver, FILETIME *date, uint64_t *version)
{
    unsigned m = 1, d = 1, y = 1601, v[4] = { 0 };
    sscanf(ver, "%u/%u/%u,%u.%u.%u.%u", &m, &d, &y, &v[0], &v[1], &v[2], &v[3]);
    struct tm t = { .tm_year = (int)y - 1900, .tm_mon = (int)m - 1, .tm_mday = (int)d };
    uint64_t ft = ((uint64_t)timegm(&t) + 11644473600ULL) * 10000000ULL;
    date->lo = (uint32_t)ft;
    date->hi = (uint32_t)(ft >> 32);
    *version = (uint64_t)v[0] << 48 | (uint64_t)v[1] << 32 | (uint64_t)v[2] << 16 | v[3];
}

/* A model's hardware ID fits a device whose instance ID starts with it, up to an '&' or '\'. */
static int fits(const char *instance, const char *hwid)
{
    size_t n = strlen(hwid);
    return n && !strncasecmp(instance, hwid, n) && (instance[n] == '&' || instance[n] == '\\');
}

static Driver *add_driver(Elem *el)
{
    el->drv = realloc(el->drv, (el->ndrv + 1) * sizeof(Driver));
    return memset(&el->drv[el->ndrv++], 0, sizeof(Driver));
}

/* Adds the models of an INF that fit the device: [Manufacturer] names the models section. */
static void add_inf_drivers(Elem *el, const char *path)
{
    Inf *inf = inf_load(path);
    char provider[256], ver[64], v[1024], base[256], deco[256], models[600], f[1024];
    if (!inf)
        return;
    inf_get(inf, "Version", "Provider", provider, sizeof provider);
    inf_get(inf, "Version", "DriverVer", ver, sizeof ver);
    for (int i = 0; i < inf->n; i++)
    {
        if (!inf->l[i].key || strcasecmp(inf->l[i].section, "Manufacturer"))
            continue;
        int parts = sscanf(expand(inf, inf->l[i].value, v, sizeof v), " %255[^, ] , %255[^, ]", base, deco);
        snprintf(models, sizeof models, parts == 2 ? "%s.%s" : "%s", base, deco);
        for (int j = 0; j < inf->n; j++)
        {
            Line *l = &inf->l[j];
            if (!l->key || !l->value || strcasecmp(l->section, models))
                continue;
            char *save, *install = strtok_r(expand(inf, l->value, f, sizeof f), ",", &save), *id;
            while (install && (id = strtok_r(NULL, ",", &save)) && !fits(dev[el->dev], trim(id)))
                ;
            if (!install || !id)
                continue;
            Driver *d = add_driver(el);
            expand(inf, l->key, d->desc, sizeof d->desc);
            expand(inf, inf->l[i].key, d->mfg, sizeof d->mfg);
            snprintf(d->provider, sizeof d->provider, "%s", provider);
            snprintf(d->ver, sizeof d->ver, "%s", ver);
            snprintf(d->section, sizeof d->section, "%s", trim(install));
            snprintf(d->inf, sizeof d->inf, "%s", inf->path);
            snprintf(d->hwid, sizeof d->hwid, "%s", id);
        }
    }
    inf_free(inf);
}

/* The installed driver, as the device file records it. */
static void add_installed_driver(Elem *el)
{
    if (!*prop(el->dev, "Inf"))
        return;
    Driver *d = add_driver(el);
    snprintf(d->desc, sizeof d->desc, "%s", prop(el->dev, "DriverDesc"));
    snprintf(d->provider, sizeof d->provider, "%s", prop(el->dev, "Provider"));
    snprintf(d->ver, sizeof d->ver, "%s", prop(el->dev, "DriverVer"));
    snprintf(d->section, sizeof d->section, "%s", prop(el->dev, "Section"));
    snprintf(d->hwid, sizeof d->hwid, "%s", prop(el->dev, "MatchingDeviceId"));
    inf_path(prop(el->dev, "Inf"), d->inf);
}

static int is_inf(const struct dirent *e)
{
    size_t n = strlen(e->d_name);
    return n > 4 && !strcasecmp(e->d_name + n - 4, ".inf");
}

static void fill_drvinfo(Driver *d, int index, SP_DRVINFO_DATA *o)
{
    o->DriverType = SPDIT_COMPATDRIVER;
    o->Reserved = index + 1;
    to_w(d->desc, o->Description, 256);
    to_w(d->mfg, o->MfgName, 256);
    to_w(d->provider, o->ProviderName, 256);
    driver_ver(d->ver, &o->DriverDate, &o->DriverVersion);
}

/* The device's interface class, from AddInterface in its driver's <section>.Interfaces. */
static int dev_interface(int d, GUID *g)
{
    char path[PATH_MAX], section[300], v[256];
    if (!*prop(d, "Inf"))
        return 0;
    inf_path(prop(d, "Inf"), path);
    snprintf(section, sizeof section, "%s.Interfaces", prop(d, "Section"));
    Inf *inf = inf_load(path);
    int found = inf && parse_guid(inf_get(inf, section, "AddInterface", v, sizeof v), g);
    inf_free(inf);
    return found;
}

/* ---- setupapi.dll ---- */

void *SetupDiGetClassDevsExW(const GUID *cls, const WCHAR *enumerator, void *hwnd, uint32_t flags, void *set,
                             const WCHAR *machine, void *reserved)
{
    char en[512];
    if (!load_pc())
    {
        errno = ERROR_FILE_NOT_FOUND;
        return INVALID_HANDLE;
    }
    from_w(enumerator, en, sizeof en);
    Set *s = calloc(1, sizeof *s);
    s->e = calloc(ndev + 1, sizeof(Elem));
    s->sel = -1;
    for (int d = 0; d < ndev; d++)
    {
        GUID g;
        size_t n = strlen(en);
        parse_guid(prop(d, "Class"), &g);
        if (!(flags & DIGCF_ALLCLASSES) && cls && memcmp(&g, cls, sizeof g))
            continue;
        /* An enumerator is "PCI", "USB" ...; a name with a backslash is one instance ID. */
        if (n && (strchr(en, '\\') ? strcasecmp(dev[d], en) != 0 : strncasecmp(dev[d], en, n) || dev[d][n] != '\\'))
            continue;
        add_elem(s, d);
    }
    return s;
}

void *SetupDiGetClassDevsW(const GUID *cls, const WCHAR *enumerator, void *hwnd, uint32_t flags)
{
    return SetupDiGetClassDevsExW(cls, enumerator, hwnd, flags, NULL, NULL, NULL);
}

BOOL SetupDiDestroyDeviceInfoList(Set *s)
{
    for (int i = 0; i < s->n; i++)
        free(s->e[i].drv);
    free(s->e);
    free(s);
    return 1;
}

BOOL SetupDiEnumDeviceInfo(Set *s, uint32_t index, SP_DEVINFO_DATA *o)
{
    if (index >= (uint32_t)s->n)
        FAIL(ERROR_NO_MORE_ITEMS);
    fill_devinfo(s->e[index].dev, o);
    return 1;
}

BOOL SetupDiOpenDeviceInfoW(Set *s, const WCHAR *instance, void *hwnd, uint32_t flags, SP_DEVINFO_DATA *o)
{
    char id[512];
    from_w(instance, id, sizeof id);
    for (int d = 0; d < ndev; d++)
    {
        if (strcasecmp(dev[d], id))
            continue;
        o->DevInst = d + 1;
        if (!elem(s, o))
            add_elem(s, d);
        fill_devinfo(d, o);
        return 1;
    }
    FAIL(ERROR_NO_SUCH_DEVINST);
}

BOOL SetupDiSetSelectedDevice(Set *s, SP_DEVINFO_DATA *d)
{
    Elem *el = elem(s, d);
    if (!el)
        FAIL(ERROR_INVALID_PARAMETER);
    s->sel = (int)(el - s->e);
    return 1;
}

BOOL SetupDiGetDeviceInstallParamsW(Set *s, SP_DEVINFO_DATA *d, SP_DEVINSTALL_PARAMS *o)
{
    Elem *el = elem(s, d);
    if (!el)
        FAIL(ERROR_INVALID_PARAMETER);
    o->Flags = el->flags;
    o->FlagsEx = el->flagsEx;
    to_w(el->path, o->DriverPath, 260);
    return 1;
}

BOOL SetupDiSetDeviceInstallParamsW(Set *s, SP_DEVINFO_DATA *d, SP_DEVINSTALL_PARAMS *p)
{
    Elem *el = elem(s, d);
    if (!el)
        FAIL(ERROR_INVALID_PARAMETER);
    el->flags = p->Flags;
    el->flagsEx = p->FlagsEx;
    from_w(p->DriverPath, el->path, sizeof el->path);
    return 1;
}

/* The installed driver alone, the models of one INF, or those of every INF in a folder
 * (DriverPath, else the INF folder) that fit the device. */
BOOL SetupDiBuildDriverInfoList(Set *s, SP_DEVINFO_DATA *d, uint32_t type)
{
    Elem *el = elem(s, d);
    if (!el)
        FAIL(ERROR_INVALID_PARAMETER);
    free(el->drv);
    el->drv = NULL;
    el->ndrv = 0;
    el->sel = -1;
    if (el->flagsEx & DI_FLAGSEX_INSTALLEDDRIVER)
        add_installed_driver(el);
    else if (el->flags & DI_ENUMSINGLEINF)
        add_inf_drivers(el, el->path);
    else
    {
        char dir[PATH_MAX], path[PATH_MAX * 2];
        struct dirent **names;
        if (*el->path)
            snprintf(dir, sizeof dir, "%s", el->path);
        else
            inf_folder(dir);
        int n = scandir(dir, &names, is_inf, alphasort);
        for (int i = 0; i < n; i++)
        {
            snprintf(path, sizeof path, "%s/%s", dir, names[i]->d_name);
            add_inf_drivers(el, path);
            free(names[i]);
        }
        if (n >= 0)
            free(names);
    }
    return 1;
}

/* The best compatible driver is the newest by DriverVer date, then version. */
BOOL SetupDiCallClassInstaller(uint32_t function, Set *s, SP_DEVINFO_DATA *d)
{
    Elem *el = elem(s, d);
    if (function != DIF_SELECTBESTCOMPATDRV || !el)
        FAIL(ERROR_DI_DO_DEFAULT);
    if (!el->ndrv)
        FAIL(ERROR_NO_COMPAT_DRIVERS);
    el->sel = 0;
    for (int i = 1; i < el->ndrv; i++)
    {
        FILETIME a, b;
        uint64_t va, vb;
        driver_ver(el->drv[i].ver, &a, &va);
        driver_ver(el->drv[el->sel].ver, &b, &vb);
        if (a.hi > b.hi || (a.hi == b.hi && a.lo > b.lo) || (a.hi == b.hi && a.lo == b.lo && va > vb))
            el->sel = i;
    }
    return 1;
}

BOOL SetupDiGetSelectedDriverW(Set *s, SP_DEVINFO_DATA *d, SP_DRVINFO_DATA *o)
{
    Elem *el = elem(s, d);
    if (!el || el->sel < 0)
        FAIL(ERROR_NO_DRIVER_SELECTED);
    fill_drvinfo(&el->drv[el->sel], el->sel, o);
    return 1;
}

BOOL SetupDiEnumDriverInfoW(Set *s, SP_DEVINFO_DATA *d, uint32_t type, uint32_t index, SP_DRVINFO_DATA *o)
{
    Elem *el = elem(s, d);
    if (!el || index >= (uint32_t)el->ndrv)
        FAIL(ERROR_NO_MORE_ITEMS);
    fill_drvinfo(&el->drv[index], (int)index, o);
    return 1;
}

/* The driver node is the one SetupDiEnumDriverInfo numbered in the Reserved field. */
BOOL SetupDiGetDriverInfoDetailW(Set *s, SP_DEVINFO_DATA *d, SP_DRVINFO_DATA *info, SP_DRVINFO_DETAIL_DATA *o,
                                 uint32_t size, uint32_t *required)
{
    Elem *el = elem(s, d);
    uint64_t version;
    if (!el || info->Reserved < 1 || info->Reserved > (uintptr_t)el->ndrv)
        FAIL(ERROR_INVALID_PARAMETER);
    Driver *dr = &el->drv[info->Reserved - 1];
    size_t need = offsetof(SP_DRVINFO_DETAIL_DATA, HardwareID) + (to_w(dr->hwid, NULL, 0) + 2) * sizeof(WCHAR);
    if (required)
        *required = (uint32_t)need;
    if (!o || size < need)
        FAIL(ERROR_INSUFFICIENT_BUFFER);
    driver_ver(dr->ver, &o->InfDate, &version);
    o->CompatIDsOffset = o->CompatIDsLength = 0;
    to_w(dr->section, o->SectionName, 256);
    to_w(dr->inf, o->InfFileName, 260);
    to_w(dr->desc, o->DrvDescription, 256);
    to_w(dr->hwid, o->HardwareID, 256);
    return 1;
}

BOOL SetupDiGetDeviceInstanceIdW(Set *s, SP_DEVINFO_DATA *d, WCHAR *out, uint32_t size, uint32_t *required)
{
    Elem *el = elem(s, d);
    if (!el)
        FAIL(ERROR_INVALID_PARAMETER);
    size_t need = to_w(dev[el->dev], NULL, 0) + 1;
    if (required)
        *required = (uint32_t)need;
    if (!out || size < need)
        FAIL(ERROR_INSUFFICIENT_BUFFER);
    to_w(dev[el->dev], out, size);
    return 1;
}

BOOL SetupDiEnumDeviceInterfaces(Set *s, SP_DEVINFO_DATA *d, const GUID *cls, uint32_t index, SP_DEVICE_INTERFACE_DATA *o)
{
    for (int i = 0; i < s->n; i++)
    {
        GUID g;
        if ((d && s->e[i].dev != (int)d->DevInst - 1) || !dev_interface(s->e[i].dev, &g) || memcmp(&g, cls, sizeof g))
            continue;
        if (index-- == 0)
        {
            o->InterfaceClassGuid = g;
            o->Flags = 1;   /* SPINT_ACTIVE */
            o->Reserved = s->e[i].dev + 1;
            return 1;
        }
    }
    FAIL(ERROR_NO_MORE_ITEMS);
}

/* The path is \\?\ and the instance ID with '#' for '\', then #{interface class}. */
BOOL SetupDiGetDeviceInterfaceDetailW(Set *s, SP_DEVICE_INTERFACE_DATA *i, SP_DEVICE_INTERFACE_DETAIL_DATA *o,
                                      uint32_t size, uint32_t *required, SP_DEVINFO_DATA *d)
{
    int dv = (int)i->Reserved - 1;
    char path[700];
    const GUID *g = &i->InterfaceClassGuid;
    if (dv < 0 || dv >= ndev)
        FAIL(ERROR_INVALID_PARAMETER);
    int n = snprintf(path, sizeof path, "\\\\?\\%s#{%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x}", dev[dv],
                     g->d1, g->d2, g->d3, g->d4[0], g->d4[1], g->d4[2], g->d4[3], g->d4[4], g->d4[5], g->d4[6], g->d4[7]);
    for (char *c = path + 4; c < path + n; c++)
        *c = *c == '\\' ? '#' : (char)tolower((unsigned char)*c);
    size_t need = offsetof(SP_DEVICE_INTERFACE_DETAIL_DATA, DevicePath) + (strlen(path) + 1) * sizeof(WCHAR);
    if (required)
        *required = (uint32_t)need;
    if (!o || size < need)
        FAIL(ERROR_INSUFFICIENT_BUFFER);
    to_w(path, o->DevicePath, (size - offsetof(SP_DEVICE_INTERFACE_DETAIL_DATA, DevicePath)) / sizeof(WCHAR));
    if (d)
        fill_devinfo(dv, d);
    return 1;
}

BOOL SetupDiGetDeviceRegistryPropertyW(Set *s, SP_DEVINFO_DATA *d, uint32_t property, uint32_t *type, WCHAR *out,
                                       uint32_t size, uint32_t *required)
{
    Elem *el = elem(s, d);
    if (!el || property != SPDRP_DEVICEDESC)
        FAIL(ERROR_INVALID_DATA);
    const char *desc = prop(el->dev, "DeviceDesc");
    size_t need = (to_w(desc, NULL, 0) + 1) * sizeof(WCHAR);
    if (required)
        *required = (uint32_t)need;
    if (type)
        *type = 1;   /* REG_SZ */
    if (!out || size < need)
        FAIL(ERROR_INSUFFICIENT_BUFFER);
    to_w(desc, out, size / sizeof(WCHAR));
    return 1;
}

/* The INF files of a folder (the INF folder when none is named), as a multi-string. */
BOOL SetupGetInfFileListW(const WCHAR *directory, uint32_t style, WCHAR *out, uint32_t size, uint32_t *required)
{
    char dir[PATH_MAX];
    struct dirent **names;
    if (directory)
        from_w(directory, dir, sizeof dir);
    else
        inf_folder(dir);
    int n = scandir(dir, &names, is_inf, alphasort);
    if (n < 0)
        FAIL(ERROR_FILE_NOT_FOUND);
    size_t need = 1;
    for (int i = 0; i < n; i++)
        need += to_w(names[i]->d_name, NULL, 0) + 1;
    if (required)
        *required = (uint32_t)need;
    for (int i = 0, at = 0; i < n; i++)
    {
        if (out && size >= need)
            at += (int)to_w(names[i]->d_name, out + at, size - at) + 1;
        free(names[i]);
    }
    free(names);
    if (!out || size < need)
        FAIL(ERROR_INSUFFICIENT_BUFFER);
    out[need - 1] = 0;
    return 1;
}

void *SetupOpenInfFileW(const WCHAR *name, const WCHAR *cls, uint32_t style, uint32_t *errorLine)
{
    char file[PATH_MAX], path[PATH_MAX];
    from_w(name, file, sizeof file);
    inf_path(file, path);
    Inf *inf = inf_load(path);
    if (!inf)
    {
        errno = ERROR_FILE_NOT_FOUND;
        return INVALID_HANDLE;
    }
    return inf;
}

void SetupCloseInfFile(Inf *inf)
{
    inf_free(inf);
}

BOOL SetupGetLineTextW(void *context, Inf *inf, const WCHAR *section, const WCHAR *key, WCHAR *out, uint32_t size,
                       uint32_t *required)
{
    char sec[256], k[256], v[1024];
    from_w(section, sec, sizeof sec);
    from_w(key, k, sizeof k);
    Line *l = inf_line(inf, sec, k);
    if (!l)
        FAIL(ERROR_LINE_NOT_FOUND);
    size_t need = to_w(expand(inf, l->value ? l->value : "", v, sizeof v), NULL, 0) + 1;
    if (required)
        *required = (uint32_t)need;
    if (out && size < need)
        FAIL(ERROR_INSUFFICIENT_BUFFER);
    if (out)
        to_w(v, out, size);
    return 1;
}

/* Signed when the catalog that [Version] CatalogFile names lies beside the INF as it came;
 * the stand-in catalog is a text file whose first line names the signer. */
BOOL SetupVerifyInfFileW(const WCHAR *name, void *platform, SP_INF_SIGNER_INFO *o)
{
    char file[PATH_MAX], path[PATH_MAX], orig[PATH_MAX], cat[256], catalog[PATH_MAX * 2], signer[260] = "";
    from_w(name, file, sizeof file);
    inf_path(file, path);
    Inf *inf = inf_load(path);
    if (!inf)
        FAIL(ERROR_FILE_NOT_FOUND);
    inf_get(inf, "Version", "CatalogFile", cat, sizeof cat);
    original(inf->path, orig);
    inf_free(inf);
    snprintf(catalog, sizeof catalog, "%s/%s", dirname(orig), cat);
    FILE *f = *cat ? fopen(catalog, "r") : NULL;
    int signed_ = f && fgets(signer, sizeof signer, f) && *trim(signer);
    if (f)
        fclose(f);
    if (!signed_)
        FAIL(ERROR_NO_CATALOG_FOR_OEM_INF);
    to_w(catalog, o->CatalogFile, 260);
    to_w(trim(signer), o->DigitalSigner, 260);
    to_w("", o->DigitalSignerVersion, 260);
    return 1;
}

/* The version data of an opened INF holds its path, which the query below reads back. */
BOOL SetupGetInfInformationW(Inf *inf, uint32_t search, SP_INF_INFORMATION *o, uint32_t size, uint32_t *required)
{
    size_t need = offsetof(SP_INF_INFORMATION, VersionData) + (to_w(inf->path, NULL, 0) + 1) * sizeof(WCHAR);
    if (required)
        *required = (uint32_t)need;
    if (!o || size < need)
        FAIL(ERROR_INSUFFICIENT_BUFFER);
    o->InfStyle = INF_STYLE_WIN4;
    o->InfCount = 1;
    to_w(inf->path, (WCHAR *)o->VersionData, (size - offsetof(SP_INF_INFORMATION, VersionData)) / sizeof(WCHAR));
    return 1;
}

BOOL SetupQueryInfOriginalFileInformationW(SP_INF_INFORMATION *info, uint32_t index, void *platform,
                                           SP_ORIGINAL_FILE_INFO *o)
{
    char path[PATH_MAX], orig[PATH_MAX], cat[256] = "";
    if (index >= info->InfCount)
        FAIL(ERROR_INVALID_PARAMETER);
    from_w((const WCHAR *)info->VersionData, path, sizeof path);
    original(path, orig);
    Inf *inf = inf_load(path);
    if (inf)
        inf_get(inf, "Version", "CatalogFile", cat, sizeof cat);
    inf_free(inf);
    to_w(basename(orig), o->OriginalInfName, 260);
    to_w(cat, o->OriginalCatalogName, 260);
    return 1;
}

/* ---- cfgmgr32.dll: the tree is the Parent keys, siblings in file order ---- */

static int next_with_parent(uint32_t *out, const char *parent, int from)
{
    *out = 0;
    for (int d = from; d < ndev; d++)
        if (!strcasecmp(prop(d, "Parent"), parent))
        {
            *out = d + 1;
            return CR_SUCCESS;
        }
    return CR_NO_SUCH_DEVNODE;
}

int CM_Get_Child(uint32_t *child, uint32_t inst, int flags)
{
    if (inst < 1 || inst > (uint32_t)ndev)
        return CR_INVALID_DEVNODE;
    return next_with_parent(child, dev[inst - 1], 0);
}

int CM_Get_Sibling(uint32_t *sibling, uint32_t inst, int flags)
{
    if (inst < 1 || inst > (uint32_t)ndev)
        return CR_INVALID_DEVNODE;
    return next_with_parent(sibling, prop(inst - 1, "Parent"), inst);
}

int CM_Get_Device_ID_Size(int *len, uint32_t inst, int flags)
{
    if (inst < 1 || inst > (uint32_t)ndev)
        return CR_INVALID_DEVNODE;
    *len = (int)to_w(dev[inst - 1], NULL, 0);
    return CR_SUCCESS;
}

int CM_Get_Device_IDW(uint32_t inst, WCHAR *out, int len, int flags)
{
    if (inst < 1 || inst > (uint32_t)ndev)
        return CR_INVALID_DEVNODE;
    return to_w(dev[inst - 1], out, len) < (size_t)len ? CR_SUCCESS : CR_BUFFER_SMALL;
}

/* ---- newdev.dll ---- */

/* Installs the selected driver on the set's selected device: stages its INF, records it in the
 * device file, and asks for a reboot where the device file says so. */
BOOL InstallSelectedDriver(void *hwnd, Set *s, void *reserved, BOOL backup, uint32_t *reboot)
{
    char name[PATH_MAX], cls[64] = "";
    if (s->sel < 0)
        FAIL(ERROR_NO_DEVICE_SELECTED);
    Elem *el = &s->e[s->sel];
    if (el->sel < 0)
        FAIL(ERROR_NO_DRIVER_SELECTED);
    Driver *d = &el->drv[el->sel];
    if (!stage(d->inf, name))
        FAIL(ERROR_FILE_NOT_FOUND);
    Inf *inf = inf_load(d->inf);
    if (inf)
        inf_get(inf, "Version", "ClassGuid", cls, sizeof cls);
    inf_free(inf);
    const char *id = dev[el->dev];
    const char *keys[] = { "Class", "DriverDesc", "Provider", "DriverVer", "Inf", "Section", "MatchingDeviceId" };
    const char *values[] = { cls, d->desc, d->provider, d->ver, name, d->section, d->hwid };
    for (int i = 0; i < 7; i++)
        inf_set(pc, id, keys[i], values[i]);
    size_t n = 0;
    char *text = NULL;
    FILE *f = open_memstream(&text, &n);
    for (int i = 0; i < pc->n; i++)
        fprintf(f, "%s\n", pc->l[i].text);
    fclose(f);
    int ok = write_file(pc->path, text, n);
    free(text);
    if (!ok)
        FAIL(ERROR_FILE_NOT_FOUND);
    if (reboot && atoi(prop(el->dev, "Reboot")))
        *reboot |= DI_NEEDREBOOT;
    return 1;
}
