/* Stand-in for the native fbgfx.dll renderer and for the Windows API calls
 * (user32, kernel32, winmm) that the program makes. Built as libfbgfx.so for
 * Mono (libuser32/libkernel32/libwinmm.so are symlinks to it), using X11,
 * libpng and FreeType. Images are a 32-byte header followed by 0xAARRGGBB
 * pixels; a NULL target means the screen buffer. Single-threaded. */
#define _POSIX_C_SOURCE 200809L
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/XKBlib.h>
#include <X11/keysym.h>
#include <png.h>
#include <ft2build.h>
#include FT_FREETYPE_H

#define FONT_PATH "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"

typedef struct {
    uint32_t type;
    int32_t bpp, width, height;
    uint32_t pitch;
    uint8_t reserved[12];
} IMAGE;

typedef struct { int x, y, wheel, buttons, clip; } MouseInfo;

#define PIX(im) ((uint32_t *)((im) + 1))

static Display *dpy;
static Window win;
static GC gc;
static XImage *xim;
static IMAGE *screen;
static Atom wm_delete;
static char *title;
static int mouse_x, mouse_y, mouse_btn, mouse_latch, closed;
static unsigned char key_down[256], key_hit[256];
static char typed[64];
static int ntyped;
static FT_Library ftlib;
static FT_Face face;
static int face_size;

/* ---- events ---- */

static int vk_of(KeySym k)
{
    if (k >= XK_a && k <= XK_z) return (int)(k - XK_a) + 'A';
    if (k >= XK_A && k <= XK_Z) return (int)(k - XK_A) + 'A';
    if (k >= XK_0 && k <= XK_9) return (int)(k - XK_0) + '0';
    switch (k) {
    case XK_Return: case XK_KP_Enter: return 13;
    case XK_space: return 32;
    case XK_Escape: return 27;
    case XK_BackSpace: return 8;
    case XK_Tab: return 9;
    case XK_Shift_L: case XK_Shift_R: return 16;
    case XK_Control_L: case XK_Control_R: return 17;
    case XK_Alt_L: case XK_Alt_R: case XK_Meta_L: return 18;
    case XK_Left: return 37;
    case XK_Up: return 38;
    case XK_Right: return 39;
    case XK_Down: return 40;
    }
    return 0;
}

static void present(void)
{
    XPutImage(dpy, win, gc, xim, 0, 0, 0, 0, screen->width, screen->height);
    XFlush(dpy);
}

/* Drain pending X events into mouse, key, typed-key and close state. */
static void pump(void)
{
    XEvent e;
    char c;
    int vk, b;

    if (!dpy) return;
    while (XPending(dpy)) {
        XNextEvent(dpy, &e);
        switch (e.type) {
        case KeyPress:
            if ((vk = vk_of(XLookupKeysym(&e.xkey, 0)))) key_down[vk] = key_hit[vk] = 1;
            if (XLookupString(&e.xkey, &c, 1, NULL, NULL) == 1 && c && !(c & 0x80) && ntyped < (int)sizeof typed)
                typed[ntyped++] = c;
            break;
        case KeyRelease:
            key_down[vk_of(XLookupKeysym(&e.xkey, 0))] = 0;
            break;
        case MotionNotify:
            mouse_x = e.xmotion.x;
            mouse_y = e.xmotion.y;
            break;
        case ButtonPress:
        case ButtonRelease:
            mouse_x = e.xbutton.x;
            mouse_y = e.xbutton.y;
            b = e.xbutton.button == 1 ? 1 : e.xbutton.button == 3 ? 2 : e.xbutton.button == 2 ? 4 : 0;
            if (e.type == ButtonPress) { mouse_btn |= b; mouse_latch |= b; }
            else mouse_btn &= ~b;
            break;
        case ClientMessage:
            if ((Atom)e.xclient.data.l[0] == wm_delete) closed = 1;
            break;
        case Expose:
            if (e.xexpose.count == 0) present();
            break;
        }
    }
}

/* ---- images ---- */

static IMAGE *new_image(int w, int h)
{
    IMAGE *im;
    if (w < 0 || h < 0 || !(im = calloc(1, sizeof(IMAGE) + (size_t)w * h * 4))) return NULL;
    im->type = 7;
    im->bpp = 4;
    im->width = w;
    im->height = h;
    im->pitch = (uint32_t)w * 4;
    return im;
}

