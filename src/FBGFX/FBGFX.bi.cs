/*
 * Exposes a native graphics library in fbgfx.dll as static C# methods. Extern declarations bind to
 * its exported entry points, and managed overloads below fill in what the exports cannot default:
 * they forward DRAW_TO_SCREEN when no target image is given, unpack a Font value into separate
 * arguments, or narrow double angles and zooms to float. Images cross the boundary only as IMAGE
 * pointers whose header layout the IMAGE struct mirrors. Colours travel as packed 32-bit values
 * that the get helpers split into channels.
 */
using System;
using System.Runtime.InteropServices;

namespace FBGFX
{
    public static class fbgfx
    {
        /// <summary>
        /// Apart from GFX_NULL and GFX_WINDOWED, the flags are distinct powers of two, so they can
        /// be ORed into ScreenRes's flags; for example, GFX_FULLSCREEN | GFX_NO_SWITCH is 5, and
        /// GFX_WINDOWED is 0, the same as the flags default.
        /// </summary>
        public const int GFX_NULL = -1;               // Null flag.
        public const int GFX_WINDOWED = 0;            // Window-mode screen.
        public const int GFX_FULLSCREEN = 1;          // Fullscreen flag.
        public const int GFX_OPENGL = 2;              // OpenGL flag.
        public const int GFX_NO_SWITCH = 4;           // No switch flag.
        public const int GFX_NO_FRAME = 8;            // No window frame.
        public const int GFX_SHAPED_WINDOW = 16;      // = 10h
        public const int GFX_ALWAYS_ON_TOP = 32;      // Creates an always-on-top window = 20h
        public const int GFX_ALPHA_PRIMITIVES = 64;   // Allows drawing primitives with alpha = 40h
        public const int GFX_HIGH_PRIORITY = 128;

        // External functions -------------------------------------------------
        [DllImport("fbgfx.dll", EntryPoint = "InKey_", CharSet = CharSet.Ansi)]
        private static extern IntPtr InKey_();

        // Mouse routines
        [DllImport("fbgfx.dll", EntryPoint = "GetMouse_")]
        public static extern bool GetMouse(out MouseInfo MouseInfo);

        /// <summary>
        /// GetMouse fills MouseInfo through an out parameter, while SetMouse receives a copy of the
        /// struct by value.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "SetMouse_")]
        public static extern bool SetMouse(MouseInfo MouseInfo, bool visible);

        /// <summary>
        /// depth defaults to 8 and flags to 0 (GFX_WINDOWED). The int constants convert implicitly
        /// to the uint parameter because they are non-negative constants, but GFX_NULL (-1) needs
        /// an unchecked cast and becomes 0xFFFFFFFF.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "ScreenRes_")]
        public static extern int ScreenRes(int wid, int hei, int depth = 8, uint flags = 0);

        [DllImport("fbgfx.dll", EntryPoint = "ScreenClose")]
        public static extern int ScreenClose();

        [DllImport("fbgfx.dll", EntryPoint = "GetWindowHandle")]
        public static extern unsafe int* GetWindowHandle();

        [DllImport("fbgfx.dll", EntryPoint = "SetWindowTitle")]
        public static extern void SetWindowTitle([MarshalAs(UnmanagedType.LPStr)] string title);

        [DllImport("fbgfx.dll", EntryPoint = "ScreenPtr_")]
        public static extern unsafe void* ScreenPtr();

        [DllImport("fbgfx.dll", EntryPoint = "ScreenLock_")]
        public static extern void ScreenLock();

        [DllImport("fbgfx.dll", EntryPoint = "ScreenUnlock_")]
        public static extern void ScreenUnlock();

        /// <summary>
        /// The result points into native memory, and through it managed code can read only width
        /// and height.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "ImageCreate_")]
        public static extern unsafe IMAGE* ImageCreate(int wid, int hei, uint color = 0);

        [DllImport("fbgfx.dll", EntryPoint = "ImageDestroy_")]
        public static extern unsafe void ImageDestroy(IMAGE* image);

        /// <summary>
        /// pal defaults to null, so a caller can load a bitmap without supplying a palette buffer.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "LoadBitmap_")]
        public static extern unsafe int LoadBitmap([MarshalAs(UnmanagedType.LPStr)] string filename, IMAGE* dest, void* pal = null);

