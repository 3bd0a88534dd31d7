/* Stand-in for the QMakeWrapper COM control (type library qmakewrapper1), which is a Windows-only
 * native COM server. This machine has no COM runtime: built as libole32.so, this library gives
 * Mono's COM interop the CoCreateInstance that makes the control. It is written from the interop
 * declarations in src/ and does the real work: it reads the project file, keeps the window's
 * state (writing each change as one line on standard error, its screen), and raises the
 * control's events on the sinks connected to its connection point. RightClick stands in for the
 * user's mouse. */
#include <ctype.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef int16_t VARIANT_BOOL;
typedef uint16_t *BSTR;
typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } GUID;
typedef struct { int x, y; } QPoint;
typedef struct { uint32_t cElements; int32_t lLbound; } SAFEARRAYBOUND;
typedef struct {
    uint16_t cDims, fFeatures;
    uint32_t cbElements, cLocks;
    void *pvData;
    SAFEARRAYBOUND rgsabound[1];
} SAFEARRAY;

#define S_OK ((HRESULT)0)
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define CONNECT_E_NOCONNECTION ((HRESULT)0x80040200)
#define VT_BSTR 8
#define FADF_HAVEVARTYPE 0x80
#define FADF_BSTR 0x100

static const GUID CLSID_QMakeWrapper = {0x3DE52853, 0xC379, 0x41AC, {0x8F, 0xB8, 0x41, 0xFE, 0x8D, 0xEE, 0x63, 0x89}};
static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46}};
static const GUID IID_IDispatch = {0x00020400, 0x0000, 0x0000, {0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46}};
static const GUID IID_IQMakeWrapper = {0x3B12CAFA, 0x2475, 0x4696, {0xA4, 0x2C, 0xA3, 0x30, 0xA4, 0x4C, 0x75, 0xCA}};
static const GUID IID_IQMakeWrapperEvents = {0xD56442BF, 0xE71C, 0x4B3D, {0xA5, 0x0A, 0x29, 0x60, 0xD2, 0x18, 0xF7, 0x2A}};
static const GUID IID_IConnectionPointContainer = {0xB196B284, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};
static const GUID IID_IConnectionPoint = {0xB196B286, 0xBAB4, 0x101A, {0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07}};

/* Any COM object: a pointer to its vtable. */
typedef struct { void **vtbl; } Unknown;
typedef HRESULT (*QueryInterfaceFn)(Unknown *, const GUID *, void **);
typedef uint32_t (*RefFn)(Unknown *);

typedef struct Variable {
    char *name;
    char **values;
    int count;
    struct Variable *next;
} Variable;

typedef struct { uint32_t cookie; Unknown *sink; } Connection;

/* One control, three interface pointers: IQMakeWrapper (with IUnknown and IDispatch), its
 * IConnectionPointContainer, and its one IConnectionPoint, all sharing the control's count. */
typedef struct {
    void **wrapper, **container, **point;
    uint32_t refs;
    char *qtDir;
    Variable *variables;
    int valid, enabled, visible, modified, focused, raised, closed;
    char *title, *styleSheet;
    Connection *connections;
    int connectionCount;
    uint32_t lastCookie;
} Control;

static Control *lastMade;

static int same(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }
static const char *text(int b) { return b ? "true" : "false"; }
static HRESULT NotImplemented(void) { return E_NOTIMPL; }