static IMAGE *tgt(IMAGE *t) { return t ? t : screen; }

/* Blend s over *d with alpha a (0..255); the target keeps its own alpha. */
static void blend(uint32_t *d, uint32_t s, unsigned a)
{
    uint32_t rb, g;
    a += a >> 7; /* 0..256 */
    rb = ((s & 0xFF00FF) * a + (*d & 0xFF00FF) * (256 - a)) >> 8;
    g = ((s & 0xFF00) * a + (*d & 0xFF00) * (256 - a)) >> 8;
    *d = (*d & 0xFF000000) | (rb & 0xFF00FF) | (g & 0xFF00);
}

static void fill_rect(IMAGE *t, int x1, int y1, int x2, int y2, uint32_t c)
{
    int x, y;
    if (x1 < 0) x1 = 0;
    if (y1 < 0) y1 = 0;
    if (x2 >= t->width) x2 = t->width - 1;
    if (y2 >= t->height) y2 = t->height - 1;
    for (y = y1; y <= y2; y++)
        for (x = x1; x <= x2; x++) PIX(t)[y * t->width + x] = c;
}

int *GetWindowHandle(void) { return dpy ? (int *)(uintptr_t)win : NULL; }

void SetWindowTitle(const char *s)
{
    free(title);
    title = strdup(s ? s : "");
    if (dpy) { XStoreName(dpy, win, title); XFlush(dpy); }
}

int ScreenRes_(int w, int h, int depth, unsigned flags)
{
    XVisualInfo vi;
    XSetWindowAttributes wa;
    XSizeHints *sh;
    XEvent e;
    int scr;

    (void)depth; (void)flags;
    if (dpy || w <= 0 || h <= 0 || !(dpy = XOpenDisplay(NULL))) return 1;
    scr = DefaultScreen(dpy);
    if (!XMatchVisualInfo(dpy, scr, 24, TrueColor, &vi) || !(screen = new_image(w, h))) {
        XCloseDisplay(dpy);
        dpy = NULL;
        return 1;
    }
    fill_rect(screen, 0, 0, w - 1, h - 1, 0xFF000000);
    wa.colormap = XCreateColormap(dpy, RootWindow(dpy, scr), vi.visual, AllocNone);
    wa.background_pixel = wa.border_pixel = 0;
    wa.event_mask = KeyPressMask | KeyReleaseMask | ButtonPressMask | ButtonReleaseMask |
                    PointerMotionMask | ExposureMask | StructureNotifyMask;
    win = XCreateWindow(dpy, RootWindow(dpy, scr), 0, 0, w, h, 0, 24, InputOutput, vi.visual,
                        CWColormap | CWBackPixel | CWBorderPixel | CWEventMask, &wa);
    if ((sh = XAllocSizeHints())) {
        sh->flags = PMinSize | PMaxSize;
        sh->min_width = sh->max_width = w;
        sh->min_height = sh->max_height = h;
        XSetWMNormalHints(dpy, win, sh);
        XFree(sh);
    }
    wm_delete = XInternAtom(dpy, "WM_DELETE_WINDOW", False);
    XSetWMProtocols(dpy, win, &wm_delete, 1);
    XStoreName(dpy, win, title ? title : "fbgfx");
    XkbSetDetectableAutoRepeat(dpy, True, NULL);
    gc = XCreateGC(dpy, win, 0, NULL);
    xim = XCreateImage(dpy, vi.visual, 24, ZPixmap, 0, (char *)PIX(screen), w, h, 32, w * 4);
    xim->byte_order = LSBFirst; /* host order of the 0xAARRGGBB words */
    XMapWindow(dpy, win);
    do XNextEvent(dpy, &e); while (e.type != MapNotify);
    present();
    return 0;
}

void ScreenLock_(void) { pump(); }

void ScreenUnlock_(void)
{
    if (!dpy) return;
    present();
    pump();
}

char *InKey_(void)
{
    static char buf[4];
    pump();
    buf[0] = buf[1] = 0;
    if (closed) { /* "\u00FF" "k" as UTF-8, which is how Mono decodes the ANSI string */
        closed = 0;
        strcpy(buf, "\xC3\xBFk");
    } else if (ntyped) {
        buf[0] = typed[0];
        memmove(typed, typed + 1, --ntyped);
    }
    return buf;
}