        [DllImport("fbgfx.dll", EntryPoint = "LoadPNG")]
        public static extern unsafe IMAGE* LoadPNG([MarshalAs(UnmanagedType.LPStr)] string filename);

        [DllImport("fbgfx.dll", EntryPoint = "DestroyPNG")]
        public static extern unsafe void DestroyPNG(IMAGE* pBuff);

        /// <summary>
        /// Reports a PNG's size through the two out parameters without returning an IMAGE pointer.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "GetDimensionsPNG")]
        public static extern void GetDimensionsPNG([MarshalAs(UnmanagedType.LPStr)] string filename, out int w, out int h);

        /// <summary>
        /// DrawMode has int as its underlying type, so flag marshals as a plain int next to value.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "Put_")]
        public static extern unsafe void Put(IMAGE* target, int x, int y, IMAGE* source, DrawMode flag = DrawMode.PSET, int value = 0);

        /// <summary>
        /// srcX, srcY, srcWid and srcHei select the sub-rectangle of source that is drawn at x, y.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "PutPart")]
        public static extern unsafe void PutPart(IMAGE* target, int x, int y, IMAGE* source, int srcX, int srcY, int srcWid, int srcHei, DrawMode flag = DrawMode.PSET, int value = 0);

        [DllImport("fbgfx.dll", EntryPoint = "Get_")]
        public static extern unsafe void Get(IMAGE* source, int x, int y, int wid, int hei, IMAGE* dest);

        [DllImport("fbgfx.dll", EntryPoint = "cls_")]
        public static extern void cls();

        [DllImport("fbgfx.dll", EntryPoint = "RGB_")]
        public static extern uint RGB(int R, int G, int B);

        [DllImport("fbgfx.dll", EntryPoint = "RGBA_")]
        public static extern uint RGBA(int R, int G, int B, int A);

        [DllImport("fbgfx.dll", EntryPoint = "Circle_")]
        public static extern unsafe void Circle(IMAGE* target, int x, int y, int radius, uint colr, bool fillFlag);

        /// <summary>
        /// The style default 0xFFFF has all 16 bits set.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "Line_")]
        public static extern unsafe void Line(IMAGE* target, int x1, int y1, int x2, int y2, uint colr, ushort style = 0xFFFF);

        [DllImport("fbgfx.dll", EntryPoint = "Box")]
        public static extern unsafe void Box(IMAGE* target, int x1, int y1, int x2, int y2, uint colr, bool fillFlag, ushort style = 0xFFFF);

        /// <summary>
        /// Rectangle takes a corner plus width and height, whereas Box takes two corner points.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "Rectangle_")]
        public static extern unsafe void Rectangle(IMAGE* target, int x1, int y1, int wid, int hei, uint colr, bool fillFlag, ushort style = 0xFFFF);

        [DllImport("fbgfx.dll", EntryPoint = "DrawString")]
        public static extern unsafe void DrawString(IMAGE* target, int x, int y, [MarshalAs(UnmanagedType.LPStr)] string text, uint color);

        [DllImport("fbgfx.dll", EntryPoint = "DrawFont_")]
        public static extern unsafe void DrawFont(IMAGE* target, int x, int y, [MarshalAs(UnmanagedType.LPStr)] string caption, [MarshalAs(UnmanagedType.LPStr)] string fontName, int fontSize, uint fontColor, FontStyle fontStyle, int charset = 0);

        /// <summary>
        /// Only caption is marshalled as UTF-16 here; fontName stays an ANSI string, as in
        /// DrawFont.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "DrawFontW_")]
        public static extern unsafe void DrawFontW(IMAGE* target, int x, int y, [MarshalAs(UnmanagedType.LPWStr)] string caption, [MarshalAs(UnmanagedType.LPStr)] string fontName, int fontSize, uint fontColor, FontStyle fontStyle, int charset = 0);

        /// <summary>
        /// The measured size comes back through the out parameters x and y, and the caption is
        /// marshalled as UTF-16 like DrawFontW's.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "CalcTextSize")]
        public static extern void CalcTextSize([MarshalAs(UnmanagedType.LPWStr)] string szCaption, [MarshalAs(UnmanagedType.LPStr)] string szFntFamily, int iFntSz, FontStyle iFntStyle, out int x, out int y);