/* Strings: a BSTR holds UTF-16 with its length in bytes in the 4 bytes before it. */
static char *textOf(BSTR b) {
    uint32_t n = b ? ((uint32_t *)b)[-1] / 2 : 0;
    char *t = malloc(n * 3 + 1), *o = t;
    for (uint32_t i = 0; i < n; i++) {
        uint32_t u = b[i];
        if (u >= 0xD800 && u < 0xDC00 && i + 1 < n && b[i + 1] >= 0xDC00 && b[i + 1] < 0xE000)
            u = 0x10000 + ((u - 0xD800) << 10) + (b[++i] - 0xDC00);
        if (u < 0x80) {
            *o++ = u;
        } else if (u < 0x800) {
            *o++ = 0xC0 | u >> 6;
            *o++ = 0x80 | (u & 0x3F);
        } else if (u < 0x10000) {
            *o++ = 0xE0 | u >> 12;
            *o++ = 0x80 | (u >> 6 & 0x3F);
            *o++ = 0x80 | (u & 0x3F);
        } else {
            *o++ = 0xF0 | u >> 18;
            *o++ = 0x80 | (u >> 12 & 0x3F);
            *o++ = 0x80 | (u >> 6 & 0x3F);
            *o++ = 0x80 | (u & 0x3F);
        }
    }
    *o = 0;
    return t;
}

static BSTR bstrOf(const char *s) {
    uint32_t *block = malloc(4 + 2 * strlen(s) + 2);
    uint16_t *b = (uint16_t *)(block + 1), *o = b;
    const unsigned char *p = (const unsigned char *)s;
    while (*p) {
        uint32_t u = *p++;
        int extra = u >= 0xF0 ? 3 : u >= 0xE0 ? 2 : u >= 0xC0 ? 1 : 0;
        if (extra) u &= 0x3F >> extra;
        while (extra-- && (*p & 0xC0) == 0x80) u = u << 6 | (*p++ & 0x3F);
        if (u >= 0x10000) {
            *o++ = 0xD800 + ((u - 0x10000) >> 10);
            *o++ = 0xDC00 + (u & 0x3FF);
        } else {
            *o++ = u;
        }
    }
    *o = 0;
    block[0] = (o - b) * 2;
    return b;
}

/* The project's variables, as qmake reads them. */
static Variable *variableNamed(Control *c, const char *name, int create) {
    for (Variable *v = c->variables; v; v = v->next)
        if (strcmp(v->name, name) == 0) return v;
    if (!create) return NULL;
    Variable *v = calloc(1, sizeof(Variable));
    v->name = strdup(name);
    v->next = c->variables;
    c->variables = v;
    return v;
}

static void clearValues(Variable *v) {
    for (int i = 0; i < v->count; i++) free(v->values[i]);
    v->count = 0;
}

static void clearVariables(Control *c) {
    while (c->variables) {
        Variable *v = c->variables;
        c->variables = v->next;
        clearValues(v);
        free(v->values);
        free(v->name);
        free(v);
    }
}

/* NAME = values, NAME += values, NAME -= values; any other line is passed over. */
static void parseLine(Control *c, char *line) {
    char *p = line;
    while (isspace((unsigned char)*p)) p++;
    char *name = p;
    while (isalnum((unsigned char)*p) || *p == '_' || *p == '.') p++;
    char *end = p;
    while (isspace((unsigned char)*p)) p++;
    char op = *p == '=' ? '=' : (*p == '+' || *p == '-') && p[1] == '=' ? *p++ : 0;
    if (end == name || !op) return;
    p++;
    *end = 0;
    Variable *v = variableNamed(c, name, 1);
    if (op == '=') clearValues(v);
    for (char *value = strtok(p, " \t\r\n"); value; value = strtok(NULL, " \t\r\n")) {
        if (op == '-') {
            int kept = 0;
            for (int i = 0; i < v->count; i++) {
                if (strcmp(v->values[i], value) == 0) free(v->values[i]);
                else v->values[kept++] = v->values[i];
            }
            v->count = kept;
        } else {
            v->values = realloc(v->values, (v->count + 1) * sizeof(char *));
            v->values[v->count++] = strdup(value);
        }
    }
}