int GetMouse_(MouseInfo *m)
{
    pump();
    m->x = mouse_x;
    m->y = mouse_y;
    m->wheel = 0;
    m->buttons = mouse_btn | mouse_latch;
    mouse_latch = 0;
    return 1;
}

IMAGE *ImageCreate_(int w, int h, unsigned color)
{
    IMAGE *im = new_image(w, h);
    if (im) fill_rect(im, 0, 0, w - 1, h - 1, color);
    return im;
}

IMAGE *LoadPNG(const char *filename)
{
    png_image pi;
    IMAGE *im = NULL;
    char *path, *p;

    if (!filename || !(path = strdup(filename))) return NULL;
    for (p = path; *p; p++)
        if (*p == '\\') *p = '/';
    memset(&pi, 0, sizeof pi);
    pi.version = PNG_IMAGE_VERSION;
    if (png_image_begin_read_from_file(&pi, path)) {
        pi.format = PNG_FORMAT_BGRA; /* little-endian 0xAARRGGBB words */
        if ((im = new_image(pi.width, pi.height)) &&
            !png_image_finish_read(&pi, NULL, PIX(im), im->pitch, NULL)) {
            free(im);
            im = NULL;
        }
    }
    png_image_free(&pi);
    free(path);
    return im;
}

void DestroyPNG(IMAGE *img) { free(img); }

void Put_(IMAGE *target, int x, int y, IMAGE *src, int mode, int value)
{
    IMAGE *t = tgt(target);
    int sx = 0, sy = 0, w, h, j, i;
    uint32_t *d, *s;

    if (!t || !src) return;
    w = src->width;
    h = src->height;
    if (x < 0) { sx = -x; w += x; x = 0; }
    if (y < 0) { sy = -y; h += y; y = 0; }
    if (x + w > t->width) w = t->width - x;
    if (y + h > t->height) h = t->height - y;
    if (w <= 0 || h <= 0) return;
    if (value < 0) value = 0;
    if (value > 255) value = 255;
    for (j = 0; j < h; j++) {
        d = PIX(t) + (y + j) * t->width + x;
        s = PIX(src) + (sy + j) * src->width + sx;
        if (mode == 5)
            for (i = 0; i < w; i++) blend(d + i, s[i], value);
        else
            memcpy(d, s, (size_t)w * 4);
    }
}

void ScalePut32_(IMAGE *target, IMAGE *src, int x, int y, int w, int h, unsigned transColor)
{
    IMAGE *t = tgt(target);
    int x0 = x - w / 2, y0 = y - h / 2, dx, dy;
    uint32_t *row, p;

    if (!t || !src || w <= 0 || h <= 0) return;
    for (dy = y0 < 0 ? 0 : y0; dy < y0 + h && dy < t->height; dy++) {
        row = PIX(src) + (int)((int64_t)(dy - y0) * src->height / h) * src->width;
        for (dx = x0 < 0 ? 0 : x0; dx < x0 + w && dx < t->width; dx++) {
            p = row[(int64_t)(dx - x0) * src->width / w];
            if (p != transColor) PIX(t)[dy * t->width + dx] = p;
        }
    }
}

void Line_(IMAGE *target, int x1, int y1, int x2, int y2, unsigned color, unsigned short style)
{
    IMAGE *t = tgt(target);
    int dx = abs(x2 - x1), dy = -abs(y2 - y1), sx = x1 < x2 ? 1 : -1, sy = y1 < y2 ? 1 : -1;
    int err = dx + dy, e2, n = 0;

    if (!t) return;
    for (;;) {
        if ((style & (0x8000 >> (n++ & 15))) && x1 >= 0 && y1 >= 0 && x1 < t->width && y1 < t->height)
            PIX(t)[y1 * t->width + x1] = color;
        if (x1 == x2 && y1 == y2) break;
        e2 = 2 * err;
        if (e2 >= dy) { err += dy; x1 += sx; }
        if (e2 <= dx) { err += dx; y1 += sy; }
    }
}

void Box(IMAGE *target, int x1, int y1, int x2, int y2, unsigned color, int fill, unsigned short style)
{
    IMAGE *t = tgt(target);
    int tmp;

    if (!t) return;
    if (x1 > x2) { tmp = x1; x1 = x2; x2 = tmp; }
    if (y1 > y2) { tmp = y1; y1 = y2; y2 = tmp; }
    if (fill) {
        fill_rect(t, x1, y1, x2, y2, color);
        return;
    }
    Line_(t, x1, y1, x2, y1, color, style);
    Line_(t, x1, y2, x2, y2, color, style);
    Line_(t, x1, y1, x1, y2, color, style);
    Line_(t, x2, y1, x2, y2, color, style);
}