        /// <summary>
        /// The default transColor 0xFFFF00FF splits, through the get helpers below, into alpha 255,
        /// red 255, green 0 and blue 255.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "RotoZoom32_")]
        public static extern unsafe void RotoZoom32(IMAGE* target, IMAGE* source, int x, int y, float angle, float zoomX, float zoomY, uint transColor = 0xFFFF00FF);

        /// <summary>
        /// Scales the source to width x height, centred on x,y. Pixels of the transparent colour
        /// are skipped.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "ScalePut32_")]
        public static extern unsafe void ScalePut32(IMAGE* target, IMAGE* source, int x, int y, int width, int height, uint transColor = 0xFFFF00FF);

        /// <summary>
        /// Unlike RotoZoom32, this entry point takes no transparent colour parameter.
        /// </summary>
        [DllImport("fbgfx.dll", EntryPoint = "RotoZoomAlpha")]
        public static extern unsafe void RotoZoomA(IMAGE* dest, IMAGE* src, int x, int y, float angle, float scaleX, float scaleY);

        #region Extended
        // Return Methods
        public static uint getAlpha(uint color)
        {
            // Colours are packed with alpha in bits 24 to 31, then red, green and blue. Each
            // helper masks its byte and shifts it down; for 0x80FF4020, getAlpha gives 0x80, which
            // is 128.
            return (color & 0xFF000000) >> 24;
        }
        public static uint getRed(uint color)
        {
            // For 0x80FF4020, the mask leaves 0xFF0000, and the shift yields 255.
            return (color & 0xFF0000) >> 16;
        }
        public static uint getGreen(uint color)
        {
            // For 0x80FF4020, the mask leaves 0x4000, and the shift yields 64.
            return (color & 0xFF00) >> 8;
        }
        public static uint getBlue(uint color)
        {
            // Blue already sits in the low byte, so no shift is needed; for 0x80FF4020, the result
            // is 0x20, which is 32.
            return color & 0xFF;
        }

        // .NET Polished
        public static string InKey()
        {
            // The native call returns a pointer to an ANSI string. The pointer is read but never
            // freed here, so the buffer it points to stays owned by the native side.
            // Returns null when the pointer is zero. When no key is waiting, callers should expect
            // either null or an empty string.
            return Marshal.PtrToStringAnsi(InKey_());
        }