/* Reads a file's lines, joining those that end in a backslash and dropping # comments. */
static int readInto(Control *c, const char *path) {
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    char *line = NULL, *logical = NULL;
    size_t size = 0, length = 0;
    while (getline(&line, &size, f) != -1) {
        char *hash = strchr(line, '#');
        if (hash) *hash = 0;
        size_t n = strlen(line);
        while (n && isspace((unsigned char)line[n - 1])) n--;
        int more = n && line[n - 1] == '\\';
        if (more) n--;
        logical = realloc(logical, length + n + 2);
        memcpy(logical + length, line, n);
        length += n;
        logical[length++] = ' ';
        logical[length] = 0;
        if (!more) {
            parseLine(c, logical);
            length = 0;
        }
    }
    if (length) parseLine(c, logical);
    int read = !ferror(f);
    free(line);
    free(logical);
    fclose(f);
    return read;
}

static SAFEARRAY *listOf(Control *c, const char *name) {
    Variable *v = variableNamed(c, name, 0);
    int n = v ? v->count : 0;
    char *block = calloc(1, 16 + sizeof(SAFEARRAY));
    SAFEARRAY *array = (SAFEARRAY *)(block + 16);
    ((uint32_t *)array)[-1] = VT_BSTR;
    array->cDims = 1;
    array->fFeatures = FADF_BSTR | FADF_HAVEVARTYPE;
    array->cbElements = sizeof(BSTR);
    array->rgsabound[0].cElements = n;
    BSTR *data = malloc((n ? n : 1) * sizeof(BSTR));
    for (int i = 0; i < n; i++) data[i] = bstrOf(v->values[i]);
    array->pvData = data;
    return array;
}

/* Events: each connected sink is asked for IQMakeWrapperEvents, called at the slot, released. */
static void raiseEvent(Control *c, int slot, QPoint pos) {
    Unknown **events = malloc((c->connectionCount + 1) * sizeof(Unknown *));
    int count = 0;
    for (int i = 0; i < c->connectionCount; i++) {
        Unknown *sink = c->connections[i].sink;
        if (((QueryInterfaceFn)sink->vtbl[0])(sink, &IID_IQMakeWrapperEvents, (void **)&events[count]) == S_OK) count++;
    }
    for (int i = 0; i < count; i++) {
        if (slot == 7) ((void (*)(Unknown *))events[i]->vtbl[7])(events[i]);
        else ((void (*)(Unknown *, QPoint))events[i]->vtbl[8])(events[i], pos);
        ((RefFn)events[i]->vtbl[2])(events[i]);
    }
    free(events);
}

/* IUnknown of the control. */
static uint32_t Wrapper_AddRef(Control *c) { return ++c->refs; }

static uint32_t Wrapper_Release(Control *c) {
    uint32_t refs = --c->refs;
    if (refs) return refs;
    for (int i = 0; i < c->connectionCount; i++)
        ((RefFn)c->connections[i].sink->vtbl[2])(c->connections[i].sink);
    clearVariables(c);
    free(c->connections);
    free(c->qtDir);
    free(c->title);
    free(c->styleSheet);
    if (lastMade == c) lastMade = NULL;
    free(c);
    return 0;
}

static HRESULT Wrapper_QueryInterface(Control *c, const GUID *iid, void **out) {
    if (!out) return E_POINTER;
    if (same(iid, &IID_IUnknown) || same(iid, &IID_IDispatch) || same(iid, &IID_IQMakeWrapper)) {
        *out = &c->wrapper;
    } else if (same(iid, &IID_IConnectionPointContainer)) {
        *out = &c->container;
    } else {
        *out = NULL;
        return E_NOINTERFACE;
    }
    Wrapper_AddRef(c);
    return S_OK;
}

/* IQMakeWrapper: the window. */
static void Wrapper_setEnabled(Control *c, VARIANT_BOOL enabled) {
    c->enabled = enabled != 0;
    fprintf(stderr, "window: enabled %s\n", text(c->enabled));
}

static void Wrapper_setDisabled(Control *c, VARIANT_BOOL disabled) { Wrapper_setEnabled(c, !disabled); }

static void Wrapper_setWindowModified(Control *c, VARIANT_BOOL modified) {
    c->modified = modified != 0;
    fprintf(stderr, "window: modified %s\n", text(c->modified));
}