/* ---- text ---- */

static int use_font(int size)
{
    if (!face && (FT_Init_FreeType(&ftlib) || FT_New_Face(ftlib, FONT_PATH, 0, &face))) {
        face = NULL;
        return 0;
    }
    if (size < 1) size = 1;
    if (size != face_size && !FT_Set_Pixel_Sizes(face, 0, size)) face_size = size;
    return 1;
}

/* Next code point of s at *i: UTF-8 (what Mono passes for LPStr strings), or a
 * Latin-1 byte when the bytes are not valid UTF-8. */
static unsigned next_cp(const unsigned char *s, int *i)
{
    unsigned c = s[(*i)++], n = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0, cp, k;
    if (!n) return c;
    for (cp = c & (0x3F >> n), k = 0; k < n; k++) {
        if ((s[*i + k] & 0xC0) != 0x80) return c;
        cp = cp << 6 | (s[*i + k] & 0x3F);
    }
    *i += n;
    return cp;
}

/* Draw (when t) and measure a string given as bytes (s8) or UTF-16 (s16).
 * Returns the advance width in pixels. */
static int text(IMAGE *t, int x, int y, const char *s8, const unsigned short *s16, int size, unsigned color)
{
    int pen = 0, base, i, r, c, px, py;
    unsigned ch;
    FT_Bitmap *bm;

    if (!use_font(size)) return 0;
    base = y + (int)(face->size->metrics.ascender >> 6);
    for (i = 0; (ch = s8 ? next_cp((const unsigned char *)s8, &i) : s16[i++]);) {
        if (FT_Load_Char(face, ch, t ? FT_LOAD_RENDER : FT_LOAD_DEFAULT)) continue;
        if (t) {
            bm = &face->glyph->bitmap;
            for (r = 0; r < (int)bm->rows; r++) {
                py = base - face->glyph->bitmap_top + r;
                if (py < 0 || py >= t->height) continue;
                for (c = 0; c < (int)bm->width; c++) {
                    px = x + pen + face->glyph->bitmap_left + c;
                    if (px >= 0 && px < t->width && bm->buffer[r * bm->pitch + c])
                        blend(PIX(t) + py * t->width + px, color, bm->buffer[r * bm->pitch + c]);
                }
            }
        }
        pen += (int)(face->glyph->advance.x >> 6);
    }
    return pen;
}

void DrawFont_(IMAGE *target, int x, int y, const char *caption, const char *fontName, int size,
               unsigned color, int style, int charset)
{
    IMAGE *t = tgt(target);
    (void)fontName; (void)style; (void)charset;
    if (t && caption) text(t, x, y, caption, NULL, size, color);
}

void DrawString(IMAGE *target, int x, int y, const char *s, unsigned color)
{
    DrawFont_(target, x, y, s, NULL, 14, color, 0, 0);
}

void CalcTextSize(const unsigned short *caption, const char *fontName, int size, int style,
                  int *outX, int *outY)
{
    (void)fontName; (void)style;
    *outX = caption ? text(NULL, 0, 0, NULL, caption, size, 0) : 0;
    *outY = use_font(size) ? (int)((face->size->metrics.ascender - face->size->metrics.descender) >> 6) : 0;
}

/* ---- Windows API (user32, kernel32, winmm) ---- */

void *GetForegroundWindow(void) { return GetWindowHandle(); }

short GetAsyncKeyState(int vk)
{
    int r;
    if (vk < 0 || vk > 255) return 0;
    pump();
    r = (key_down[vk] ? 0x8000 : 0) | key_hit[vk];
    key_hit[vk] = 0;
    return (short)r;
}

static long long now_ns(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (long long)ts.tv_sec * 1000000000LL + ts.tv_nsec;
}

int QueryPerformanceFrequency(long long *f) { *f = 1000000000LL; return 1; }
int QueryPerformanceCounter(long long *c) { *c = now_ns(); return 1; }
unsigned GetTickCount(void) { return (unsigned)(now_ns() / 1000000); }
int AllocConsole(void) { return 1; }
unsigned timeBeginPeriod(unsigned p) { (void)p; return 0; }