        // Optionals - the DLL doesn't have overloads, so they are included here.
        public static unsafe void Put(int x, int y, IMAGE* source, DrawMode flag = DrawMode.PSET, int value = 0)
        {
            // Overload resolution picks the extern here because the first argument is an IMAGE*,
            // so DRAW_TO_SCREEN becomes the target.
            Put(DRAW_TO_SCREEN, x, y, source, flag, value);
        }
        public static unsafe void PutPart(int x, int y, IMAGE* source, int srcX, int srcY, int srcWid, int srcHei, DrawMode flag = DrawMode.PSET, int value = 0)
        {
            PutPart(DRAW_TO_SCREEN, x, y, source, srcX, srcY, srcWid, srcHei, flag, value);
        }
        public static unsafe void Circle(int x, int y, int radius, uint color, bool fillFlag)
        {
            Circle(DRAW_TO_SCREEN, x, y, radius, color, fillFlag);
        }
        public static unsafe void Line(int x1, int y1, int x2, int y2, uint color, ushort style = 0xFFFF)
        {
            Line(DRAW_TO_SCREEN, x1, y1, x2, y2, color, style);
        }
        public static unsafe void Box(int x1, int y1, int x2, int y2, uint color, bool fillFlag, ushort style = 0xFFFF)
        {
            Box(DRAW_TO_SCREEN, x1, y1, x2, y2, color, fillFlag, style);
        }
        public static unsafe void Rectangle(int x1, int y1, int wid, int hei, uint color, bool fillFlag, ushort style = 0xFFFF)
        {
            Rectangle(DRAW_TO_SCREEN, x1, y1, wid, hei, color, fillFlag, style);
        }
        public static unsafe void DrawString(int x, int y, string text, uint color)
        {
            DrawString(DRAW_TO_SCREEN, x, y, text, color);
        }
        public static unsafe void DrawFont(int x, int y, [MarshalAs(UnmanagedType.LPStr)] string caption, [MarshalAs(UnmanagedType.LPStr)] string fontName, int fontSize, uint fontColor, FontStyle fontStyle, int charset = 0)
        {
            DrawFont(DRAW_TO_SCREEN, x, y, caption, fontName, fontSize, fontColor, fontStyle, charset);
        }
        /// <summary>
        /// Unpacks all five Font fields into the extern's name, size, color, style and charset
        /// arguments.
        /// </summary>
        public static unsafe void DrawFont(IMAGE* target, int x, int y, [MarshalAs(UnmanagedType.LPStr)] string caption, Font f)
        {
            DrawFont(target, x, y, caption, f.name, f.size, f.color, f.style, f.charset);
        }
        public static unsafe void DrawFont(int x, int y, [MarshalAs(UnmanagedType.LPStr)] string caption, Font f)
        {
            DrawFont(DRAW_TO_SCREEN, x, y, caption, f.name, f.size, f.color, f.style, f.charset);
        }
        public static unsafe void DrawFontW(int x, int y, [MarshalAs(UnmanagedType.LPWStr)] string caption, [MarshalAs(UnmanagedType.LPStr)] string fontName, int fontSize, uint fontColor, FontStyle fontStyle, int charset = 0)
        {
            DrawFontW(DRAW_TO_SCREEN, x, y, caption, fontName, fontSize, fontColor, fontStyle, charset);
        }
        public static unsafe void DrawFontW(IMAGE* target, int x, int y, [MarshalAs(UnmanagedType.LPWStr)] string caption, Font f)
        {
            DrawFontW(target, x, y, caption, f.name, f.size, f.color, f.style, f.charset);
        }
        public static unsafe void DrawFontW(int x, int y, [MarshalAs(UnmanagedType.LPWStr)] string caption, Font f)
        {
            DrawFontW(DRAW_TO_SCREEN, x, y, caption, f.name, f.size, f.color, f.style, f.charset);
        }
        /// <summary>
        /// Only the Font's name, size and style reach the measuring call; its color and charset are
        /// not passed.
        /// </summary>
        public static void CalcTextSize(string szCaption, Font font, out int x, out int y)
        {
            CalcTextSize(szCaption, font.name, font.size, font.style, out x, out y);
        }
        /// <summary>
        /// The double arguments are narrowed to float, so values are rounded to about seven
        /// significant digits.
        /// </summary>
        public static unsafe void RotoZoom32(IMAGE* target, IMAGE* source, int x, int y, double angle, double zoomX, double zoomY, uint transColor = 0xFFFF00FF)
        {
            RotoZoom32(target, source, x, y, (float)angle, (float)zoomX, (float)zoomY, transColor);
        }
        public static unsafe void RotoZoom32(IMAGE* source, int x, int y, double angle, double zoomX, double zoomY, uint transColor = 0xFFFF00FF)
        {
            RotoZoom32(DRAW_TO_SCREEN, source, x, y, (float)angle, (float)zoomX, (float)zoomY, transColor);
        }
        /// <summary>
        /// A single zoom value is applied to both axes; for example, zoom 1.5 passes zoomX = zoomY
        /// = 1.5f.
        /// </summary>
        public static unsafe void RotoZoom32(IMAGE* target, IMAGE* source, int x, int y, double angle, double zoom, uint transColor = 0xFFFF00FF)
        {
            RotoZoom32(target, source, x, y, (float)angle, (float)zoom, (float)zoom, transColor);
        }
        public static unsafe void RotoZoom32(IMAGE* source, int x, int y, double angle, double zoom, uint transColor = 0xFFFF00FF)
        {
            RotoZoom32(DRAW_TO_SCREEN, source, x, y, (float)angle, (float)zoom, (float)zoom, transColor);
        }
        public static unsafe void ScalePut32(IMAGE* source, int x, int y, int width, int height, uint transColor = 0xFFFF00FF)
        {
            ScalePut32(DRAW_TO_SCREEN, source, x, y, width, height, transColor);
        }
        /// <summary>
        /// Forwards to RotoZoomA with DRAW_TO_SCREEN as dest, narrowing the angle and scales to
        /// float.
        /// </summary>
        public static unsafe void RotoZoomA(IMAGE* source, int x, int y, double angle, double scaleX, double scaleY)
        {
            RotoZoomA(DRAW_TO_SCREEN, source, x, y, (float)angle, (float)scaleX, (float)scaleY);
        }