static void Wrapper_setWindowTitle(Control *c, BSTR title) {
    free(c->title);
    c->title = textOf(title);
    fprintf(stderr, "window: title \"%s\"\n", c->title);
}

static void Wrapper_setStyleSheet(Control *c, BSTR styleSheet) {
    free(c->styleSheet);
    c->styleSheet = textOf(styleSheet);
    fprintf(stderr, "window: style sheet \"%s\"\n", c->styleSheet);
}

static void Wrapper_setFocus(Control *c) {
    c->focused = 1;
    fprintf(stderr, "window: focus\n");
}

static void Wrapper_setVisible(Control *c, VARIANT_BOOL visible) {
    c->visible = visible != 0;
    fprintf(stderr, "window: visible %s\n", text(c->visible));
}

static void Wrapper_show(Control *c) { Wrapper_setVisible(c, -1); }
static void Wrapper_hide(Control *c) { Wrapper_setVisible(c, 0); }

static VARIANT_BOOL Wrapper_close(Control *c) {
    if (c->closed) return 0;
    Wrapper_hide(c);
    c->closed = 1;
    fprintf(stderr, "window: destroyed\n");
    raiseEvent(c, 7, (QPoint){0, 0});
    return -1;
}

static void Wrapper_raise(Control *c) {
    c->raised = 1;
    fprintf(stderr, "window: raised\n");
}

static void Wrapper_lower(Control *c) {
    c->raised = 0;
    fprintf(stderr, "window: lowered\n");
}

/* IQMakeWrapper: the project. */
static VARIANT_BOOL Wrapper_readFile(Control *c, BSTR fileName) {
    clearVariables(c);
    c->valid = 0;
    if (fileName) {
        if (c->qtDir) {
            char *spec = malloc(strlen(c->qtDir) + 32);
            sprintf(spec, "%s/mkspecs/default/qmake.conf", c->qtDir);
            readInto(c, spec);
            free(spec);
        }
        char *path = textOf(fileName);
        c->valid = readInto(c, path);
        free(path);
    }
    return c->valid ? -1 : 0;
}

static void Wrapper_setQtDir(Control *c, BSTR dir) {
    free(c->qtDir);
    c->qtDir = dir ? textOf(dir) : NULL;
}

static SAFEARRAY *Wrapper_sourceFiles(Control *c) { return listOf(c, "SOURCES"); }
static SAFEARRAY *Wrapper_headerFiles(Control *c) { return listOf(c, "HEADERS"); }
static SAFEARRAY *Wrapper_formFiles(Control *c) { return listOf(c, "FORMS"); }
static SAFEARRAY *Wrapper_resourceFiles(Control *c) { return listOf(c, "RESOURCES"); }
static VARIANT_BOOL Wrapper_isValid(Control *c) { return c->valid ? -1 : 0; }

static VARIANT_BOOL Wrapper_isFlat(Control *c) {
    Variable *config = variableNamed(c, "CONFIG", 0);
    for (int i = 0; config && i < config->count; i++)
        if (strcmp(config->values[i], "flat") == 0) return -1;
    return 0;
}

static void *WrapperVtbl[] = {
    Wrapper_QueryInterface, Wrapper_AddRef, Wrapper_Release,
    NotImplemented, NotImplemented, NotImplemented, NotImplemented,
    Wrapper_setEnabled, Wrapper_setDisabled, Wrapper_setWindowModified, Wrapper_setWindowTitle,
    Wrapper_setStyleSheet, Wrapper_setFocus, Wrapper_setVisible, Wrapper_show, Wrapper_hide,
    Wrapper_close, Wrapper_raise, Wrapper_lower, Wrapper_readFile, Wrapper_setQtDir,
    Wrapper_sourceFiles, Wrapper_headerFiles, Wrapper_formFiles, Wrapper_resourceFiles,
    Wrapper_isValid, Wrapper_isFlat,
};

