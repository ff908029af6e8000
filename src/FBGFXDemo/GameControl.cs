using System.Windows.Forms;
using FBGFX;

namespace FBGFXDemo
{
    /// <summary>
    /// A control that a Window holds: its bounds on the screen and its caption.
    /// </summary>
    abstract class GameControl
    {
        public Region bounds;
        public string caption;

        /// <param name="x">left in pixels</param>
        /// <param name="y">top in pixels</param>
        protected GameControl(float x, float y, float width, float height, string caption)
        {
            bounds = new Region((int)x, (int)y, (int)(x + width), (int)(y + height));
            this.caption = caption;
        }

        /// <summary>
        /// draws the control on the screen
        /// </summary>
        public abstract void draw();

        /// <summary>
        /// takes a key sent to the active window; no control acts on one
        /// </summary>
        /// <param name="key">key pressed</param>
        public virtual void recieveKey(Keys key)
        {
        }

        #region Drawing
        /// <summary>
        /// draws the bounds as a box in the style's colour, with its border
        /// </summary>
        protected void drawBox(ButtonStyle style)
        {
            int r = bounds.right - 1, b = bounds.bottom - 1;
            fbgfx.Box(bounds.left, bounds.top, r, b, style.bgColor, true);
            for (int i = 0; i < style.borderWidth; i++)
            {
                if (style.button3DStyle)
                {
                    // light top and left edges over dark bottom and right ones: a raised box
                    fbgfx.Line(bounds.left + i, bounds.top + i, r - i, bounds.top + i, 0xFFFFFFFF);
                    fbgfx.Line(bounds.left + i, bounds.top + i, bounds.left + i, b - i, 0xFFFFFFFF);
                    fbgfx.Line(bounds.left + i, b - i, r - i, b - i, 0xFF404040);
                    fbgfx.Line(r - i, bounds.top + i, r - i, b - i, 0xFF404040);
                }
                else
                    fbgfx.Box(bounds.left + i, bounds.top + i, r - i, b - i, 0xFF404040, false);
            }
        }

        /// <summary>
        /// draws the caption centred in height, and in width when asked
        /// </summary>
        protected void drawCaption(fbgfx.Font font, bool centred)
        {
            int w, h;
            fbgfx.CalcTextSize(caption, font, out w, out h);
            int x = centred ? (bounds.left + bounds.right - w) / 2 : bounds.left + 4;
            fbgfx.DrawFont(x, (bounds.top + bounds.bottom - h) / 2, caption, font);
        }
        #endregion
    }
}