        // Constants
        public static unsafe IMAGE* DRAW_TO_SCREEN = null;

        /// <summary>
        /// Holds two characters, char 255 followed by 'k'. Static initializers run in textual
        /// order, so this array must stay declared above WINDOW_X_BUTTON, which reads it.
        /// </summary>
        private static char[] cWindowXButton = new char[] { '\u00FF', 'k' };
        public static readonly string WINDOW_X_BUTTON = new string(cWindowXButton);
        #endregion

        /// <summary>
        /// Bundles the five font arguments so the DrawFont, DrawFontW and CalcTextSize overloads
        /// can take one value.
        /// </summary>
        public struct Font
        {
            public string name;
            public int size;
            public uint color;
            public FontStyle style;
            public int charset;

            /// <summary>
            /// style_ defaults to 0, meaning no FontStyle flags, and iCharset defaults to 0, the
            /// same as the extern's charset default.
            /// </summary>
            public Font(string sName, int iSize, uint iColor, FontStyle style_ = 0, int iCharset = 0)
            {
                name = sName;
                size = iSize;
                color = iColor;
                style = style_;
                charset = iCharset;
            }
        }

        /// <summary>
        /// Passed as Put's and PutPart's flag argument, with value alongside it.
        /// </summary>
        public enum DrawMode : int
        {
            PSET = 0,   // Solid draw mode. Copies the pixels from one image buffer to another.
            TRANS = 1,  // Transparent mode.
            AND = 2,    // Bitwise AND
            OR = 3,     // Bitwise OR
            XOR = 4,    // Bitwise XOR
            ALPHA = 5,  // Alpha draw mode.
            ADD = 6,    // Add mode.
        }

        /// <summary>
        /// Bits combine; for example, FS_BOLD | FS_ITALIC is 6.
        /// </summary>
        [Flags]
        public enum FontStyle : int
        {
            FS_BOLD = 2,       // Bold text.
            FS_ITALIC = 4,     // Italic text.
            FS_ANTIALIAS = 8,  // Antialiased text.
            /// <summary>
            /// 24 is 16 + 8, so FS_BLUR also carries the FS_ANTIALIAS bit. HasFlag(FS_ANTIALIAS) is
            /// therefore true for FS_BLUR, while HasFlag(FS_BLUR) needs both bits set.
            /// </summary>
            FS_BLUR = 24,
        }

        /// <summary>
        /// Explicit offsets pin the layout to 32 bytes (20 bytes of fields plus 12 reserved). The
        /// 6-byte old header overlays type and the first two bytes of bpp. Only width and height
        /// are public, and they are readonly, so code holding an IMAGE* can read the size but not
        /// change the header.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public unsafe struct IMAGE
        {
            [FieldOffset(0)]
            private _OLD_HEADER old;
            [FieldOffset(0)]
            private uint type;
            [FieldOffset(4)]
            private int bpp;
            [FieldOffset(8)]
            public readonly int width;
            [FieldOffset(12)]
            public readonly int height;
            [FieldOffset(16)]
            private uint pitch;
            [FieldOffset(20)]
            private fixed byte _reserved[12];
        }

        /// <summary>
        /// Buttons are separate bits; for example, left and right held together give 3.
        /// </summary>
        [Flags]
        public enum MouseButtons : int
        {
            left = 1,
            right = 2,
            middle = 4,
        }

        /// <summary>
        /// Fields are laid out sequentially in declaration order for marshalling, so reordering
        /// them changes what the native side reads. By default, clip, a bool, marshals as a 4-byte
        /// value.
        /// </summary>
        public struct MouseInfo
        {
            public int x;
            public int y;
            public int wheel;
            public MouseButtons buttons;
            public bool clip;
        }

        /// <summary>
        /// Three ushorts make this 6 bytes, small enough to sit inside IMAGE's first 8 bytes.
        /// </summary>
        private struct _OLD_HEADER
        {
            private ushort bpp;
            private ushort width;
            private ushort height;
        }
    }
}