/* IConnectionPointContainer: the control's other face. */
#define CONTROL_OF(self, field) ((Control *)((char *)(self) - offsetof(Control, field)))

static HRESULT Container_QueryInterface(void *self, const GUID *iid, void **out) {
    return Wrapper_QueryInterface(CONTROL_OF(self, container), iid, out);
}

static uint32_t Container_AddRef(void *self) { return Wrapper_AddRef(CONTROL_OF(self, container)); }
static uint32_t Container_Release(void *self) { return Wrapper_Release(CONTROL_OF(self, container)); }

static HRESULT Container_FindConnectionPoint(void *self, const GUID *iid, void **out) {
    Control *c = CONTROL_OF(self, container);
    if (!out) return E_POINTER;
    if (!same(iid, &IID_IQMakeWrapperEvents)) {
        *out = NULL;
        return CONNECT_E_NOCONNECTION;
    }
    *out = &c->point;
    Wrapper_AddRef(c);
    return S_OK;
}

static void *ContainerVtbl[] = {
    Container_QueryInterface, Container_AddRef, Container_Release,
    NotImplemented, Container_FindConnectionPoint,
};

/* IConnectionPoint for IQMakeWrapperEvents: an object of its own that keeps the control alive. */
static HRESULT Point_QueryInterface(void *self, const GUID *iid, void **out) {
    if (!out) return E_POINTER;
    if (!same(iid, &IID_IUnknown) && !same(iid, &IID_IConnectionPoint)) {
        *out = NULL;
        return E_NOINTERFACE;
    }
    *out = self;
    Wrapper_AddRef(CONTROL_OF(self, point));
    return S_OK;
}

static uint32_t Point_AddRef(void *self) { return Wrapper_AddRef(CONTROL_OF(self, point)); }
static uint32_t Point_Release(void *self) { return Wrapper_Release(CONTROL_OF(self, point)); }

static HRESULT Point_Advise(void *self, Unknown *sink, uint32_t *cookie) {
    Control *c = CONTROL_OF(self, point);
    if (!sink || !cookie) return E_POINTER;
    ((RefFn)sink->vtbl[1])(sink);
    c->connections = realloc(c->connections, (c->connectionCount + 1) * sizeof(Connection));
    c->connections[c->connectionCount++] = (Connection){++c->lastCookie, sink};
    *cookie = c->lastCookie;
    return S_OK;
}

static HRESULT Point_Unadvise(void *self, uint32_t cookie) {
    Control *c = CONTROL_OF(self, point);
    for (int i = 0; i < c->connectionCount; i++) {
        if (c->connections[i].cookie != cookie) continue;
        Unknown *sink = c->connections[i].sink;
        memmove(&c->connections[i], &c->connections[i + 1], (c->connectionCount - i - 1) * sizeof(Connection));
        c->connectionCount--;
        ((RefFn)sink->vtbl[2])(sink);
        return S_OK;
    }
    return CONNECT_E_NOCONNECTION;
}

static void *PointVtbl[] = {
    Point_QueryInterface, Point_AddRef, Point_Release,
    NotImplemented, NotImplemented, Point_Advise, Point_Unadvise, NotImplemented,
};

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out) {
    if (!out) return E_POINTER;
    *out = NULL;
    if (!same(clsid, &CLSID_QMakeWrapper)) return REGDB_E_CLASSNOTREG;
    Control *c = calloc(1, sizeof(Control));
    c->wrapper = WrapperVtbl;
    c->container = ContainerVtbl;
    c->point = PointVtbl;
    c->refs = 1;
    c->enabled = 1;
    lastMade = c;
    HRESULT hr = Wrapper_QueryInterface(c, iid, out);
    Wrapper_Release(c);
    return hr;
}

/* The user's right-click on the last control made: it asks for the context menu at (x, y) when
 * that control is enabled, visible and not closed. */
void RightClick(int x, int y) {
    Control *c = lastMade;
    if (c && c->enabled && c->visible && !c->closed) raiseEvent(c, 8, (QPoint){x, y});
}
